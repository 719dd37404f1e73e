/*
 * Runs the whole application from one MonoBehaviour. At startup it loads the stage and tutorial
 * configs, saved progress and achievements, then switches between menu, game, intro and outro
 * scenes, each instantiated from a prefab. A switch is requested through CloseMenu, CloseGame or
 * the intro/outro close calls, which set a killing flag and start a music fade-out; Update waits
 * for the fade and the scene's own teardown, destroys the scene, optionally unloads unused assets,
 * and loads the next one either directly or through Resources.LoadAsync. Level progression,
 * key-priced segment unlocking, stage progress scoring and achievements are computed from the
 * loaded StageData and the PlayerProgress object, which is saved with BinaryFormatter after
 * completions and unlocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using SmartLocalization;
using UnityEngine.UI;

using UnityEngine;

/// <summary>
/// Inspector lists such as backgroundFilesMobile and gameMusic are indexed by stage number minus
/// one, and stagesNames is indexed by the next stage's number minus one, so each needs an entry for
/// every stage that can be selected.
/// </summary>
public class ApplicationModel : MonoBehaviour
{
	private enum ApplicationState
	{
		APP_STATE_LOADING,
		APP_STATE_MENU,
		APP_STATE_LEVEL_SELECT,
		APP_STATE_GAME
	}

	/// <summary>
	/// Update changes musicFade only in FADE_OUT and FADE_IN; STOPPED and PLAYING are the resting
	/// states those fades end in.
	/// </summary>
	private enum MusicState
	{
		MUSIC_STOPPED,
		MUSIC_FADE_IN,
		MUSIC_PLAYING,
		MUSIC_FADE_OUT
	}
	
	/// <summary>
	/// Handed to a new PlayerProgress when CreatePlayerProgress builds one from scratch.
	/// </summary>
	public int segmentsPerStage;
	private ApplicationState appState;
    /// <summary>
    /// Set by CloseMenu and read once when Update tears the menu down; together with
    /// startOutroAfterKillMenu it picks intro, outro or game as the next scene.
    /// </summary>
    private bool startIntroAfterKillMenu;
    private bool startOutroAfterKillMenu;
    /// <summary>
    /// When set, the next CreateMenu starts the menu camera in its normal state instead of the
    /// level select view.
    /// </summary>
    private bool menuStartFromIntroOrOutro;
    /// <summary>
    /// Set when the game ends into the outro, so the menu built after the outro opens with the menu
    /// camera in select state.
    /// </summary>
    private bool menuStartFromEndGame;
    private MenuCamera menuCamera;
    private LevelSelectCamera levelSelectCamera;
    private GameCamera gameCamera;
    public GameObject storyObject;
    public GameObject soundButton;
    public AchievementNotification achievementNotification;
    public GameObject loadingScreen;
	public GameObject gamePrefab, menuPrefabPC, menuPrefabMobile, introPrefabPC, introPrefabMobile, outroPrefabPC, outroPrefabMobile;
	/// <summary>
	/// Shared by the game and menu async loads; isGameLoading or isMenuLoading tells Update which
	/// prefab it holds and what to build from it.
	/// </summary>
	private ResourceRequest loadedResource;
	private bool isGameDeloading, isMenuDeloading;
	/// <summary>
	/// Pending Resources.UnloadUnusedAssets operation; Update polls isDone and clears it before
	/// starting the next load.
	/// </summary>
	private AsyncOperation unloader;
	private bool isGameLoading, isMenuLoading;
	private GameObject game, menuObject;
	private Board board;
	private GameObject intro, outro;
	public GameCanvas gameCanvas;
	public MenuCanvas menuCanvas;

	public Vector3 gameBackgroundPosition;

	public List<string> stagesNames;
	public List<AudioClip> gameMusic;
	public AudioClip menuMusic, introMusic, outroMusic;
	public List<GameObject> backgroundFilesPC, backgroundFilesMobile;
	/// <summary>
	/// Stage background instance. It survives the game-to-menu switch so the rebuilt level select
	/// camera can be aligned with it, and is destroyed when going back to stage selection or into
	/// the outro.
	/// </summary>
	private GameObject currentBackground;
	
	private AudioListener audioListener;
	private AudioSource voiceAudioSource, musicAudioSource;
	/// <summary>
	/// Pool of audioChannels sources created in Awake so several sound effects can overlap; the
	/// pool size is fixed after Awake.
	/// </summary>
	private AudioSource[] monoSoundsAudioSource;

#region BUILD_DEBUG
    public Text debugLoginText;
#endregion

	private bool firstTimeMenuStart = true;
	public bool soundEnabled = true, musicEnabled = true;
	/// <summary>
	/// When true, scenes come from the Resources assets "Game" and "Menu" behind the loading
	/// screen; when false, gamePrefab and menuPrefabMobile are instantiated on the spot.
	/// </summary>
	public bool useAsyncLoading = true;
	public int audioChannels = 8;
	public float musicFadeSpeed = 1f;
	private MusicState musicState;
	/// <summary>
	/// Fade factor from 0 (full volume) to 1 (silent). Every source's volume is its base volume
	/// times 1 - musicFade, and the teardown branches in Update wait until it is exactly 1, which
	/// only the clamp at the end of a fade-out produces.
	/// </summary>
	private float musicFade;
	private float soundVolume, musicVolume;
	/// <summary>
	/// Held true while a skipped intro or outro plays its camera fade-out; the intro/outro teardown
	/// in Update waits for it to clear.
	/// </summary>
	private bool introIsFading;
	

	public int currentStage = 1;
	public int stagesCount;
	/// <summary>
	/// When set, GetLevelName builds a generated name and ignores the tutorial flag.
	/// </summary>
	public bool isCurrentStageTutorial = true, isCurrentStageGenerator = false;
	/// <summary>
	/// 1-based; a tutorial index while isCurrentStageTutorial is true, otherwise a level number
	/// within the current stage.
	/// </summary>
	public int currentLevel = 1;

	/// <summary>
	/// Indexed by stage number minus one and filled in Awake from the "stageN" XML text assets, one
	/// per stage up to stagesCount.
	/// </summary>
	private List<StageData> stages = new List<StageData>();
	/// <summary>
	/// One list of tutorial level names per stage, in file order, filled in Awake.
	/// </summary>
	private List<List<string>> tutorialNames = new List<List<string>>();
	
	/// <summary>
	/// Each killing flag marks a requested teardown that Update completes once its wait conditions
	/// hold; showOutro chooses what follows the game.
	/// </summary>
	private bool killingGame, killingMenu, killingIntroOrOutro, showOutro;
	private bool fadingGameForOutro;
	private bool introOrOutroCanBeClosed;
	/// <summary>
	/// Set by LevelComplete and each consumed once by its matching Is...ToShow method, so a message
	/// appears a single time.
	/// </summary>
	private bool stageUnlockMessageToShow, stageCompleteMessageToShow, stageCompleteWithBonusMessageToShow, keyWinMessageToShow;
    private bool rateMeToShow;
	
	private PlayerProgress playerProgress;
    private Achievements achievements;
    private static string playerProgressFileName = "playerProgress";
    private static string playerAchievementsFileName = "playerAchievements";
	
	/// <summary>
	/// Set when a save fails with a serialization or IO error; nothing in this class clears it
	/// again.
	/// </summary>
	private bool cantWriteToFile = false;
    private bool gameRated = false;

#region DEBUG_LOW_MEMORY
	public bool useLowMemoryNotification = false;
	private bool lowMemory = false;
	private GUIStyle lowMemoeryGuiStyle;
#endregion
    
#region DEBUG_CRASH_MEMORY
	private bool crashMemoryDebug = false;
	private List<Texture2D> texturesTrash;
#endregion
	
	
	/// <summary>
	/// Threshold for IsSmallScreenDevice; screens with a shorter diagonal count as small.
	/// </summary>
	public float MinScreenDiagonalSizeInTablet = 7f; //screen size in inches
	/// <summary>
	/// Converts the pixel size to inches through the reported dpi and takes the diagonal by
	/// Pythagoras. Unity reports dpi as 0 when it is unknown, so 160 is used then. Example:
	/// 1920x1080 at 440 dpi gives 4.36 by 2.45 inches and a diagonal of about 5.0, which is below
	/// the default threshold of 7.
	/// </summary>
	public float GetScreenDiagonalSize()
	{
        float dpi = Screen.dpi;
        if (dpi <= 0)
        {
            dpi = 160f;
        }
		
        float x = Screen.width / dpi;
        float y = Screen.height / dpi;
		float screenDiagonalSize = Mathf.Sqrt(x*x + y*y);
		return screenDiagonalSize;
	}
	
	public bool IsSmallScreenDevice()
	{
		return GetScreenDiagonalSize() < MinScreenDiagonalSizeInTablet;
	}
    
	public int GetCurrentStage()
	{
		return currentStage;
	}
	
	public bool IsCurrentStageTutorial()
	{
		return isCurrentStageTutorial;
	}

	/// <summary>
	/// Asks the current stage's StageData for the 1-based segment that holds currentLevel; the
	/// position inside the segment is discarded.
	/// </summary>
	public int GetCurrentSegment()
	{
		int segment, dummy;
		stages[currentStage - 1].GetSegmentAndLevelNumberInSegment(currentLevel, out segment, out dummy);
		return segment;
	}

	public int GetCurrentLevel()
	{
		return currentLevel;
	}
	
	/// <summary>
	/// Takes a 1-based stage number and returns how many tutorials that stage's tutorial list
	/// holds.
	/// </summary>
	public int GetTutorialsCount(int stage)
	{
		return tutorialNames[stage - 1].Count;
	}
	
	/// <summary>
	/// Never true in tutorial mode, even on the last tutorial, because the tutorial flag is checked
	/// as well.
	/// </summary>
	public bool IsLastLevelInCurrentStage()
	{
		return currentLevel == GetLevelsCountOfCurrentStage() && !isCurrentStageTutorial;
	}
	
	/// <summary>
	/// Compares against the number of loaded stage configs rather than stagesCount; tutorial mode
	/// again makes it false.
	/// </summary>
	public bool IsLastStage()
	{
		return currentStage == stages.Count && !isCurrentStageTutorial;
	}

	/// <summary>
	/// Moves currentLevel to the level that should follow and returns true when play continues
	/// there. It returns false when the board was asked to show a segment-unlock question or a
	/// not-enough-keys message, or when all levels are done and the game is being closed.
	/// </summary>
	public bool IncrementCurrentLevel()
	{
        int levelsCount = GetLevelsCountOfCurrentStage();
        
        // Tutorials run in order; after the last one play switches to regular level 1 and the
        // tutorial is recorded as displayed and saved.
        if (isCurrentStageTutorial)
        {
            if (currentLevel < levelsCount)
            {
                currentLevel ++;
            }
            else
            {
                isCurrentStageTutorial = false;
                currentLevel = 1;
                TutorialSkippedOrPassed();
            }
        }
        else
        {
			// While some levels of the stage are still incomplete the player stays in the stage;
			// otherwise the else branch below leaves the game.
			if (playerProgress.GetLevelsCompleteCount(currentStage) < levelsCount)
            {
                int segment, nextSegment, levelNumberInSegment;
                stages[currentStage - 1].GetSegmentAndLevelNumberInSegment(currentLevel, out segment, out levelNumberInSegment);
			
                // True when the current level fills the last slot of its segment and a later
                // segment exists. Example: two segments of 5 levels; level 5 maps to segment 1
                // slot 5, so segment 2 must be unlocked before moving on. In the last segment this
                // is false and play wraps within the segment instead.
                if (levelNumberInSegment ==  stages[currentStage - 1].segments[segment - 1].levels.Count && segment < stages[currentStage - 1].segments.Count)
                {
                    // An already unlocked next segment is entered by moving to the following level
                    // number.
                    if (playerProgress.IsSegmentUnlocked(currentStage, segment + 1))
                    {
                        currentLevel ++;
                    }
                    else
                    {
                        nextSegment = segment + 1;
                        int keysNeeded = stages[currentStage - 1].segments[nextSegment - 1].keysNeededToUnlock;
                        // The board receives the key price so it can offer the purchase or explain
                        // the shortfall; currentLevel stays unchanged in both cases.
                        if (playerProgress.GetKeysCount() >= keysNeeded)
                        {
                            board.UnlockNextSegmentQuestion(keysNeeded);
                            return false;
                        }
                        else
                        {
                            board.NotEnoughtKeysForNextSegment(keysNeeded);
                            return false;
                        }
                    }
                }
                else
                {
                    // Inside a segment the next level is chosen by GetNextLevelInTheSameSegment
                    // rather than simply by adding one.
                    currentLevel = GetNextLevelInTheSameSegment();
                }
            }
            else
            {
                // All levels are complete. The stage select is opened only when the complete count
                // equals the level count exactly; the game is closed in either case.
                currentLevel = 1;
                if (playerProgress.GetLevelsCompleteCount(currentStage) == levelsCount)
                {
                    menuCanvas.GoToStageSelectFromLevelSelectOrGame();
                }
				CloseGame(false);
				return false;
            }
        }
		return true;
	}
	
	/// <summary>
	/// Closes the board panels before the menu canvas switches, then starts the game teardown
	/// without the outro.
	/// </summary>
	public void GoToStageSelectFromGame()
	{
		board.CloseAllPanels();
		menuCanvas.GoToStageSelectFromLevelSelectOrGame();
		CloseGame(false);
		return;
	}
	
	/// <summary>
	/// stagesNames is 0-based while currentStage is 1-based, so index currentStage is the next
	/// stage. Example: currentStage 2 reads index 2, the name of stage 3.
	/// </summary>
	public string GetNextStageName()
	{
		return stagesNames[currentStage + 1 - 1];
	}
	
    /// <summary>
    /// A level counts as unlocked when any completed level of the stage lists it in its
    /// unlockedLevels. Every level of the stage is scanned, so the cost grows with levels times
    /// their unlock lists.
    /// </summary>
    public bool IsLevelUnlockedByLevel(int stage, int level)
    {
        StageData st = stages[stage - 1];
        for (int i = 1; i <= st.GetLevelsCount(); i++)
        {
            LevelData ld = st.GetLevelData(i);
            for (int j = 0; j < ld.unlockedLevels.Count; j ++)
            {
                if (ld.unlockedLevels[j] == level)
                {
                    if (playerProgress.IsLevelComplete(stage, i))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

	/// <summary>
	/// Returns early at the stage's last level so that level + 1 is never looked up; otherwise it
	/// compares the segments of the current and the following level number.
	/// </summary>
	public bool IsNextLevelInTheSameSegment()
	{
		if (currentLevel == stages[currentStage - 1].GetLevelsCount())
		{
			return false;
		}
		
		int segment, nextSegment, levelNumberInSegment, nextLevelNumberInSegment;
		stages[currentStage - 1].GetSegmentAndLevelNumberInSegment(currentLevel, out segment, out levelNumberInSegment);
		stages[currentStage - 1].GetSegmentAndLevelNumberInSegment(currentLevel + 1, out nextSegment, out nextLevelNumberInSegment);
		return segment == nextSegment;
	}
	
	/// <summary>
	/// Picks the next level inside the current segment in three passes. First it looks for an
	/// unlocked level that is not complete, then for an unlocked level not yet complete at its
	/// maximum (with the bonus where the level has a key), and finally it takes the next slot, or
	/// slot 1 after the last. Each search starts one slot after the current position and wraps
	/// around.
	/// </summary>
	public int GetNextLevelInTheSameSegment()
	{
		int segment, levelNumberInSegment;
		stages[currentStage - 1].GetSegmentAndLevelNumberInSegment(currentLevel, out segment, out levelNumberInSegment);

		int count = stages[currentStage - 1].segments[segment - 1].levels.Count;
		// Slots are 1-based; the search starts after the current slot and wraps to 1 past the end
		// of the segment.
		int i = levelNumberInSegment + 1;
		if (i > count)
		{
			i = 1;
		}
		while (true)
		{
			int iLevel = stages[currentStage - 1].segments[segment - 1].levels[i - 1].levelNumber; 
			if (IsLevelUnlockedByLevel(currentStage, iLevel) && !IsLevelCompleteOfCurrentStage(iLevel))
			{
				return iLevel;
			}
			
			i ++;
			if (i > count)
			{
				i = 1;
			}
			// Stops once the walk returns to the current slot. Example: 4 slots and current slot 2
			// checks slots 3, 4 and 1. In a one-slot segment the single slot is checked once,
			// since the wrap lands on it before the stop test.
			if (i == levelNumberInSegment)
			{
				break;
			}
		}

		// Same circular walk, now with the looser test that accepts completed levels still missing
		// their key bonus.
		i = levelNumberInSegment + 1;
		if (i > count)
		{
			i = 1;
		}
		while (true)
		{
			int iLevel = stages[currentStage - 1].segments[segment - 1].levels[i - 1].levelNumber; 
			if (IsLevelUnlockedByLevel(currentStage, iLevel) && !IsLevelCompleteAtMaxOfCurrentStage(iLevel))
			{
				return iLevel;
			}
			
			i ++;
			if (i > count)
			{
				i = 1;
			}
			if (i == levelNumberInSegment)
			{
				break;
			}
		}

		// Nothing matched, so the level in the following slot is returned, or the first slot when
		// the current one is the last.
		if ((levelNumberInSegment + 1) <= count)
		{
			return stages[currentStage - 1].segments[segment - 1].levels[(levelNumberInSegment + 1) - 1].levelNumber;
		}
		
		return stages[currentStage - 1].segments[segment - 1].levels[0].levelNumber;
	}
    
    /// <summary>
    /// The first slot of a segment is unlocked by the segment alone; later slots also need a
    /// completed level that lists them. The segment itself must always be unlocked in the player's
    /// progress.
    /// </summary>
    public bool IsLevelUnlockedFromCurrentStage(int level)
    {
        int segment, levelNumberInSegment;
        
		stages[currentStage - 1].GetSegmentAndLevelNumberInSegment(level, out segment, out levelNumberInSegment);

        bool unlockedByLevel = false;
        if (levelNumberInSegment > 1)
        {
            unlockedByLevel = IsLevelUnlockedByLevel(currentStage, level);
        }
        return (levelNumberInSegment == 1 || unlockedByLevel) && playerProgress.IsSegmentUnlocked(currentStage, segment);
    }
	
	public int GetSegmentKeyPrice(int stage, int segment)
	{
		return stages[stage - 1].segments[segment - 1].keysNeededToUnlock;
	}
	
	/// <summary>
	/// Compares the player's key count with the key price of the 1-based segment; nothing is spent
	/// here.
	/// </summary>
	public bool CanSegmentBeUnlockedAndBuyed(int stage, int segment)
	{
		return playerProgress.GetKeysCount() >= GetSegmentKeyPrice(stage, segment);
	}
	
	/// <summary>
	/// Spends the segment's key price through PlayerProgress, grants the matching unlock
	/// achievement, then saves progress and achievements.
	/// </summary>
	public void UnlockSegment(int stage, int segment)
	{
        playerProgress.UnlockSegment(stage, segment, stages[stage - 1].segments[segment - 1].keysNeededToUnlock);

        // Gives each stage two achievement slots, one for segment 2 and one for segment 3.
        // Example: stage 2, segment 3 gives (2 - 1) * 2 + (3 - 2) = 3, the fourth segment-unlock
        // achievement.
        int achivIndex = (stage - 1) * 2 + (segment - 2);
        UnlockAchievement((Achievements.AchievementType)((int)Achievements.AchievementType.FIRST_UNLOCK_SEGMENT + achivIndex));
		
		SavePlayerProgress();
        SaveAchievements();
	}

    /// <summary>
    /// The background is kept when withBackgroundAndMusic is false; the music and voice sources are
    /// stopped in every case, despite the parameter name.
    /// </summary>
    private void DeactivateCurrentStageResources(bool withBackgroundAndMusic)
    {
        //deactivate background
        if (withBackgroundAndMusic)
        {
            Destroy(currentBackground);
            currentBackground = null;
        }

        //deactivate stage music
        if (musicAudioSource)
        {
            musicAudioSource.Stop();
        }
		
        //deactivate stage specific voice audio
        if (voiceAudioSource)
        {
            voiceAudioSource.Stop();
        }
    }

    /// <summary>
    /// Replaces any existing background with a fresh instance of the current stage's mobile
    /// background and hands it to the game camera when one exists. Music starts only when asked for
    /// and music is enabled; StageSelected asks for no music.
    /// </summary>
    private void ActivateCurrentStageResources(bool startMusic)
    {
        if (currentBackground != null)
        {
            Destroy(currentBackground);
            currentBackground = null;
            // Frees the assets of the destroyed background before the next stage's background is
            // instantiated.
            Resources.UnloadUnusedAssets();
        }
        
        currentBackground = Instantiate(backgroundFilesMobile[currentStage - 1], gameBackgroundPosition, Quaternion.identity) as GameObject;
        if (gameCamera)
        {
            gameCamera.SetBackground(currentBackground);
        }

        if (startMusic && gameMusic[currentStage - 1])
        {
            musicAudioSource.clip = gameMusic[currentStage - 1];
            if (musicEnabled)
            {
                musicAudioSource.Play();
            }
        }
    }
    
    /// <summary>
    /// Resets the background scale and moves the level select camera over the background in x and
    /// y, keeping the camera's own depth. currentBackground must exist when this is called.
    /// </summary>
    private void CorrectLevelCameraPosWithBackground()
    {
        currentBackground.transform.localScale = new Vector3(1f, 1f, 1);
        Vector3 backPos = currentBackground.transform.position;
        levelSelectCamera.transform.position = new Vector3(backPos.x, backPos.y, levelSelectCamera.transform.position.z);
    }

	/// <summary>
	/// Builds the chosen stage's background, then cross-fades from the menu to the level select
	/// view. The menu camera renders into a texture that the level select camera uses as a
	/// post-process input during the animation; StageSelectionAnimFinished tears that down.
	/// </summary>
	public void StageSelected(int stage)
	{
        //display selected stage
		currentStage = stage;
		ActivateCurrentStageResources(false);
        CorrectLevelCameraPosWithBackground();

        //activate level select camera
        levelSelectCamera.On();

        //activate menu camera and render menu background to texture
        menuCamera.StartRenderToTexture();

        //Pass menu render texture to level select camera
        levelSelectCamera.SetPostProcessTexture(menuCamera.GetRenderTexture());
        
        //Animate fading from normal look to blured look
        levelSelectCamera.StartChangeCameraAnimation(StageSelectionAnimFinished);
	}
    
    /// <summary>
    /// Callback at the end of the stage selection animation: stops the menu render texture, turns
    /// the menu camera off and drops the post-process texture before notifying the menu canvas.
    /// </summary>
    public void StageSelectionAnimFinished()
    {
        //disable menu camera
        menuCamera.FinishRenderToTexture();
        menuCamera.Off();

        //Disable post processing in level select camreras
        levelSelectCamera.SetPostProcessTexture(null);
        
        menuCanvas.StageSelectionAnimFinished();
    }

	/// <summary>
	/// Reverse of StageSelected: the menu camera comes back on and feeds its texture to the level
	/// select camera while the back animation runs.
	/// </summary>
	public void BackToStageSelecion()
	{
        //activate menu camera
        menuCamera.On();
        //activate menu camera and render menu background to texture
        menuCamera.StartRenderToTexture();
        
        //Pass menu render texture to level select camera
        levelSelectCamera.SetPostProcessTexture(menuCamera.GetRenderTexture());
        
        //Animate fading from normal look to blured look
        levelSelectCamera.StartBackCameraAnimation(BackToStageSelectionAnimFinished);
	}
    
    /// <summary>
    /// After the back animation the level select camera is switched off and the stage background
    /// destroyed, so StageSelected builds a new one next time.
    /// </summary>
    public void BackToStageSelectionAnimFinished()
    {
        //disable menu camera
        menuCamera.FinishRenderToTexture();
        
        //Disable post processing in level select camreras
        levelSelectCamera.SetPostProcessTexture(null);

        levelSelectCamera.Off();


        menuCanvas.BackToStageSelectionAnimFinished();
        
        
        Destroy(currentBackground);
        currentBackground = null;
    }

	/// <summary>
	/// Leaves tutorial mode; currentLevel is taken as a stage level number.
	/// </summary>
	public void LevelSelected(int level)
	{
		currentLevel = level;
		isCurrentStageTutorial = false;
	}
	
	/// <summary>
	/// Tutorials always start from the first one.
	/// </summary>
	public void TutorialSelected()
	{
		currentLevel = 1;
		isCurrentStageTutorial = true;
	}
	
	public LevelData GetLevelDataOfCurrentStage(int level)
	{
		return stages[currentStage - 1].GetLevelData(level);
	}
	
	/// <summary>
	/// In tutorial mode this counts tutorials, which is what IncrementCurrentLevel and
	/// IsLastLevelInCurrentStage compare against.
	/// </summary>
	public int GetLevelsCountOfCurrentStage()
	{
        if (isCurrentStageTutorial)
        {
            return tutorialNames[currentStage - 1].Count;
        }
        return stages[currentStage - 1].GetLevelsCount();
	}
	
	public bool IsLevelCompleteOfCurrentStage(int level)
	{
		return playerProgress.IsLevelComplete(currentStage, level);
	}
	
	public bool IsLevelCompleteWithBonusOfCurrentStage(int level)
	{
		return playerProgress.IsLevelCompleteWithBonus(currentStage, level);
	}
    
    /// <summary>
    /// For a level with a key, completion at maximum needs the bonus; for other levels plain
    /// completion is enough.
    /// </summary>
    public bool IsLevelCompleteAtMaxOfCurrentStage(int level)
    {
        if (stages[currentStage - 1].GetLevelData(level).levelHasKey)
        {
            return IsLevelCompleteWithBonusOfCurrentStage(level);
        }
        return IsLevelCompleteOfCurrentStage(level);
    }
	
	/// <summary>
	/// The generator flag wins over the tutorial flag. Example: generator level 5 gives
	/// "generator_5"; a tutorial reads the stage's tutorial list at level - 1; otherwise the name
	/// comes from the level's XML data.
	/// </summary>
	public string GetLevelName(int stage, bool tutorial, bool generator, int level)
    {
		if (generator)
			return "generator_" + level;
		
		if (tutorial)
			return tutorialNames[stage - 1][level - 1];
		
		return stages[stage - 1].GetLevelData(level).levelName;
	}
	
    public string GetCurrentLevelName()
    {
		return GetLevelName(currentStage, isCurrentStageTutorial, isCurrentStageGenerator, currentLevel);
	}
	
	/// <summary>
	/// Only changes the flag that PlaySound and PlayVoice check; sounds already playing continue.
	/// </summary>
	public void SetSoundEnable(bool enable)
	{
        soundEnabled = enable;
	}

	/// <summary>
	/// Starts or stops the music source only when the setting actually changes, so repeated calls
	/// with the same value leave playback alone.
	/// </summary>
	public void SetMusicEnable(bool enable)
	{
		if (enable && !musicEnabled)
		{
			if (musicAudioSource)
			{
				musicAudioSource.Play();
			}
		}
		else if (!enable && musicEnabled)
		{
			if (musicAudioSource)
			{
				musicAudioSource.Stop();
			}
		}
        musicEnabled = enable;
	}

	
	public PlayerProgress GetPlayerProgress()
	{
		return playerProgress;
	}

    /// <summary>
    /// Each achievement query returns false while no Achievements object exists, which can happen
    /// before Awake has loaded or created one.
    /// </summary>
    public bool IsAchievementOnline()
    {
        if (achievements != null)
        {
            return achievements.IsOnline();
        }
        return false;
    }

    public bool HasOnlineAchievements()
    {
        if (achievements != null)
        {
            return achievements.HasOnlineAchievements();
        }
        return false;
    }

    public bool IsAchievementUnlocked(Achievements.AchievementType achievementType)
    {
        if (achievements != null)
        {
            return achievements.IsAchievementUnlocked(achievementType);
        }
        return false;
    }

	/// <summary>
	/// Builds per-stage tutorial and level counts from the loaded configs. With fixOnly the counts
	/// are passed to the loaded progress so it can adapt to them; otherwise a new PlayerProgress is
	/// created from them and saved at once.
	/// </summary>
	private void CreatePlayerProgress(bool fixOnly)
	{
		List<int> tutorialsCount = new List<int>();
		List<int> levelsCount = new List<int>();
		
		for (int i = 0; i < tutorialNames.Count; i ++)
		{
			tutorialsCount.Add(tutorialNames[i].Count);
		}
		
		for (int i = 0; i < stages.Count; i ++)
		{
			levelsCount.Add(stages[i].GetLevelsCount());
		}
        if (fixOnly)
        {
            playerProgress.FixSaveVersion(tutorialsCount, levelsCount);
        }
        else
        {
            playerProgress = new PlayerProgress(tutorialsCount, levelsCount, segmentsPerStage);
            SavePlayerProgress();
        }
	}
	
	public void CreatePlayerProgress()
	{
        CreatePlayerProgress(false);
	}
	
	private void FixSaveVersion()
	{
        CreatePlayerProgress(true);
	}
    
    /// <summary>
    /// The notification is shown before the unlock is recorded, and only the first time, so
    /// repeated calls for the same type have no effect.
    /// </summary>
    public void UnlockAchievement(Achievements.AchievementType type)
    {
        if (!achievements.IsAchievementUnlocked(type))
        {
            achievementNotification.OnUnlockedAchievement(type);
            achievements.UnlockAchievement(type);
        }
    }

	/// <summary>
	/// Records the result of the finished level and derives the message flags and achievements from
	/// the difference before and after, then saves progress and achievements. Tutorials are only
	/// marked watched and, at the last tutorial, complete.
	/// </summary>
	public void LevelComplete(bool withKey, bool withoutUndoOrRestart, bool skipTutorialUsed)
    {
        // Cleared on every completion, so a pending unlock message survives only until the next
        // level is finished.
        stageUnlockMessageToShow = false;
        
        if (isCurrentStageTutorial)
        {
            // A skipped tutorial is not counted as watched, so it does not help toward the
            // GOOD_STUDENT achievement.
            if (!skipTutorialUsed)
            {
                playerProgress.TutorialWatched(currentStage, currentLevel);
                if (playerProgress.IsAllTutorialsWatched())
                {
                    UnlockAchievement(Achievements.AchievementType.GOOD_STUDENT);
                }
            }
            
            if (currentLevel == tutorialNames[currentStage - 1].Count)
            {
                playerProgress.TutorialComplete(currentStage);
            }
        }
        else
        {
			float progressBefore = GetStageProgress(currentStage);

            //achievements
            if (progressBefore == 0f)
            {
                UnlockAchievement(Achievements.AchievementType.GOOD_START);
            }

            int levelsCompleteBefore = playerProgress.GetLevelsCompleteCount(currentStage); 
            int keysBefore = playerProgress.GetKeysCount();
            // PlayerProgress.LevelComplete returns true when this completion unlocks a stage. The
            // achievement offset equals currentStage; example: finishing in stage 1 grants
            // FIRST_UNLOCK_AREA + 1.
            if (playerProgress.LevelComplete(currentStage, currentLevel, withKey, withoutUndoOrRestart))
            {
                stageUnlockMessageToShow = true;
                UnlockAchievement(Achievements.AchievementType.FIRST_UNLOCK_AREA + currentStage + 1 - 1);
            }
            
            // A rise in the key count means this completion earned a key.
            if (playerProgress.GetKeysCount() > keysBefore)
            {
                keyWinMessageToShow = true;
                UnlockAchievement(Achievements.AchievementType.FIRST_KEY);
            }
            
			float progressNow = GetStageProgress(currentStage);
			
			int stageLevels = stages[currentStage - 1].GetLevelsCount();
			int bonusStageLevels = stages[currentStage - 1].GetLevelsWithBonusCount();
			int levelsComplete = playerProgress.GetLevelsCompleteCount(currentStage);
			int levelsCompleteWithBonus = playerProgress.GetLevelsCompleteWithBonusCount(currentStage);

            if (!gameRated)
            {
                // The rate prompt appears only when the complete count hits one of the two
                // thresholds exactly, and never after the game is rated.
                if (levelsComplete == RateMeAfterLevelsCount1 || levelsComplete == RateMeAfterLevelsCount2)
                {
                    rateMeToShow = true;
                }
            }

            // Granted once every level with a key is complete with its bonus.
            if (levelsCompleteWithBonus == bonusStageLevels)
            {
                UnlockAchievement(Achievements.AchievementType.FIRST_AREA_KEYS + currentStage - 1);
            }

			// Stage-complete messages are considered only when this completion changed the stage
			// score, so replaying an already maxed level shows nothing.
			if (progressNow != progressBefore)
			{
				if (levelsCompleteWithBonus == bonusStageLevels && levelsComplete == stageLevels)
				{
					stageCompleteWithBonusMessageToShow = true;
                    UnlockAchievement(Achievements.AchievementType.FIRST_FINISH_ALL_LEVELS + currentStage - 1);
				}
				else if (levelsComplete == stageLevels && levelsCompleteBefore < levelsComplete)
				{
					stageCompleteMessageToShow = true;
                    UnlockAchievement(Achievements.AchievementType.FIRST_FINISH_ALL_LEVELS + currentStage - 1);
				}
			}
            

            // Checked only for a clean run; the achievement needs the total of clean completions
            // to reach the configured threshold.
            if (withoutUndoOrRestart)
            {
                if (playerProgress.GetLevelsCompleteWithoutUndoOrRestartCount() >= finishXLevelsWithoudUndoOrRestartForAchievement)
                {
                    UnlockAchievement(Achievements.AchievementType.FINISH_X_LEVES_WITHOUT_UNDO_OR_RESTART);
                }
            }
        }
        
        SavePlayerProgress();
        SaveAchievements();
        playerProgress.PrintLog();
    }
    
    /// <summary>
    /// Complete-count thresholds at which LevelComplete raises the rate prompt.
    /// </summary>
    public int RateMeAfterLevelsCount1 = 12;
    public int RateMeAfterLevelsCount2 = 32;
    public string rateMeUrl = "https://play.google.com/store/apps/details?id=com.example.puzzlegame";
    
    public int finishXLevelsWithoudUndoOrRestartForAchievement = 15;
    
	/// <summary>
	/// Stage numbers stop at stagesCount, so the last stage has no next stage to animate.
	/// </summary>
	public bool IsNextStageUnlockedAnimationToShow()
	{
		if (currentStage < stagesCount)
		{
			return playerProgress.IsStageUnlockAnimationToShow(currentStage + 1);
		}
		return false;
	}
	
	/// <summary>
	/// Drops pending stage-complete and key messages without showing them; the unlock and rate
	/// flags are left as they are.
	/// </summary>
	public void ClearStageCompleteMessagesFlags()
	{
		stageCompleteMessageToShow = false;
		stageCompleteWithBonusMessageToShow = false;
        keyWinMessageToShow = false;
	}
	
	/// <summary>
	/// Each of these checks resets its flag, so only the first caller after LevelComplete sees
	/// true.
	/// </summary>
	public bool IsStageCompletedMessageToShow()
	{
		if (stageCompleteMessageToShow)
		{
			stageCompleteMessageToShow = false;
			return true;
		}
		return false;
	}
	
	public bool IsStageCompleteWithBonusMessageToShow()
	{
		if (stageCompleteWithBonusMessageToShow)
		{
			stageCompleteWithBonusMessageToShow = false;
			return true;
		}
		return false;
	}
    
    public bool IsKeyWinMessageToShow()
	{
        if (keyWinMessageToShow)
		{
            keyWinMessageToShow = false;
			return true;
		}
		return false;
	}

    public bool IsRateMeMessageToShow()
    {
        if (rateMeToShow)
        {
            rateMeToShow = false;
            return true;
        }
        return false;
    }

    public bool IsStageUnlockMessageToShow()
    {
        if (stageUnlockMessageToShow)
        {
            stageUnlockMessageToShow = false;
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// Marks the stage's tutorial as displayed and saves immediately, both when the tutorial is
	/// skipped and when its last entry is passed.
	/// </summary>
	public void TutorialSkippedOrPassed()
	{
		playerProgress.TutorialDisplayed(currentStage);
		SavePlayerProgress();
	}

    /// <summary>
    /// Callback of the outro fade on the game camera; the game teardown in Update waits for it.
    /// </summary>
    public void GameFadedOut()
    {
        fadingGameForOutro = false;
    }
    
    /// <summary>
    /// Scores each level of a 1-based stage: a key level gives 4 with its bonus and 2 without,
    /// other levels give 3, and incomplete levels give 0. The result is points over the maximum.
    /// Example: a key level done without bonus, a plain level done and a plain level not done give
    /// 5 / 10 = 0.5. A stage with no levels divides 0 by 0, which yields NaN for floats.
    /// </summary>
    public float GetStageProgress(int stage)
    {
        // Before any stage config is loaded the progress is reported as zero.
        if (stages.Count == 0)
        {
            return 0f;
        }
        
        int points = 0;
        int maxPoints = 0;
		for (int i = 1; i <= stages[stage - 1].GetLevelsCount(); i ++)
		{
            if (playerProgress.IsLevelComplete(stage, i))
            {
				if (stages[stage - 1].GetLevelData(i).levelHasKey)
				{
                    if (playerProgress.IsLevelCompleteWithBonus(stage, i))
                    {
						points += 4;
                    }
                    else
                    {
                        points += 2;
                    }
				}
				else
				{
                    points += 3;
				}
            }
            // The maximum counts every level whether complete or not.
            if (stages[stage - 1].GetLevelData(i).levelHasKey)
            {
                maxPoints += 4;
            }
            else
            {
                maxPoints += 3;
            }
        }
        return ((float)points) / ((float)maxPoints);
    }

    /// <summary>
    /// Plays the clip on the first idle source in the pool. When all audioChannels sources are
    /// busy, 8 by default, the clip is dropped rather than replacing one.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        if (soundEnabled && clip)
        {
            for (int i = 0; i < monoSoundsAudioSource.Length; i ++)
            {
                if (!monoSoundsAudioSource[i].isPlaying)
                {
                    monoSoundsAudioSource[i].clip = clip;
                    monoSoundsAudioSource[i].Play();
                    break;
                }
            }
        }
    }
    
    public void StopAllSounds()
    {

        for (int i = 0; i < monoSoundsAudioSource.Length; i ++)
        {
            if (monoSoundsAudioSource[i])
            {
                monoSoundsAudioSource[i].Stop();
            }
        }
    }

    /// <summary>
    /// Uses a single voice source, so a new voice cuts off the one already playing.
    /// </summary>
    public void PlayVoice(AudioClip clip)
    {
        if (soundEnabled && clip)
        {
			voiceAudioSource.clip = clip;
			voiceAudioSource.Play();
		}
    }

	/// <summary>
	/// Clearing the clip keeps a later unpaused Play from replaying the old voice.
	/// </summary>
	public void StopVoice()
	{
		voiceAudioSource.Stop();
		voiceAudioSource.clip = null;
	}

    public void SetSoundEnabled(bool sound)
    {
        soundEnabled = sound;
    }

    /// <summary>
    /// Stores the base volume and applies it through the current fade factor so a running fade is
    /// respected.
    /// </summary>
    public void SetMusicVolume(float value)
    {
        musicVolume = value;
        
		if (musicAudioSource)
		{
            musicAudioSource.volume = value * (1 - musicFade);
        }
    }

	/// <summary>
	/// Reapplies both base volumes with the fade factor to music, every pooled source and the voice
	/// source, so sound effects and voices fade along with the music.
	/// </summary>
	private void ValidateSoundAndMusicFade()
	{
		if (musicAudioSource)
		{
			musicAudioSource.volume = musicVolume * (1 - musicFade);
        }

		foreach (AudioSource audioSource in monoSoundsAudioSource)
		{
            audioSource.volume = soundVolume * (1 - musicFade);
        }
        voiceAudioSource.volume = soundVolume * (1 - musicFade);
	}
	
    public void SetSoundVolume(float value)
    {
        soundVolume = value;

        foreach (AudioSource audioSource in monoSoundsAudioSource)
        {
            audioSource.volume = value * (1 - musicFade);
        }
        voiceAudioSource.volume = value * (1 - musicFade);
    }

	/// <summary>
	/// Does nothing until a PlayerProgress exists, and nothing is saved here.
	/// </summary>
	public void UnlockAllButtonClicked()
	{
        if (playerProgress != null)
        {
            playerProgress.DebugUnlockAll();
        }
	}
	
	
	/// <summary>
	/// The menu canvas handles the sound button while a menu is loaded; otherwise the board of the
	/// running game does.
	/// </summary>
	public void SoundButtonClicked()
    {
		if (menuObject)
		{
			menuCanvas.SoundButtonClicked();
		}
		else
		{
			board.SoundButtonClicked();
		}
	}

    /// <summary>
    /// The rated flag goes to PlayerPrefs so Awake can restore it; ResetSettings deletes it again.
    /// </summary>
    public void RateMeClicked()
    {
        Application.OpenURL(rateMeUrl);
        if (board)
        {
            board.RateMeClose();
        }
        gameRated = true;
        PlayerPrefs.SetInt("GameRated", 1);
    }

    public void OnlineAchievementsButtonClicked()
    {
        achievements.ShowOnlineAchievements();
        Debug.Log("Achievement clicked");
    }

    /// <summary>
    /// Sets up audio sources and hides both canvases before any scene exists, starts loading the
    /// menu, then reads the tutorial lists, stage XML configs, saved progress and achievements. Any
    /// exception skips the remaining steps, and log names the step that was running.
    /// </summary>
    public void Awake()
    {
		// Subscribes for the lifetime of this object to the platform's low-memory event.
		Application.lowMemory += OnLowMemory;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
		gameCanvas.gameObject.SetActive(false);
		menuCanvas.gameObject.SetActive(false);
        
        
		// AudioChannels
		
        audioListener = gameObject.AddComponent<AudioListener>();
        
        musicAudioSource = gameObject.AddComponent<AudioSource>();
        musicAudioSource.loop = true;
        
        voiceAudioSource = gameObject.AddComponent<AudioSource>();
        
        // audioChannels is read only here, so changing it later does not resize the pool.
        monoSoundsAudioSource = new AudioSource[audioChannels];
        for (int i = 0; i < audioChannels; i ++)
        {
            monoSoundsAudioSource[i] = gameObject.AddComponent<AudioSource>();
        }
		
        string log = String.Empty;
        try
        {
			// Loading prefabs
			if (useAsyncLoading)
			{
                loadingScreen.SetActive(true);
            }

            log = "Start loading game";
			// With async loading the menu is built in a later Update, after the configs below are
			// loaded; with synchronous loading CreateMenu runs here, before them.
			StartLoadingMenu();
        
			// Load tutorial name lists
			log = "Loading xml level configs";
			// Reads "tutorial_stageN" for N from 1 to stagesCount, one name per line.
			for (int i = 0; i < stagesCount; i ++)
			{
				List<string> stageTutorials = new List<string>();
				string fileName = "tutorial_stage" + (i + 1);
				
				TextAsset textAsset = Resources.Load(fileName) as TextAsset;
				// Trimming also drops a trailing carriage return from CRLF lines, and blank lines
				// are skipped, so a trailing newline adds no empty name.
				string[] lines = textAsset.ToString().Split('\n');
				foreach (string line in lines)
				{
					string name = line.Trim();
					if (name.Length > 0)
					{
						stageTutorials.Add(name);
					}
				}
				tutorialNames.Add(stageTutorials);
			}
            
			log = "Loading xml tutorial configs";
            // Each "stageN" text asset is deserialized as StageData and appended, so list index N
            // - 1 holds stage N.
            for (int i = 0; i < stagesCount; i ++)
			{
				string fileName = "stage" + (i + 1);
				
				TextAsset textAsset = (TextAsset)Resources.Load(fileName);
				MemoryStream stream = textAsset.text.ToMemoryStream();
				
				XmlSerializer deserializer = new XmlSerializer(typeof(StageData));
				StageData stage = (StageData)deserializer.Deserialize(stream);
                stream.Close();
                
				stages.Add(stage);
                stage.PrintLog();
			}

			log = "Loading player progress";
			// Without a save file playerProgress stays null here; CreatePlayerProgress must be
			// called before progress-dependent methods are used.
			LoadPlayerProgress();
			
			if (playerProgress != null)
			{
                playerProgress.PrintLog();
			}

            LoadAchievements();
            // Missing or unreadable achievements are replaced by a fresh object before the online
            // connection is attempted.
            if (achievements == null)
            {
                achievements = new Achievements();
            }
            achievements.ConnectOnline();

			log = "loading ratings";
		    gameRated = PlayerPrefs.GetInt("GameRated", 0) != 0;
            
            log = "finish first loading phase";
			
#region BUILD_DEBUG_INSERT
			// Activates the Play Games platform and authenticates the local user; the result is
			// reported to GooglePlayConnectionResponse.
			GooglePlayGames.PlayGamesPlatform.Activate();
			Social.localUser.Authenticate((bool success) => {GooglePlayConnectionResponse(success);});
#endregion
        }
        catch (Exception ex)
        {
            Debug.LogError(log + "\nex: " + ex.Message);
        }
	}
	
#region BUILD_DEBUG_INSERT
	private void GooglePlayConnectionResponse(bool success)
	{
        try
        {
            // The debug text may be unset; a failure writing it is ignored so the result is still
            // logged.
            debugLoginText.text = "login response:" + success + " authenticated:" + Social.localUser.authenticated;
        }
        catch (Exception e)
        {
        }
        
        Debug.Log("PlayGamesPlatform connected: " + success);
    }
#endregion

    /// <summary>
    /// Drives the scene switching one branch per frame in a fixed priority: finishing asset
    /// unloads, finishing async loads, then completing the game, menu or intro/outro teardown once
    /// its conditions hold. Every frame it also forces landscape orientation and advances the music
    /// fade.
    /// </summary>
    public void Update()
    {
#region DEBUG_CRASH_MEMORY
		// Debug mode that allocates a new 1024x1024 texture every frame and keeps it referenced.
		if (crashMemoryDebug)
		{
			texturesTrash.Add(new Texture2D(1024, 1024));
		}
#endregion
        
        string log = string.Empty;
        try
        {
            // The menu was torn down for a game; once unused assets are unloaded the game load
            // begins.
            if (isMenuDeloading)
            {
                if (unloader.isDone)
                {
                    isMenuDeloading = false;
                    unloader = null;
                    // Collects managed garbage after the asset unload, before the next scene is
                    // loaded.
                    System.GC.Collect();
					log = "start loading game";
                    StartLoadingGame();
                }
            }
            else if (isGameDeloading)
            {
                if (unloader.isDone)
                {
                    isGameDeloading = false;
                    unloader = null;
                    System.GC.Collect();
					log = "start loading menu";
                    StartLoadingMenu();
                }
            }
            else if (isGameLoading)
            {
                // The async game prefab is ready: it is instantiated, wired up by CreateGame and
                // the loading screen is hidden.
                if (loadedResource.isDone)
                {
					log = "creating game";
                    game = Instantiate(loadedResource.asset, Vector3.zero, Quaternion.identity) as GameObject;
                    game.SetActive(true);
                    CreateGame();
                    loadingScreen.SetActive(false);
                    loadedResource = null;
                    isGameLoading = false;
					log = string.Empty;
                }
            }
            else if (isMenuLoading)
            {
                if (loadedResource.isDone)
                {
					log = "creating menu";
                    menuObject = Instantiate(loadedResource.asset, Vector2.zero, Quaternion.identity) as GameObject;
                    menuObject.SetActive(true);
                    CreateMenu();
                    loadingScreen.SetActive(false);
                    loadedResource = null;
                    isMenuLoading = false;
					log = string.Empty;
                }
            }
            else if (killingGame && board.IsLevelDestroyed() && musicFade == 1f && !fadingGameForOutro)
            {
                killingGame = false;
				if (showOutro)
				{
					KillGameStartOutro();
					showOutro = false;
				}
				else
				{
					KillGameStartMenu();
				}
            }
            else if (killingMenu && menuCanvas.IsMenuReadyToDestroyed() && musicFade == 1f)
            {
                killingMenu = false;
                if (startIntroAfterKillMenu)
                {
                    KillMenuStartIntro();
                    startIntroAfterKillMenu = false;
                }
                else if (startOutroAfterKillMenu)
                {
                    KillMenuStartOutro();
                    startOutroAfterKillMenu = false;
                }
                else
                {
                    KillMenuStartGame();
                }
            }
            else if (killingIntroOrOutro && introOrOutroCanBeClosed && musicFade == 1f && !introIsFading)
            {
                killingIntroOrOutro = false;
                introOrOutroCanBeClosed = false;
                
				SetSoundButtonVisible(true);
	            
                KillIntroOrOutro();
                
                StartLoadingMenu();
			}


            // Any reported orientation other than LandscapeRight, including flat or unknown, sets
            // LandscapeLeft.
            if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            
            // With musicFadeSpeed 1 a fade takes one second; the factor is clamped at 0 or 1 and
            // the state moves to STOPPED or PLAYING.
            if (musicState == MusicState.MUSIC_FADE_OUT)
            {
                musicFade += Time.deltaTime * musicFadeSpeed;
                if (musicFade >= 1)
                {
                    musicFade = 1;
                    musicState = MusicState.MUSIC_STOPPED;
                    Debug.Log("Music fading finished");
                }
                ValidateSoundAndMusicFade();
            }
            else if (musicState == MusicState.MUSIC_FADE_IN)
            {
                musicFade -= Time.deltaTime * musicFadeSpeed;
                if (musicFade <= 0)
                {
                    musicFade = 0;
                    musicState = MusicState.MUSIC_PLAYING;
                    Debug.Log("Music started back");
                }
                ValidateSoundAndMusicFade();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(log + "\nex: " + e.Message);
        }
    }
    
    public void CrashMemoryClicked()
    {
		crashMemoryDebug = true;
		texturesTrash = new List<Texture2D>();
	}
	
    
    /// <summary>
    /// With notifications enabled, the first warning unloads unused assets and turns on the
    /// on-screen label, and any later warning destroys the game, menu and intro or outro outright.
    /// Without notifications each warning only unloads unused assets.
    /// </summary>
    private void OnLowMemory()
    {
		if (useLowMemoryNotification)
		{
			if (lowMemory)
			{
				if (game)
				{
					KillGame(true);
				}
				if (menuObject)
				{
					KillMenu();
				}
				if (intro || outro)
				{
					KillIntroOrOutro();
				}
			}
			else
			{
				Resources.UnloadUnusedAssets();
				lowMemory = true;
			}
		}
		else
		{
			Resources.UnloadUnusedAssets();
		}
    }

    /// <summary>
    /// Once lowMemory is set the red label is drawn every GUI pass; nothing in this class clears
    /// the flag.
    /// </summary>
    void OnGUI()
    {
		if (lowMemory)
	    {
			if (lowMemoeryGuiStyle == null)
			{
				lowMemoeryGuiStyle = new GUIStyle();
				lowMemoeryGuiStyle.fontSize = 100;
                lowMemoeryGuiStyle.normal.textColor = new Color(1f, 0f, 0f);
			}
	        GUILayout.Label("Low memory.", lowMemoeryGuiStyle);
		}
    }
    
    
	/// <summary>
	/// Only requests the teardown: Update completes it after the fade. The sound button is hidden
	/// when an intro or outro follows, and shown again when that intro or outro is torn down.
	/// </summary>
	public void CloseMenu(bool startIntro, bool startOutro, bool backToMainMenuafterIntro)
	{
        Debug.Log("Close Menu");
        killingMenu = true;
        musicState = MusicState.MUSIC_FADE_OUT;
        startIntroAfterKillMenu = startIntro;
        startOutroAfterKillMenu = startOutro;
        menuStartFromIntroOrOutro = backToMainMenuafterIntro;
		if (startIntro || startOutro)
		{
			SetSoundButtonVisible(false);
		}
    }
    
    /// <summary>
    /// Starts destroying the board and fading the music. With the outro, the game camera's circle
    /// effect also fades the screen, and GameFadedOut releases the wait in Update.
    /// </summary>
    public void CloseGame(bool showOutro)
	{
        Debug.Log("Close Game");
        killingGame = true;
        musicState = MusicState.MUSIC_FADE_OUT;
        this.showOutro = showOutro;
        board.StartDestroyingLevel();
		if (showOutro)
		{
            fadingGameForOutro = true;
			ScreenCircleScript script = gameCamera.GetComponent<ScreenCircleScript>();
            script.enabled = true;
            script.StartFadeOutAnimation(GameFadedOut);
		}
    }

    /// <summary>
    /// Stops and clears the music and voice sources and drops the camera references before
    /// destroying the menu object, so nothing keeps pointing at destroyed cameras.
    /// </summary>
    private void KillMenu()
    {
        Debug.Log("Kill Menu");
        menuCanvas.gameObject.SetActive(false);

        if (musicAudioSource)
        {
            musicAudioSource.Stop();
            musicAudioSource.clip = null;
        }

        if (voiceAudioSource)
        {
            voiceAudioSource.Stop();
            voiceAudioSource.clip = null;
        }

        menuCamera = null;
        levelSelectCamera = null;
        Destroy(menuObject);
        menuObject = null;
    }

    /// <summary>
    /// With async loading the loading screen appears and Update continues once unused assets are
    /// unloaded; otherwise the game is built in this call.
    /// </summary>
    private void KillMenuStartGame()
    {
        Debug.Log("Kill Menu Start Game");
        KillMenu();
        if (useAsyncLoading)
        {
            loadingScreen.SetActive(true);
            isMenuDeloading = true;
            unloader = Resources.UnloadUnusedAssets();
        }
        else
        {
            System.GC.Collect();
            StartLoadingGame();
        }
    }
	
	public void SetSoundButtonVisible(bool visible)
	{
		Component[] animScripts = soundButton.GetComponentsInChildren(typeof(ShowHideUIWithScaleAnimation));
		foreach (Component animScript in animScripts)
		{
			if (visible)
			{
				((ShowHideUIWithScaleAnimation)animScript).Show();
			}
			else
			{
				((ShowHideUIWithScaleAnimation)animScript).Hide();
			}
		}
	}
	
	/// <summary>
	/// Sets interactivity on every Button under the sound button, not only the first one.
	/// </summary>
	public void SetSoundButtonInteractive(bool interactive)
	{
		Component[] buttons = soundButton.GetComponentsInChildren(typeof(Button));
		foreach (Button button in buttons)
		{
			button.interactable = interactive;
		}
	}
	
	/// <summary>
	/// The true argument includes inactive children, so voices on hidden parts of the panel are
	/// played too, all at once.
	/// </summary>
	public void PlayVoiceOfGivenPanel(GameObject panel)
	{
		Component[] voices = panel.GetComponentsInChildren(typeof(Voice), true);
		foreach (Voice voice in voices)
		{
			voice.PlayVoice();
		}
	}

    /// <summary>
    /// Forces the menu to come back in its main-menu state after the intro.
    /// </summary>
    private void KillMenuStartIntro()
    {
        Debug.Log("Kill Menu Start Intro");
        KillMenu();
        menuStartFromIntroOrOutro = true;
        LoadIntro();
    }

    private void KillMenuStartOutro()
    {
        Debug.Log("Kill Menu Start Outro");
        KillMenu();
        menuStartFromIntroOrOutro = true;
        LoadOutro();
    }

    /// <summary>
    /// The background is destroyed here, and the menu built after the outro opens at stage
    /// selection.
    /// </summary>
    private void KillGameStartOutro()
    {
        Debug.Log("Kill Game Start Outro");
        KillGame(true);
        menuStartFromEndGame = true;
        menuCanvas.GoToStageSelectFromOutro();
        LoadOutro();
    }

    /// <summary>
    /// Returns the circle effect to its normal state and disables it, so a later game starts
    /// without the fade. The background survives only when withBackground is false.
    /// </summary>
    private void KillGame(bool withBackground)
    {
        Debug.Log("Kill Game");
        ScreenCircleScript script = gameCamera.GetComponent<ScreenCircleScript>();
        script.SetState(ScreenCircleScript.CameraState.StateNormal);
        script.enabled = false;

        gameCanvas.gameObject.SetActive(false);
        
        DeactivateCurrentStageResources(withBackground);

        if (musicAudioSource)
        {
            musicAudioSource.Stop();
            musicAudioSource.clip = null;
        }

        if (voiceAudioSource)
        {
            voiceAudioSource.Stop();
            voiceAudioSource.clip = null;
        }

        gameCamera = null;
        Destroy(game);
        game = null;
    }

    /// <summary>
    /// Keeps the background so CreateMenu can align the level select camera with it, then follows
    /// the same unload-then-load path as KillMenuStartGame.
    /// </summary>
    private void KillGameStartMenu()
    {
        Debug.Log("Kill Game Start Menu");
        KillGame(false);
        if (useAsyncLoading)
        {
            loadingScreen.SetActive(true);
            isGameDeloading = true;
            unloader = Resources.UnloadUnusedAssets();
        }
        else
        {
            System.GC.Collect();
            StartLoadingMenu();
        }
    }
	
	
	/// <summary>
	/// The async path loads the Resources asset "Game" and finishes in Update; the synchronous path
	/// uses gamePrefab immediately.
	/// </summary>
	private void StartLoadingGame()
	{
        Debug.Log("Start Loading Game");
		if (useAsyncLoading)
		{
			loadedResource = Resources.LoadAsync<GameObject>("Game");
			isGameLoading = true;
		}
		else
		{
            game = Instantiate(gamePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            game.SetActive(true);
			CreateGame();
		}
	}

    private void StartLoadingMenu()
    {
        Debug.Log("Start Loading Menu");
        if (useAsyncLoading)
        {
			loadedResource = Resources.LoadAsync<GameObject>("Menu");
            isMenuLoading = true;
        }
        else
        {
            menuObject = Instantiate(menuPrefabMobile, Vector2.zero, Quaternion.identity) as GameObject;
            menuObject.SetActive(true);
            CreateMenu();
        }
    }

    /// <summary>
    /// Wires the menu cameras and picks one of three start views: stage selection after an outro
    /// that ended the game, the main menu on first start or after an intro or outro, and otherwise
    /// the level select view of the current stage. Menu music then starts and fades in.
    /// </summary>
    private void CreateMenu()
    {
        Debug.Log("Create Menu");
        MenuBackgroundScript menuBackgorundScript = menuObject.GetComponentInChildren<MenuBackgroundScript>();
        menuCamera = menuObject.GetComponentInChildren<MenuCamera>();
        menuCamera.Init(menuBackgorundScript);
        levelSelectCamera = menuObject.GetComponentInChildren<LevelSelectCamera>();
        if (menuStartFromEndGame)
        {
            Debug.Log("Create Menu. Point 0");
            levelSelectCamera.Off();
            menuCamera.On();
            menuCamera.SetState(MenuCamera.CameraState.StateSelect);
            levelSelectCamera.SetState(LevelSelectCamera.CameraState.StateNormal);
            menuStartFromEndGame = false;
        }
        else if (firstTimeMenuStart || menuStartFromIntroOrOutro)
        {
            Debug.Log("Create Menu. Point 1");

            levelSelectCamera.Off();
            menuCamera.On();
            menuCamera.SetState(MenuCamera.CameraState.StateNormal);
            levelSelectCamera.SetState(LevelSelectCamera.CameraState.StateNormal);
            firstTimeMenuStart = false;
            menuStartFromIntroOrOutro = false;
        }
        else
        {
            Debug.Log("Create Menu. Point 2");

            levelSelectCamera.On();
            menuCamera.Off();
            menuCamera.SetState(MenuCamera.CameraState.StateSelect);
            levelSelectCamera.SetState(LevelSelectCamera.CameraState.StageCameraChanged);
            
            CorrectLevelCameraPosWithBackground();
        }

        if (menuMusic)
        {
            musicAudioSource.clip = menuMusic;
            if (musicEnabled)
            {
                musicAudioSource.Play();
            }
        }
        
        musicState = MusicState.MUSIC_FADE_IN;
        
        menuCanvas.gameObject.SetActive(true);
        menuCanvas.StartMenu();
    }
    
    /// <summary>
    /// Takes board and game camera from the new game object and shows the current background, which
    /// StageSelected created. The stage's music is restarted and faded in.
    /// </summary>
    private void CreateGame()
    {
        Debug.Log("Create Game");
        board = game.GetComponentInChildren<Board>();
        
        gameCamera = game.GetComponentInChildren<GameCamera>();
		
		gameCamera.SetBackground(currentBackground);
		
        if (gameMusic[currentStage - 1])
        {
            musicAudioSource.clip = gameMusic[currentStage - 1];
            if (musicEnabled)
            {
                musicAudioSource.Play();
            }
        }
        
        musicState = MusicState.MUSIC_FADE_IN;
        
        gameCanvas.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// The intro starts immediately and its camera is put in the normal state; the music fades in
    /// from the current fade factor.
    /// </summary>
    private void LoadIntro()
    {
        Debug.Log("Load Intro");

        intro = Instantiate(introPrefabMobile, Vector2.zero, Quaternion.identity) as GameObject;
        intro.GetComponent<IntroOrOutroScript>().StartIntroOrOutro();


        if (introMusic)
        {
            musicAudioSource.clip = introMusic;
            if (musicEnabled)
            {
                musicAudioSource.Play();
            }
        }
        
        musicState = MusicState.MUSIC_FADE_IN;


        intro.GetComponentInChildren<IntroOutroCamera>().SetState(IntroOutroCamera.CameraState.StateNormal);
	}

    private void LoadOutro()
    {
        Debug.Log("Load Outro");

        outro = Instantiate(outroPrefabMobile, Vector2.zero, Quaternion.identity) as GameObject;
        outro.GetComponent<IntroOrOutroScript>().StartIntroOrOutro();


        if (outroMusic)
        {
            musicAudioSource.clip = outroMusic;
            if (musicEnabled)
            {
                musicAudioSource.Play();
            }
        }
        
        musicState = MusicState.MUSIC_FADE_IN;
    }

    /// <summary>
    /// Starts the music fade but does not allow closing by itself; Update waits until
    /// IntroOrOutroFinished or SkipIntroOrOutro sets introOrOutroCanBeClosed.
    /// </summary>
    public void CloseIntroOrOutro()
    {
        Debug.Log("Close Intro or Outro");
        killingIntroOrOutro = true;
        musicState = MusicState.MUSIC_FADE_OUT;

        if (intro)
        {
            intro.GetComponent<IntroOrOutroScript>().CloseIntroOrOutro();
        }
        else
        {
            outro.GetComponent<IntroOrOutroScript>().CloseIntroOrOutro();
        }
    }

    /// <summary>
    /// Called when the intro or outro ends by itself; closing is allowed at once, pending only the
    /// music fade.
    /// </summary>
    public void IntroOrOutroFinished()
    {
        Debug.Log("Intro or Outro Finished");
        introOrOutroCanBeClosed = true;
        killingIntroOrOutro = true;
        musicState = MusicState.MUSIC_FADE_OUT;

        if (intro)
        {
            intro.GetComponent<IntroOrOutroScript>().CloseIntroOrOutro();
        }
        else
        {
            outro.GetComponent<IntroOrOutroScript>().CloseIntroOrOutro();
        }
    }

    /// <summary>
    /// Also starts a camera fade-out, and introIsFading holds the teardown until
    /// IntroFadingFinished runs.
    /// </summary>
    public void SkipIntroOrOutro()
    {
        Debug.Log("Skip Intro or Outro");
        killingIntroOrOutro = true;
        musicState = MusicState.MUSIC_FADE_OUT;
        introOrOutroCanBeClosed = true;
        introIsFading = true;

        if (intro)
        {
            intro.GetComponent<IntroOrOutroScript>().CloseIntroOrOutro();
            intro.GetComponentInChildren<IntroOutroCamera>().StartFadeOutAnimation(IntroFadingFinished);
        }
        else
        {
            outro.GetComponent<IntroOrOutroScript>().CloseIntroOrOutro();
            outro.GetComponentInChildren<IntroOutroCamera>().StartFadeOutAnimation(IntroFadingFinished);
        }
    }

    /// <summary>
    /// Removes every PlayerPrefs key, including the rated flag; the progress and achievement files
    /// are left in place.
    /// </summary>
    public void ResetSettings()
    {
        PlayerPrefs.DeleteAll();
    }
    
    public void IntroFadingFinished()
    {
		introIsFading = false;
    }

    /// <summary>
    /// At most one of intro and outro is destroyed: the intro when it exists, otherwise the outro.
    /// </summary>
    private void KillIntroOrOutro()
    {
        Debug.Log("Kill Intro or Outro");
        StopAllSounds();
        if (musicAudioSource)
        {
            musicAudioSource.Stop();
            musicAudioSource.clip = null;
        }

        if (voiceAudioSource)
        {
            voiceAudioSource.Stop();
            voiceAudioSource.clip = null;
        }

        if (intro)
        {
            Destroy(intro);
            intro = null;
        }
        else
        {
            Destroy(outro);
            outro = null;
        }
    }
    
    /// <summary>
    /// Example: a data path of /data/app gives /data/app/Save/ on a platform using '/' as
    /// separator; the trailing separator lets file names be appended directly.
    /// </summary>
    public static string GetSaveFolder()
    {
        return Application.persistentDataPath + Path.DirectorySeparatorChar + "Save" + Path.DirectorySeparatorChar;
    }
	
    /// <summary>
    /// Overwrites the progress file with a BinaryFormatter snapshot. Serialization and IO errors
    /// set cantWriteToFile and are swallowed; any other exception reaches the caller.
    /// </summary>
    private void SavePlayerProgress()
    {
        string folder = GetSaveFolder();

        try
        {
            if (!File.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string path = folder + playerProgressFileName;
            // FileMode.Create truncates an existing file, so each save replaces the previous one
            // entirely.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, playerProgress);
            }
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            cantWriteToFile = true;
            Debug.Log("Can't write file");
            return;
        }
        catch (IOException e)
        {
            cantWriteToFile = true;
            Debug.Log("Can't write file");
            return;
        }
    }

    /// <summary>
    /// Any failure while reading leaves playerProgress unchanged, which is null at startup. After a
    /// successful read FixSaveVersion adjusts the loaded data to the current stage configs.
    /// </summary>
    private void LoadPlayerProgress()
    {
        string path = GetSaveFolder() + playerProgressFileName;
        if (File.Exists(path))
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    playerProgress = (PlayerProgress)binaryFormatter.Deserialize(fs);
                    FixSaveVersion();
                }
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                Debug.Log("Player progress file damaged");
            }
            catch (IOException e)
            {
                Debug.Log("Player progress file damaged");
            }
            catch (Exception e)
            {
                Debug.Log("Player progress file damaged");
            }
        }
    }



    /// <summary>
    /// Same scheme as SavePlayerProgress, writing the achievements object to its own file.
    /// </summary>
    private void SaveAchievements()
    {
        string folder = GetSaveFolder();

        try
        {
            if (!File.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string path = folder + playerAchievementsFileName;
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, achievements);
            }
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            cantWriteToFile = true;
            Debug.Log("Can't write file");
            return;
        }
        catch (IOException e)
        {
            cantWriteToFile = true;
            Debug.Log("Can't write file");
            return;
        }
    }

    /// <summary>
    /// A missing or unreadable file leaves achievements null, and Awake then creates a fresh
    /// object.
    /// </summary>
    private void LoadAchievements()
    {
        string path = GetSaveFolder() + playerAchievementsFileName;
        if (File.Exists(path))
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    achievements = (Achievements)binaryFormatter.Deserialize(fs);
                }
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                Debug.Log("Player progress file damaged");
            }
            catch (IOException e)
            {
                Debug.Log("Player progress file damaged");
            }
            catch (Exception e)
            {
                Debug.Log("Player progress file damaged");
            }
        }
    }
}
