/// <summary>
/// Static switches shared across the whole process that gate detonator clicks, toolbar clicks,
/// drag-and-drop and rotation; all start false until set.
/// </summary>
class Control
{
    public static bool allowDetonatorClicking = false;
    public static bool allowToolbarClicking = false;
    public static bool allowDragAndDrop = false;
    public static bool allowRotation = false;
    public static bool detonatorsRotatorsDisabled = false;
    public static bool detonatorsRotatorsLocked = false;
    public static bool detonatorsOnBoardKeyInfoDisabled = false;
}
