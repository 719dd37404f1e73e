using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Puts the localized text for key on a MachineWriter, TextMesh or Text on the same object, and
/// refreshes it on every language change.
/// </summary>
public class Localization : MonoBehaviour {

    public string key;
    public string[] values;

    private Text text1;
    private TextMesh text2;
    private MachineWriter text3;

    public void Awake() {
        this.text1 = GetComponent<Text>();
        this.text2 = GetComponent<TextMesh>();
        this.text3 = GetComponent<MachineWriter>();
    }

    // Use this for initialization
    void Start () {
        LanguageManager languageManager = LanguageManager.Instance;
        UpdateText(languageManager);
        languageManager.OnChangeLanguage += UpdateText;
    }

    public string GetKey() {
        return key;
    }

    public void UpdateText(LanguageManager languageManager) {
        string valueWithParameters;
        // A null or empty key gives empty text without a lookup.
        if(key == null || key.Length == 0) {
            valueWithParameters = string.Empty;
        }else {
            valueWithParameters = languageManager.GetTextValue(key);
            if(valueWithParameters == null) {
                Debug.LogError("Localization key not found. Key = " + key);
            }
            if(values != null && valueWithParameters != null) {
                for(int i=0;i<values.Length;i++) {
                    // Placeholders are one-based: values ["3","10"] turn "{1} of {2}" into "3 of
                    // 10".
                    string value = "{" + (i+1) + "}";
                    valueWithParameters = valueWithParameters.Replace(value, values[i]);
                }
            }
        }

        // MachineWriter wins over TextMesh, and TextMesh over Text; only one is written.
        if(text3) {
            text3.SetText(valueWithParameters);
        }else if(text2) {
            text2.text = valueWithParameters;
        }else if (text1) {
            text1.text = valueWithParameters;
        }
    }

    void OnDestroy() {
        // Checks HasInstance so that Instance is not touched when no manager exists.
        if (LanguageManager.HasInstance) {
            LanguageManager.Instance.OnChangeLanguage -= UpdateText;
        }
    }
}
