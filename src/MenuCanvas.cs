/*
 * Drives the main menu as a panel state machine. A request goes through ChangePanel, which starts
 * the hide animations on the current panel and stores the target in nextPanel. Update then waits
 * until no animated element except the key counter is still visible, and calls StartPanel, which
 * swaps the active panel, plays its show animations and refreshes that panel's buttons. Camera
 * zooms and fades run through MenuCamera with callbacks into this class, and each callback clears
 * the camera delegate. Flags set before the menu closes decide where StartMenu resumes when the
 * menu opens again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCanvas : MonoBehaviour
{
	/// <summary>
	/// Values double as indices into panels, so the panels array needs one object per value in this
	/// order; PanelsCount only gives the count.
	/// </summary>
	public enum MenuPanels
	{
		EmptyPanel,
		StartScreenPanel,
		MainMenuPanel,
		ExitPanel,
		NewGamePanel,
		NewGameConfirmPanel,
		StageSelect,
		LevelSelect,
		CreditsPanel,
		SettingsPanel,
		LanguagesPanel,
		AudioPanel,
		ExtrasPanel,
		AchievmentsPanel,
		MoviesPanel,
		PanelsCount
	};

	private ApplicationModel applicationModel;

	/// <summary>
	/// Target queued by ChangePanel and consumed by Update; -1 means nothing is pending.
	/// </summary>
	int nextPanel = -1;
	/// <summary>
	/// Panel that was current when ChangePanel last ran; BackFromAudio returns to it.
	/// </summary>
	int previousPanel = -1;

	public GameObject[] panels;
	/// <summary>
	/// Indexed by stage number minus one, so stage 1 uses element 0.
	/// </summary>
	public GameObject[] stagePanels;

	GameObject currentPanel;

	public Animator unlockSegmentQuestion;
	public Animator unlockSegmentKeysNotEnought;
	public Localization keyPriceText;
	public Localization keyPriceNotEnoughtText;
	public KeyCounterScript keyCounter;
	/// <summary>
	/// While true, level, tutorial and segment clicks are ignored, so a second unlock popup can't
	/// open over the first.
	/// </summary>
	bool isQuestionOnScreen = false;

	public Button backFromLevelSelectButton;

	public float newSegmentAnimationShowDelay = 0.3f;
	/// <summary>
	/// Countdown in seconds; Update fires the new segment animation once when it reaches zero.
	/// </summary>
	float newSegmentAnimationToShowTimeLeft = 0f;
	public Animator newSegmentUnlockedAnimation;

	/// <summary>
	/// Segment whose popup is open, or -1 when there is none.
	/// </summary>
	int clickedSegment = -1;

	public Button continueButton;
	public Button outroButton;
	public GameObject soundButton;

	public AudioClip[] stageClickSound;
	public AudioClip stageLockedSound;
	public AudioClip stageUnlockSound;

	public AudioClip segmentClickSound;
	public AudioClip segmentLockSound;
	public AudioClip segmentUnlockSound;

	public AudioClip levelClickSound;
	public AudioClip levelLockedSound;

	/// <summary>
	/// Linear search of the first PanelsCount entries; returns -1 when currentPanel is null or
	/// isn't one of them.
	/// </summary>
	int GetCurrentPanelId()
	{
		for (int i = 0; i < (int)MenuPanels.PanelsCount; i++)
		{
			if (currentPanel == panels[i])
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Doesn't switch at once: it hides the current panel's animated elements and queues the target
	/// for Update. If it is called twice before Update runs, only the last target is kept, and
	/// previousPanel still comes from the unchanged currentPanel.
	/// </summary>
	private void ChangePanel(MenuPanels panel)
	{
		if (panel == MenuPanels.AchievmentsPanel)
		{
			// When online achievements are available, the platform view opens instead and the
			// current panel stays as it is.
			if (applicationModel.IsAchievementOnline() && applicationModel.HasOnlineAchievements())
			{
				applicationModel.OnlineAchievementsButtonClicked();
				return;
			}
		}

        // The start screen is skipped here and in StartPanel, so it gets no scale animations.
        if(currentPanel != null && currentPanel != panels[(int)MenuPanels.StartScreenPanel])
        {
			ShowHideUIWithScaleAnimation[] animations = currentPanel.GetComponentsInChildren<ShowHideUIWithScaleAnimation>();

			foreach (var animation in animations)
			{
				if (animation.isActiveAndEnabled)
				{
					animation.Hide();
				}
			}
		}

		// Leaving the audio panel brings back the sound button that StartPanel hid on entry.
		if (currentPanel == panels[(int)MenuPanels.AudioPanel])
		{
			applicationModel.SetSoundButtonVisible(true);
		}

		previousPanel = GetCurrentPanelId();
		nextPanel = (int)panel;
	}

	/// <summary>
	/// Gate for Update before switching panels and for IsMenuReadyToDestroyed. The key counter is
	/// skipped, so its visibility never holds up a transition.
	/// </summary>
	bool IsAnyButtonVisible()
	{
		if (currentPanel == null)
		{
			return false;
		}

		ShowHideUIWithScaleAnimation[] animations = currentPanel.GetComponentsInChildren<ShowHideUIWithScaleAnimation>();

		foreach (var animation in animations)
		{
			if (animation.GetComponent<KeyCounterScript>() != null)//don't wait for key counter
			{
				continue;
			}

			if (animation.IsVisible())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Does the switch queued by ChangePanel. The current stage's panel is turned off when leaving
	/// level select and on when entering it. Inactive children are collected, but only those active
	/// and enabled after the panel turns on get Show.
	/// </summary>
	public void StartPanel(int panel)
	{
		if (currentPanel == panels[(int)MenuPanels.LevelSelect])
			stagePanels[applicationModel.currentStage - 1].SetActive(false);

		if (panel == (int)MenuPanels.LevelSelect)
			stagePanels[applicationModel.currentStage-1].SetActive(true);

		if (panel == (int)MenuPanels.AudioPanel)
		{
			applicationModel.SetSoundButtonVisible(false);
		}

		if (currentPanel)
		{
			currentPanel.SetActive(false);
		}

		currentPanel = panels[panel];
		currentPanel.SetActive(true);

		if (currentPanel != panels[(int)MenuPanels.StartScreenPanel])
		{
			ShowHideUIWithScaleAnimation[] animations = currentPanel.GetComponentsInChildren<ShowHideUIWithScaleAnimation>(true);

			foreach (var animation in animations)
			{
				if (animation.isActiveAndEnabled)
				{
					animation.Show();
				}
			}
		}

		// Per-panel refresh: Continue needs saved progress, the outro needs the last level done,
		// and the select and achievement panels reread player state.
		if (panel == (int)MenuPanels.NewGamePanel)
		{
			if (applicationModel.GetPlayerProgress() == null)
			{
				continueButton.interactable = false;
			}
			else
			{
				continueButton.interactable = true;
			}
		}
		else
		if (panel == (int)MenuPanels.MoviesPanel)
		{
			PlayerProgress playerProgress = applicationModel.GetPlayerProgress();

			if (playerProgress != null && playerProgress.IsLastLevelComplete())
			{
				outroButton.interactable = true;
			} else
			{
				outroButton.interactable = false;
			}
		}
		else
		if (panel == (int)MenuPanels.StageSelect)
		{
			UpdateStagesPanel();
		}
		else
		if (panel == (int)MenuPanels.LevelSelect)
		{
			UpdateLevelsAndSegmentsPanel();
		}
		else
		if (panel == (int)MenuPanels.AchievmentsPanel)
		{
			UpdateAchievementsPanel();
		}
	}

	// Use this for initialization
	public void Start ()
	{
		applicationModel = FindObjectOfType<ApplicationModel>();
	}

	//state machine beginning
	bool levelsToShow = false;
	/// <summary>
	/// Runs each time the menu opens. The first call, with no panel yet, goes to the start screen.
	/// Later calls act on the first flag set, in the order below, and clear it; with none set, the
	/// level list opens. For example, after NewGame sets backFromIntro, the camera fades in and the
	/// menu ends on stage select.
	/// </summary>
	public void StartMenu()
	{
		if (currentPanel == null)
		{
			ChangePanel(MenuPanels.StartScreenPanel);
		}
		else
		if(goToStageSelectFromLevelSelect == true)
		{
			BackFromLevelSelect();
			goToStageSelectFromLevelSelect = false;
			levelsToShow = false;
		}
		else
		if (goToStageSelectFromOutro == true)
		{
			keyCounter.Hide();
			FindObjectOfType<MenuCamera>().StartFadeInAnimation(FadeInFromIntroOrOutroFinished);
			goToStageSelectFromOutro = false;
			levelsToShow = false;
		}

		else
		if (levelsToShow == true)
		{
			ShowLevelsPanel();
			levelsToShow = false;
		}
		else
		if (backFromIntro == true)
		{
			backFromIntro = false;
			FindObjectOfType<MenuCamera>().StartFadeInAnimation(FadeInFromIntroOrOutroFinished);
		}
		else
		if (backFromIntroOrOutroToMovies == true)
		{
			backFromIntroOrOutroToMovies = false;
			FindObjectOfType<MenuCamera>().StartFadeInAnimation(FadeInFromIntroOrOutroFinishedInMovies);
		}
		else
		{
			ShowLevelsPanel();
		}
	}

	/// <summary>
	/// Camera fade-in callback. If the player opened the audio panel during the fade, that panel
	/// stays open and only its back target becomes stage select.
	/// </summary>
	public void FadeInFromIntroOrOutroFinished()
	{
		FindObjectOfType<MenuCamera>().SetAnimationFinishedDelegate(null);

		if (currentPanel == panels[(int)MenuPanels.AudioPanel])
		{
			previousPanel = (int)MenuPanels.StageSelect;
		}
		else
			ChangePanel(MenuPanels.StageSelect);
	}

	/// <summary>
	/// Same as FadeInFromIntroOrOutroFinished, but it leads to the movies panel.
	/// </summary>
	public void FadeInFromIntroOrOutroFinishedInMovies()
	{
		FindObjectOfType<MenuCamera>().SetAnimationFinishedDelegate(null);

		if (currentPanel == panels[(int)MenuPanels.AudioPanel])
		{
			previousPanel = (int)MenuPanels.MoviesPanel;
		}
		else
			ChangePanel(MenuPanels.MoviesPanel);
	}

	//to main menu {1}
	public void StartScreenFinished()
	{
		ChangePanel(MenuPanels.MainMenuPanel);
		soundButton.SetActive(true);
	}

	//from main menu to new game selection 
	public void StartGameClicked()
	{
		ChangePanel(MenuPanels.NewGamePanel);
	}

	//start game from main menu {2.1}
	public void ContinueGameClicked()
	{
		// The empty panel hides all buttons during the zoom; the callback opens stage select
		// because toNewGame is false.
		ChangePanel(MenuPanels.EmptyPanel);
		FindObjectOfType<MenuCamera>().StartZoomInAnimation(StateChangeScreenZoomInFinished);
	}

	//create new game
	void NewGame()
	{
		// Progress is created before the menu closes; backFromIntro makes the next StartMenu fade
		// back to stage select.
		applicationModel.CreatePlayerProgress();

		FindObjectOfType<MenuCamera>().StartFadeOutAnimation(FadeOutToIntroFinished);

		backFromIntro = true;
		applicationModel.CloseMenu(true, false, true);
	}

	public void FadeOutToIntroFinished()
	{
		FindObjectOfType<MenuCamera>().SetAnimationFinishedDelegate(null);
	}

	//new game after confirm checking {2.2}
	public void NewGameClicked()
	{
		// Without saved progress there is nothing to overwrite, so the confirmation panel is
		// skipped.
		if (applicationModel.GetPlayerProgress() == null)
		{
			toNewGame = true;

			ChangePanel(MenuPanels.EmptyPanel);
			FindObjectOfType<MenuCamera>().StartZoomInAnimation(StateChangeScreenZoomInFinished);
		}
		else
		{
			ChangePanel(MenuPanels.NewGameConfirmPanel);
		}
	}

	/// <summary>
	/// Read and cleared by StateChangeScreenZoomInFinished to choose between a new game and stage
	/// select.
	/// </summary>
	bool toNewGame = false;
	public void NewGameConfirmClicked()
	{
		toNewGame = true;

		ChangePanel(MenuPanels.EmptyPanel);
		FindObjectOfType<MenuCamera>().StartZoomInAnimation(StateChangeScreenZoomInFinished);
	}

	//state change {2.3}
	public void StateChangeScreenZoomInFinished()
	{
		// The delegate must be cleared, since IsMenuReadyToDestroyed treats a non-null camera
		// delegate as an animation still running.
		FindObjectOfType<MenuCamera>().SetAnimationFinishedDelegate(null);

		if (toNewGame == true)
		{
			toNewGame = false;
			NewGame();
		}
		else
		{
			ChangePanel(MenuPanels.StageSelect);
		}
	}

	public void StateChangeScreenZoomOutFinished()
	{
		ChangePanel(MenuPanels.NewGamePanel);
		FindObjectOfType<MenuCamera>().SetAnimationFinishedDelegate(null);
	}

	//to level or stage select {3}
	public void OnStageSelected(int stage)
	{
		// Only unlocked stages play their click sound, indexed stage minus one, and hand over to
		// ApplicationModel; locked stages just play the locked sound.
		if (applicationModel.GetPlayerProgress().IsStageUnlocked(stage))
		{
			applicationModel.PlaySound(stageClickSound[stage - 1]);
			ChangePanel(MenuPanels.EmptyPanel);
			applicationModel.StageSelected(stage);
		}
		else
		{
			applicationModel.PlaySound(stageLockedSound);
		}
	}

	void ShowLevelsPanel()
	{
		ChangePanel(MenuPanels.LevelSelect);

		keyCounter.Show();
	}

	/// <summary>
	/// If this stage's tutorial hasn't been shown yet, the tutorial starts and the menu closes;
	/// levelsToShow makes StartMenu open the level list on return.
	/// </summary>
	public void StageSelectionAnimFinished()
	{
		if (applicationModel.GetPlayerProgress().IsTutorialDisplayedOnce(applicationModel.GetCurrentStage()))
		{
			ShowLevelsPanel();
		}
		else
		{
			applicationModel.TutorialSelected();
			applicationModel.CloseMenu(false, false, false);

			levelsToShow = true;
		}
	}

	/// <summary>
	/// Refreshes every SegmentScript and LevelButtonScript found in the scene, then the key count.
	/// </summary>
	void UpdateLevelsAndSegmentsPanel()
	{
		SegmentScript[] scripts = FindObjectsOfType<SegmentScript>();

		foreach (var script in scripts)
		{
			script.UpdateState();
		}

		LevelButtonScript[] levelScripts = FindObjectsOfType<LevelButtonScript>();

		foreach (var script in levelScripts)
		{
			script.UpdateState();
		}

		keyCounter.UpdateText();
	}

	void UpdateStagesPanel()
	{
		StageButtonScript[] stageScripts = FindObjectsOfType<StageButtonScript>();

		foreach (var script in stageScripts)
		{
			script.UpdateState();
		}
	}

	void UpdateAchievementsPanel()
	{
		Achievement[] achievements = FindObjectsOfType<Achievement>();

		foreach (var achievement in achievements)
		{
			achievement.UpdateState();
		}
	}

	public void OnLevelSelected(int level)
	{
		if (isQuestionOnScreen)
		{
			return;
		}

		if (applicationModel.IsLevelUnlockedFromCurrentStage(level))
		{
			applicationModel.PlaySound(levelClickSound);
			applicationModel.LevelSelected(level);

			ChangePanel(MenuPanels.EmptyPanel);
			applicationModel.CloseMenu(false, false, false);
		}
		else
		{
			applicationModel.PlaySound(levelLockedSound);
		}
	}

	public void TutorialClicked()
	{
		if (isQuestionOnScreen)
		{
			return;
		}

		applicationModel.PlaySound(levelClickSound);
		applicationModel.TutorialSelected();

		ChangePanel(MenuPanels.EmptyPanel);
		applicationModel.CloseMenu(false, false, false);
	}

	/// <summary>
	/// Unlocked segments do nothing. A locked one opens one of two popups, picked by whether it can
	/// be bought now; each shows the key price and disables the back button until QuestionClosed.
	/// clickedSegment is stored so UnlockSegment knows the target.
	/// </summary>
	public void SegmentClicked(int segment)
	{
		if (isQuestionOnScreen)
		{
			return;
		}

		clickedSegment = segment;

		if (applicationModel.GetPlayerProgress().IsSegmentUnlocked(applicationModel.GetCurrentStage(), segment))
		{
			return;
		}

		if (applicationModel.CanSegmentBeUnlockedAndBuyed(applicationModel.GetCurrentStage(), segment))
		{
			backFromLevelSelectButton.interactable = false;
			applicationModel.PlaySound(segmentClickSound);
			keyPriceText.values = new string[] { applicationModel.GetSegmentKeyPrice(applicationModel.GetCurrentStage(), segment).ToString() };
			keyPriceText.UpdateText(SmartLocalization.LanguageManager.Instance);
			unlockSegmentQuestion.gameObject.SetActive(true);
			unlockSegmentQuestion.SetBool("visible", true);
			isQuestionOnScreen = true;
		}
		else
		{
			backFromLevelSelectButton.interactable = false;
			applicationModel.PlaySound(segmentLockSound);
			keyPriceNotEnoughtText.values = new string[] { applicationModel.GetSegmentKeyPrice(applicationModel.GetCurrentStage(), segment).ToString() };
			keyPriceNotEnoughtText.UpdateText(SmartLocalization.LanguageManager.Instance);
			unlockSegmentKeysNotEnought.gameObject.SetActive(true);
			unlockSegmentKeysNotEnought.SetBool("visible", true);
			isQuestionOnScreen = true;
		}
	}

	public void SegmentKeysNotEnoughtOKButtonClicked()
	{
		// Only starts the hide animation; QuestionClosed deactivates the object later.
		unlockSegmentKeysNotEnought.SetBool("visible", false);
		isQuestionOnScreen = false;
		clickedSegment = -1;
	}

	public void SegmentUnlockCancel()
	{
		unlockSegmentQuestion.SetBool("visible", false);
		isQuestionOnScreen = false;
		clickedSegment = -1;
	}

	//animation ended, animation state machine invokes this function since it can't invoke functions in disabled objects
	public void QuestionClosed()
	{
		backFromLevelSelectButton.interactable = true;
		unlockSegmentQuestion.gameObject.SetActive(false);
		unlockSegmentKeysNotEnought.gameObject.SetActive(false);
	}

	/// <summary>
	/// Checks again that the stored segment can be bought and rejects values below 1, such as the
	/// -1 left by a cancel. On success the panel refreshes and the new segment animation is
	/// scheduled after newSegmentAnimationShowDelay.
	/// </summary>
	public void UnlockSegment()
	{
		if (clickedSegment >= 1 &&
		applicationModel.CanSegmentBeUnlockedAndBuyed(applicationModel.GetCurrentStage(), clickedSegment))
		{
			applicationModel.PlaySound(segmentUnlockSound);
			unlockSegmentQuestion.SetBool("visible", false);

			applicationModel.UnlockSegment(applicationModel.GetCurrentStage(), clickedSegment);
			isQuestionOnScreen = false;
			clickedSegment = -1;

			UpdateLevelsAndSegmentsPanel();

			newSegmentAnimationToShowTimeLeft = newSegmentAnimationShowDelay;
		}
	}

	/// <summary>
	/// Clears popup state and hides the key counter before handing the transition to
	/// ApplicationModel.
	/// </summary>
	public void BackFromLevelSelect()
	{
		keyCounter.Hide();

		unlockSegmentQuestion.SetBool("visible", false);
		unlockSegmentKeysNotEnought.SetBool("visible", false);
		isQuestionOnScreen = false;

		ChangePanel(MenuPanels.EmptyPanel);
		applicationModel.BackToStageSelecion();
	}

	public void BackToStageSelectionAnimFinished()
	{
		ChangePanel(MenuPanels.StageSelect);
	}

	public void BackFromStageSelect()
	{
		ChangePanel(MenuPanels.EmptyPanel);
		// The empty panel hides buttons during the zoom-out; the callback lands on the new game
		// panel.
		FindObjectOfType<MenuCamera>().StartZoomOutAnimation(StateChangeScreenZoomOutFinished);
	}

	bool backFromIntro = false;
	public void IntroButtonClicked()
	{
		ChangePanel(MenuPanels.EmptyPanel);

		// Intro and outro share this flag, so the next StartMenu after either fades in to the
		// movies panel.
		backFromIntroOrOutroToMovies = true;

		applicationModel.CloseMenu(true, false, true);
		FindObjectOfType<MenuCamera>().StartFadeOutAnimation(FadeOutToIntroFinished);
	}

	bool backFromIntroOrOutroToMovies = false;
	public void OutroButtonClicked()
	{
		ChangePanel(MenuPanels.EmptyPanel);

		backFromIntroOrOutroToMovies = true;

		applicationModel.CloseMenu(false, true, true);
		FindObjectOfType<MenuCamera>().StartFadeOutAnimation(FadeOutToIntroFinished);
	}

	public void NewGameCancelClicked()
	{
		ChangePanel(MenuPanels.NewGamePanel);
	}

	public void BackFromNewGame()
	{
		ChangePanel(MenuPanels.MainMenuPanel);
	}

	public void ExitClicked()
	{
		ChangePanel(MenuPanels.ExitPanel);
	}

	public void ExitConfirm()
	{
		Application.Quit();
	}

	public void ExitCanceled()
	{
		ChangePanel(MenuPanels.MainMenuPanel);
	}

	public void ExtrasButtonClicked()
	{
		ChangePanel(MenuPanels.ExtrasPanel);
	}

	public void BackFromExtras()
	{
		ChangePanel(MenuPanels.MainMenuPanel);
	}

	public void AchievmentButtonClicked()
	{
		ChangePanel(MenuPanels.AchievmentsPanel);
	}

	public void BackFromAchievments()
	{
		ChangePanel(MenuPanels.MainMenuPanel);
	}

	public void MoviesButtonClicked()
	{
		ChangePanel(MenuPanels.MoviesPanel);
	}

	public void BackFromMovies()
	{
		ChangePanel(MenuPanels.ExtrasPanel);
	}

	public void CreditsButtonClicked()
	{
		ChangePanel(MenuPanels.CreditsPanel);
	}

	public void BackFromCredits()
	{
		ChangePanel(MenuPanels.ExtrasPanel);
	}

	public void SettingsButtonClicked()
	{
		ChangePanel(MenuPanels.SettingsPanel);
	}

	public void BackFromSettings()
	{
		ChangePanel(MenuPanels.MainMenuPanel);
	}

	public void LanguagesButtonClicked()
	{
		ChangePanel(MenuPanels.LanguagesPanel);
	}

	public void BackFromLanguages()
	{
		ChangePanel(MenuPanels.SettingsPanel);
	}

	public void AudioButtonClicked()
	{
		ChangePanel(MenuPanels.AudioPanel);
	}

	public void SoundButtonClicked()
	{
		// Skipped while already on audio, so previousPanel never becomes the audio panel itself
		// and BackFromAudio still leads out.
		if(currentPanel != panels[(int)MenuPanels.AudioPanel])
		{
			ChangePanel(MenuPanels.AudioPanel);
		}
	}

	public void BackFromAudio()
	{
		// previousPanel was taken when the audio panel was requested, so this returns to where the
		// player came from.
		ChangePanel((MenuPanels)previousPanel);
	}

	bool goToStageSelectFromLevelSelect = false;
	public void GoToStageSelectFromLevelSelectOrGame()
	{
		// Only sets a flag; StartMenu acts on it the next time the menu opens.
		goToStageSelectFromLevelSelect = true;
	}

	bool goToStageSelectFromOutro = false;
	public void GoToStageSelectFromOutro()
	{
		goToStageSelectFromOutro = true;
	}

	/// <summary>
	/// Ready when the current panel shows no animated element, key counter aside, and any
	/// MenuCamera present has no pending callback.
	/// </summary>
	public bool IsMenuReadyToDestroyed()
	{
		MenuCamera camera = FindObjectOfType<MenuCamera>();

		return !(IsAnyButtonVisible() || (camera && camera.GetAnimationFinishedDelegate() != null));
	}

	// Update is called once per frame
	public void Update ()
	{
		// Escape quits only from the start screen.
		if (currentPanel == panels[(int)MenuPanels.StartScreenPanel] && Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

		if (nextPanel >= 0 && !IsAnyButtonVisible())
		{
			StartPanel(nextPanel);
			nextPanel = -1;
		}

		// Example: with the 0.3 s delay and frames of about 0.0167 s at 60 fps, the trigger fires
		// on about the 18th frame; the reset to 0 keeps it from firing again.
		if (newSegmentAnimationToShowTimeLeft > 0f)
		{
			newSegmentAnimationToShowTimeLeft -= Time.deltaTime;
			if(newSegmentAnimationToShowTimeLeft <= 0f)
			{
				newSegmentUnlockedAnimation.SetTrigger("show");
				newSegmentAnimationToShowTimeLeft = 0f;
			}
		}
	}
}
