/*
 * Plays a click sound through ApplicationModel on each value change of the attached slider while
 * it is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderScript : MonoBehaviour {
	Slider slider;

	public AudioClip clickSound;
	public AudioClip onEnterSound;
	private ApplicationModel applicationModel;


	// Use this for initialization
	public void Start ()
	{
		slider = GetComponent<Slider>();
		// The listener is added in Start, so value changes before Start play nothing.
		slider.onValueChanged.AddListener(OnClick);

		applicationModel = FindObjectOfType<ApplicationModel>();
	}

	public void OnClick (float value)
	{
		if (slider.interactable)
		{
			applicationModel.PlaySound(clickSound);
		}
	}
}
