using UnityEngine;

/// <summary>
/// One player move as UndoManager reverts it. The fields each type uses: TOOLBAR_TO_BOARD toX, toY;
/// BOARD_TO_TOOLBAR fromX, fromY, fromDirection, toSlot; TOOLBAR_TO_BOARD_REPLACE toX, toY and the
/// replaced detonator's toSlot and toDirection; BOARD_TO_BOARD from and to; ROTATE fromX, fromY,
/// fromDirection.
/// </summary>
public class BoardMove
{
    public enum BoardMoveType
    {
        MOVE_TOOLBAR_TO_BOARD,
        MOVE_BOARD_TO_TOOLBAR,
        MOVE_TOOLBAR_TO_BOARD_REPLACE,
        MOVE_BOARD_TO_BOARD,
        MOVE_ROTATE
    }

    public BoardMoveType moveType;
    public int fromX, fromY, toX, toY;
    public DetonatorType toSlot;
    public Directions fromDirection, toDirection;
}
