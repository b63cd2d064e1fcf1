/// <summary>
/// Contract for initializing, unlocking, checking and resetting achievements by string ID.
/// </summary>
public interface IAchievementManager
{
    public void Initialize();
    public void UnlockAchievement(string achievementID);
    public bool IsAchievementUnlocked(string achievementID);
    public void ResetAll();
}
