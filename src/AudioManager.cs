/*
 * Keeps the sound and music on/off flags and volumes, loads them from PlayerPrefs in Start and
 * hands them to the ApplicationModel found in the scene. Each setter updates its field, forwards
 * the value to ApplicationModel and saves it under the same key that Start reads, so a change
 * lasts into the next launch. The getters only return the cached fields.
 */
using UnityEngine;
using System.Globalization;


public class AudioManager:MonoBehaviour {

	/// <summary>
	/// Found in Start; the setters use it, so they expect Start to have run first.
	/// </summary>
	private ApplicationModel applicationModel;

	/// <summary>
	/// The inspector values act as defaults, because Start passes them as the fallback for any key
	/// that has never been saved.
	/// </summary>
	public float soundVolume = 0.75f;
	public float musicVolume = 1.0f;
	
	private bool soundEnabled = true;
	private bool musicEnabled = true;
	

	public void Start() {
		applicationModel = FindObjectOfType<ApplicationModel>();
		//load settings
		try
		{
			// bool.ToString writes True or False, which bool.Parse reads back; if a stored string
			// fails to parse, the empty catch leaves the field at its default.
			soundEnabled = bool.Parse(PlayerPrefs.GetString("SoundEnable", soundEnabled.ToString()));
		}
		catch(System.Exception e)
		{}

		try
		{
			musicEnabled = bool.Parse(PlayerPrefs.GetString("MusicEnable", musicEnabled.ToString()));
		}
		catch(System.Exception e)
		{}

		try
		{
			// Volumes are saved and read back in the invariant culture, so a change of locale keeps them.
			soundVolume = float.Parse(PlayerPrefs.GetString("SoundVolume", soundVolume.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		}
		catch(System.Exception e)
		{}
		
		try
		{
			musicVolume = float.Parse(PlayerPrefs.GetString("MusicVolume", musicVolume.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		}
		catch(System.Exception e)
		{}
		
		// Apply settings
		applicationModel.SetSoundEnable(soundEnabled);
		applicationModel.SetMusicEnable(musicEnabled);
		applicationModel.SetSoundVolume(soundVolume);
		applicationModel.SetMusicVolume(musicVolume);
	}
	
	public bool IsSoundEnabled()
	{
		return soundEnabled;
	}

	public bool IsMusicEnabled()
	{
		return musicEnabled;
	}
	
	public void SoundSetEnable(bool enable)
	{
		soundEnabled = enable;
		applicationModel.SetSoundEnable(enable);
		PlayerPrefs.SetString("SoundEnable", enable.ToString());
	}
	
	public void MusicSetEnable(bool enable)
	{
		musicEnabled = enable;
		applicationModel.SetMusicEnable(enable);
		PlayerPrefs.SetString("MusicEnable", enable.ToString());
	}
	
	public float GetSoundVolume()
	{	
		return soundVolume;
	}
	
	public float GetMusicVolume()
	{
		return musicVolume;
	}
	
	public void SetSoundVolume(float value)
	{
		soundVolume = value;
		applicationModel.SetSoundVolume(value);	
		PlayerPrefs.SetString("SoundVolume", value.ToString(CultureInfo.InvariantCulture));
	}
	
	public void SetMusicVolume(float value)
	{
		musicVolume = value;
		applicationModel.SetMusicVolume(value);
		PlayerPrefs.SetString("MusicVolume", value.ToString(CultureInfo.InvariantCulture));
	}
	
}
