using UnityEngine;
using SmartLocalization;

/// <summary>
/// Holds the text key of a voice line. The clip comes from the current language, so a key without
/// a clip plays nothing.
/// </summary>
public class Voice : MonoBehaviour {

    public string textKey;

    public void PlayVoice() {
        PlayVoiceByTextKey(textKey, null);
    }

    /// <summary>
    /// With no model given, the one in the scene is used.
    /// </summary>
    public static void PlayVoiceByTextKey(string key, ApplicationModel applicationModel) {
        if (applicationModel == null) {
            applicationModel = Object.FindObjectOfType<ApplicationModel>();
        }
        applicationModel.PlayVoice(LanguageManager.Instance.GetAudioClip(key));
    }
}
