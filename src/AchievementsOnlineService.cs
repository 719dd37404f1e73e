/// <summary>
/// An online achievements service that Achievements reports to.
/// </summary>
public interface AchievementsOnlineService
{
	void SynchronizeAchievements(Achievements achievements);

	bool IsConnected();

	bool HasOnlineAchievements();

	void ShowOnlineAchievements();

	void UnlockAchievement(Achievements.AchievementType type);
}
