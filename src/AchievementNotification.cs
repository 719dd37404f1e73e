/*
 * Shows unlocked achievements one at a time. Each unlock is queued, Update starts the oldest once
 * no animation is playing, and the animation-finished callback clears the busy flag so the next
 * can start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AchievementNotification : MonoBehaviour
{

	public List<Localization> names;
	public string nameKeyBase;

	public string imageFileNamePrefix;
	public string imageFileNamePostfix;
	public Image image;


	private Animator animator;
	private bool isAnimationNow = false;
	private List<Achievements.AchievementType> notifications = new List<Achievements.AchievementType>();


	public void Awake()
	{
		animator = GetComponent<Animator>();
	}


	public void OnUnlockedAchievement( Achievements.AchievementType achievementType )
	{
		notifications.Add( achievementType );
	}


	/// <summary>
	/// Until this runs, isAnimationNow stays true and no queued notification is shown.
	/// </summary>
	public void OnAchievementNotificationAnimationFinished()
	{
		isAnimationNow = false;
	}


	private void StartAnimation( Achievements.AchievementType achievementType )
	{
		// The enum value plus one numbers keys and sprite names, so value 0 becomes nameKeyBase +
		// "1".
		int achievementNumber = (int)( achievementType + 1 );

		foreach( Localization loc in names )
		{
			loc.key = nameKeyBase + achievementNumber;
			loc.UpdateText( SmartLocalization.LanguageManager.Instance );
		}
		image.sprite = Resources.Load<Sprite>( imageFileNamePrefix + achievementNumber + imageFileNamePostfix );

		animator.SetTrigger( "start" );
		isAnimationNow = true;
	}


	public void Update()
	{
		if( ! isAnimationNow && notifications.Count > 0 )
		{
			StartAnimation( notifications[0] );
			notifications.RemoveAt(0);
		}
	}
}
