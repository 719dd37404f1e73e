/*
 * Shows the current level or tutorial name for a fixed time. SetLevelName points every assigned
 * Localization text at the right key and refreshes it. StartShowing raises the animator's visible
 * flag and restarts the timer, and Update clears the flag once the showing/hiding time and display
 * time have passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelNameScript : MonoBehaviour
{

    public Animator animator;
    public List<Localization> texts;
    public float levelNameShowingHidingTime;
    public float levelNameShowTime;
    private float levelNameTime;

    public void SetLevelName(int stage, bool tutorial, int level, int tutorialsCount)
    {
        foreach (Localization text in texts)
        {
            if (tutorial)
            {
                text.key = "GAME_TUTORIAL_NAME";
                // Tutorial names are filled with the level number and the tutorial count.
                text.values = new string[]{level.ToString(), tutorialsCount.ToString()};
                
                text.UpdateText(SmartLocalization.LanguageManager.Instance);
            }
            else
            {
                // Stage 2, level 5 gives the key "GAME_LEVEL_NAME_2_5".
                text.key = "GAME_LEVEL_NAME_" + stage + "_" + level;
                
                text.UpdateText(SmartLocalization.LanguageManager.Instance);
            }
        }
    }

    public void StartShowing()
    {
        animator.SetBool("visible", true);
        levelNameTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        levelNameTime += Time.deltaTime;
        // With 0.5 s of showing/hiding and 2 s of display the name hides 2.5 s after StartShowing.
        if (levelNameTime >= levelNameShowingHidingTime + levelNameShowTime)
        {
            animator.SetBool("visible", false);
        }
    }
}
