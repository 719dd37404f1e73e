/*
 * Switches between windowed and full-screen display by setting Screen.fullScreen.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour {

    public void SetWindowMode() {
        Screen.fullScreen = false;
    }

    public void SetFullScreen() {
        Screen.fullScreen = true;
    }
}
