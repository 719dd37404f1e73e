/*
 * Adds a click sound and an Escape-key shortcut to a UI Button, on top of the base class's show
 * and hide scale behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonScript : ShowHideUIWithScaleAnimation {

	private Button button;

	public bool exitButton = false;
	
	public AudioClip clickSound;
	public AudioClip onEnterSound;
	
	private ApplicationModel applicationModel;


	public override void Start()
	{	
		base.Start();

		button = this.GetComponent<Button>();
		button.onClick.AddListener(() => { OnClick();	});
		applicationModel = FindObjectOfType<ApplicationModel>();
	}
	
	public override void Update()
	{
		base.Update();
		if (exitButton && button.interactable)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Invoking onClick also runs the OnClick listener added in Start, so Escape plays
				// the click sound as a real click does.
				GetComponent<Button>().onClick.Invoke();
			}
		}
	}

	public void OnClick()
	{
		if (button.interactable)
		{
			applicationModel.PlaySound(clickSound);
		}
	}	
}
