/*
 * Persistent singleton that mirrors saved progress into the CharacterInfo asset and holds the
 * current run setup. Awake seeds a new save through FirstOpen or records the version, then Load
 * copies character, blessing, relic, stage and story data from SaveManager into the asset's lists.
 * Most mutators write a SaveManager key and then call the matching Load method, so the asset and
 * listeners follow storage. Character lists are indexed by the integer value of CharacterEnum, and
 * every relic loop skips index 0. Coins live only in SaveManager and are reported through
 * onCoinsChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class DataCarrier : Singleton<DataCarrier>
{
    public string version = "0.6";
    [Header("Start Enable")]
    public List<CharacterEnum> charactersToStartEnable = new List<CharacterEnum>();
    public List<Relic> relicsToStartEnable = new List<Relic>();
    public int initialCoins = 5000;

    [Header("General info")] 
    //Se Randomizado, qual o tipo do personagem principal
    public bool randomCharacter = false;

    public List<CharacterEnum> SelectedCharacters = new List<CharacterEnum> {
        
        CharacterEnum.Sid
    };
    /// <summary>
    /// Multiplayer is inferred from a second selected character rather than stored in a separate
    /// field.
    /// </summary>
    public bool isMultiplayer => SelectedCharacters.Count > 1;
    public StageSO stage;
    public int selectedStage;
    /// <summary>
    /// Two relic slots, filled by LoadRelics from the saved Relic0 and Relic1 indices.
    /// </summary>
    public List<Relic> relics = new List<Relic> { null, null };

    public CharacterInfo characterInfo;

    public UnityEvent<CharacterEnum> onCharacterUnlocked;
    public UnityEvent<Relic> onRelicUnlocked;

    public UnityEvent onChangeMultiplayerState;
    public UnityEvent onChangeRelics;
    public event System.Action OnCharactersUpdate; 
    public event System.Action<int> onCoinsChange;
    public event System.Action<int> onEvoShardsChange;
    public event System.Action<List<CharacterEnum>> onCharactersChange;
    
    protected override void Awake()
    {
        base.Awake();
        // FirstOpen sets the firstOpen key, so later launches take the version path instead. Load
        // runs in both cases.
        if (!SaveManager.LoadBool("firstOpen", false))
        {
            FirstOpen();
        }
        else
        {
            CheckVersionMigration();
        }
        Load();
    }

    public void CheckVersionMigration()
    {
        // A missing Version key reads as 0.55. The comparison only logs, and the stored value is
        // then overwritten with the current version.
        string a = SaveManager.LoadString("Version", "0.55");
        if (version != a)
            Debug.Log("Mudança de versão aconteceu.");
        SaveManager.SaveString("Version", version);
    }
    public void FirstOpen()
    {
        Debug.Log("First time");
        SaveManager.SaveString("Version", version);
        SaveManager.SaveBool("firstOpen", true);
        SaveManager.SaveBool("Stage0Unlocker", true);
        // Writes an unlock flag for each character, keyed by its enum name, set to true only for
        // those listed in charactersToStartEnable.
        for (int i = 0; i < characterInfo.characterList.Count; i++)
        {
            SaveManager.SaveBool($"{characterInfo.characterList[i].characterEnum.ToString()}",
                charactersToStartEnable.Contains(characterInfo.characterList[i].characterEnum));
        }
        
        // Starts at 1 to match LoadRelics, so the entry at index 0 gets no unlock key.
        for (int i = 1; i < characterInfo.relics.Count; i++)
        {
            SaveManager.SaveBool($"relicUnlocked_{characterInfo.relics[i].relic.id}",
                relicsToStartEnable.Contains(characterInfo.relics[i].relic));
        }

        
        UnlockStory(0);
        // ignoreValue is false, so the starting coins also count toward EarnedCoins.
        AddCoins(initialCoins, false);
    }

    /// <summary>
    /// Saves the choice for the given slot, then updates SelectedCharacters. For player 1, a pick
    /// equal to player 0's character is replaced by GetNextUnlockedCharacter, and the list grows to
    /// two entries if needed; the saved key still holds the original pick. Example: player 0 is Sid
    /// and player 1 picks Sid, so player 1 becomes the first unlocked character in list order that
    /// is not Sid.
    /// </summary>
    public void SelectCharacter(CharacterEnum character, int player = 0)
    {
        SaveManager.SaveInt($"SelectedCharacter{player}", (int)character);

        if (player == 1)
        {
            if (character == SelectedCharacters[0])
            {
                character = GetNextUnlockedCharacter(SelectedCharacters[0]);
            }

            if (SelectedCharacters.Count == 1)
                SelectedCharacters.Add(character);
        }
        SelectedCharacters[player] = character;
        onCharactersChange?.Invoke(SelectedCharacters);
    }

    public Character GetSelectedCharacter(int player)
    {
        // Indexes characterList by the enum value, so the list order has to match CharacterEnum.
        return characterInfo.characterList[(int)SelectedCharacters[player]];
    }
    
    public Character GetCharacter(CharacterEnum character)
    {
        return characterInfo.characterList[(int)character];
    }
    
    public Character GetCharacter(int character)
    {
        return characterInfo.characterList[character];
    }

    public Color GetElementColor(Element element)
    {
        return characterInfo.elementColors[(int)element];
    }

    public Relic GetRelic(int index)
    {
        return characterInfo.relics[index].relic;
    }
    public RelicInfo GetRelicInfo(int index)
    {
        return characterInfo.relics[index];
    }

    public StageSO GetStage()
    {
        
        // Reads the saved stage index directly rather than selectedStage, and caches the result in
        // stage.
        stage = characterInfo.stages[SaveManager.LoadInt("stage", 0)];
        return stage;
    }

    public void Update()
    {
        
    }

    #region Load/Save
    
    public void Save()
    {
        
    }
    
    public void Load()
    {
        LoadCharacters();
        LoadRecipes();
        LoadRelics();
        LoadStages();
        LoadStories();
    }
    
    public void UnlockStory(int id)
    {
        SaveManager.SaveBool($"Story_{id}", true);
        LoadStories();
    }

    public void LoadStories()
    {
        for (int i = 0; i < characterInfo.stories.Count; i++)
            characterInfo.stories[i].unlocked = SaveManager.LoadBool($"Story_{i}");
    }
    
    public void LoadStages()
    {
        selectedStage = SaveManager.LoadInt("stage", 0);
        for (int i = 0; i < characterInfo.stages.Count; i++)
        {
            characterInfo.stages[i].unlocked = SaveManager.LoadBool($"Stage{i}Unlocker");
            characterInfo.stages[i].LoadPlayTimes();
        }
    }
    
    public void LoadRelics()
    {
        for (int i = 1; i < characterInfo.relics.Count; i++)
        {
            characterInfo.relics[i].unlocked = SaveManager.LoadBool($"relicUnlocked_{characterInfo.relics[i].relic.id}");
            characterInfo.relics[i].relicUses = SaveManager.LoadInt($"relic_{characterInfo.relics[i].relic.id}_uses");
        }
        // Slots hold indices into characterInfo.relics, written by SelectRelic and read back
        // through GetRelic.
        relics[0] = GetRelic(SaveManager.LoadInt("Relic0"));
        relics[1] = GetRelic(SaveManager.LoadInt("Relic1"));
        onChangeRelics?.Invoke();
    }

    public int GetRelicCount()
    {
        LoadRelics();
        // Subtracts one for the entry at index 0, which no loop here loads or saves.
        return characterInfo.relics.Count(r => r.unlocked) - 1;
    }
    
    public int GetStoryCount()
    {
        LoadStories();
        return characterInfo.stories.Count(r => r.unlocked);
    }
    
    public int GetCharacterCount()
    {
        LoadCharacters();
        return characterInfo.characterList.Count(r => r.unlocked);
    }
    public void UnlockRelics()
    {
        for (int i = 1; i < characterInfo.relics.Count; i++)
        {
            SaveManager.SaveBool($"relicUnlocked_{characterInfo.relics[i].relic.id}", true);
        }
        LoadRelics();
    }

    public void SelectRelic(int indexSlot, RelicInfo selectedRelic)
    {
        // Stores the relic's position in characterInfo.relics, the same index that LoadRelics
        // passes to GetRelic.
        SaveManager.SaveInt($"Relic{indexSlot}", Singleton<DataCarrier>.Instance.characterInfo.relics.IndexOf(selectedRelic));
        Singleton<DataCarrier>.Instance.LoadRelics();
    }
    
    public void SelectStage(int index)
    {
        selectedStage = index;
        SaveManager.SaveInt("stage", index);
    }
    
    public void UnlockStages()
    {
        // Covers stages 0 to 7 and sets Stage{i}_Character0 to 1. Unlike UnlockStage, it does not
        // refresh the stages list.
        for (int i = 0; i < 8; i++)
        {
            SaveManager.SaveBool($"Stage{i}Unlocker", true);
            SaveManager.SaveInt($"Stage{i}_Character{0}", 1);
        }
    }

    public void UnlockStage(int stage)
    {
        SaveManager.SaveBool($"Stage{stage}Unlocker", true);
        // Refreshes only the unlocked flags, not the play times.
        for (int i = 0; i < characterInfo.stages.Count; i++)
        {
            characterInfo.stages[i].unlocked = SaveManager.LoadBool($"Stage{i}Unlocker");
        }
    }



    public void UnlockRelic(string id)
    {
        SaveManager.SaveBool($"relicUnlocked_{id}", true);
        LoadRelics();
    }
    /// <summary>
    /// Reapplies both current selections through SelectCharacter, which saves them again and raises
    /// onCharactersChange.
    /// </summary>
    private void OnListChanged()
    {
        SelectCharacter(SelectedCharacters[0]);

        if (SelectedCharacters.Count > 1)
            SelectCharacter(SelectedCharacters[1], 1);
    }
    public void LoadCharacters(
        bool callEvent = true
    )
    {
        // When randomCharacter is set, slot 0's saved choice is overwritten with an index from 0
        // to 18 before it is read back.
        if (randomCharacter)
        {
            SaveManager.SaveInt("SelectedCharacter0", UnityEngine.Random.Range(0,19));
        }

        // Drops player 1 so the list is rebuilt from saves. Player 1 returns only when Multiplayer
        // is saved as true and CanMultiplayer holds.
        if (SelectedCharacters.Count == 2)
            SelectedCharacters.RemoveAt(1);
        
        // Selection runs before the unlocked flags below are refreshed. A duplicate fix-up for
        // player 1 therefore sees the flags from the previous load.
        SelectCharacter((CharacterEnum)SaveManager.LoadInt("SelectedCharacter0"));

        if (SaveManager.LoadBool("Multiplayer") && CanMultiplayer())
        {
            // Player 1 defaults to enum value 4 when no choice was saved.
            SelectCharacter((CharacterEnum)SaveManager.LoadInt("SelectedCharacter1", 4), 1);
        }


        for (int i = 0 ; i < characterInfo.characterList.Count; i++)
        {
            characterInfo.characterList[i].unlocked = SaveManager.LoadBool($"{characterInfo.characterList[i].characterEnum.ToString()}");
            characterInfo.characterList[i].shardPower = SaveManager.LoadBool($"{characterInfo.characterList[i].characterEnum.ToString()}SP");
        }

        // DeactivateMultiplayer passes false, so OnCharactersUpdate is not raised on that path.
        if (callEvent)
            OnCharactersUpdate?.Invoke();
    }

    public void LoadRecipes()
    {
        for (int i = 0; i < characterInfo.blessings.Count; i++)
        {
            characterInfo.blessings[i].currentLevel = SaveManager.LoadInt($"recipe_{i}");
        }
    }

    //CharacterIndex
    public void UpgradeCharacter(int characterIndex)
    {
        SaveManager.SaveBool($"{characterInfo.characterList[characterIndex].characterEnum.ToString()}SP",true);
        LoadCharacters();
    }

    public void UnlockCharacter(CharacterEnum character)
    {
        // Enemy is never unlocked, and an unlock that is already saved returns early, so
        // onCharacterUnlocked fires at most once per character.
        if (character == CharacterEnum.Enemy)
            return;
        
        if (SaveManager.LoadBool($"{character.ToString()}"))
            return;
        
        Debug.Log($"unlock character {character.ToString()}");
        SaveManager.SaveBool($"{character.ToString()}",true);
        LoadCharacters();
        onCharacterUnlocked?.Invoke(character);
    }
    
    public void UnlockCharacter(int characterIndex)
    {
        CharacterEnum c = (CharacterEnum)characterIndex;
        UnlockCharacter(c);
    }
    
    public void UnlockAllCharacters()
    {
        SaveManager.SaveBool("FinishedMainHistory", true);
        // Tries enum values 0 to 21. UnlockCharacter skips Enemy and any character already
        // unlocked; each new unlock reloads the characters and fires onCharacterUnlocked.
        for (int i = 0; i < 22; i++)
        {
            UnlockCharacter((CharacterEnum)i);
        }
    }
    
    public void UnlockFullSave()
    {
        UnlockAllCharacters();
        UnlockRelics();
        UnlockStages();
        Singleton<UnlockManager>.Instance.UnlockAllNpcs();
        Singleton<UnlockManager>.Instance.UnlockAllStories();

        // Reloads the active scene after writing all the unlocks.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    
    public void DeleteSave()
    {
        SaveManager.DeleteAll();
    }
    public int GetCoins() {
        return SaveManager.LoadInt("coins");
    }

    /// <summary>
    /// Adds first, then clamps the stored total to 500000. Example: with 499000 stored and 5000
    /// added, the total is set to 500000. EarnedCoins still grows by the full value unless
    /// ignoreValue is true.
    /// </summary>
    public void AddCoins(int value, bool ignoreValue = false) {
        SaveManager.AddInt("coins", value);

        if (SaveManager.LoadInt("coins") >= 500000)
        {
            SaveManager.SaveInt("coins", (500000));
        }

        if (!ignoreValue)
            SaveManager.AddInt("EarnedCoins", value);
        onCoinsChange?.Invoke(SaveManager.LoadInt("coins"));
    }

    public bool HasCoins(int value) {
        return SaveManager.LoadInt("coins") >= value;
    }

    /// <summary>
    /// Unlike AddCoins, this applies no clamp. HasCoins tests whether the stored total covers a
    /// given cost.
    /// </summary>
    public void RemoveCoins(int value)
    {
        SaveManager.AddInt("coins",-value);
        onCoinsChange?.Invoke(SaveManager.LoadInt("coins"));
    }
    
    public void CallMoneyUpdate()
    {
        onCoinsChange?.Invoke(SaveManager.LoadInt("coins"));
    }
    #endregion

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        // Shuts the Steam API down on quit only when SteamManager reports it initialized.
        if (SteamManager.Initialized)
            SteamAPI.Shutdown();
    }

    public bool CanMultiplayer()
    {
        // Requires at least one connected gamepad and a current keyboard or mouse.
        bool a = (Gamepad.all.Count > 0);
        bool b = (Keyboard.current != null || Mouse.current != null);
        return a && b;
    }

    public void CheckMultiplayer()
    {
        if (!CanMultiplayer())
        {
            DeactivateMultiplayer();
        }
    }
    public void ActivateMultiplayer()
    {
        if (!CanMultiplayer())
        {
            Debug.Log("Sem Dispositivos para multiplayer");
            return;   
        }
        // LoadCharacters checks this saved flag before it rebuilds player 1.
        SaveManager.SaveBool("Multiplayer", true);
        LoadCharacters();
        onChangeMultiplayerState?.Invoke();
    }
    
    public void DeactivateMultiplayer()
    {
        SaveManager.SaveBool("Multiplayer", false);
        LoadCharacters(false);
        onChangeMultiplayerState?.Invoke();
    }

    /// <summary>
    /// Returns the first unlocked character in list order other than the given one, or Sid when
    /// none qualifies.
    /// </summary>
    public CharacterEnum GetNextUnlockedCharacter(CharacterEnum charact)
    {
        foreach (var character in characterInfo.characterList)
        {
            if (charact == character.characterEnum || !character.unlocked)
                continue;
            return character.characterEnum;
        }
        return CharacterEnum.Sid;
    }
}
