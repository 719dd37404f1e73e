/*
 * Chooses and stores the game's language. Awake applies the code saved in PlayerPrefs or, when
 * none is saved, one derived from the system language. ChangeLanguage applies a new code and saves
 * it, and GetSelectedLanguageNumber gives the code's position in languageOrder.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class LocalizationManager: MonoBehaviour {

    private LanguageManager languageManager;
    private string selectedLanguageCode;

    public List<string> languageOrder;

    /// <summary>
    /// Doing this in Awake sets the language before any Start method reads it, such as the one in
    /// LanguagePanelScript.
    /// </summary>
    void Awake() {
        languageManager = LanguageManager.Instance;
        selectedLanguageCode = PlayerPrefs.GetString("LanguageCode", string.Empty);
        // The detected code is applied but not written to PlayerPrefs, so detection repeats at
        // each launch until the player picks a language.
        if(selectedLanguageCode.Length == 0) {
            string languageCode;
            if(Application.systemLanguage == SystemLanguage.Polish) {
                languageCode = "pl-PL";
            }else if(Application.systemLanguage == SystemLanguage.German) {
                languageCode = "de-DE";
            }else if(Application.systemLanguage == SystemLanguage.French) {
                languageCode = "fr-FR";
            }else if(Application.systemLanguage == SystemLanguage.Spanish) {
                languageCode = "es-ES";
            }else if(Application.systemLanguage == SystemLanguage.Portuguese) {
                languageCode = "pt-BR";
            }else if(Application.systemLanguage == SystemLanguage.Italian) {
                languageCode = "it-IT";
            }else if(Application.systemLanguage == SystemLanguage.Russian) {
                languageCode = "ru-RU";
            }else if(Application.systemLanguage == SystemLanguage.Ukrainian) {
                languageCode = "uk-UA";
            }else if (Application.systemLanguage == SystemLanguage.Turkish) {
                languageCode = "tr-TR";
            }else if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
                languageCode = "zh-CN";
            }else if (Application.systemLanguage == SystemLanguage.Japanese) {
                languageCode = "ja-JP";
            }else if (Application.systemLanguage == SystemLanguage.Korean) {
                languageCode = "ko-KR";
            }else{
                // Any other system language falls back to en-US.
                languageCode = "en-US";
            }
            languageManager.ChangeLanguage(languageCode);
            this.selectedLanguageCode = languageCode;
        }else {
            languageManager.ChangeLanguage(selectedLanguageCode);
        }
    }

    public string GetSelectedLanguageCode() {
        return selectedLanguageCode;
    }

    public int GetSelectedLanguageNumber() {
        // Returns the index in languageOrder, or -1 when the code is absent; with languageOrder
        // ["en-US", "pl-PL"] and pl-PL selected it returns 1.
        for(int i=0;i<languageOrder.Count;++i) {
            if(languageOrder[i] == selectedLanguageCode) {
                return i;
            }
        }
        return -1;
    }

    public void ChangeLanguage(string languageCode) {
        // The cached code, the active language and the saved preference are updated together, so
        // the next launch starts in this language.
        this.selectedLanguageCode = languageCode;
        languageManager.ChangeLanguage(languageCode);
        PlayerPrefs.SetString("LanguageCode", languageCode);
    }

}
