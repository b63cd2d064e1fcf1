/*
 * Spawns one player per selected character and hooks each to its life bar, the camera target group
 * and statistics. It then makes player 0 GameManager's player and calls GameManager.Init. The
 * manager also owns the party's shared progress: one XP pool and level read against
 * tabelaExperiencia, with level-ups passed between living players in turn. It also keeps a trait
 * count table whose thresholds switch on TraitBehaviours.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using ZLinq;

public class PlayersManager : Singleton<PlayersManager>
{
    private const float AFTER_MENU_INVINCIBILITY = 2f;
    public Player playerPrefab;
    public List<Player> playerList = new List<Player>();
    public CinemachineTargetGroup targetGroup;
    public Player playerToLevel;
    public Player playerToCollect;
    public int level = 0;
    public float xp = 0;
    /// <summary>
    /// Cumulative XP totals: entry n-1 is the total needed to leave level n, because xp is never
    /// reset. The previous entry marks where the current level began.
    /// </summary>
    public List<float> tabelaExperiencia = new();
    [HideInInspector] public List<float> tabelaExperienciaBackup = new();
    public float xpToNextLevel = 0;
    public List<PlayerLifeBar> playerLifeBars = new List<PlayerLifeBar>();
    public event System.Action onLevelUp;
    public UnityEvent<int> OnNewLevel;
    public List<Trait> traitsToTest = new();
    public Dictionary<Trait, int> myTraits = new();
    [SerializeReference] public List<TraitBehaviour> appliedTraits = new();
    PlayerInputManager playerInputManager;
    private int joineds = 0;
    Callback<GameOverlayActivated_t> overlayActivated;
    /// <summary>
    /// Pool of unlocked characters; each joined player's own character is removed from it.
    /// </summary>
    public List<Character> skills = new List<Character>();

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        playerInputManager = GetComponent<PlayerInputManager>();
        // Restaura bindings salvos antes de começar — só pra 2 players
        if (Singleton<DataCarrier>.Instance.SelectedCharacters.Count > 1)
        {
            // Players are only added by OnNewPlayerJoin during the coroutine started below, so
            // bindings beyond playerList's current count are skipped here. SelectCharacter applies
            // them again once every join is counted.
            List<PlayerDeviceBinding> savedBindings = DeviceBindingStorage.Load();
            ApplyDeviceBindings(savedBindings);
        }

        skills.Clear();
        foreach (var item in Singleton<DataCarrier>.Instance.characterInfo.characterList)
        {
            if (item.unlocked)
                skills.Add((Character)item.Clone());
        }
        level = 1;
        xpToNextLevel = tabelaExperiencia[0];
        StartCoroutine(SelectCharacter());
        if (SteamManager.Initialized)
        {
            overlayActivated = Callback<GameOverlayActivated_t>.Create(OnOverlayActivated);
        }
    }
    private void OnOverlayActivated(GameOverlayActivated_t callback)
    {
        // m_bActive is non-zero when the overlay opens. Closing the overlay, or opening it while
        // already paused, does nothing, and pausing goes through player 0.
        if (callback.m_bActive != 0 && !Singleton<SettingsManager>.Instance.isPaused)
        {
            Singleton<UIManager>.Instance.StartButton(playerList[0]);
        }
    }
    private void ApplyDeviceBindings(List<PlayerDeviceBinding> savedBindings)
    {
        if (savedBindings == null || savedBindings.Count == 0) return;

        for (int i = 0; i < savedBindings.Count; i++)
        {
            if (i >= playerList.Count) break;

            var playerInput = playerList[i].playerInput;
            var targetDevice = FindMatchingDevice(savedBindings[i]);

            if (targetDevice != null)
            {
                // Locks the player to the restored scheme so PlayerInput does not switch schemes
                // when another device is used.
                playerInput.neverAutoSwitchControlSchemes = true;
                playerInput.defaultControlScheme = savedBindings[i].controlScheme;
                // Only a gamepad is paired under the saved scheme. Any other match falls back to
                // the Keyboard scheme with the current keyboard and mouse, while the default
                // scheme still takes the saved name.
                if (targetDevice is Gamepad gp)
                    playerInput.SwitchCurrentControlScheme(savedBindings[i].controlScheme, targetDevice);
                else
                    playerInput.SwitchCurrentControlScheme("Keyboard", Keyboard.current, Mouse.current);
                Debug.Log($"[PlayersManager] Player {i} -> {savedBindings[i].controlScheme} ({targetDevice.name}) aplicado.");
            }
            else
            {
                Debug.LogWarning($"[PlayersManager] Device salvo não encontrado para Player {i}: {savedBindings[i].deviceName}");
            }
        }
    }
    private InputDevice FindMatchingDevice(PlayerDeviceBinding binding)
    {
        foreach (var device in InputSystem.devices)
        {
            if (device.name == binding.deviceName &&
                device.layout == binding.deviceLayout)
            {
                return device;
            }
        }
        return null;
    }
    public void OnNewPlayerJoin(PlayerInput playerInp)
    {
        Player player = playerInp.GetComponent<Player>();
        // An object without Player turns multiplayer off and is neither listed nor counted in
        // joineds.
        if (player == null) { Singleton<DataCarrier>.Instance.DeactivateMultiplayer(); return; }
        playerList.Add(player);
        // playerIndex picks both the DataCarrier selection and the life bar slot, so
        // playerLifeBars needs an entry for every index.
        player.character = Singleton<DataCarrier>.Instance.GetSelectedCharacter(playerInp.playerIndex);
        player.actorInfo = Singleton<DataCarrier>.Instance.GetSelectedCharacter(playerInp.playerIndex).character;
        player.actorInfo.status.shardPower = Singleton<DataCarrier>.Instance.GetSelectedCharacter(playerInp.playerIndex).shardPower;
        player.playerIndex = playerInp.playerIndex;
        player.InitializeCreature();
        player.Initialize();

        playerLifeBars[playerInp.playerIndex].gameObject.SetActive(true);
        playerLifeBars[playerInp.playerIndex].StartGame(player);
        Singleton<StatisticsManager>.Instance.AddNewStatistic(Singleton<DataCarrier>.Instance.GetCharacter(Singleton<DataCarrier>.Instance.SelectedCharacters[playerInp.playerIndex]));
        player.gameObject.layer = 10;
        joineds += 1;
        targetGroup.AddMember(player.transform, 1, 0);

        RemoveCharacterFromList(player.character.characterEnum);

        AddTrait(player.character);
    }
    public void RemoveCharacterFromList(CharacterEnum character)
    {
        Character charac = skills.AsValueEnumerable().Where(x => x.characterEnum == character).FirstOrDefault();
        if (charac != null)
            skills.Remove(charac);
    }
    public IEnumerator SelectCharacter()
    {
        Singleton<GameManager>.Instance.SetStage();
        Singleton<DataCarrier>.Instance.CheckMultiplayer();
        for (int i = 0; i < Singleton<DataCarrier>.Instance.SelectedCharacters.Count; i++)
        {
            playerInputManager.JoinPlayer();
        }
        yield return new WaitUntil(() => joineds == Singleton<DataCarrier>.Instance.SelectedCharacters.Count);
        // Todos os players já joined — aplica bindings antes do GameManager.Init()
        if (Singleton<DataCarrier>.Instance.SelectedCharacters.Count > 1)
        {
            List<PlayerDeviceBinding> savedBindings = DeviceBindingStorage.Load();
            ApplyDeviceBindings(savedBindings);
        }
        // Player 0 becomes GameManager's player and starts both the level-up and the collection
        // rotations. GameManager.Init runs only after the bindings and the InitializeSetaMini
        // calls.
        Singleton<GameManager>.Instance.player = playerList[0];

        playerToLevel = playerList[0];
        playerToCollect = playerList[0];

        foreach (var item in playerList)
        {
            item.InitializeSetaMini(playerList.Count > 1, item.playerIndex == 0 ? Color.cyan : Color.magenta);
        }

        Singleton<GameManager>.Instance.Init();
    }

    public void SetLevel(int targetLevel)
    {
        // The guard reads the current level, not targetLevel: with a three-entry table, levelling
        // stops once level is 3.
        if (level >= tabelaExperiencia.Count) return;
        level = targetLevel;

        // Example with {10, 25, 45}: reaching level 2 sets xpToNextLevel to 25, the total XP that
        // ends level 2.
        xpToNextLevel = tabelaExperiencia[level - 1];

        // A dead holder passes the turn on before the level-up is granted. GetNextPlayerToLevel
        // then advances the turn again for the next level.
        if (playerToLevel.dead)
            playerToLevel = GetNextPlayerToLevel();

        playerToLevel.LevelUp();
        playerToLevel = GetNextPlayerToLevel();

        foreach (var item in playerList) item.Ivulnerability(AFTER_MENU_INVINCIBILITY);
        onLevelUp?.Invoke();
        OnNewLevel?.Invoke(level);
    }
    public void UpdatePlayerToCollect()
    {
        playerToCollect = GetNextPlayerToCollect();
    }
    public Player GetNextPlayerToCollect()
    {
        // Round-robin over all players, dead included: with two players the order is 0, 1, 0. A
        // holder missing from the list gives IndexOf -1, which restarts at index 0.
        int nextIndex = (playerList.IndexOf(playerToCollect) + 1) % playerList.Count;
        return playerList[nextIndex];
    }
    public Player GetNextPlayerToLevel()
    {
        List<Player> alivePlayers = playerList.AsValueEnumerable().Where(x => !x.dead).ToList();
        // Rotates over living players only. A dead holder is missing from that list, so -1 + 1
        // selects the first living player. This needs at least one living player, since a modulo
        // by zero throws.
        int nextIndex = (alivePlayers.IndexOf(playerToLevel) + 1) % alivePlayers.Count;
        return alivePlayers[nextIndex];
    }
    public Player GetRandomCharacter()
    {
        List<Player> alivePlayers = playerList.AsValueEnumerable().Where(x => !x.dead).ToList();
        if (alivePlayers.Count < 1) return null;
        Player characScript = alivePlayers.GetRandomElement();
        if (characScript == null) characScript = playerList[0];
        return characScript;
    }
    public int AlivePlayers()
    {
        return playerList.AsValueEnumerable().Where(x => !x.dead).Count();
    }

    public List<Player> ListAlivePlayers()
    {
        return playerList.AsValueEnumerable().Where(x => !x.dead).ToList();
    }

    public void GetXp(float xpInc, bool Multiplier = true)
    {
        // Doubling needs exactly two living players and Multiplier true, and player 0's
        // XPMultiplier scales every gain. Example: 5 XP with XPMultiplier 1.5 and both players
        // alive gives 15.
        int doubleXp = AlivePlayers() == 2 ? 2 : 1;
        xp += xpInc * playerList[0].status.status.XPMultiplier.Value * (Multiplier ? doubleXp : 1);
        // At most one level is gained per call even if xp passes several thresholds; later calls
        // catch up.
        if (xp >= xpToNextLevel)
        {
            SetLevel(level + 1);
        }
    }

    public float GetXPSliderValue()
    {
        // Progress inside the current level, from 0 to 1. Example with {10, 25, 45}, level 2 and
        // xp 16: (16 - 10) / (25 - 10) = 0.4.
        if (level == 1)
            return xp / xpToNextLevel;
        else
            return (xp - tabelaExperiencia[level - 2]) / (xpToNextLevel - tabelaExperiencia[level - 2]);
    }

    public float GetRareCandyXp()
    {
        // XP span of the current level, e.g. 25 - 10 = 15 at level 2 with that table.
        if (level == 1)
            return xpToNextLevel;
        else
            return xpToNextLevel - tabelaExperiencia[level - 2];
    }

    public void PlayerDeath(Player player)
    {
        // Ends the game as a loss only once every listed player is dead.
        if (playerList.AsValueEnumerable().All(x => x.dead))
        {
            Singleton<GameManager>.Instance.FinishGame(false);
        }
    }

    public Player GetNearestPlayer(Vector3 position)
    {
        // The limit is squared, so only living players within 100 units count; returns null when
        // none do.
        float maxDistanceSqr = 10000f;
        return playerList.AsValueEnumerable()
        .Where(x => !x.dead && (x.transform.position - position).sqrMagnitude <= maxDistanceSqr)
        .OrderBy(x => (x.transform.position - position).sqrMagnitude)
        .ToList()
        .AsValueEnumerable()
        .FirstOrDefault();
    }

    public void AddTrait(Character character)
    {
        // A non-empty traitsToTest acts as a filter: only the character's traits found in it are
        // added.
        if (traitsToTest.Count > 0)
        {
            foreach (var item in character.traits)
            {
                if (traitsToTest.Contains(item))
                    AddTrait(item);
            }
        }
        else
        {
            foreach (var item in character.traits)
            {
                AddTrait(item);
            }
        }
    }

    public void AddTrait(Trait trait)
    {
        if (!myTraits.ContainsKey(trait)) myTraits[trait] = 0;
        if (myTraits.ContainsKey(trait))
        {
            myTraits[trait] += 1;

            foreach (var item in trait.traitData)
            {
                // A behaviour is applied when the count equals a traitData quantity, so each
                // threshold applies once. Example: quantities 2 and 4 apply on the second and
                // fourth addition.
                if (item.quantity == myTraits[trait])
                {
                    // For Substitutive traits, an applied behaviour of the same runtime type is
                    // removed before the new one is added.
                    if (trait.stack == TraitStack.Substitutive)
                    {
                        TraitBehaviour tBehaviour = HasTrait(item.traitBehaviour);
                        if (tBehaviour != null)
                        {
                            tBehaviour.RemoveBehaviour();
                        }
                    }
                    if (item.traitBehaviour != null)
                        appliedTraits.Add(item.traitBehaviour.ApplyBehaviour());
                }
            }
        }
        //Se nao existir, add, se existir soma mais um
        myTraits = myTraits.AsValueEnumerable().OrderByDescending(pair => pair.Value)
                        .ToDictionary(pair => pair.Key, pair => pair.Value);
        Singleton<NewUIManager>.Instance.UpdateTraits(myTraits);
    }

    public TraitBehaviour HasTrait(TraitBehaviour trait)
    {
        if (trait == null) return null;
        return appliedTraits.Find(x => x.GetType() == trait.GetType());
    }

    public void AfterMenuInvencibility()
    {
        foreach (var player in playerList)
        {
            player.Ivulnerability(AFTER_MENU_INVINCIBILITY);
        }
    }
    public void PlayersInvencibility(float time)
    {
        foreach (var player in playerList)
        {
            player.Ivulnerability(time);
        }
    }
    public float GetMedianHPAlpha()
    {
        // Arithmetic mean of every player's HP alpha, dead players included; an empty list gives 0
        // / 0, which is NaN.
        float hpAlphaValue = 0;
        int plusValue = playerList.Count;
        foreach (var player in playerList)
        {
            hpAlphaValue += player.status.GetHPAlphaValue();
        }
        return hpAlphaValue / plusValue;
    }
    public bool HasAvailableShardSpace
    {
        get
        {
            // Each player uses one slot plus one per acquired skill, out of 6. Example: two
            // players with one and two skills use 5, so space remains.
            int shardItemsQuant = playerList.Count;
            foreach (var item in playerList)
            {
                shardItemsQuant += item.AdquiredSkills.Count;
            }
            return shardItemsQuant < 6;
        }
    }
    public List<Character> GetCharactersIngame()
    {
        // Each player's character, then one character per acquired skill looked up by
        // characterIndex; duplicates are kept.
        List<Character> charactersIngame = new();
        foreach (var player in playerList)
        {
            charactersIngame.Add(player.character);
            foreach (var skillCarryOn in player.AdquiredSkills)
            {
                charactersIngame.Add(Singleton<DataCarrier>.Instance.GetCharacter(skillCarryOn.skill.characterIndex));
            }
        }
        return charactersIngame;
    }
}
