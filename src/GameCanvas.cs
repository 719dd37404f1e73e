/*
 * Holds inspector references to the game screen's panels, buttons and texts, and exposes
 * parameterless handlers for UI buttons. Nearly every handler forwards to the Board given through
 * SetBoard. The tutorial play button goes to the Tutorial from SetTutorial, and ChangeStage goes
 * to the ApplicationModel found in Start. SetBoard and SetTutorial must run before the matching
 * buttons are pressed, since the handlers call straight through.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCanvas : MonoBehaviour {

    public GameObject gamePanel;
    public GameObject labelsPanel;
    public GameObject overlayPanel;

    public Animator nextLevelQuestionPanel;
    public Animator summaryWithoutKeyPanel;
    public Animator summaryWithKeyPanel;
    public Animator summaryAreaCompletedWithoutKeyPanel;
    public Animator summaryAreaCompletedWithKeyPanel;
    public Animator unlockSegmentQuestion;
    public Animator notEnoughtKeysMessage;
    public Animator newStageUnlockQuestion;
    public Animator rateMePanel;

    public GameObject keyPadObject;
    public LevelNameScript levelName;

    public Animator newSegmentUnlockedAnimation;

    
    public Button nextLevelWithBonusButton;
    public Button nextLevelWithoutBonusButton;
    
    public Button nextLevelWithBonusButtonMobile;
    public Button nextLevelWithoutBonusButtonMobile;


    public Localization unlockSegmentText;
    public Text unlockSegmentPriceText;
    public Localization notEnoughtKeysText;
    public Localization newAreaNameText;
    public Text stageText;

    public GameObject menuButton;
    public GameObject restartButton;
    public GameObject undoButton;
	public GameObject skipTutorialButton;

    public GameObject storyPanel;
    public Animator storyAvatar;
    public GameObject storyPlayButton;
    public Localization storyAvatarText;

    public GameObject tutorialObject;
    public Animator avatar;
    public Localization avatarText;
    public GameObject hand;
    public GameObject playButton;

    public GameObject audioPanel;

    /// <summary>
    /// Assigned only from outside through SetBoard and SetTutorial; nothing in this class sets them
    /// otherwise.
    /// </summary>
    private Board board;
    private Tutorial tutorial;
    private ApplicationModel applicationModel;
    private KeyCounterScript keyCounter;

    public GameCanvas()
    {
    }

    public void SetBoard(Board board)
    {
        this.board = board;
    }


    public void SetTutorial(Tutorial tutorial)
    {
        this.tutorial = tutorial;
    }

    /// <summary>
    /// Needs SetTutorial to have been called with a tutorial first.
    /// </summary>
    public void TutorialPlayButtonPressed()
    {
        tutorial.PlayButtonPressed();
    }

    public void UndoButtonPressed()
    {
        board.UndoButtonPressed();
    }

	public void SkipTutorialButtonPressed()
	{
		board.SkipTutorialButtonClicked();
	}

    public void MenuButtonPressed()
    {
        board.MainMenuClicked();
    }

    /// <summary>
    /// Both restart handlers call ResetLevel: the in-game button passes true and the congratulation
    /// one passes false.
    /// </summary>
    public void RestartButtonPressed()
    {
        board.ResetLevel(true);
    }

    public void RestartButtonInContratulationPressed()
    {
        board.ResetLevel(false);
    }

    public void AcceptWinWithoutBonusButtonClicked()
    {
        board.AcceptWinWithoutBonusButtonClicked();
    }
    

    public void ContinueLevelButtonClicked()
    {
        board.ContinueLevelButtonClicked();
    }

    public void NextLevelButtonClicked()
    {
        board.NextLevel();
    }

    public void CompleteAreaWithKeysClicked()
    {
        board.CompleteAreaWithKeysClicked();
    }
    
    public void CompleteAreaWithoutKeysClicked()
    {
        board.CompleteAreaWithoutKeysClicked();
    }

    public void NextSegmentClicked()
    {
        board.NextSegmentUnlockClicked();
    }

    public void StayInCurrentStage()
    {
        board.PlayerStayInThisStage();
    }

    /// <summary>
    /// Unlike the other handlers this bypasses the board and goes straight to the application
    /// model, which is only looked up in Start.
    /// </summary>
    public void ChangeStage()
    {
        applicationModel.GoToStageSelectFromGame();
    }

    public void AudioPanelQuitPressed()
    {
        board.BackFromAudioPanelClicked();
    }

    public void StoryPlayButtonPressed()
    {
        board.StoryPlayButtonPressed();
    }

    public void RateMeClose()
    {
        board.RateMeClose();
    }

    // Use this for initialization
    void Start () {
        // Looked up once here; ChangeStage depends on applicationModel being found.
        applicationModel = FindObjectOfType<ApplicationModel>();
        keyCounter = FindObjectOfType<KeyCounterScript>();
    }
}
