using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns what runs earn into lobby unlocks. Runs and their rewards save one set of keys
/// (&lt;Char&gt;_unlocker, stage{n}_unlocker, relic{id}_unlocker, Relic{n}Unlocker, story{n}_unlocker)
/// and DataCarrier reads another (&lt;Char&gt;, Stage{n}Unlocker, relicUnlocked_{id}, Story_{n}). An
/// unlock whose first key is saved and second is not is queued in unlocksList, shown by the
/// UnlockScreen, and granted through DataCarrier when FinishUnlocks runs, so each is shown once.
/// </summary>
public class UnlockManager : Singleton<UnlockManager>
{
    public List<UnlockQueueItem> unlocksList = new List<UnlockQueueItem>();

    private Coroutine openRoutine;

    /// <summary>
    /// The unlock screen is driven by a lobby player, so loading waits until one has joined.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitUntil(() => Singleton<LobbyPlayersManager>.Instance != null && Singleton<LobbyPlayersManager>.Instance.playerList.Count > 0);
        LoadUnlocks();
    }

    /// <summary>
    /// Recipe levels feed some unlock conditions, so those are checked again before loading.
    /// </summary>
    public void LoadUnlocksAfterRecipes()
    {
        if (Singleton<StageUnlockManager>.Instance != null)
            Singleton<StageUnlockManager>.Instance.CheckUnlocks();

        LoadUnlocks();
    }

    private void LoadUnlocks()
    {
        unlocksList.Clear();
        CharacterInfo info = Singleton<DataCarrier>.Instance.characterInfo;

        foreach (Character character in info.characterList)
        {
            if (IsNew($"{character.characterEnum}_unlocker", $"{character.characterEnum}"))
                unlocksList.Add(new CharacterUnlockQueueItem { character = character.characterEnum });
        }

        for (int i = 0; i < info.stages.Count; i++)
        {
            if (IsNew($"stage{i}_unlocker", $"Stage{i}Unlocker"))
                unlocksList.Add(new StageUnlockQueueItem { stageId = i });
        }

        // Index 0 is the empty relic. Stage rewards name a relic by its number, other unlocks by
        // its id.
        for (int i = 1; i < info.relics.Count; i++)
        {
            string id = info.relics[i].relic.id;
            bool earned = SaveManager.LoadBool($"relic{id}_unlocker")
                || (int.TryParse(id, out int number) && SaveManager.LoadBool($"Relic{number}Unlocker"));
            if (earned && !SaveManager.LoadBool($"relicUnlocked_{id}"))
                unlocksList.Add(new RelicUnlockQueueItem { relicId = id });
        }

        for (int i = 0; i < info.stories.Count; i++)
        {
            if (IsNew($"story{i}_unlocker", $"Story_{i}"))
                unlocksList.Add(new StoryUnlockQueueItem { storyId = i });
        }

        if (unlocksList.Count > 0)
        {
            // One pending opening at most, so loading twice never opens the screen twice.
            if (openRoutine != null)
                StopCoroutine(openRoutine);
            openRoutine = StartCoroutine(OpenUnlockScreen());
        }
    }

    private bool IsNew(string earnedKey, string unlockedKey)
    {
        return SaveManager.LoadBool(earnedKey) && !SaveManager.LoadBool(unlockedKey);
    }

    /// <summary>
    /// Waits for a closing page's delayed unpause and for the input block to end, either of which
    /// would undo or refuse the opening.
    /// </summary>
    private IEnumerator OpenUnlockScreen()
    {
        yield return new WaitUntil(() => !Singleton<LobbyManager>.Instance.paused && !Singleton<LobbyManager>.Instance.blockInput);
        openRoutine = null;
        if (unlocksList.Count > 0)
            Singleton<LobbyManager>.Instance.OpenUnlockMenu(Singleton<MultiplayerUISelector>.Instance.playerToControlIndex);
    }

    /// <summary>
    /// Grants every queued unlock and empties the queue; the UnlockScreen calls it when it closes.
    /// </summary>
    public void FinishUnlocks()
    {
        foreach (UnlockQueueItem unlock in unlocksList)
        {
            unlock.Unlock();
        }
        unlocksList.Clear();
    }

    public void UnlockAllNpcs()
    {
        // LobbyNPC reads these flags when it wakes, so the NPCs show after the scene reloads.
        foreach (LobbyNPC npc in Singleton<LobbyManager>.Instance.npcs)
        {
            SaveManager.SaveBool("npc_" + npc.npcID, true);
        }
    }

    public void UnlockAllStories()
    {
        for (int i = 0; i < Singleton<DataCarrier>.Instance.characterInfo.stories.Count; i++)
        {
            Singleton<DataCarrier>.Instance.UnlockStory(i);
        }
    }
}
