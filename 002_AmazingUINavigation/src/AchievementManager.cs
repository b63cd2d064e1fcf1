/*
 * Exposes one place to unlock, query and reset achievements. Awake builds a
 * SteamAchievementManager and initializes it, and each public method passes its call straight to
 * that backend, so callers never touch the platform API themselves.
 */
using UnityEngine;

public class AchievementManager : Singleton<AchievementManager>
{
    private IAchievementManager achievementManager;

    protected override void Awake()
    {
        base.Awake();
        achievementManager = new SteamAchievementManager();
        achievementManager.Initialize();
    }

    public void UnlockAchievement(string achievementID)
    {
        achievementManager.UnlockAchievement(achievementID);
    }
    
    public bool IsAchievementUnlocked(string achievementID)
    {
        return achievementManager.IsAchievementUnlocked(achievementID);
    }

    public void ResetAll()
    {
        achievementManager.ResetAll();
    }
}
