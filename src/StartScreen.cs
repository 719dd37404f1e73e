/*
 * Leaves the start screen when this object is clicked or any key is pressed, telling the menu to
 * move on to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization;

public class StartScreen : MonoBehaviour
{
	public MenuCanvas menu;
	public Localization startText;
	public AudioClip startSound;

	private ApplicationModel applicationModel;

	void OnMouseDown() 
	{
		menu.StartScreenFinished();
	}

	public void Start()
	{
		applicationModel = FindObjectOfType<ApplicationModel>();

		startText.key = "MENU_START_GAME_MOBILE";
	}

	public void Update()
	{
		// Only this path plays the start sound; OnMouseDown skips it.
		if (Input.anyKey)
		{
			applicationModel.PlaySound(startSound);
			menu.StartScreenFinished();
		}
	}
}
