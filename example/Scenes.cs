/*
 * Registers the data folder, the prefabs and the achievement icons with EngineHost, and registers
 * a builder for each of the two scenes. Register must run first, because BuildMain reads the
 * prefabs and backgrounds stored in the static fields. BuildMain sets fonts and clickSound before
 * calling any helper, since Btn, Label and Slider assign those fields to each object they create.
 * BuildMain then creates ApplicationModel, the menu and game canvases, the achievement
 * notification and the intro and outro canvas. It links each button's onClick to the model or
 * canvas method it calls. Helpers such as Btn, Label, Dialog and YesNo give every control of a
 * kind the same set of components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes as Unity's editor holds them: scene 0 runs LoadingScene, scene 1 is the
/// main scene with ApplicationModel, both canvases and their panels. Objects are named for what
/// they are ("...Panel", buttons by what they do), so that typed commands can tap them by name.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by Register and read by BuildMain when scene 1 is built.
	/// </summary>
	static GameObject menuPrefab, gamePrefab, introPrefab, outroPrefab;
	static List<GameObject> backgrounds;
	/// <summary>
	/// fonts is null until BuildMain assigns it, so any Label created before then would give its
	/// FontSwitcher no list.
	/// </summary>
	static List<Font> fonts;
	/// <summary>
	/// Every Btn and Slider is given this clip, so BuildMain creates it before building any
	/// control.
	/// </summary>
	static AudioClip clickSound;

	public static void Register(string dataDir)
	{
		// The data path is set before any prefab is built or registered.
		EngineHost.SetDataPath(dataDir);
		menuPrefab = MenuPrefabs.BuildMenu();
		gamePrefab = GamePrefab.Build();
		introPrefab = MenuPrefabs.BuildIntro();
		outroPrefab = MenuPrefabs.BuildOutro();
		// Only Menu and Game are registered by name; the intro and outro prefabs reach the game
		// through the model's fields in BuildMain.
		EngineHost.RegisterAsset("Menu", menuPrefab);
		EngineHost.RegisterAsset("Game", gamePrefab);
		backgrounds = new List<GameObject>();
		// One background per stage, 1 to 4, each with the same local bounds; BuildMain hands this
		// list to both platform fields.
		for (int stage = 1; stage <= 4; stage++)
		{
			GameObject background = Build.Asset("Stage" + stage + "Background");
			background.AddComponent<SpriteRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(19.2f, 10.8f, 0f));
			backgrounds.Add(background);
		}
		// Achievement icons: AchievementNotification and Achievement load "<prefix><number>".
		for (int number = 1; number <= (int)Achievements.AchievementType.ACHIEVEMENTS_COUNT; number++)
		{
			// The sprite names are what Look prints for an icon, since Describe shows an image's
			// sprite name.
			EngineHost.RegisterAsset("Achievements/on_" + number, new Sprite { name = "unlocked" });
			EngineHost.RegisterAsset("Achievements/off_" + number, new Sprite { name = "locked" });
		}
		// Scene 0 holds only one object, a LoadingScene, created each time the scene loads.
		EngineHost.RegisterScene(0, () => Build.Add<LoadingScene>("LoadingScene"));
		EngineHost.RegisterScene(1, BuildMain);
	}

	static void BuildMain()
	{
		// Assigned before any helper call below, since Label and Btn assign these fields to each
		// control.
		fonts = new List<Font> { new Font("Latin"), new Font("Latin Extended") };
		clickSound = Clip("click");

		ApplicationModel model = Build.Add<ApplicationModel>("ApplicationModel");
		model.stagesCount = 4;
		model.segmentsPerStage = 3;
		// A stage has six levels: the rate-me question comes after the fourth of a stage.
		model.RateMeAfterLevelsCount1 = 4;
		model.stagesNames = new List<string> { "STAGE_NAME_1", "STAGE_NAME_2", "STAGE_NAME_3", "STAGE_NAME_4" };
		// One music clip per stage, in the same order as stagesNames.
		model.gameMusic = new List<AudioClip> { Clip("stage1 music"), Clip("stage2 music"), Clip("stage3 music"), Clip("stage4 music") };
		model.menuMusic = Clip("menu music");
		model.introMusic = Clip("intro music");
		model.outroMusic = Clip("outro music");
		model.backgroundFilesPC = backgrounds;
		// Both platform fields share one list, so either platform branch gets the same
		// backgrounds.
		model.backgroundFilesMobile = backgrounds;
		model.gameBackgroundPosition = new Vector3(0f, 0f, 10f);
		model.gamePrefab = gamePrefab;
		// Each PC and mobile pair points at one prefab.
		model.menuPrefabPC = model.menuPrefabMobile = menuPrefab;
		model.introPrefabPC = model.introPrefabMobile = introPrefab;
		model.outroPrefabPC = model.outroPrefabMobile = outroPrefab;
		Build.Add<AudioManager>("AudioManager");
		LocalizationManager localization = Build.Add<LocalizationManager>("LocalizationManager");
		localization.languageOrder = new List<string> { "en-US", "pl-PL" };

		// The sound button has no label (key null) and starts hidden; the menu canvas gets it
		// through model.soundButton.
		Button sound = Btn("SoundButton", null, model.SoundButtonClicked, null);
		sound.gameObject.SetActive(false);
		model.soundButton = sound.gameObject;
		model.loadingScreen = Label("Loading", null, "MENU_LOADING").gameObject;
		model.loadingScreen.SetActive(false);
		// The menu canvas is built first; storyObject is read from the game canvas, so that line
		// must follow BuildGameCanvas.
		model.menuCanvas = BuildMenuCanvas(model, localization);
		model.gameCanvas = BuildGameCanvas(model);
		model.storyObject = model.gameCanvas.storyPanel;

		AchievementNotification notification = Build.Add<AchievementNotification>("AchievementNotification");
		// Following the pattern Dialog uses, OnAchievementNotificationAnimationFinished is called
		// 2 s after "start" is set true.
		notification.gameObject.AddComponent<Animator>().AddEvent("start", true, 2f, "OnAchievementNotificationAnimationFinished");
		Label("Title", notification.gameObject, "ACHIEVEMENT_UNLOCKED");
		// Only one name label, with no key; Commands.Run reads the Text on names[0] to report a
		// newly unlocked achievement.
		notification.names = new List<Localization> { Label("Name", notification.gameObject, null) };
		notification.nameKeyBase = "ACHIEVEMENT_NAME_";
		// The prefix matches the "Achievements/on_" sprites registered in Register.
		notification.imageFileNamePrefix = "Achievements/on_";
		notification.imageFileNamePostfix = "";
		notification.image = Build.Add<Image>("Icon", notification.gameObject);
		model.achievementNotification = notification;

		IntroOutroCanvas introOutro = Build.Add<IntroOutroCanvas>("IntroOutroCanvas");
		// The skip button calls the model's SkipIntroOrOutro.
		introOutro.skipButton = Btn("Skip", introOutro.gameObject, model.SkipIntroOrOutro, "MENU_SKIP").gameObject;
		// Placed hidden: IntroOrOutroScript shows it when an intro or outro starts.
		introOutro.skipButton.GetComponent<ButtonScript>().Hide();

		// Debug overlay, off in this build.
		GameObject debug = Build.Obj("Debug", null, false);
		Build.Add<Text>("FPS", debug).gameObject.AddComponent<FPSCounter>();
		// The FPS and Login texts sit under the inactive Debug object, yet the model still holds
		// the Login text.
		model.debugLoginText = Build.Add<Text>("Login", debug);
	}

	static MenuCanvas BuildMenuCanvas(ApplicationModel model, LocalizationManager localization)
	{
		MenuCanvas menu = Build.Add<MenuCanvas>("MenuCanvas");
		string[] names = { "EmptyPanel", "StartScreenPanel", "MainMenuPanel", "ExitPanel", "NewGamePanel", "NewGameConfirmPanel",
			"StageSelectPanel", "LevelSelectPanel", "CreditsPanel", "SettingsPanel", "LanguagesPanel", "AudioPanel", "ExtrasPanel",
			"AchievementsPanel", "MoviesPanel" };
		// p[i] is the panel named names[i]; for example, p[2] is MainMenuPanel and p[7] is
		// LevelSelectPanel. Every panel starts inactive.
		GameObject[] p = new GameObject[names.Length];
		for (int i = 0; i < p.Length; i++)
		{
			p[i] = Build.Obj(names[i], menu.gameObject, false);
		}
		menu.panels = p;
		menu.soundButton = model.soundButton;
		// Stage click sounds in stage order, 1 to 4.
		menu.stageClickSound = new AudioClip[] { Clip("stage1"), Clip("stage2"), Clip("stage3"), Clip("stage4") };
		menu.stageLockedSound = Clip("stage locked");
		menu.stageUnlockSound = Clip("stage unlocked");
		menu.segmentClickSound = Clip("segment");
		menu.segmentLockSound = Clip("segment locked");
		menu.segmentUnlockSound = Clip("segment unlocked");
		menu.levelClickSound = Clip("level");
		menu.levelLockedSound = Clip("level locked");
		menu.gameObject.AddComponent<Canvas>();
		menu.gameObject.AddComponent<GUIScaller>().targets = new RectTransform[] { (RectTransform)menu.transform };

		// The start screen has no Button, so tapping StartScreenPanel by name reaches it through
		// Tap's mouse-down and mouse-up path, which its BoxCollider suits.
		StartScreen start = p[1].AddComponent<StartScreen>();
		p[1].AddComponent<BoxCollider>();
		start.menu = menu;
		start.startText = Label("Prompt", p[1], "MENU_START_GAME_MOBILE");
		start.startText.gameObject.AddComponent<BlinkingText>();
		start.startSound = Clip("start");

		Btn("Play", p[2], menu.StartGameClicked, "MENU_PLAY");
		Btn("Extras", p[2], menu.ExtrasButtonClicked, "MENU_EXTRAS");
		Btn("Achievements", p[2], menu.AchievmentButtonClicked, "MENU_ACHIEVEMENTS");
		Btn("Settings", p[2], menu.SettingsButtonClicked, "MENU_SETTINGS");
		// The Exit button is also given to MenuPlatformSpecific, and its HideOnPlatformScript is
		// set to PC.
		Button exit = Btn("Exit", p[2], menu.ExitClicked, "MENU_EXIT", true);
		exit.gameObject.AddComponent<HideOnPlatformScript>().hideOn = HideOnPlatformScript.HideOn.PC;
		p[2].AddComponent<MenuPlatformSpecific>().exitButton = exit.gameObject;

		Label("Question", p[3], "MENU_EXIT_QUESTION");
		YesNo(p[3], menu.ExitConfirm, menu.ExitCanceled, true);

		// Kept on the menu so the menu script can reach Continue directly.
		menu.continueButton = Btn("Continue", p[4], menu.ContinueGameClicked, "MENU_CONTINUE");
		Btn("NewGame", p[4], menu.NewGameClicked, "MENU_NEW_GAME");
		Btn("Back", p[4], menu.BackFromNewGame, "MENU_BACK", true);

		Label("Question", p[5], "MENU_NEW_GAME_QUESTION");
		YesNo(p[5], menu.NewGameConfirmClicked, menu.NewGameCancelClicked, true);

		for (int stage = 1; stage <= 4; stage++)
		{
			// Stage buttons get no listener from Btn; OnClicked is added once the script's fields
			// are set.
			Button button = Btn("Stage" + stage, p[6], null, "STAGE_NAME_" + stage);
			StageButtonScript script = button.gameObject.AddComponent<StageButtonScript>();
			script.stageNumber = stage;
			script.menuCanvas = menu;
			script.animator = button.gameObject.AddComponent<Animator>();
			script.progressText = Label("Progress", button.gameObject, "MENU_STAGE_PROGRESS");
			script.completeObject = Label("Complete", button.gameObject, "MENU_STAGE_COMPLETE").gameObject;
			// The Complete label starts hidden.
			script.completeObject.SetActive(false);
			button.onClick.AddListener(script.OnClicked);
		}
		Btn("Back", p[6], menu.BackFromStageSelect, "MENU_BACK", true);

		menu.backFromLevelSelectButton = Btn("Back", p[7], menu.BackFromLevelSelect, "MENU_BACK", true);
		Btn("Tutorial", p[7], menu.TutorialClicked, "MENU_TUTORIAL");
		// Outside the panels: level select shows it before its panel is switched on.
		menu.keyCounter = KeyCounter(menu.gameObject);
		menu.stagePanels = new GameObject[4];
		for (int stage = 1; stage <= 4; stage++)
		{
			// stagePanels is indexed from 0, so stage 1 goes to index 0.
			menu.stagePanels[stage - 1] = StageMap(menu, stage, p[7]);
		}
		menu.unlockSegmentQuestion = Dialog("UnlockSegmentPanel", p[7], "MENU_UNLOCK_SEGMENT_QUESTION");
		// Returns the Message label, the dialog's first Localization, which the menu fills with
		// the key price.
		menu.keyPriceText = Message(menu.unlockSegmentQuestion);
		YesNo(menu.unlockSegmentQuestion.gameObject, menu.UnlockSegment, menu.SegmentUnlockCancel, true);
		menu.unlockSegmentKeysNotEnought = Dialog("NotEnoughKeysPanel", p[7], "MENU_NOT_ENOUGH_KEYS");
		menu.keyPriceNotEnoughtText = Message(menu.unlockSegmentKeysNotEnought);
		Btn("OK", menu.unlockSegmentKeysNotEnought.gameObject, menu.SegmentKeysNotEnoughtOKButtonClicked, "MENU_OK", true);
		// The unlock animation sits directly under the level select panel.
		menu.newSegmentUnlockedAnimation = Build.Add<Animator>("NewSegmentUnlocked", p[7]);

		Label("Credits", p[8], "MENU_CREDITS_TEXT");
		Btn("Back", p[8], menu.BackFromCredits, "MENU_BACK", true);

		Btn("Languages", p[9], menu.LanguagesButtonClicked, "MENU_LANGUAGES");
		Btn("Audio", p[9], menu.AudioButtonClicked, "MENU_AUDIO");
		Button full = Btn("FullScreen", p[9], null, "MENU_WINDOWED");
		FullScreenButtonScript fullScreen = full.gameObject.AddComponent<FullScreenButtonScript>();
		fullScreen.screenManager = full.gameObject.AddComponent<ScreenManager>();
		// Passing true finds the Localization on the button's Label.
		fullScreen.localization = full.GetComponentInChildren<Localization>(true);
		// Unticked, as in a desktop build: its Start hides the button, which phones have no use for.
		fullScreen.enabled = false;
		// The listener still reaches ButtonClicked while the script is disabled, because enabled
		// only affects Unity's callbacks such as Start.
		full.onClick.AddListener(fullScreen.ButtonClicked);
		// These settings buttons call the model, not the menu canvas.
		Btn("UnlockAll", p[9], model.UnlockAllButtonClicked, "MENU_UNLOCK_ALL");
		Btn("ResetSettings", p[9], model.ResetSettings, "MENU_RESET_SETTINGS");
		Btn("CrashMemory", p[9], model.CrashMemoryClicked, "MENU_CRASH_MEMORY");
		Btn("Back", p[9], menu.BackFromSettings, "MENU_BACK", true);

		LanguagePanelScript languages = p[10].AddComponent<LanguagePanelScript>();
		languages.localizationManager = localization;
		// Codes match localization.languageOrder, and the button names are fixed texts, not
		// localization keys.
		languages.languageButtons = new LanguageButton[] { Language(languages, "English", "en-US"), Language(languages, "Polski", "pl-PL") };
		Btn("Back", p[10], menu.BackFromLanguages, "MENU_BACK", true);

		// The game canvas builds its own audio panel the same way, with its own back action.
		AudioPanel(p[11], menu.BackFromAudio);

		Btn("Movies", p[12], menu.MoviesButtonClicked, "MENU_MOVIES");
		Btn("Credits", p[12], menu.CreditsButtonClicked, "MENU_CREDITS");
		Btn("RateMe", p[12], model.RateMeClicked, "MENU_RATE_ME");
		Btn("Back", p[12], menu.BackFromExtras, "MENU_BACK", true);

		// Achievement i goes with AchievementType i and is named Achievement(i + 1); the name and
		// description labels have no key here.
		for (int i = 0; i < (int)Achievements.AchievementType.ACHIEVEMENTS_COUNT; i++)
		{
			Achievement achievement = Build.Add<Achievement>("Achievement" + (i + 1), p[13]);
			achievement.achievementType = (Achievements.AchievementType)i;
			achievement.names = new List<Localization> { Label("Name", achievement.gameObject, null) };
			achievement.description = Label("Description", achievement.gameObject, null);
			achievement.nameKeyBase = "ACHIEVEMENT_NAME_";
			achievement.descriptionKeyBase = "ACHIEVEMENT_DESC_";
			achievement.imageOnFileNamePrefix = "Achievements/on_";
			achievement.imageOffFileNamePrefix = "Achievements/off_";
			// Empty postfixes leave the icon path as prefix plus number, matching the sprites
			// registered in Register.
			achievement.imageOnFileNamePostfix = achievement.imageOffFileNamePostfix = "";
			achievement.image = Build.Add<Image>("Icon", achievement.gameObject);
		}
		Btn("Back", p[13], menu.BackFromAchievments, "MENU_BACK", true);

		Btn("Intro", p[14], menu.IntroButtonClicked, "MENU_INTRO");
		menu.outroButton = Btn("Outro", p[14], menu.OutroButtonClicked, "MENU_OUTRO");
		Btn("Back", p[14], menu.BackFromMovies, "MENU_BACK", true);
		return menu;
	}

	/// <summary>
	/// One stage's map on level select: three segments of two levels; a segment's levels are its
	/// content, shown once it is unlocked.
	/// </summary>
	static GameObject StageMap(MenuCanvas menu, int stage, GameObject parent)
	{
		// The map starts inactive, and each stage's map is named by its stage number.
		GameObject map = Build.Obj("Stage" + stage + "MapPanel", parent, false);
		for (int segment = 1; segment <= 3; segment++)
		{
			Button button = Btn("Segment" + segment, map, null, null);
			SegmentScript script = button.gameObject.AddComponent<SegmentScript>();
			script.stage = stage;
			script.segment = segment;
			script.segmentOnImage = Build.Add<Image>("Open", button.gameObject);
			script.segmentOffImage = Build.Add<Image>("Closed", button.gameObject);
			script.padlockImage = Build.Add<Image>("Padlock", button.gameObject);
			script.priceObject = Build.Obj("Price", button.gameObject);
			script.textPrice = Build.Add<Text>("Keys", script.priceObject);
			// A C# for loop shares one variable across iterations, so the loop value is copied
			// into clicked. Without the copy, every listener would pass 4, the value after the
			// loop. SegmentClicked receives only the segment number, not the stage.
			int clicked = segment;
			button.onClick.AddListener(() => menu.SegmentClicked(clicked));
			script.content = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				// Levels are numbered across the stage; for example, segment 2 with i = 1 gives (2
				// - 1) * 2 + 1 + 1 = 4, so a stage's levels run from 1 to 6.
				int level = (segment - 1) * 2 + i + 1;
				// Level buttons hang directly under the map, not under their segment; content is
				// what links them to their segment.
				Button levelButton = Btn("Level" + level, map, null, null);
				Build.Add<Text>("Number", levelButton.gameObject).text = level.ToString();
				LevelButtonScript levelScript = levelButton.gameObject.AddComponent<LevelButtonScript>();
				levelScript.levelNumber = level;
				levelScript.menuCanvas = menu;
				levelScript.levelLockedImage = Build.Add<Image>("Locked", levelButton.gameObject).gameObject;
				levelScript.levelUnlockImage = Build.Add<Image>("Open", levelButton.gameObject).gameObject;
				levelScript.levelCompleteImage = Build.Add<Image>("Complete", levelButton.gameObject).gameObject;
				levelScript.keyOff = Build.Add<Image>("KeyToWin", levelButton.gameObject).gameObject;
				levelScript.keyOn = Build.Add<Image>("KeyWon", levelButton.gameObject).gameObject;
				// Like the stage buttons, the level button gets its listener only after its script
				// is set up.
				levelButton.onClick.AddListener(levelScript.OnButtonClicked);
				script.content[i] = levelButton.gameObject;
			}
		}
		return map;
	}

	static GameCanvas BuildGameCanvas(ApplicationModel model)
	{
		GameCanvas game = Build.Add<GameCanvas>("GameCanvas");
		GameObject c = game.gameObject;
		// GamePanel and LabelsPanel start active; the overlay, story, tutorial and audio panels
		// below start inactive.
		game.gamePanel = Build.Obj("GamePanel", c);
		game.menuButton = Btn("Menu", game.gamePanel, game.MenuButtonPressed, "GAME_MENU").gameObject;
		game.restartButton = Btn("Restart", game.gamePanel, game.RestartButtonPressed, "GAME_RESTART").gameObject;
		game.undoButton = Btn("Undo", game.gamePanel, game.UndoButtonPressed, "GAME_UNDO").gameObject;
		game.skipTutorialButton = Btn("SkipTutorial", game.gamePanel, game.SkipTutorialButtonPressed, "GAME_SKIP_TUTORIAL").gameObject;

		game.labelsPanel = Build.Obj("LabelsPanel", c);
		game.levelName = Build.Add<LevelNameScript>("LevelName", game.labelsPanel);
		game.levelName.animator = game.levelName.gameObject.AddComponent<Animator>();
		game.levelName.texts = new List<Localization> { Label("Name", game.levelName.gameObject, null) };
		game.levelName.levelNameShowingHidingTime = 0.5f;
		game.levelName.levelNameShowTime = 2f;
		// The same KeyCounter builder serves the menu's level select.
		game.keyPadObject = KeyCounter(game.labelsPanel).gameObject;
		game.stageText = Build.Add<Text>("Stage", game.labelsPanel);

		game.overlayPanel = Build.Obj("OverlayPanel", c, false);
		game.nextLevelQuestionPanel = Dialog("NextLevelQuestionPanel", game.overlayPanel, "GAME_NEXT_LEVEL_QUESTION");
		YesNo(game.nextLevelQuestionPanel.gameObject, game.AcceptWinWithoutBonusButtonClicked, game.ContinueLevelButtonClicked, false);
		// Summary hands back its Next button through the out parameter, and the mobile fields
		// below reuse those same buttons.
		game.summaryWithoutKeyPanel = Summary(game, "SummaryPanel", "GAME_LEVEL_COMPLETE", out game.nextLevelWithoutBonusButton);
		game.summaryWithKeyPanel = Summary(game, "SummaryWithKeyPanel", "GAME_LEVEL_COMPLETE_WITH_KEY", out game.nextLevelWithBonusButton);
		game.nextLevelWithoutBonusButtonMobile = game.nextLevelWithoutBonusButton;
		game.nextLevelWithBonusButtonMobile = game.nextLevelWithBonusButton;
		game.summaryAreaCompletedWithoutKeyPanel = Dialog("AreaCompletedPanel", game.overlayPanel, "GAME_AREA_COMPLETE");
		Btn("Next", game.summaryAreaCompletedWithoutKeyPanel.gameObject, game.CompleteAreaWithoutKeysClicked, "GAME_NEXT");
		game.summaryAreaCompletedWithKeyPanel = Dialog("AreaCompletedWithKeysPanel", game.overlayPanel, "GAME_AREA_COMPLETE_WITH_KEYS");
		Btn("Next", game.summaryAreaCompletedWithKeyPanel.gameObject, game.CompleteAreaWithKeysClicked, "GAME_NEXT");
		game.unlockSegmentQuestion = Dialog("UnlockSegmentPanel", game.overlayPanel, "GAME_UNLOCK_SEGMENT_QUESTION");
		game.unlockSegmentText = Message(game.unlockSegmentQuestion);
		// The price text is separate from the Message label that Message returns.
		game.unlockSegmentPriceText = Build.Add<Text>("Price", game.unlockSegmentQuestion.gameObject);
		// Passing exit false means Escape does not answer No on these in-game questions.
		YesNo(game.unlockSegmentQuestion.gameObject, game.NextSegmentClicked, game.ChangeStage, false);
		game.notEnoughtKeysMessage = Dialog("NotEnoughKeysPanel", game.overlayPanel, "GAME_NOT_ENOUGH_KEYS");
		game.notEnoughtKeysText = Message(game.notEnoughtKeysMessage);
		// OK, Go and the summaries' Stages button all lead to ChangeStage.
		Btn("OK", game.notEnoughtKeysMessage.gameObject, game.ChangeStage, "MENU_OK");
		game.newStageUnlockQuestion = Dialog("NewStagePanel", game.overlayPanel, "GAME_NEW_STAGE_QUESTION");
		game.newAreaNameText = Label("StageName", game.newStageUnlockQuestion.gameObject, null);
		Btn("Go", game.newStageUnlockQuestion.gameObject, game.ChangeStage, "GAME_GO");
		Btn("Stay", game.newStageUnlockQuestion.gameObject, game.StayInCurrentStage, "GAME_STAY");
		game.rateMePanel = Dialog("RateMePanel", game.overlayPanel, "GAME_RATE_ME_QUESTION");
		// Yes calls the same model method as the Extras panel's RateMe button.
		YesNo(game.rateMePanel.gameObject, model.RateMeClicked, game.RateMeClose, false);
		// This animator sits directly under the canvas, outside the overlay panel.
		game.newSegmentUnlockedAnimation = Build.Add<Animator>("NewSegmentUnlocked", c);

		game.storyPanel = Build.Obj("StoryPanel", c, false);
		game.storyAvatar = Build.Add<Animator>("StoryAvatar", game.storyPanel);
		// The avatar lines type themselves out, unlike the labels built by Label.
		game.storyAvatarText = TypedLabel("Story", game.storyAvatar.gameObject);
		game.storyPlayButton = Btn("Play", game.storyPanel, game.StoryPlayButtonPressed, "GAME_PLAY").gameObject;

		game.tutorialObject = Build.Obj("TutorialPanel", c, false);
		game.avatar = Build.Add<Animator>("Avatar", game.tutorialObject);
		game.avatarText = TypedLabel("Says", game.avatar.gameObject);
		// The hand starts hidden inside the tutorial panel.
		game.hand = Build.Obj("Hand", game.tutorialObject, false);
		game.playButton = Btn("Play", game.tutorialObject, game.TutorialPlayButtonPressed, "GAME_PLAY").gameObject;

		game.audioPanel = Build.Obj("AudioPanel", c, false);
		// Back here calls the game canvas's AudioPanelQuitPressed.
		AudioPanel(game.audioPanel, game.AudioPanelQuitPressed);
		return game;
	}

	/// <summary>
	/// A summary after a won level: next level, the same level again, or back to stage select.
	/// </summary>
	static Animator Summary(GameCanvas game, string name, string key, out Button next)
	{
		Animator panel = Dialog(name, game.overlayPanel, key);
		// Only Next is returned, so the caller can store it; Restart and Stages are reached by
		// name.
		next = Btn("Next", panel.gameObject, game.NextLevelButtonClicked, "GAME_NEXT");
		Btn("Restart", panel.gameObject, game.RestartButtonInContratulationPressed, "GAME_RESTART");
		Btn("Stages", panel.gameObject, game.ChangeStage, "GAME_STAGES");
		return panel;
	}

	static void AudioPanel(GameObject panel, Action back)
	{
		// Each call adds its own AudioSettingsScript to the panel; the sliders and toggles report
		// to that script.
		AudioSettingsScript audio = panel.AddComponent<AudioSettingsScript>();
		audio.musicVolumeSlider = Slider("MusicVolume", panel, audio.SetMusicVolume, "MENU_MUSIC_VOLUME");
		audio.soundVolumeSlider = Slider("SoundVolume", panel, audio.SetSoundVolume, "MENU_SOUND_VOLUME");
		audio.musicVolumeButton = SoundToggle("Music", panel, true, "MENU_MUSIC");
		audio.soundVolumeButton = SoundToggle("Sound", panel, false, "MENU_SOUND");
		Btn("Back", panel, back, "MENU_BACK", true);
	}

	static Slider Slider(string name, GameObject parent, Action<float> changed, string key)
	{
		Slider slider = Build.Add<Slider>(name, parent);
		// The lambda wraps the plain Action<float> as the slider's listener.
		slider.onValueChanged.AddListener(value => changed(value));
		slider.gameObject.AddComponent<SliderScript>().clickSound = clickSound;
		Label("Label", slider.gameObject, key);
		return slider;
	}

	static SoundSettingsButton SoundToggle(string name, GameObject parent, bool music, string key)
	{
		// Btn gets no action here; ButtonClicked is added once the On and Off images are set.
		Button button = Btn(name, parent, null, key);
		SoundSettingsButton toggle = button.gameObject.AddComponent<SoundSettingsButton>();
		toggle.isMusicButton = music;
		toggle.soundOnButton = Build.Add<Image>("On", button.gameObject).gameObject;
		toggle.soundOffButton = Build.Add<Image>("Off", button.gameObject).gameObject;
		button.onClick.AddListener(toggle.ButtonClicked);
		return toggle;
	}

	static LanguageButton Language(LanguagePanelScript panel, string name, string code)
	{
		// The key is null, so the button shows a fixed Name text instead of a localized label.
		Button button = Btn(name, panel.gameObject, null, null);
		Build.Add<Text>("Name", button.gameObject).text = name;
		LanguageButton language = button.gameObject.AddComponent<LanguageButton>();
		language.languages = panel;
		language.languageCode = code;
		language.offImage = Build.Add<Image>("Unselected", button.gameObject);
		language.onImage = Build.Add<Image>("Selected", button.gameObject);
		button.onClick.AddListener(language.OnClicked);
		return language;
	}

	static KeyCounterScript KeyCounter(GameObject parent)
	{
		KeyCounterScript counter = Build.Add<KeyCounterScript>("KeyCounter", parent);
		// ShowHideUIWithScaleAnimation sits on the counter itself, beside KeyCounterScript.
		counter.gameObject.AddComponent<ShowHideUIWithScaleAnimation>();
		counter.keyCountText = Build.Add<Text>("Keys", counter.gameObject);
		return counter;
	}

	/// <summary>
	/// A panel that an Animator opens and closes with its "visible" bool, with its message and the
	/// message's voice line. The end of its close animation calls ClosePanelScript.OnCloseAnimationFinished.
	/// </summary>
	static Animator Dialog(string name, GameObject parent, string key)
	{
		// The dialog starts inactive; the key names both its spoken line (Voice) and its Message
		// label.
		Animator animator = Build.Add<Animator>(name, parent, false);
		animator.gameObject.AddComponent<ClosePanelScript>();
		animator.AddEvent("visible", false, 0.3f, "OnCloseAnimationFinished");
		animator.gameObject.AddComponent<Voice>().textKey = key;
		Label("Message", animator.gameObject, key);
		return animator;
	}

	static Localization Message(Animator dialog)
	{
		// Passing true is needed because dialogs are built inactive; without it, no Localization
		// would be found.
		return dialog.GetComponentInChildren<Localization>(true);
	}

	/// <summary>
	/// exit: No also answers Escape.
	/// </summary>
	static void YesNo(GameObject parent, Action yes, Action no, bool exit)
	{
		// The buttons are named Yes and No, so "tap Yes" reaches them; only No takes the exit
		// flag.
		Btn("Yes", parent, yes, "MENU_YES");
		Btn("No", parent, no, "MENU_NO", exit);
	}

	static Button Btn(string name, GameObject parent, Action clicked, string key, bool exit = false)
	{
		// Every button gets a ButtonScript with the shared click sound. A null action adds no
		// listener, leaving it to the caller, and a null key adds no Label.
		Button button = Build.Add<Button>(name, parent);
		ButtonScript script = button.gameObject.AddComponent<ButtonScript>();
		script.exitButton = exit;
		script.clickSound = clickSound;
		if (clicked != null)
		{
			// The lambda adapts the plain Action to the onClick listener.
			button.onClick.AddListener(() => clicked());
		}
		if (key != null)
		{
			Label("Label", button.gameObject, key);
		}
		return button;
	}

	static Localization Label(string name, GameObject parent, string key)
	{
		Text text = Build.Add<Text>(name, parent);
		// Every label's FontSwitcher holds the same fonts list.
		text.gameObject.AddComponent<FontSwitcher>().fontsForLanguages = fonts;
		Localization localization = text.gameObject.AddComponent<Localization>();
		// A null key is allowed for texts that other scripts fill.
		localization.key = key;
		return localization;
	}

	/// <summary>
	/// A text that types itself out (the avatars' lines).
	/// </summary>
	static Localization TypedLabel(string name, GameObject parent)
	{
		Text text = Build.Add<Text>(name, parent);
		// Typed labels get a MachineWriter at speed 60 but no FontSwitcher, unlike Label.
		text.gameObject.AddComponent<MachineWriter>().typingSpeed = 60f;
		return text.gameObject.AddComponent<Localization>();
	}

	static AudioClip Clip(string name)
	{
		// Each clip has 22050 samples, mono, at 44100 Hz, so it lasts 0.5 s; the final false means
		// it is not streamed.
		return AudioClip.Create(name, 22050, 1, 44100, false);
	}
}
