/*
 * Switches between full-screen and windowed display through ScreenManager, and relabels the button
 * with the mode the next click would switch to.
 */
using UnityEngine;

public class FullScreenButtonScript : MonoBehaviour {

    public ScreenManager screenManager;
    public Localization localization;
    /// <summary>
    /// The game is taken to start in full screen, so the first click switches to windowed.
    /// </summary>
    private bool isFullScreen = true;

    void Start() {
        gameObject.SetActive(false);
    }

    public void ButtonClicked() {
        if(isFullScreen) {
            localization.key = "MENU_FULLSCREEN";
            localization.UpdateText(SmartLocalization.LanguageManager.Instance);
            screenManager.SetWindowMode();
            isFullScreen = false;
        }else {
            localization.key = "MENU_WINDOWED";
            localization.UpdateText(SmartLocalization.LanguageManager.Instance);
            screenManager.SetFullScreen();
            isFullScreen = true;
        }
    }
}
