/*
 * Toggles music or sound effects in AudioManager, chosen by isMusicButton, and swaps the on and
 * off icons to match.
 */
using UnityEngine;

public class SoundSettingsButton : MonoBehaviour
{
	public GameObject soundOnButton;
	public GameObject soundOffButton;

	public bool isMusicButton;

	AudioManager audioManager;
	
	public void Start ()
	{
		audioManager = FindObjectOfType<AudioManager>();
	}
	
	public void ButtonClicked()
	{
		if (isMusicButton)
		{
			// The new value is the inverse of the manager's current state, so the icon follows the
			// manager.
			bool musicEnabled = !audioManager.IsMusicEnabled();

			audioManager.MusicSetEnable(musicEnabled);

			SetSoundOn(musicEnabled);
		}
		else
		{
			bool soundEnabled = !audioManager.IsSoundEnabled();

			audioManager.SoundSetEnable(soundEnabled);

			SetSoundOn(soundEnabled);
		}
	}
	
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
