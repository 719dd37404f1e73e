/*
 * Fills a Text, TextMesh or MachineWriter on the same object with the localized string for key,
 * substituting values into numbered placeholders. It redraws whenever the language changes,
 * through an OnChangeLanguage subscription added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Localization : MonoBehaviour {

    public string key;
    public string[] values;

    private Text uiText;
    private TextMesh textMesh;
    private MachineWriter machineWriter;

    public void Awake() {
        this.uiText = GetComponent<Text>();
        this.textMesh = GetComponent<TextMesh>();
        this.machineWriter = GetComponent<MachineWriter>();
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
        // A null or empty key clears the text.
        if(key == null || key.Length == 0) {
            valueWithParameters = string.Empty;
        }else {
            valueWithParameters = languageManager.GetTextValue(key);
            // A missing key is logged as an error, and null is then written to the text.
            if(valueWithParameters == null) {
                Debug.LogError("Localization key not found. Key = " + key);
            }
            if(values != null && valueWithParameters != null) {
                for(int i=0;i<values.Length;i++) {
                    // Placeholders are 1-based: with the text "Level {1} of {2}" and values ["3",
                    // "10"] the result is "Level 3 of 10".
                    string placeholder = "{" + (i+1) + "}";
                    valueWithParameters = valueWithParameters.Replace(placeholder, values[i]);
                }
            }
        }

        // Only one target is written, checked in the order MachineWriter, TextMesh, Text.
        if(machineWriter) {
            machineWriter.SetText(valueWithParameters);
        }else if(textMesh) {
            textMesh.text = valueWithParameters;
        }else if (uiText) {
            uiText.text = valueWithParameters;
        }
    }

    void OnDestroy() {
        // Checking HasInstance first avoids reaching Instance when no manager exists during
        // teardown.
        if (LanguageManager.HasInstance) {
            LanguageManager.Instance.OnChangeLanguage -= UpdateText;
        }
    }
}
