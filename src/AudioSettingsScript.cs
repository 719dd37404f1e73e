/*
 * Links the audio settings screen to AudioManager. Start copies the stored volumes and on/off
 * flags into the sliders and buttons, and the two setters pass slider changes back to the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsScript : MonoBehaviour {

    private AudioManager audioManager;

    public Slider musicVolumeSlider;
    public Slider soundVolumeSlider;

    public SoundSettingsButton musicVolumeButton;
    public SoundSettingsButton soundVolumeButton;

    public void Start() {
        audioManager = FindObjectOfType<AudioManager>();        
        // If the sliders' change events are wired to the setters below, these assignments send the
        // values just read straight back to the manager.
        soundVolumeSlider.value = audioManager.GetSoundVolume();
        musicVolumeSlider.value = audioManager.GetMusicVolume();
        soundVolumeButton.SetSoundOn(audioManager.IsSoundEnabled());
        musicVolumeButton.SetSoundOn(audioManager.IsMusicEnabled());
    }

    public void SetSoundVolume(float value) {
        audioManager.SetSoundVolume(value);
    }

    public void SetMusicVolume(float value) {
        audioManager.SetMusicVolume(value);
    }
}
