/*
 * Plain serializable records describing one play session, ready for JSON through Newtonsoft: run
 * metadata, per-character and per-enemy damage, deaths, events, relics and items. Enemy records
 * keep the PokemonScriptable only in memory, because JsonIgnore drops it from the JSON and the
 * string id is written in its place.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class ElementDamageData
{
    public Element element;
    public float damage;
}

[System.Serializable]
public class StageEventData
{
    public string id;
    public bool completed;
}

[System.Serializable]
public class CharacterDamageData
{
    public float start_second;
    public CharacterEnum character;
    public List<int> upgrade_indexes = new List<int>();
    public float damage;
    public float damage_boss;
    public float dps;
    
    /// <summary>
    /// Divides total damage by the seconds since start_second on the GameManager timer: 600 damage,
    /// start 10 and timer 130 give 5. If the timer equals start_second, the float division gives
    /// infinity, or NaN when damage is also zero.
    /// </summary>
    public void CalculateDps()
    {
        dps = damage / (Singleton<GameManager>.Instance.timer - start_second);
    }
}

[System.Serializable]
public class EnemyDamageData
{
    public float damage;

    public string id;

    [JsonIgnore]
    public PokemonScriptable enemyInfo;

    public EnemyDamageData(float damage, PokemonScriptable enemy)
    {
        this.damage = damage;
        this.enemyInfo = enemy;
        // Unity's bool conversion treats null and destroyed objects alike, and both get the
        // placeholder id.
        if (enemy)
        {
            this.id = enemy.ID;
        }
        else
        {
            this.id = "no_enemy_damage";
        }
    }
}

[System.Serializable]
public class EnemyDeathData
{
    [JsonIgnore]
    public PokemonScriptable enemyInfo;
    public string id;
    public int quantity;

    public EnemyDeathData(PokemonScriptable enemy)
    {
        this.enemyInfo = enemy;
        // Unlike EnemyDamageData, there is no null check here, so a null enemy throws; quantity
        // starts at 0.
        this.id = enemy.ID;
    }
}

[System.Serializable]
public class StatisticsData
{
    /// <summary>
    /// Header attributes only group fields in the inspector and do not affect the JSON.
    /// </summary>
    [Header("General Info")]
    public string version;
    public string steam_name;
    public ulong steam_id;
    public string nome_pc;
    public string start_time;
    public string end_time;
    public bool multiplayer;
    [Header("Stage Info")]
    public int stage;
    public bool win;
    public int wave;
    public int enemies_quantity;
    public float total_seconds;
    public string end_time_text;
    public string difficulty;
    public List<string> selected_rewards = new List<string>();
    public List<EnemyDamageData> enemies_damage_data = new List<EnemyDamageData>();
    public List<EnemyDeathData> enemy_death_data = new List<EnemyDeathData>();
    public List<StageEventData> stage_event_data = new List<StageEventData>();
    public int first_time_relics;
    [Header("Relic info")]
    public List<string> relics_id = new List<string>();

    [Header("Character Info")]
    public int final_level;
    public List<CharacterDamageData> characters_damage_data = new List<CharacterDamageData>();
    /// <summary>
    /// Trait and relic damage use the same record type as characters and are created up front, so
    /// they are never null.
    /// </summary>
    public CharacterDamageData trait_damage_data = new CharacterDamageData();
    public CharacterDamageData relic_damage_data = new CharacterDamageData();
    public List<ElementDamageData> element_damage_data = new List<ElementDamageData>();
    public int coins;
    public int critical_hit_quantity;
    public int unlocks_quantity;
    public int companions_quantity;
    public int posicao;
    public List<ItemJson> itens = new List<ItemJson>();
    public List<RecipeJson> recipes = new List<RecipeJson>();
    public List<float> damage_taken = new List<float>();
    public List<float> damage_healed = new List<float>();
}
