/*
 * Runs an intro or outro sequence by forwarding its events to ApplicationModel: sound and voice
 * playback, the finish and close notifications, and a skip on the Escape key. Awake finds the
 * model and takes the skip button from IntroOutroCanvas. The button's ShowHideUIWithScaleAnimation
 * children are shown when the sequence starts and hidden when it closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroOrOutroScript : MonoBehaviour {

    public List<AudioClip> sounds;
    private ApplicationModel applicationModel;
    public GameObject skipButton;

    /// <summary>
    /// The int argument is ignored.
    /// </summary>
    public void IntroFinished(int value) {
        applicationModel.IntroOrOutroFinished();
    }

    public void PlaySound(int sound) {
        // The sound argument is an index into the sounds list.
        applicationModel.PlaySound(sounds[sound]);
    }

    public void PlayVoice(string key) {
        // The clip is fetched by key from the language manager, so it follows the active language.
        AudioClip voice = SmartLocalization.LanguageManager.Instance.GetAudioClip(key);
        applicationModel.PlayVoice(voice);
    }

    public void MusicFade() {
        applicationModel.CloseIntroOrOutro();
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            applicationModel.SkipIntroOrOutro();
        }
    }

    public void CloseIntroOrOutro() {
        ShowHideUIWithScaleAnimation[] scripts = skipButton.GetComponentsInChildren<ShowHideUIWithScaleAnimation>();
        foreach (ShowHideUIWithScaleAnimation script in scripts) {
            script.Hide();
        }
    }

    public void StartIntroOrOutro() {
        ShowHideUIWithScaleAnimation[] scripts = skipButton.GetComponentsInChildren<ShowHideUIWithScaleAnimation>();
        foreach (ShowHideUIWithScaleAnimation script in scripts) {
            script.Show();
        }
    }

    void Awake() {
        applicationModel = UnityEngine.Object.FindObjectOfType<ApplicationModel> ();

        IntroOutroCanvas introOutroCanvas = UnityEngine.Object.FindObjectOfType<IntroOutroCanvas> ();
        // This overwrites any skipButton set in the Inspector with the canvas's button.
        skipButton = introOutroCanvas.skipButton;
    }

    // Use this for initialization
    void Start() {
        // Passing true includes inactive children, so texts enabled later are also moved to the
        // "Counters" sorting layer.
        TextMesh[] texts = GetComponentsInChildren<TextMesh>(true);
        foreach (TextMesh text in texts) {
            UnityEngine.Renderer renderer = text.GetComponent<UnityEngine.Renderer>();
            renderer.sortingLayerName = "Counters";
            renderer.sortingOrder = 0;
        }
    }

}
