/*
 * Drives a single match and the coin reward formula that goes with it. SetStage loads the stage,
 * and Init builds the map and calls FirstWave, which runs the wave coroutine alongside the spawn
 * coroutine. Each wave coroutine instance spawns its opening burst, events and bosses, waits on
 * the wave's pass condition, then starts the next instance until the last wave ends in FinishGame.
 * Update advances the shared timer that wave timing and XP drops are measured against, while
 * InstantiateEnemy fills the enemies and actualBoss lists and RemoveEnemy empties them. The reward
 * methods add waves, time, events, HP and a victory bonus, and BatchSimulations feeds them made-up
 * runs to fill a tab-separated table.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using ZLinq;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Init replaces this with the index of the stage's last wave, so it is an index, not a count,
    /// and the wave code compares currentWave against it.
    /// </summary>
    public int maxWave = 29;
    public List<float> tabelaExperiencia = new List<float>(); public int Rerolls = 3;
    public float distance = 15;
    public int dropRate = 10;
    /// <summary>
    /// Once enemies.Count goes strictly above this, Update sets overheat and InstantiateEnemy
    /// refuses to spawn non-boss enemies.
    /// </summary>
    public int enemiesCountToOverheat = 500;

    /// <summary>
    /// currentWave is a zero-based index into stage.waves; Init turns 0 into -1 so that the first
    /// increment in UpdateWaveCorou lands on wave 0.
    /// </summary>
    [Header("Wave and Stage")]
    public int currentWave;
    public StageSO stage;
    public List<EffectItem> drops = new List<EffectItem>();
    public Player player;
    public List<Enemy> enemies = new List<Enemy>();
    public List<Enemy> actualBoss = new List<Enemy>();
    public List<EffectItem> xpItens = new List<EffectItem>();
    public Map currentMap;
    public LayerMask chaoRayMask;
    public LayerMask obstacleRayMask;

    [Header("Player Settings")]
    public Enemy enemyPrefab;

    [Header("Overheat Settings")]
    public bool overheat;

    [Header("Match Settings")]
    public bool gameStarted;
    public bool gameFinished;
    /// <summary>
    /// Value of timer when the current wave began; wave duration, the 45-second STANDART rule and
    /// the 90-second XP cutoff are all measured from it.
    /// </summary>
    float currentWaveStartTime;
    public int defeatedEnemies;
    int defeatedBosses;
    public int beforeCoins;
    string bossInfo;
    /// <summary>
    /// Seconds of play, advanced only in Update while the match is not finished.
    /// </summary>
    [HideInInspector]
    public float timer = 0;
    public bool zerouOJogo;
    public bool specialBehavior;

    public int K = 100; // (W/S)*K + T*2K + (E/Es)*K + (HP/HPm)*K + V (se vitória) => WAVES + TIMES + EVENTS + HP + VICTORY
    public int VICTORY_REWARD = 500;
    /// <summary>
    /// wavesCleared, stageTime, eventsCleared and finalHP are the inputs SimulateCoinReward reads,
    /// and BatchSimulations overwrites them on every simulated play; UpdateBaseValues overwrites
    /// maxWaves, both reward times, eventsTotal, hpMaxValue and the multiplier from the stage.
    /// </summary>
    [Space(5f)]
    public float wavesCleared = 10f; // wavesCleared
    public float maxWaves = 22f; // stage.waves.Count
    [Space(5f)]
    public float stageTime = 20f; // stageTime
    /// <summary>
    /// In minutes; TimeReward converts both bounds to seconds because stageTime is in seconds.
    /// </summary>
    public float rewardMinTime = 15f;
    public float rewardMaxTime = 35f;
    [Space(5f)]
    public int eventsCleared = 2; // eventsCleared
    public int eventsTotal = 3; // event total existente no jogador
    [Space(5f)]
    public float finalHP = 100f; //finalHPvalue
    public float hpMaxValue = 250f; //HPm
    [Space(5f)]
    public float stageRewardMultiplier = 1f; // stageRewardMultiplier
    public int numberOfPlays = 5;
    public int improvementRatio = 3;
    /// <summary>
    /// Lower value will make the reward value more balanced for late waves considering the early ones.
    /// Higher value will make the reward smoothier and reaching higher values earlier.
    /// </summary>
    public AnimationCurve timeRewardCurve;
    /// <summary>
    /// Clear time in minutes used for simulated losses and as the base from which simulated
    /// victories subtract time.
    /// </summary>
    public int baseClearTimeInMinutes = 25;
    public int baseWavesClear = 5;
    [Range(0f, 1f)]
    public float eventClearChance = 0.8f;
    public int baseSurvivalHP = 20;
    /// <summary>
    /// Written by SimulateCoinReward.
    /// </summary>
    [Space(5f)]
    public int simulatedCoinReward;
    /// <summary>
    /// Filled by BatchSimulations with one row per simulated play: multiplier, waves, time in
    /// seconds, events, HP and coins, separated by tabs.
    /// </summary>
    [Space(5f)]
    public string batchResults;
    [Header("Events")]
    public bool skipBoss = false;
    public UnityEvent onStartGame;
    public UnityEvent<bool> onFinishGame;
    public UnityEvent<Enemy> onKilledEnemy;
    public UnityEvent<Enemy> onBeforeKilledEnemy;
    public UnityEvent onKilledBosses;

    public UnityEvent onEventSucess;
    public UnityEvent onEventFail;
    public UnityEvent<Enemy> onSpawnEnemy;
    public UnityEvent onBossesSpawned;
    public UnityEvent onNewWave;
    public Coroutine spawnCoroutine;
    public Coroutine updateWaveCoroutine;

    /// <summary>
    /// Scales K by the cleared fraction of maxWaves, clamped so it never passes K; with K 100, 10
    /// of 22 waves gives about 45.5. A maxWaves of zero or less yields 0 instead of dividing.
    /// </summary>
    public float WavesReward(float _wavesCleared)
    {
        Debug.Log(string.Format("wavesCleared: {0}, maxWaves: {1}", _wavesCleared, maxWaves));
        if (maxWaves > 0f)
        {
            return K * Mathf.Clamp01(_wavesCleared / maxWaves);
        }
        return 0;
    }

    /// <summary>
    /// Only victories earn a time reward. stageTime arrives in seconds and is clamped into the
    /// minute bounds converted to seconds, so a faster clear pushes the curve input toward 1. With
    /// 15 and 35 minutes and 1200 s, (1200 - 900) / 1200 = 0.25, so the curve is read at 0.75.
    /// </summary>
    public float TimeReward( bool _victory, float _stageTime)
     {
        Debug.Log(string.Format("victory: {0}, stageTime: {1}, rewardMinTime: {2}, rewardMaxTime: {3}", _victory, _stageTime, rewardMinTime, rewardMaxTime));
        if (_victory)
        {
            float rewardMinTimeInSeconds = rewardMinTime * 60f;
            float rewardMaxTimeInSeconds = rewardMaxTime * 60f;
            float timeMultiplier = 1f; //VIP

            //= IF(stageTime < rewardMinTime, rewardMinTime, stageTime)
            if (_stageTime < rewardMinTimeInSeconds)
                _stageTime = rewardMinTimeInSeconds;
            //= IF(stageTime > rewardMaxTime, rewardMaxTime, stageTime)
            if (_stageTime > rewardMaxTimeInSeconds)
                _stageTime = rewardMaxTimeInSeconds;

            //= 1 - CLAMP((stageTime - rewardMinTime) / (rewardMaxTime - rewardMinTime))
            float _value = 1f - (Mathf.Clamp01((_stageTime - rewardMinTimeInSeconds) / (rewardMaxTimeInSeconds - rewardMinTimeInSeconds)));

            // The curve reshapes the 0..1 speed score, and the result is scaled by 2K, twice the
            // weight of the other parts.
            float _result = (K * 2f) * timeRewardCurve.Evaluate(_value) * timeMultiplier;

            return _result;
        }
        return 0;
    }

    /// <summary>
    /// Pays K times the share of eventsTotal cleared, so 2 of 3 gives about 66.7; an eventsTotal of
    /// zero yields 0.
    /// </summary>
    public float EventsReward(int _eventsCleared)
    {
        Debug.Log(string.Format("eventsCleared: {0}, eventsTotal: {1}", _eventsCleared, eventsTotal));
        if (eventsTotal > 0)
        {
            //= (K) * (eventsCleared/eventsTotal)
            return K * ((float)_eventsCleared / (float)eventsTotal);
        }
        return 0;
    }

    /// <summary>
    /// Clamps the finalHP field itself into 0..hpMaxValue, changing the stored value as a side
    /// effect, then pays K times the HP share; 100 of 250 gives 40.
    /// </summary>
    public float HPReward()
    {
        Debug.Log(string.Format("finalHP: {0}, hpMaxValue: {1}", finalHP, hpMaxValue));
        if (hpMaxValue > 0f)
        {
            if (finalHP < 0f)
                finalHP = 0f;
            if (finalHP > hpMaxValue)
                finalHP = hpMaxValue;

            float hpRatio = Mathf.Clamp01(finalHP / hpMaxValue);
            return K * hpRatio;
        }
        return 0f;
    }

    /// <summary>
    /// Adds the four parts plus VICTORY_REWARD on a win, multiplies by stageRewardMultiplier and
    /// rounds. With the initial field values (a loss, 10 of 22 waves, 2 of 3 events, 100 of 250 HP,
    /// multiplier 1) this gives 45.5 + 0 + 66.7 + 40, about 152. HP comes from fields rather than
    /// parameters, so finalHP must be set first.
    /// </summary>
    public int CoinReward(bool _victory, float _wavesCleared, float _stageTime, int _eventsCleared)
    {
        float wavesReward = WavesReward(_wavesCleared);
        float timeReward = TimeReward(_victory, _stageTime);
        float eventsReward = EventsReward(_eventsCleared);
        float hpReward = HPReward();
        return Mathf.RoundToInt((wavesReward + timeReward + eventsReward + hpReward + (float)((_victory ? 1 : 0) * VICTORY_REWARD)) * stageRewardMultiplier);
    }

    /// <summary>
    /// Copies the reward bounds from the assigned stage; without a stage it logs an error and
    /// leaves every field unchanged.
    /// </summary>
    public void UpdateBaseValues()
    {
        if (!stage)
        {
            Debug.LogError("No stage assign.");
            return;
        }

        //WAVES & TIMES
        maxWaves = stage.waves.Count;
        // The minimum reward time grows by 0.75 minutes for each wave after the first, so 22 waves
        // give 15.75 minutes, and the maximum sits 20 minutes higher at 35.75.
        rewardMinTime = (maxWaves - 1) * 0.75f;
        rewardMaxTime = rewardMinTime + 20f; // 20 = valor da diferença entre os dois

        //EVENTS
        eventsTotal = 0;
        // A wave with at least one event adds one to eventsTotal unless its first event is a
        // RescueShardEvent. Waves without events add nothing, and several events in one wave still
        // add only one.
        foreach (Wave wave in stage.waves)
        {
            if (wave.waveEvents != null && wave.waveEvents.Count >= 1)
            {
                bool skip = false;
                foreach (BaseEvent ev in wave.waveEvents)
                {
                    if (wave.waveEvents[0].GetType() == typeof(RescueShardEvent))
                    {
                        skip = true;
                        break;
                    }
                }
                if (!skip)
                {
                    eventsTotal++;
                }
            }
        }
        //HP VALUES
        hpMaxValue = 250f;
        // When either instance is missing, hpMaxValue stays 250 and finalHP keeps its old value;
        // otherwise both are summed over every listed player's current and maximum HP.
        if (Singleton<GameManager>.Instance && Singleton<PlayersManager>.Instance)
        {
            finalHP = 0f;
            hpMaxValue = 0f;
            foreach (Player player in Singleton<PlayersManager>.Instance.playerList)
            {
                finalHP += player.status.currentHp;
                hpMaxValue += player.status.status.HP.Value;
            }
        }

        // UpdateValue runs before Value is read, so the copied multiplier is the freshly computed
        // one.
        stage.stageStatus.RewardMultiplier.UpdateValue();
        stageRewardMultiplier = stage.stageStatus.RewardMultiplier.Value;
    }
    public void SimulateCoinReward()
    {
        // A simulated run counts as a victory once wavesCleared reaches maxWaves.
        this.simulatedCoinReward = CoinReward((wavesCleared >= maxWaves), wavesCleared, stageTime, eventsCleared);
    }

    /// <summary>
    /// Plays numberOfPlays made-up runs that improve from one to the next, starting from
    /// baseWavesClear waves and a loss time of baseClearTimeInMinutes. Each run's inputs and its
    /// CoinReward result go into batchResults. The simulation fields set in the inspector are
    /// overwritten in the process.
    /// </summary>
    public void BatchSimulations()
    {
        UpdateBaseValues();
        batchResults = string.Empty;

        wavesCleared = baseWavesClear;
        stageTime = baseClearTimeInMinutes * 60f;

        int amountOfVictories = 0;

        for (int i = 0; i < numberOfPlays; i++)
        {
            //WAVES
            wavesCleared += UnityEngine.Random.Range(1, improvementRatio);
            // The integer Range above excludes its upper bound, so with improvementRatio 3 each
            // play adds 1 or 2 waves; the total is then capped at maxWaves.
            if (wavesCleared > maxWaves)
                wavesCleared = maxWaves;

            //TIMES
            bool victory = wavesCleared == maxWaves;
            // Victory requires the capped count to equal maxWaves exactly, which the cap makes
            // reachable.
            if (victory)
            {
                // The reward window is split into numberOfPlays * 3 steps, and the play at index i
                // subtracts i + 1 jittered steps from the base time. With a 20-minute window and 5
                // plays a step is about 1.33 minutes, so play index 2 lands near 25 - 3 * 1.33 =
                // 21 minutes before conversion to seconds.
                float timeStep = (rewardMaxTime - rewardMinTime) / (float)(numberOfPlays * 3);
                float randomTimeStep = timeStep * UnityEngine.Random.Range(0.95f, 1.2f);
                stageTime = (float)baseClearTimeInMinutes - ((float)(i + 1) * randomTimeStep);
                stageTime *= 60f;
            }
            else
            {
                stageTime = baseClearTimeInMinutes * 60f;
            }

            //EVENTS
            float dWavesCleared = wavesCleared / maxWaves;
            // Event j is tried only once the cleared share of waves reaches (j + 1) * 0.23, so the
            // first three events open at 23%, 46% and 69% of the waves; below that threshold the
            // loop stops.
            eventsCleared = 0;
            for (int j = 0; j < eventsTotal; j++)
            {
                if (dWavesCleared < (float)(j + 1) * 0.23f)
                    break;

                // The bonus closes part of the gap to certainty as plays go on. With a chance of
                // 0.8 and 5 plays, the last play adds 0.2 * 5 * 0.7 / 5 = 0.14, giving a 0.94
                // chance per event.
                float chanceBonus = ((1f - eventClearChance) * (float)(i + 1) * 0.7f) * (1f / (float)numberOfPlays);
                float roll = UnityEngine.Random.Range(0f, 1f);
                if (roll < eventClearChance + chanceBonus)
                    eventsCleared++;
            }

            //HP
            if (victory)
            {
                amountOfVictories++;
                // The gap is measured from finalHP as the previous play left it, or as
                // UpdateBaseValues left it on the first play. Each victory so far adds one
                // jittered step on top of baseSurvivalHP, and a loss sets finalHP to 0, which
                // widens the next gap to hpMaxValue.
                float randomHpMaxValueDifference = hpMaxValue - finalHP;
                float hpStep = improvementRatio * 0.25f * (randomHpMaxValueDifference / (float)numberOfPlays);
                float randomFactor = UnityEngine.Random.Range(0.8f, 1.3f);
                float hpPerVictory = hpStep * randomFactor;
                finalHP = baseSurvivalHP + ((float)amountOfVictories * hpPerVictory);
            }
            else
            {
                finalHP = 0f;
            }

            //FINAL REWARD
            SimulateCoinReward();

            //Make table
            batchResults += $"{stageRewardMultiplier}\t{wavesCleared}\t{stageTime}\t{eventsCleared}\t{finalHP}\t{simulatedCoinReward}";

            // Rows are joined by newlines, with none after the last row.
            if (i < numberOfPlays - 1)
                batchResults += "\n";
        }
    }

    /// <summary>
    /// Stops the coroutines behind the latest stored handles; UpdateWaveCorou refreshes its handle
    /// on every wave, so the running instance is the one stopped.
    /// </summary>
    public void StopCoroutines()
    {
        StopCoroutine(spawnCoroutine);
        StopCoroutine(updateWaveCoroutine);
    }

    /// <summary>
    /// Must run before Init and UpdateBaseValues, which read stage and its stageStatus.
    /// </summary>
    public void SetStage()
    {
        stage = DataCarrier.Instance.GetStage();
        stage.stageStatus.Initialize();

    }

    /// <summary>
    /// Prepares pools, map and stage, resets timing, then starts the first wave and the UI.
    /// </summary>
    public void Init()
    {
        // RemoveAllListeners clears listeners added at runtime, so kill subscribers are rebuilt
        // for the new match.
        onKilledEnemy.RemoveAllListeners();

        InicializacaoGame();

        gameFinished = false;

        currentMap = Instantiate<Map>(stage.map);

        stage.Initialize();

        timer = 0;
        // maxWave becomes the last valid index, for example 29 for 30 waves.
        maxWave = stage.waves.Count - 1;
        // A nonzero currentWave is kept as is, so a preset value starts the match at the wave
        // after it.
        if (currentWave == 0)
        {
            currentWave = -1;
        }
        UIManager.Instance.StartGame();
        NewUIManager.Instance.StartGame();
        // FirstWave is scheduled through Invoke with no delay rather than called here directly.
        Invoke("FirstWave", 0);
        NewUIManager.Instance.SetupRelics();
        onStartGame?.Invoke();
        NewUIManager.Instance.InitialAnim();

        SetRichPresence();
    }

    /// <summary>
    /// Publishes the first selected character and the saved stage index, shown one-based, to Steam
    /// friends; without an initialized Steam client it only logs a warning.
    /// </summary>
    public void SetRichPresence()
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogWarning("Steam não inicializado.");
            return;
        }

        int characterID = (int)DataCarrier.Instance.SelectedCharacters[0];
        int stageID = SaveManager.LoadInt("stage", 0);

        Steamworks.SteamFriends.SetRichPresence("personagem", characterID.ToString());
        Steamworks.SteamFriends.SetRichPresence("mapa", (stageID + 1).ToString());

        Steamworks.SteamFriends.SetRichPresence("steam_display", "#Status_InGame");
    }

    /// <summary>
    /// Returns the XP drop prefab of the tier for the current wave.
    /// </summary>
    public GameObject GetXPItem()
    {
        return drops[GetXPIndex(maxWave, drops.Count, currentWave)].gameObject;
    }

    /// <summary>
    /// Splits the waves evenly over the XP tiers. With maxWave 28 and 4 tiers each tier covers 7
    /// waves: wave 15 gives (15 - 1) / 7 = 2, and wave 29 gives 4, which is capped to the last
    /// tier, 3. Integer division truncates toward zero, so waves 0 and 1 both map to tier 0.
    /// </summary>
    public int GetXPIndex(int maxWave, int xpCount, int currentWave)
    {
        int wavesPerXP = maxWave / xpCount;

        // With fewer waves than tiers the quotient is 0, so it is raised to 1 and each wave moves
        // up one tier.
        if (wavesPerXP == 0)
            wavesPerXP = 1;

        int index = Math.Min((currentWave - 1) / wavesPerXP, xpCount - 1);

        // With one wave per tier, wave 0 gives -1 / 1 = -1, which is pulled back to tier 0.
        if (index == -1)
            index = 0;

        return index;
    }

    private void InicializacaoGame()
    {
        // Raises the DOTween capacity to 3000 tweeners and 100 sequences, and pools 50 enemies and
        // 20 XP objects before spawning begins.
        DOTween.SetTweensCapacity(3000, 100);
        SimplePool.Preload(enemyPrefab.gameObject, 50);
        SimplePool.Preload(Resources.Load<GameObject>("xp 1"), 20);
    }

    /// <summary>
    /// The wave coroutine starts first because it runs to its first yield at once, moving
    /// currentWave from -1 to 0 before the spawn coroutine indexes stage.waves with it.
    /// </summary>
    public void FirstWave()
    {
        updateWaveCoroutine = StartCoroutine(UpdateWaveCorou());
        spawnCoroutine = StartCoroutine(SpawnCoroutine());
    }

    /// <summary>
    /// Handles one wave, then starts a fresh instance of itself for the next, so the waves chain as
    /// a series of coroutines rather than a loop.
    /// </summary>
    public IEnumerator UpdateWaveCorou()
    {
        skipBoss = false;
        currentWaveStartTime = timer;

        currentWave++;

        onNewWave?.Invoke();

        // Moving past the last index ends the match as a victory.
        if (currentWave > maxWave)
        {
            FinishGame(true);
            yield break;
        }

        Wave wave = stage.waves[currentWave];

        // The wave's opening burst spawns at once, at the standard distance around the player.
        foreach (WaveEnemy waveEnemy in wave.burstInicialEnemies)
        {
            for (int i = 0; i < waveEnemy.quantity; i++)
            {
                InstantiateEnemy(waveEnemy.enemy, GerarPosicaoSpawn(waveEnemy.enemy, distance), false, false, waveEnemy.specialDrop);
            }
        }

        if (wave.climaticEvent != null)
        {
            StartCoroutine(wave.climaticEvent.InternalPlay());
        }

        // Only one randomly chosen wave event runs per wave.
        if (wave.waveEvents.Count > 0)
        {
            StartCoroutine(wave.waveEvents.GetRandomElement().InternalPlay());
        }

        // skipBoss is reset at the top of each wave and read here, after the events have started,
        // so it only skips this wave's bosses when set in between.
        if (wave.bossList.Count > 0 && !skipBoss)
        {
            yield return new WaitForSeconds(2f);
            if (currentWave == maxWave)
            {
                AudioManager.Instance.PlayMusic(stage.bossMusic);
            }
            for (int i = 0; i < stage.waves[currentWave].bossList.Count; i++)
            {
                Enemy _actualBoss = InstantiateEnemy(stage.waves[currentWave].bossList[i].enemy, GerarPosicaoSpawn(stage.waves[currentWave].bossList[i].enemy, distance), true, true, stage.waves[currentWave].bossList[i].GetDrop());
                actualBoss.Add(_actualBoss);
            }
            onBossesSpawned?.Invoke();
            // All is true on an empty list, so this wait ends either when every boss is dead or
            // when actualBoss is cleared, as SkipWave does.
            yield return new WaitUntil(() => actualBoss.AsValueEnumerable().All(x => x.status.IsDead()));

            // Após o inimigo boss ter morrido
            defeatedBosses += stage.waves[currentWave].bossList.Count;
            onKilledBosses?.Invoke();

            if (wave.wavePassType == WavePassType.SPECIAL_BEHAVIOR)
            {
                yield return new WaitUntil(() => specialBehavior);
            }
            // On the last wave, spawning stops and the match waits for the pass condition, calls
            // PlayersInvencibility(100), and ends as a victory after one second, which ends the
            // wave chain.
            if (currentWave == maxWave)
            {
                StopCoroutine(spawnCoroutine);
                switch (stage.waves[currentWave].wavePassType)
                {
                    case WavePassType.STANDART:
                        yield return new WaitUntil(() => enemies.Count == 0);
                        break;
                    case WavePassType.BY_KILLS:
                        yield return new WaitUntil(() => enemies.Count == 0);
                        break;
                    case WavePassType.KILL_BOSS:
                        yield return new WaitUntil(() => actualBoss.Count == 0);
                        break;
                    case WavePassType.SPECIAL_BEHAVIOR:
                        yield return new WaitUntil(() => specialBehavior);
                        break;
                }
                Singleton<PlayersManager>.Instance.PlayersInvencibility(100);
                yield return new WaitForSeconds(1f);
                FinishGame(true);
                yield break;
            }
        }

        // Non-final waves advance when their pass condition holds: STANDART after 45 seconds of
        // timer, BY_KILLS once the kill count meets the requisite, KILL_BOSS once actualBoss is
        // empty. SPECIAL_BEHAVIOR has no case here, so it moves on at once unless the boss branch
        // already waited on specialBehavior.
        switch (stage.waves[currentWave].wavePassType)
        {
            case WavePassType.STANDART:
                yield return new WaitUntil(() => timer - currentWaveStartTime > 45);
                break;
            case WavePassType.BY_KILLS:
                yield return new WaitUntil(() => stage.waves[currentWave].killedMonstersInWave >= stage.waves[currentWave].killedMonstersRequisite);
                break;
            case WavePassType.KILL_BOSS:
                yield return new WaitUntil(() => actualBoss.Count == 0);
                break;
        }

        // The handle is refreshed so that StopCoroutines stops the instance that is actually
        // running.
        updateWaveCoroutine = StartCoroutine(UpdateWaveCorou());
    }

    /// <summary>
    /// With the start time at -45, timer minus start exceeds 45 for any positive timer, so a
    /// STANDART wait ends on its next check; an empty actualBoss ends the boss and KILL_BOSS waits.
    /// </summary>
    public void SkipWave()
    {
        currentWaveStartTime = -45;
        actualBoss = new List<Enemy>();
    }

    /// <summary>
    /// Adds run, damage, healing, kill and boss totals to the save. On victory it also adds
    /// per-stage, per-difficulty and per stage-and-character win counts before granting the stage
    /// rewards. Setting gameFinished stops the timer in Update and ends the spawn loop at its next
    /// check.
    /// </summary>
    public void FinishGame(bool victory = false)
    {
        SaveManager.AddInt("Runs", 1);

        SaveManager.AddInt("DamageTaken", (int)player.damageTaken);

        SaveManager.AddInt("DamageHealed", (int)player.healed);

        SaveManager.AddInt("EnemiesKilled", defeatedEnemies);

        SaveManager.AddInt("BossesKilled", defeatedBosses);

        // Key for the stage and first selected character pair; it is counted once per win, so a
        // zero value marks the first win.
        string _saveString = string.Format("Stage{0}_Character{1}", SaveManager.LoadInt("stage", 0), (int)DataCarrier.Instance.SelectedCharacters[0]);


        if (victory)
        {
            SaveManager.AddInt("Wins", 1);

            int stageInt = SaveManager.LoadInt("stage", 0);

            int stageDifficulty = SaveManager.LoadInt($"DifficultyLevelSt{stageInt}");
            SaveManager.AddInt($"WinsStage{stageInt}", 1);
            SaveManager.AddInt($"WinsStage{stageInt}Difficulty{stageDifficulty}", 1);
            Debug.Log($"WinsStage{stageInt}Difficulty{stageDifficulty}");

            // Must follow the WinsStage increment above, because CheckLastStageWin treats a count
            // of 1 as the first win.
            CheckLastStageWin();

            stage.GetRewards();

            if (SaveManager.LoadInt(_saveString) == 0)
            {
                Debug.Log($"Primeira vitoria do personagem {(int)DataCarrier.Instance.SelectedCharacters[0]} na fase {stageInt}");
            }

            SaveManager.AddInt(_saveString, 1);
        }
        else
        {
            SaveManager.AddInt("Losses", 1);
        }

        gameFinished = true;

        onFinishGame?.Invoke(victory);
        UIManager.Instance.OpenStatisticsFinal(victory);
    }

    /// <summary>
    /// Acts only for the saved stage index 7; a win count above 1 means this was not the first win,
    /// so the story flag and zerouOJogo are set on the first win alone.
    /// </summary>
    public void CheckLastStageWin()
    {
        int stage = SaveManager.LoadInt("stage", 0);

        if (stage != 7) return;

        int wins = SaveManager.LoadInt($"WinsStage{stage}", 0);

        if (wins > 1) return;

        SaveManager.SaveBool($"FinishedMainHistory", true);

        zerouOJogo = true;
    }

    /// <summary>
    /// Spawns an enemy around target, or around the player when target is null, and plays an
    /// optional effect at the same spot. If InstantiateEnemy refuses the spawn, the effect has
    /// already played and nothing else happens.
    /// </summary>
    public void InstantiateClone(PokemonScriptable clone, bool boss, float distancia, Transform target, GameObject specialEffect, bool cantBeDespawn = false, float maxHp = 100000, bool forceMaxHP = false, bool fakeBoss = false)
    {

        Vector3 spawnPos = GerarPosicaoSpawn(clone, distancia, target);

        if (specialEffect != null)
            SimplePool.Spawn(specialEffect, spawnPos, Quaternion.identity);

        Enemy newEnemy = InstantiateEnemy(clone, spawnPos, boss, cantBeDespawn, null, fakeBoss);

        if (newEnemy == null)
            return;

        // forceMaxHP sets both current and base HP to maxHp and recalculates the stat; otherwise
        // current HP is only clamped into 1..maxHp, and the stat is left alone.
        if (forceMaxHP)
        {
            newEnemy.status.currentHp = maxHp;
        }
        else
        {
            newEnemy.status.currentHp = Mathf.Clamp(newEnemy.status.currentHp, 1, maxHp);
        }

        if (forceMaxHP)
        {
            newEnemy.status.status.HP.baseValue = maxHp;
            newEnemy.status.status.HP.UpdateValue();
        }
    }

    /// <summary>
    /// Advances the wave index without passing maxWave and bursts that wave's initial enemies.
    /// Unlike UpdateWaveCorou, it does not reset the wave start time, start events or spawn bosses.
    /// </summary>
    public void UpdateWave()
    {
        currentWave++;
        if (currentWave >= maxWave)
        {
            currentWave = maxWave;
        }

        foreach (WaveEnemy waveEnemy in stage.waves[currentWave].burstInicialEnemies)
        {
            BurstEnemies(waveEnemy.quantity, waveEnemy.enemy);
        }
    }

    /// <summary>
    /// Loops while the match has started and is not finished, so it ends at once if gameStarted is
    /// false. Each pass spawns the group the wave picks, if any, then waits the wave's spawn rate.
    /// currentWave is read on every pass, so spawns follow the wave chain.
    /// </summary>
    private IEnumerator SpawnCoroutine()
    {
        while (gameStarted && !gameFinished)
        {
            WaveEnemy wavePokemon = stage.waves[currentWave].GetEnemy();

            if (wavePokemon != null)
            {
                for (int i = 0; i < wavePokemon.quantity; i++)
                {
                    InstantiateEnemy(wavePokemon.enemy, GerarPosicaoSpawn(wavePokemon.enemy, distance), false, false, wavePokemon.specialDrop, wavePokemon.fakeBoss);
                }
            }

            float spawnRate = stage.waves[currentWave].GetSpawnRate();
            yield return new WaitForSeconds(spawnRate);
        }
    }

    /// <summary>
    /// overheat is recomputed every frame from the current enemy count.
    /// </summary>
    public void Update()
    {
        if (gameFinished) return;

        timer += Time.deltaTime;
        overheat = enemies.Count > enemiesCountToOverheat;

        // After an hour of play, 3600 seconds of timer, the player's Death is called.
        if (timer >= 3600)
        {
            player.Death(false);
        }
    }

    /// <summary>
    /// Only logs, and only when the given enemy is the sole remaining boss on the last wave.
    /// </summary>
    public void CheckLastBoss(Enemy eny)
    {
        if (actualBoss.Count == 1)
        {
            if (actualBoss[0] == eny && currentWave == maxWave)
            {
                Debug.Log("killFinalBoss");
            }
        }
    }

    /// <summary>
    /// The wave kill counter is bumped only while currentWave is still a valid index. Stats, the
    /// kill event and list removal then follow in that order, so listeners still find the enemy in
    /// the lists.
    /// </summary>
    public void DefeatEnemy(Enemy enemy)
    {
        if (currentWave <= maxWave)
        {
            stage.waves[currentWave].killedMonstersInWave++;
        }

        defeatedEnemies++;
        Singleton<StatisticsManager>.Instance.UpdateEnemyDeath(enemy);
        onKilledEnemy?.Invoke(enemy);
        RemoveEnemy(enemy);
    }

    /// <summary>
    /// Drops the enemy from both the boss list and the enemy list; null is ignored.
    /// </summary>
    public void RemoveEnemy(Enemy enemyToRemove)
    {
        if (enemyToRemove == null)
            return;

        if (actualBoss.Contains(enemyToRemove))
            actualBoss.Remove(enemyToRemove);

        if (enemies.Contains(enemyToRemove))
            enemies.Remove(enemyToRemove);
    }

    /// <summary>
    /// Collects living enemies within maxDistance, inclusive, sorted nearest first; squared
    /// distances keep square roots out of the comparison. Returns a new list, which is empty when
    /// none qualify.
    /// </summary>
    public List<Enemy> GetNearestEnemies(float maxDistance, Vector3 position)
    {
        float maxDistSqr = maxDistance * maxDistance;

        List<(Enemy enemy, float distSqr)> enemyDistances = new List<(Enemy, float)>();

        foreach (var enemy in enemies)
        {
            if (enemy.status.IsDead()) continue;

            float distSqr = (enemy.transform.position - position).sqrMagnitude;

            if (distSqr <= maxDistSqr)
            {
                enemyDistances.Add((enemy, distSqr));
            }
        }

        enemyDistances.Sort((a, b) => a.distSqr.CompareTo(b.distSqr));

        return enemyDistances.AsValueEnumerable().Select(e => e.enemy).ToList();
    }

    /// <summary>
    /// Picks at random among every enemy in range, not the closest one.
    /// </summary>
    public Enemy GetRandomNearestEnemiy(float maxDistance, Vector3 position)
    {
        var _nearestEnemies = GetNearestEnemies(maxDistance, position);

        if (_nearestEnemies.Count == 0)
            return null;

        return _nearestEnemies.GetRandomElement();
    }

    /// <summary>
    /// Single pass that keeps the closest living enemy within range; ties keep the one found first,
    /// and null means none is in range.
    /// </summary>
    public Enemy GetNearestEnemy(float maxDistance, Vector3 position)
    {
        float nearestDistanceSqr = maxDistance * maxDistance;

        Enemy nearestEnemy = null;
        var nearestEnemyDistSqr = float.MaxValue;

        foreach (Enemy enemy in enemies)
        {
            if (enemy.status.IsDead())
                continue;

            var distSqr = (enemy.transform.position - position).sqrMagnitude;

            if (distSqr <= nearestDistanceSqr && distSqr < nearestEnemyDistSqr)
            {
                nearestEnemyDistSqr = distSqr;
                nearestEnemy = enemy;
            }
        }

        return nearestEnemy;
    }

    /// <summary>
    /// Same search as GetNearestEnemy, limited to enemies whose boss flag is set.
    /// </summary>
    public Enemy GetNearestBoss(float maxDistance, Vector3 position)
    {
        float nearestDistanceSqr = maxDistance * maxDistance; // use squared distance for efficiency

        Enemy nearestEnemy = null;
        var nearestEnemyDistSqr = float.MaxValue;

        foreach (var enemy in enemies)
        {
            if (enemy.status.IsDead() || !enemy.boss) continue;

            var distSqr = (enemy.transform.position - position).sqrMagnitude;

            if (distSqr <= nearestDistanceSqr && distSqr < nearestEnemyDistSqr)
            {
                nearestEnemyDistSqr = distSqr;
                nearestEnemy = enemy;
            }
        }

        return nearestEnemy;
    } 

    /// <summary>
    /// Picks points exactly distancia away from target, or from the player when target is null.
    /// Flying and ghost movers accept the first point; others need ground tagged chaoRay and no
    /// obstacle within 0.2 units. After 100 failed tries i is 100, so the fallback returns an
    /// unchecked point at distancia / 1.5, for example 10 for 15.
    /// </summary>
    public Vector3 GerarPosicaoSpawn(PokemonScriptable poke, float distancia, Transform target = null)
    {
        var _target = target == null ? player.transform : target;

        Vector3 playerPos = _target.position;
        Vector3 spawnPos = _target.position;

        int i = 0;

        while (i <= 99)
        {
            i++;

            Vector3 r = UnityEngine.Random.insideUnitCircle.normalized;
            spawnPos = playerPos + r * distancia;

            if (poke.status.movimentType == MovimentType.FLY || poke.status.movimentType == MovimentType.GHOST)
            {
                return spawnPos;
            }

            float _radius = 0.2f;
            var _hitChao = Physics2D.OverlapCircle(spawnPos, _radius, chaoRayMask);

            if (Physics2D.OverlapCircle(spawnPos, _radius, obstacleRayMask) == null)
            {
                if (_hitChao != null && _hitChao.CompareTag("chaoRay"))
                {
                    return spawnPos;
                }
            }
        }

        if (i >= 99)
        {
            Debug.LogError("muitas tentativas GerarPosicaoSpawn");
            Vector3 r = UnityEngine.Random.insideUnitCircle.normalized;
            spawnPos = playerPos + r * distancia / 1.5f;
        }

        return spawnPos;
    }

    /// <summary>
    /// Uses the InstantiateEnemy defaults, so the spawns are not bosses, pass no drop, and follow
    /// the XP tier rules.
    /// </summary>
    public void BurstEnemies(int quantity, PokemonScriptable enemyScriptable)
    {
        for (int j = 0; j < quantity; j++)
        {
            InstantiateEnemy(enemyScriptable, GerarPosicaoSpawn(enemyScriptable, distance));
        }
    }

    /// <summary>
    /// Samples points inside the map radius around the world origin and casts a 0.1-unit 2D ray
    /// from the main camera's ray through each one. A point counts only if the collider hit on
    /// layers 9 or 31 is tagged chaoRay and is not on layer 9. After 999 misses it logs and returns
    /// Vector3.zero.
    /// </summary>
    public Vector3 GetRandomMapGroundPosition()
    {
        LayerMask _mask = (1 << 9) | (1 << 31);

        int attempts = 0;

        while (attempts++ < 999)
        {
            Vector3 _pos = UnityEngine.Random.insideUnitCircle * currentMap.radius;
            var screenPosition = Camera.main.WorldToScreenPoint(_pos);

            var worldFromScreenPosition = Camera.main.ScreenPointToRay(screenPosition);

            var _hit = Physics2D.Raycast(worldFromScreenPosition.origin, worldFromScreenPosition.direction, 0.1f, _mask);

            bool validPos = _hit.collider != null && _hit.collider.CompareTag("chaoRay") && _hit.collider.gameObject.layer != 9;

            if (validPos)
                return _pos;
        }

        Debug.LogError("LOCKOUT");
        return Vector3.zero;
    }

    /// <summary>
    /// Same test as GetRandomMapGroundPosition but around center; with normalized the point lies
    /// exactly radius away, otherwise anywhere inside the circle.
    /// </summary>
    public Vector3 GetRandomGroundPosition(Vector3 center, float radius, bool normalized = true)
    {
        LayerMask _mask = (1 << 9) | (1 << 31);

        int attempts = 0;

        while (attempts++ < 999)
        {
            var _pos = (Vector3)((normalized ? UnityEngine.Random.insideUnitCircle.normalized : UnityEngine.Random.insideUnitCircle) * radius) + center;
            var screenPosition = Camera.main.WorldToScreenPoint(_pos);

            var worldFromScreenPosition = Camera.main.ScreenPointToRay(screenPosition);

            var _hit = Physics2D.Raycast(worldFromScreenPosition.origin, worldFromScreenPosition.direction, 0.1f, _mask);

            bool validPos = _hit.collider != null && _hit.collider.CompareTag("chaoRay") && _hit.collider.gameObject.layer != 9;

            if (validPos)
                return _pos;
        }

        Debug.LogError("LOCKOUT");
        return Vector3.zero;
    }

    /// <summary>
    /// The point is pushed out by minDistance along its direction, so normalized points sit radius
    /// + minDistance away (5 + 3 = 8) and unnormalized ones between minDistance and radius +
    /// minDistance. A zero sample is replaced by up so the direction is always defined.
    /// </summary>
    public Vector3 GetRandomGroundPosition(Vector3 center, float radius, float minDistance, bool normalized = true)
    {
        LayerMask _mask = (1 << 9) | (1 << 31);

        int attempts = 0;

        while (attempts++ < 999)
        {
            Vector2 _normalized = normalized ? UnityEngine.Random.insideUnitCircle.normalized : UnityEngine.Random.insideUnitCircle;

            if(_normalized == Vector2.zero)
            {
                _normalized = Vector2.up * 1f;
            }

            var _pos = center + (((Vector3)_normalized) * radius) + (((Vector3)_normalized).normalized * minDistance);

            var screenPosition = Camera.main.WorldToScreenPoint(_pos);

            var worldFromScreenPosition = Camera.main.ScreenPointToRay(screenPosition);

            var _hit = Physics2D.Raycast(worldFromScreenPosition.origin, worldFromScreenPosition.direction, 0.1f, _mask);

            bool validPos = _hit.collider != null && _hit.collider.CompareTag("chaoRay") && _hit.collider.gameObject.layer != 9;

            if (validPos)
                return _pos;
        }

        Debug.LogError("LOCKOUT");
        return Vector3.zero;
    }

    /// <summary>
    /// With onlyGround false the first sample is returned unchecked; otherwise IsPositionValid
    /// decides, using overlap circles of rayRadius instead of a camera ray.
    /// </summary>
    public Vector3 GetRandomPosition(Vector3 center, float radius, bool normalized = true, bool onlyGround = true, float rayRadius = 0.1f)
    {
        int attempts = 0;

        while (attempts++ < 999)
        {
            var _pos = (Vector3)((normalized ? UnityEngine.Random.insideUnitCircle.normalized : UnityEngine.Random.insideUnitCircle) * radius) + center;

            if (!onlyGround)
            {
                return _pos;
            }

            if (IsPositionValid(_pos, rayRadius))
                return _pos;
        }

        Debug.LogError("LOCKOUT");
        return Vector3.zero;
    }

    /// <summary>
    /// True when ground overlaps the circle and no obstacle does.
    /// </summary>
    public bool IsPositionValid(Vector2 position, float radius = 0.1f)
    {
        var chao = Physics2D.OverlapCircle(position, radius, chaoRayMask);
        var obstacle = Physics2D.OverlapCircle(position, radius, obstacleRayMask);

        bool validPos = chao != null && (obstacle == null);
        return validPos;
    }

    /// <summary>
    /// Seconds since the current wave began; after SkipWave this includes the extra 45.
    /// </summary>
    public float GetWavePassedTime()
    {
        return (timer - currentWaveStartTime);
    }

    /// <summary>
    /// Bosses ignore the overheat cap, while other spawns return null as long as it is on, so
    /// callers must handle null. The pooled object gets its data before Start and
    /// InitializeCreature run.
    /// </summary>
    public Enemy InstantiateEnemy(PokemonScriptable eny, Vector3 position, bool isBoss = false, bool cantBeDespawn = false, GameObject drop = null, bool fakeBoss = false)
    {
        if (!isBoss && overheat)
        {
            Debug.LogError("500 INIMIGOS INSTANCIADOS, CUIDADO COM ESSA QUANTIDADE");
            return null;
        }

        Enemy enemy = SimplePool.Spawn(eny.specialPrefab != null ? eny.specialPrefab : enemyPrefab.gameObject, position, Quaternion.identity).GetComponent<Enemy>();

        enemy.actorInfo = eny;

        enemy.Start();
        enemy.InitializeCreature();

        enemies.Add(enemy);

        enemy.SetBoss(isBoss);
        enemy.cantBeDespawn = cantBeDespawn;

        // When no drop is given, the wave's XP tier is used, unless the wave has run more than 90
        // seconds or the stage blocks XP, in which case nothing drops.
        if (drop == null)
        {
            var _indexDrop = GetXPIndex(maxWave, drops.Count, currentWave);
            drop = drops[_indexDrop].gameObject;

            if ((timer - currentWaveStartTime) > 90)
                drop = null;

            if (stage.blockXpDrop)
                drop = null;

        }

        // A stage random drop replaces any drop, including one passed in.
        if (stage.ShouldDropRandomItem())
        {
            drop = stage.randomDrops.GetRandomElement();
            stage.currentRandomDropsQuantity++;
        }

        enemy.drop = drop;

        if (isBoss)
        {
            NewUIManager.Instance.SetBossBar(enemy);
        }

        if (fakeBoss)
        {
            enemy.SetBossVisual(true);
        }

        // Each stage upgrade is applied and current HP is then refilled to the new maximum, so
        // spawns start at full upgraded health.
        foreach (var _modifier in stage.stageStatus.Upgrades)
        {
            _modifier.Apply(enemy);
            enemy.status.currentHp = enemy.status.status.HP.Value;
        }

        onSpawnEnemy?.Invoke(enemy);

        return enemy;
    }

    /// <summary>
    /// Completes each unfinished achievement whose conditions are all complete; null entries are
    /// skipped, and one with no conditions completes because All holds on an empty list.
    /// </summary>
    public void CheckEndQuests()
    {
        foreach (var _unlocks in stage.Achievments)
        {
            if (_unlocks != null && !_unlocks.IsCompleted())
            {
                if (_unlocks.conditions.AsValueEnumerable().All(ach => ach.IsCompleted()))
                {
                    Debug.Log("Quest complete " + _unlocks.unlockKey);
                    _unlocks.CompleteAchievment();
                }
            }
        }
    }
}
