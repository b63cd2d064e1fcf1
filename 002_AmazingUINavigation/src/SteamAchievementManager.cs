/*
 * Backs achievements with the Steam user stats API. Initialize starts the API and asks for the
 * current stats. Each achievement id gets the "ACHIEVMENT_" prefix before it is set or read.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievementManager : IAchievementManager
{
    public void Initialize()
    {
        // If the API fails to start, the error is logged and stats are not requested.
        if (!SteamAPI.Init())
        {
            Debug.LogError("SteamAPI Init failed!");
            return;
        }
        
        SteamUserStats.RequestCurrentStats();
        Debug.Log("Steam RequestCurrentStats");
    }

    public void UnlockAchievement(string achievementID)
    {
        var key = "ACHIEVMENT_" + achievementID;
        // Stats are stored only when setting the achievement succeeds.
        if (SteamUserStats.SetAchievement(key))
        {
            SteamUserStats.StoreStats();
            Debug.Log("Steam Achievement unlocked: " + key);
        }
    }
    
    public bool IsAchievementUnlocked(string achievementID)
    {
        string manualKey = "ACHIEVMENT_" + achievementID;
        bool unlocked = false;
        // If the lookup fails, the result stays false.
        SteamUserStats.GetAchievement(manualKey, out unlocked);
        return unlocked;
    }

    public void ResetAll()
    {
        // Passing true clears the achievements along with the stats, and the reset is then stored.
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.StoreStats();
        Debug.Log("Steam Achievements reset!");
    }
}
