/*
 * A language choice button that shows its on or off image and passes clicks to
 * LanguagePanelScript, which decides the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour {
    public LanguagePanelScript languages;
    public string languageCode;

    public Image offImage;
    public Image onImage;

    private bool selected = false;

    public void SetSelected(bool on) {
        // Exactly one of the two images is active at a time.
        selected = on;
        if (on) {
            offImage.gameObject.SetActive(false);
            onImage.gameObject.SetActive(true);
        } else {
            offImage.gameObject.SetActive(true);
            onImage.gameObject.SetActive(false);
        }
    }

    public void OnClicked() {
        languages.LanguageButtonClicked(this);
    }
    
}
