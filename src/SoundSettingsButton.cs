using UnityEngine;

/// <summary>
/// One script serves both the music toggle and the sound-effects toggle, chosen by isMusicButton.
/// </summary>
public class SoundSettingsButton : MonoBehaviour
{
	public GameObject soundOnButton;
	public GameObject soundOffButton;

	public bool isMusicButton;

	AudioManager audioSettings;
	
	public void Start ()
	{
		audioSettings = FindObjectOfType<AudioManager>();
	}
	
	public void ButtonClicked()
	{
		if (isMusicButton)
		{
			// The new state is the inverse of what AudioManager reports, so the button always
			// mirrors the stored setting.
			bool enabled = !audioSettings.IsMusicEnabled();

			audioSettings.MusicSetEnable(enabled);

			SetSoundOn(enabled);
		}
		else
		{
			bool enabled = !audioSettings.IsSoundEnabled();

			audioSettings.SoundSetEnable(enabled);

			SetSoundOn(enabled);
		}
	}
	
	/// <summary>
	/// Exactly one of the two button graphics is active at a time.
	/// </summary>
	public void SetSoundOn(bool on)
	{
		if (on)
		{
			soundOnButton.SetActive(true);
			soundOffButton.SetActive(false);
		}
		else
		{
			soundOnButton.SetActive(false);
			soundOffButton.SetActive(true);
		}
	}
}
