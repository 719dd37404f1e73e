/*
 * Shows one achievement entry. Start builds localization keys from the achievement's position in
 * the enum and refreshes the name and description texts. UpdateState later swaps the image between
 * the unlocked and locked sprite, depending on what ApplicationModel reports.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class Achievement : MonoBehaviour {
    public Achievements.AchievementType achievementType;

    public List<Localization> names;
    public Localization description;
    
    public String nameKeyBase;
    public String descriptionKeyBase;
    
    public String imageOnFileNamePrefix;
    public String imageOnFileNamePostfix;
    
    public String imageOffFileNamePrefix;
    public String imageOffFileNamePostfix;
    
    public Image image;

    private ApplicationModel applicationModel;

    void Start () {
		// Keys are 1-based: the enum value at index 0 gives number 1, so a nameKeyBase of "X_"
		// produces the key "X_1".
		int number = (int) (achievementType + 1);
        
        foreach(Localization loc in names) {
            loc.key = nameKeyBase + number;
            loc.UpdateText(SmartLocalization.LanguageManager.Instance);
        }
        
		description.key = descriptionKeyBase + number;
		description.UpdateText (SmartLocalization.LanguageManager.Instance);

		applicationModel = UnityEngine.Object.FindObjectOfType<ApplicationModel> ();
	}

	public void UpdateState() {
        // UpdateState may run before Start has looked up the model, so it finds the model itself
        // when needed.
        if(applicationModel == null) {
            applicationModel = UnityEngine.Object.FindObjectOfType<ApplicationModel>();
        }

        int number = (int)(achievementType + 1);
		if (applicationModel.IsAchievementUnlocked(achievementType)) {
            // The sprite path is prefix + number + postfix inside a Resources folder, and an asset
            // that is not found loads as null.
            image.sprite = Resources.Load<Sprite>(imageOnFileNamePrefix + number + imageOnFileNamePostfix);
		} else {
			image.sprite = Resources.Load<Sprite>(imageOffFileNamePrefix + number + imageOffFileNamePostfix);
		}
	}
}
