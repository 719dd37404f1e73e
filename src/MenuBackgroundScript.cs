using UnityEngine;

/// <summary>
/// Marks the menu's background in the "Menu" prefab. MenuCamera zooms towards it for stage select.
/// </summary>
public class MenuBackgroundScript : MonoBehaviour {
}
