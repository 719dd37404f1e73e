/*
 * Refreshes one stage select button: it sets the animator to locked, unlocked or newly unlocked,
 * and shows a progress percentage or a complete badge; clicks go to MenuCanvas.OnStageSelected.
 */
using UnityEngine;
using SmartLocalization;

public class StageButtonScript : MonoBehaviour
{
	public int stageNumber;
    public MenuCanvas menuCanvas;
	public Localization progressText;
	public GameObject completeObject;

	private ApplicationModel applicationModel;

    public Animator animator;

	// Use this for initialization
	void Start () {
		applicationModel = FindObjectOfType<ApplicationModel>();
	}

    public void UpdateState()
    {
		// Lazy lookup for calls from MenuCanvas that arrive before Start.
		if (applicationModel == null)
		{
			applicationModel = FindObjectOfType<ApplicationModel>();
		}

		bool isStageUnlocked = applicationModel.GetPlayerProgress().IsStageUnlocked(stageNumber);
        
        PlayerProgress pr = applicationModel.GetPlayerProgress();
        // A pending unlock animation plays once with its sound and is then marked as shown, so
        // later refreshes go straight to the unlocked state.
        if (pr.IsStageUnlockAnimationToShow(stageNumber))
        {
            applicationModel.PlaySound(menuCanvas.stageUnlockSound);
            animator.SetTrigger("goToUnlock");
            pr.UnlockAnimationShowed(stageNumber);
        }
        else
        if(pr.IsStageUnlocked(stageNumber))
        {
            animator.SetTrigger("goToUnlockImmediate");
        }
        else
        {
            animator.SetTrigger("goToLockImmediate");
        }
        

        if (isStageUnlocked)
        {

			float progress = applicationModel.GetStageProgress(stageNumber);

            // progress is a fraction: 1 or more shows the badge; 0.456 shows 45, since the
            // percentage is truncated; 0 hides both.
            if (progress >= 1f)
			{
				progressText.gameObject.SetActive(false);
				completeObject.SetActive(true);
			}
			else
			{
				if (progress > 0f)
				{
					progressText.values = new string[] { ((int)(progress*100f)).ToString() };
					progressText.UpdateText(LanguageManager.Instance);
					progressText.gameObject.SetActive(true);
					completeObject.SetActive(false);
				}
				else
				{
					progressText.gameObject.SetActive(false);
					completeObject.SetActive(false);
				}
			}
		}
		else
		{
			// A locked stage hides only the progress text; completeObject keeps its current state.
			progressText.gameObject.SetActive(false);
		}
	}

	public void OnClicked()
	{
		menuCanvas.OnStageSelected(stageNumber);
	}
}
