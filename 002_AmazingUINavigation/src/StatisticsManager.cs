/*
 * Collects per-run statistics into one StatisticsData object, then finalizes, saves and uploads
 * them when the run ends. OnStartGame stamps the run metadata. During play, the hooks
 * UpdateStatistic, UpdateNeutralDamage, UpdateEnemyDamage and UpdateEnemyDeath add to that same
 * object. OnFinishGame fills the end-of-run fields and then calls the checkers in a fixed order,
 * because relic and event results must be recorded before CalculateCoinReward reads them. It then
 * adds lifetime totals through SaveManager, serializes the object with Json.NET and posts it from
 * a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using ZLinq;

public class StatisticsManager : Singleton<StatisticsManager> {
    /// <summary>
    /// The single shared accumulator. It is assigned only in Awake, so lists such as damage_taken
    /// keep their earlier entries if OnFinishGame runs again on the same instance.
    /// </summary>
    public StatisticsData statisticsData;

    protected override void Awake() {
        base.Awake();
        statisticsData = new StatisticsData();
    }

    private void Start() {
    }

    /// <summary>
    /// Must run before the finish path, because RelicsChecker iterates relics_id and EndStats reads
    /// stage and steam_name, which are set here.
    /// </summary>
    public void OnStartGame() {
        statisticsData.version = Singleton<DataCarrier>.Instance.version;
        statisticsData.nome_pc = Environment.MachineName;
        // Local time in an ISO 8601 style with milliseconds and the UTC offset (K). end_time uses
        // the same format, so the two can be compared.
        statisticsData.start_time = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffK");
        statisticsData.multiplayer = Singleton<DataCarrier>.Instance.isMultiplayer;
        statisticsData.stage = SaveManager.LoadInt("stage");
        // Difficulty is saved per stage, so the key is built from the stage number loaded on the
        // previous line. The value is stored as a string.
        statisticsData.difficulty = SaveManager.LoadInt("DifficultyLevelSt" + statisticsData.stage).ToString();
        // Assumes DataCarrier holds at least two relics. Only the first two ids are recorded.
        statisticsData.relics_id = new List<string> {
            Singleton<DataCarrier>.Instance.relics[0].id, Singleton<DataCarrier>.Instance.relics[1].id
        };
        // Steam fields are filled last; if Steam is not initialized the name is "_no_steam".
        InitializeSteamData();
    }

    /// <summary>
    /// The victory flag becomes win, which CalculateCoinReward and EndStats read later in this same
    /// call.
    /// </summary>
    public StatisticsData OnFinishGame(bool victory) {
        statisticsData.total_seconds = Singleton<GameManager>.Instance.timer;
        statisticsData.end_time_text = Singleton<TimerText>.Instance.timerText.text;
        statisticsData.end_time = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffK");
        statisticsData.win = victory;
        statisticsData.wave = Singleton<GameManager>.Instance.currentWave;
        statisticsData.enemies_quantity = Singleton<GameManager>.Instance.defeatedEnemies;
        statisticsData.final_level = Singleton<PlayersManager>.Instance.level;
        // Appends one entry per player in playerList order. The lists are not cleared first.
        foreach (Player playerobj in Singleton<PlayersManager>.Instance.playerList) {
            statisticsData.damage_taken.Add(playerobj.damageTaken);
            statisticsData.damage_healed.Add(playerobj.healed);
        }

        List<ItemJson> items = new List<ItemJson>();
        // An item's id is its position in passiveUpgrades, so ids only stay meaningful while that
        // list keeps its order.
        for (int i = 0; i < Singleton<GameManager>.Instance.player.passiveUpgrades.Count; i++) {
            var x = i;
            items.Add(new ItemJson() {
                id = x, level = Singleton<GameManager>.Instance.player.passiveUpgrades[i].currentLevel
            });
        }

        statisticsData.itens = items;

        List<RecipeJson> recipes = new List<RecipeJson>();
        // One recipe entry per blessing index. Its level is read from the saved recipe_{i} key.
        for (int i = 0; i < Singleton<DataCarrier>.Instance.characterInfo.blessings.Count; i++) {
            var x = i;
            recipes.Add(new RecipeJson {id = x, level = SaveManager.LoadInt($"recipe_{i}")});
        }

        statisticsData.recipes = recipes;

        // Order matters: relic first-use counts and event completion must be recorded before
        // CalculateCoinReward uses them.
        RelicsChecker();

        EventChecker();

        CalculateCoinReward();

        Singleton<GameManager>.Instance.CheckEndQuests();

        EndStats();

        Singleton<StageUnlockManager>.Instance.CheckUnlocks();
        Singleton<StageUnlockManager>.Instance.CheckNewUnlockContentInMenu();

        // Adds this run's totals to the saved lifetime counters, so each call counts the run
        // again.
        SaveStageData();

        // The indented Json.NET output of the whole object is what gets posted and logged.
        var json = JsonConvert.SerializeObject(statisticsData, Formatting.Indented);

        // The upload runs as a coroutine on this component, so the method returns before the
        // server answers. The outcome is only logged.
        StartCoroutine(NewPostRequest(json));

        Debug.Log(json);
        return statisticsData;
    }

    /// <summary>
    /// Reads the saved use count before incrementing it, so a value of 0 means this is the first
    /// run with that relic. Each such relic adds 100 coins later.
    /// </summary>
    public void RelicsChecker() {
        foreach (var relicID in statisticsData.relics_id) {
            var plays = SaveManager.LoadInt($"relic_{relicID}_uses");
            SaveManager.AddInt($"relic_{relicID}_uses", 1);
            if (plays == 0) {
                statisticsData.first_time_relics++;
            }
        }
    }

    public void CalculateCoinReward() {
        // beforeCoins is captured before AddCoins, so GameManager keeps the balance from before
        // the reward.
        Singleton<GameManager>.Instance.beforeCoins = Singleton<DataCarrier>.Instance.GetCoins();
        Singleton<GameManager>.Instance.UpdateBaseValues();

        // Passes the wave plus one, the elapsed seconds and the number of completed stage events.
        statisticsData.coins = Singleton<GameManager>.Instance.CoinReward(statisticsData.win, statisticsData.wave + 1,
            statisticsData.total_seconds,
            statisticsData.stage_event_data.FindAll(e => e.completed).Count);

        // Example: two relics used for the first time add 2 * 100 = 200 coins on top of the
        // GameManager reward.
        statisticsData.coins += statisticsData.first_time_relics * 100;

        Singleton<DataCarrier>.Instance.AddCoins(statisticsData.coins, false);
    }

    /// <summary>
    /// Flattens every wave's events of the current stage into one list. It then records each
    /// event's id and completion flag as they stand when the run ends.
    /// </summary>
    public void EventChecker() {
        var stage = Singleton<DataCarrier>.Instance.stage;
        var events = new List<BaseEvent>();
        foreach (var wave in stage.waves) {
            foreach (var e in wave.waveEvents) {
                events.Add(e);
            }
        }

        foreach (var evento in events) {
            statisticsData.stage_event_data.Add(new StageEventData {completed = evento.completed, id = evento.eventID});
        }
    }

    /// <summary>
    /// Adds each enemy type's kill count to a saved per-ID total. UniqueEnemies goes up only when
    /// the saved total for that ID was still 0 before this run's kills are added.
    /// </summary>
    public void SaveStageData() {
        foreach (var enemy in statisticsData.enemy_death_data) {
            var enemyKey = "EnemyDeath_" + enemy.enemyInfo.ID;
            var quantity = SaveManager.LoadInt(enemyKey);
            if (quantity == 0) {
                SaveManager.AddInt("UniqueEnemies");
            }

            SaveManager.AddInt(enemyKey, enemy.quantity);
        }

        float damage = 0;
        // Total damage dealt is the character damage plus the separate trait and relic buckets.
        foreach (var character in statisticsData.characters_damage_data) {
            damage += character.damage;
        }

        damage += statisticsData.trait_damage_data.damage;
        damage += statisticsData.relic_damage_data.damage;

        // The cast truncates the float sum, e.g. 1234.9 damage is saved as 1234.
        SaveManager.AddInt("DamageDealt", (int) damage);

        // The play count is keyed by the stageId of GameManager's stage, not by
        // statisticsData.stage.
        SaveManager.AddInt("Stage" + Singleton<GameManager>.Instance.stage.stageId + "_plays");
    }

    /// <summary>
    /// Without Steam, the name falls back to the "_no_steam" marker and steam_id keeps whatever
    /// value it already had.
    /// </summary>
    public void InitializeSteamData() {
        if (!SteamManager.Initialized) {
            Debug.LogError("Steam não está inicializado!");
            statisticsData.steam_name = "_no_steam";
            return;
        }

        CSteamID steamID = SteamUser.GetSteamID();
        string playerName = SteamFriends.GetPersonaName();
        // Stores the raw 64-bit Steam ID value.
        var steamIDString = steamID.m_SteamID;

        statisticsData.steam_name = playerName;
        statisticsData.steam_id = steamIDString;

        // A null persona name is treated like having no Steam, and the id is zeroed as well.
        if (statisticsData.steam_name == null) {
            statisticsData.steam_name = "_no_steam";
            statisticsData.steam_id = 0;
        }
    }

    /// <summary>
    /// Routes one hit. Element totals always update. Trait damage stops after its own bucket, and
    /// companion damage is not credited to a character. Relic damage is added to the relic bucket
    /// and then still falls through to the character update.
    /// </summary>
    public void UpdateStatistic(Character character, CharacterEnum damageSource, float damage, Element element,
        bool boss = false) {
        UpdateElementDamage(element, damage);

        if (damageSource == CharacterEnum.Relic) {
            statisticsData.relic_damage_data.damage += damage;
            if (boss) {
                statisticsData.relic_damage_data.damage_boss += damage;
            }

            // dps is recomputed on every hit rather than once at the end.
            statisticsData.relic_damage_data.CalculateDps();
        }

        if (damageSource == CharacterEnum.Trait) {
            statisticsData.trait_damage_data.damage += damage;
            if (boss) {
                statisticsData.trait_damage_data.damage_boss += damage;
            }

            statisticsData.trait_damage_data.CalculateDps();
            return;
        }

        if (damageSource == CharacterEnum.Companion) return;

        // A null character is ignored inside UpdateCharacterDamage.
        UpdateCharacterDamage(character, damage, boss);
    }

    /// <summary>
    /// Handles relic and trait damage the same way as UpdateStatistic but never credits a
    /// character. Any other source only updates the element totals.
    /// </summary>
    public void UpdateNeutralDamage(CharacterEnum damageSource, float damage, Element element, bool boss = false) {
        UpdateElementDamage(element, damage);

        if (damageSource == CharacterEnum.Relic) {
            statisticsData.relic_damage_data.damage += damage;
            if (boss) {
                statisticsData.relic_damage_data.damage_boss += damage;
            }

            statisticsData.relic_damage_data.CalculateDps();
        }

        if (damageSource == CharacterEnum.Trait) {
            statisticsData.trait_damage_data.damage += damage;
            if (boss) {
                statisticsData.trait_damage_data.damage_boss += damage;
            }

            statisticsData.trait_damage_data.CalculateDps();
            return;
        }
    }

    /// <summary>
    /// Find-or-create by element using a linear search. The found entry is changed in place, so the
    /// list holds one entry per element.
    /// </summary>
    private void UpdateElementDamage(Element element, float damage) {
        var elementData = statisticsData.element_damage_data.FirstOrDefault(data => data.element == element) ??
                          CreateNewElementData(element);
        elementData.damage = elementData.damage + damage;
    }

    private ElementDamageData CreateNewElementData(Element element) {
        var elementData = new ElementDamageData {element = element};
        statisticsData.element_damage_data.Add(elementData);
        return elementData;
    }

    /// <summary>
    /// Entries are keyed by characterEnum, so every Character with the same enum value shares one
    /// record.
    /// </summary>
    private void UpdateCharacterDamage(Character character, float damage, bool boss) {
        if (character == null) {
            return;
        }

        CharacterDamageData chData =
            statisticsData.characters_damage_data.FirstOrDefault(data => data.character == character.characterEnum) ??
            AddNewStatistic(character);

        chData.damage += damage;

        if (boss) {
            chData.damage_boss += damage;
        }

        chData.CalculateDps();

        // upgrade_indexes is copied from the first skill of each player using this character. If
        // several players match, the last one wins, and every matching player needs at least one
        // skill.
        foreach (Player playerobj in Singleton<PlayersManager>.Instance.playerList) {
            if (playerobj.character.characterEnum == character.characterEnum) {
                chData.upgrade_indexes = playerobj.Skills[0].skill.upgradeIndexes;
            }
        }
    }

    /// <summary>
    /// start_second records the GameManager timer at the character's first damage. EndStats later
    /// formats it with six decimals.
    /// </summary>
    public CharacterDamageData AddNewStatistic(Character character) {
        CharacterDamageData chData = new CharacterDamageData() {
            character = character.characterEnum,
            start_second = Singleton<GameManager>.Instance.timer
        };

        statisticsData.characters_damage_data.Add(chData);
        return chData;
    }

    /// <summary>
    /// Does the same as the Character overload, for callers that only have the enum.
    /// </summary>
    public CharacterDamageData AddNewStatistic(CharacterEnum character) {
        CharacterDamageData chData = new CharacterDamageData {
            character = character,
            start_second = Singleton<GameManager>.Instance.timer
        };

        statisticsData.characters_damage_data.Add(chData);
        return chData;
    }

    /// <summary>
    /// Matches by PokemonScriptable reference, unlike UpdateEnemyDeath, which matches by actor ID.
    /// </summary>
    public void UpdateEnemyDamage(PokemonScriptable enemy, float damage) {
        var enemyData = statisticsData.enemies_damage_data.AsValueEnumerable()
            .Where(data => data.enemyInfo == enemy).FirstOrDefault();

        if (enemyData == null) //no registered data yet
        {
            // The first hit's damage goes into the constructor, so the else branch handles only
            // later hits.
            enemyData = new EnemyDamageData(damage, enemy);
            statisticsData.enemies_damage_data.Add(enemyData);
        }
        else //Data already registered
        {
            enemyData.damage += damage;
        }
    }

    public void UpdateEnemyDeath(Enemy enemy) {
        var enemyData = statisticsData.enemy_death_data.AsValueEnumerable()
            .Where(data => data.enemyInfo.ID == enemy.actorInfo.ID).FirstOrDefault();

        if (enemyData == null) //no registered data yet
        {
            enemyData = new EnemyDeathData(enemy.actorInfo);
            statisticsData.enemy_death_data.Add(enemyData);
        }

        // The increment applies to new and existing entries alike. SaveStageData later adds these
        // quantities to the saved totals.
        enemyData.quantity++;
    }

    /// <summary>
    /// Builds a second, flatter summary with Unity's JsonUtility and only logs it.
    /// </summary>
    public void EndStats() {
        SendJson sendJson = new SendJson();
        sendJson.versao = Singleton<DataCarrier>.Instance.version;
        sendJson.win = statisticsData.win;
        sendJson.coop = Singleton<DataCarrier>.Instance.isMultiplayer;
        // The saved nickname is the fallback, and any non-empty Steam name replaces it.
        var name = PlayerPrefs.GetString("nickName");
        if (statisticsData.steam_name != null && !string.IsNullOrEmpty(statisticsData.steam_name)) {
            name = statisticsData.steam_name;
        }

        sendJson.nome = name;

        // start_time here is the moment EndStats runs. end_time is the on-screen timer text rather
        // than a timestamp.
        sendJson.start_time = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffK");
        sendJson.end_time = Singleton<TimerText>.Instance.timerText.text;
        sendJson.final_level = Singleton<PlayersManager>.Instance.level;
        sendJson.stage = statisticsData.stage;


        // Relic ids come from the saved Relic0 and Relic1 ints, not from statisticsData.relics_id.
        sendJson.relics_id = new List<int> {
            SaveManager.LoadInt("Relic0"), SaveManager.LoadInt("Relic1")
        };

        List<SkillsStatisticsJson> skillsStatistics = new List<SkillsStatisticsJson>();

        foreach (CharacterDamageData data in statisticsData.characters_damage_data) {
            SkillsStatisticsJson skill = new SkillsStatisticsJson();
            skill.startTime = data.start_second.ToString("F6");
            skill.damage = data.damage;
            skill.damageBoss = data.damage_boss;
            skill.dps = data.dps;
            // The character enum is sent as its integer value written as a string.
            skill.character = ((int) data.character).ToString();

            skillsStatistics.Add(skill);
        }

        sendJson.statistics = skillsStatistics;

        List<RecipeJson> recipes = new List<RecipeJson>();
        for (int i = 0; i < Singleton<DataCarrier>.Instance.characterInfo.blessings.Count; i++) {
            var x = i;
            recipes.Add(new RecipeJson { id = x, level = SaveManager.LoadInt($"recipe_{i}") });
        }

        sendJson.recipes = recipes;

        List<ItemJson> items = new List<ItemJson>();
        // The count is fixed at five, so GameManager's player must have at least five
        // passiveUpgrades.
        for (int i = 0; i < 5; i++) {
            var x = i;
            items.Add(new ItemJson()
                { id = x, level = Singleton<GameManager>.Instance.player.passiveUpgrades[i].currentLevel });
        }

        sendJson.itens = items;

        sendJson.nome_pc = Environment.MachineName;
        // Damage taken and healed here come only from GameManager's player, while OnFinishGame
        // records every player.
        sendJson.damage_taken = Singleton<GameManager>.Instance.player.damageTaken;
        sendJson.damage_healed = Singleton<GameManager>.Instance.player.healed;
        sendJson.wave = Singleton<GameManager>.Instance.currentWave;
        sendJson.enemies_quantity = Singleton<GameManager>.Instance.defeatedEnemies;

        Debug.Log(JsonUtility.ToJson(sendJson));
    }

    /// <summary>
    /// Sends the same request as NewPostRequest, but to a different endpoint.
    /// </summary>
    private IEnumerator PostRequest(string finalJson) {
        string url = "https://api-v1.match-stats.example/partidas/";


        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.SetRequestHeader("Content-Type", "application/json");

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(finalJson);

        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();

        yield return request.SendWebRequest();

        Debug.Log(request.result);
        Debug.Log(request.downloadHandler.text);
        if (request.result != UnityWebRequest.Result.Success) {
            Debug.LogError("Erro na solicitação: " + request.error);
        }
        else {
            Debug.Log("Solicitação enviada com sucesso!");
            Debug.Log("Resposta do servidor: " + request.downloadHandler.text);
        }
    }

    /// <summary>
    /// POSTs the JSON as a raw UTF-8 body with a JSON content type. Failures are only logged;
    /// nothing is retried or returned.
    /// </summary>
    private IEnumerator NewPostRequest(string finalJson) {
        string url = "https://api-v2.match-stats.example/partidas/";


        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.SetRequestHeader("Content-Type", "application/json");

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(finalJson);

        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();

        // Yielding the send operation suspends the coroutine until the request finishes.
        yield return request.SendWebRequest();

        Debug.Log(request.result);
        Debug.Log(request.downloadHandler.text);
        if (request.result != UnityWebRequest.Result.Success) {
            Debug.LogError("Erro na solicitação: " + request.error);
        }
        else {
            Debug.Log("Solicitação enviada com sucesso!");
            Debug.Log("Resposta do servidor: " + request.downloadHandler.text);
        }
    }
}
