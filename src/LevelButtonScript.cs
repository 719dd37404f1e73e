/*
 * A level-select button that shows whether its level in the current stage is locked, unlocked or
 * complete, and whether the level's key has been collected. It passes clicks to MenuCanvas along
 * with its level number.
 */
using UnityEngine;

public class LevelButtonScript : MonoBehaviour {

    public int levelNumber;
    public MenuCanvas menuCanvas;

    private ApplicationModel applicationModel;

    public GameObject levelLockedImage;
    public GameObject levelUnlockImage;
    public GameObject levelCompleteImage;

    public GameObject keyOff;
    public GameObject keyOn;

    public void Start () {
        applicationModel = UnityEngine.Object.FindObjectOfType<ApplicationModel> ();
    }

    public void UpdateState() {
        // UpdateState may be called before Start, so the model is looked up here when needed.
        if(applicationModel == null) {
            applicationModel = UnityEngine.Object.FindObjectOfType<ApplicationModel>();
        }
        bool hasKey = applicationModel.GetLevelDataOfCurrentStage(levelNumber).levelHasKey;
        bool levelUnlocked = applicationModel.IsLevelUnlockedFromCurrentStage (levelNumber);
        bool levelComplete = applicationModel.IsLevelCompleteOfCurrentStage (levelNumber);
        bool keyUnlocked = applicationModel.IsLevelCompleteWithBonusOfCurrentStage (levelNumber);
        // Exactly one state image is active, and complete takes priority over unlocked, so a
        // completed level shows only the complete image.
        if (levelComplete) {
            levelCompleteImage.SetActive (true);
            levelUnlockImage.SetActive (false);
            levelLockedImage.SetActive (false);
        } else if (levelUnlocked) {
            levelCompleteImage.SetActive (false);
            levelUnlockImage.SetActive (true);
            levelLockedImage.SetActive (false);
        } else {
            levelCompleteImage.SetActive (false);
            levelUnlockImage.SetActive (false);
            levelLockedImage.SetActive (true);
        }
        // Key images appear only for levels that have a key: keyOn once the level is complete with
        // bonus, keyOff otherwise. Levels without a key show neither.
        if (hasKey) {
            keyOn.SetActive(keyUnlocked);
            keyOff.SetActive(!keyUnlocked);
        }else {
            keyOn.SetActive(false);
            keyOff.SetActive(false);
        }
    }
    
    public void OnButtonClicked() {
        menuCanvas.OnLevelSelected(levelNumber);
    }
}
