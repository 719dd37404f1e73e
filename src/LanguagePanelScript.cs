/*
 * Keeps one language button marked as selected. Start marks the button whose code matches
 * LocalizationManager's current language. A click on another button moves the mark and changes the
 * language.
 */
using UnityEngine;

public class LanguagePanelScript : MonoBehaviour {
    
    public LocalizationManager localizationManager;
    public LanguageButton[] languageButtons;

    /// <summary>
    /// Index into languageButtons of the button that is currently marked.
    /// </summary>
    private int selectedLanguage;

    public void Start() {
        string selectedLanguageCode = localizationManager.GetSelectedLanguageCode();
        for(int i=0;i<languageButtons.Length;i++) {
            if(languageButtons[i].languageCode == selectedLanguageCode) {
                languageButtons[i].SetSelected(true);
                selectedLanguage = i;
            }else {
                languageButtons[i].SetSelected(false);
            }
        }
    }

    public void LanguageButtonClicked(LanguageButton button) {
        int index;
        // The clicked button is found by reference.
        for(index=0;index<languageButtons.Length;index++) {
            if(languageButtons[index] == button) {
                break;
            }
        }

        // Clicking the button that is already selected does nothing.
        if(index != selectedLanguage) {
            languageButtons[selectedLanguage].SetSelected(false);
            selectedLanguage = index;
            languageButtons[selectedLanguage].SetSelected(true);
            localizationManager.ChangeLanguage(languageButtons[selectedLanguage].languageCode);
        }
    }
}
