/*
 * Holds one stage's authored configuration as a ScriptableObject asset: waves, random drop
 * settings, rewards, music and enemy lists, plus run counters kept on the asset itself. Initialize
 * resets the per-run counters and event flags and starts the stage music. Gameplay then queries
 * ShouldDropRandomItem and CheckEventsComplete, and GetRewards pays out the polymorphic
 * stageRewards list. The remaining methods derive enemy lists and wave kill requirements,
 * normalise spawn probabilities, or copy tab-separated rows of wave and event data to the system
 * clipboard.
 */
using System;
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

using ZLinq;
using System.Linq;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Stage", menuName = "ScriptableObjects/StageSO", order = 1)]
public class StageSO : ScriptableObject
{
    public string stageId;
    /// <summary>
    /// Loaded from save data by LoadPlayTimes.
    /// </summary>
    public int playTimes;
    public string stageName;
    public string stageLore;
    public bool unlocked;
    public Sprite StagePortrait;

    [Header("Drops")]
    public bool blockXpDrop;
    public int randomDropsQuantity; //Stop dropping above this number of random drops;
    /// <summary>
    /// Counts random drops this run. ShouldDropRandomItem only reads it, so whatever spawns a drop
    /// has to increment it for randomDropsQuantity to cap anything.
    /// </summary>
    public int currentRandomDropsQuantity = 0;

    [Header("Waves")]
    public List<Wave> waves = new List<Wave>();

    [Header("Quests")]
    public List<BaseUnlock> Achievments = new List<BaseUnlock>();
    [Range(0, 1)]
    public float randomDropChance = 0.05f;
    public List<GameObject> randomDrops = new List<GameObject>();

    [Header("Rewards")]
    public StageStatus stageStatus;
    /// <summary>
    /// SerializeReference lets the list hold different StageReward subclasses, each keeping its own
    /// fields.
    /// </summary>
    [SerializeReference] private List<StageReward> stageRewards = new List<StageReward>();

    [Header("Info")]
    public List<PokemonScriptable> uniqueEnemies = new List<PokemonScriptable>();
    public Map map;

    public EventReference music;
    public EventReference bossMusic;

    /// <summary>
    /// The asset persists between plays, so wave kill counts and event completion flags must be
    /// reset here before a run; otherwise a second run would start with the last run's progress.
    /// </summary>
    public void Initialize()
    {
        this.currentRandomDropsQuantity = 0;
        foreach (Wave wave in this.waves)
        {
            wave.killedMonstersInWave = 0;
            foreach (BaseEvent baseEvent in wave.waveEvents)
            {
                baseEvent.completed = false;
            }
        }

        // Music starts here, so calling Initialize is also what switches the track to this stage's
        // music.
        Singleton<AudioManager>.Instance.PlayMusic(music);
    }

    public bool ShouldDropRandomItem()
    {
        // The && short-circuits, so once the cap is reached no random roll is made; with
        // randomDropsQuantity 0, nothing ever drops.
        return this.currentRandomDropsQuantity < this.randomDropsQuantity && RandomUtils.ExBool(this.randomDropChance);
    }

    public void LoadPlayTimes()
    {
        // A stageId of "3" reads the key "Stage3_plays", defaulting to 0 when nothing is saved.
        this.playTimes = SaveManager.LoadInt("Stage" + this.stageId + "_plays", 0);
    }

    /// <summary>
    /// Gathers the enemy of every boss, initial burst and over-time entry in every wave and stores
    /// the list without repeats; GetUniqueEnemies builds the same list but returns it instead of
    /// storing it.
    /// </summary>
    public void updateUniqueEnemies()
    {
        List<PokemonScriptable> pokesUnicos = new List<PokemonScriptable>();

        foreach (var kill in waves)
        {
            foreach (var enemyData in kill.bossList)
            {
                pokesUnicos.Add(enemyData.enemy);
            }
            foreach (var enemyData in kill.burstInicialEnemies)
            {
                pokesUnicos.Add(enemyData.enemy);
            }
            foreach (var enemyData in kill.enemies)
            {
                pokesUnicos.Add(enemyData.enemy);
            }
        }

        // Distinct removes repeats, so an enemy used in several lists or waves appears once.
        uniqueEnemies = pokesUnicos.AsValueEnumerable().Distinct().ToList();
    }

    public List<PokemonScriptable> GetUniqueEnemies()
    {
        List<PokemonScriptable> pokesUnicos = new List<PokemonScriptable>();

        foreach (var kill in waves)
        {
            foreach (var enemyData in kill.bossList)
            {
                pokesUnicos.Add(enemyData.enemy);
            }
            foreach (var enemyData in kill.burstInicialEnemies)
            {
                pokesUnicos.Add(enemyData.enemy);
            }
            foreach (var enemyData in kill.enemies)
            {
                pokesUnicos.Add(enemyData.enemy);
            }
        }

        return pokesUnicos.AsValueEnumerable().Distinct().ToList();
    }

    public void UpdateWaveEnemies()
    {
        foreach (var wave in waves)
        {
            // Overwrites each wave's killedMonstersRequisite with the estimate below, discarding
            // any hand-set value.
            wave.killedMonstersRequisite = CalculateAverageEnemiesPerWave(wave);
        }
    }

    /// <summary>
    /// Calcula a quantidade média de inimigos por sequência de spawns.
    /// </summary>
    /// <param name="wave">Wave a ser analisada</param>
    public int CalculateAverageEnemiesPerWave(Wave wave)
    {
        float NUM_CIRCLES = 360f / 8f;

        // Calcula o número de spawns em uma sequência
        float spawnsPerSequence = NUM_CIRCLES / wave.spawnRate;

        // Calcula a média ponderada do total de inimigos
        float averageTotalEnemies = 0f;
        foreach (var enemy in wave.enemies)
        {
            // Each over-time enemy adds its share of the spawns: spawnRate 1.5 gives 45 / 1.5 = 30
            // spawns, so probabilities 0.6 and 0.4 add 18 and 12.
            averageTotalEnemies += spawnsPerSequence * enemy.probability;
        }

        foreach (var enemy in wave.burstInicialEnemies)
        {
            // Initial burst enemies count in full; with a burst of 5, the example totals 35.
            averageTotalEnemies += enemy.quantity;
        }

        // The cast truncates toward zero, so 34.9 becomes 34.
        return (int)averageTotalEnemies;
    }

    public void GetRewards()
    {
        // Rewards are collected in list order, and calling this twice collects them twice.
        foreach (StageReward reward in this.stageRewards)
        {
            reward.CollectReward();
        }
    }

    public int CheckEventsComplete()
    {
        int eventProgress = 0;
        foreach (Wave wave in this.waves)
        {
            // Counts waves that have at least one completed event, not completed events: waves
            // holding [done, not done], [not done] and no events give 1.
            if (wave.waveEvents.Any(x => x.completed))
            {
                eventProgress++;
            }
        }

        return eventProgress;
    }


    public void NormalizeWavesProbabilityProportions()
    {
        foreach (var wave in waves)
        {
            // Waves whose enemies list is null are left as they are.
            if (wave.enemies != null)
            {
                // Calcula a soma total das proporções no waveEnemies
                float somaTotalProbabilidade = 0f;

                for (int i = 0; i < wave.enemies.Count; i++)
                {
                    somaTotalProbabilidade += wave.enemies[i].probability;
                }

                // Calcula o fator de normalização para ajustar as proporções
                if (somaTotalProbabilidade != 0)
                {
                    // Probabilities 2, 1 and 1 sum to 4, so the factor 0.25 turns them into 0.5,
                    // 0.25 and 0.25; a zero sum is skipped to avoid dividing by zero.
                    float fatorNormalizacao = 1f / somaTotalProbabilidade;

                    // Aplica a normalização nas proporções individuais em waveEnemies
                    for (int i = 0; i < wave.enemies.Count; i++)
                    {
                        wave.enemies[i].probability *= fatorNormalizacao;
                    }
                }
            }
        }
    }

    public void ExportEventsData()
    {
        var sb = new System.Text.StringBuilder();

        // Climatic events for all waves are written first, then every wave event, so rows are
        // grouped by kind rather than by wave; wave numbers are 1-based.
        for (int i = 0; i < waves.Count; i++)
        {
            Wave wave = waves[i];

            // Waves without a climatic event produce no row in this first pass.
            if (wave.climaticEvent != null)
            {
                //stageName
                sb.Append($"{this.stageName}\t");
                //Wave Number
                sb.Append($"{i + 1}\t");

                //Event type
                sb.Append($"Climatic Event\t");
                //Event name
                sb.Append($"{wave.climaticEvent}\t");
                //Event Time
                sb.Append($"{wave.climaticEvent.climaticValue}\t");
                // Add a line break between waves
                sb.Append("\n");
            }
        }

        for (int i = 0; i < waves.Count; i++)
        {
            // Every entry in waveEvents is labelled Reward Event whatever its type, and its name
            // column is the object's string form.
            foreach (BaseEvent baseEvent in waves[i].waveEvents)
            {
                //stageName
                sb.Append($"{this.stageName}\t");
                //Wave Number
                sb.Append($"{i + 1}\t");


                //Event type
                sb.Append($"Reward Event\t");
                //Event name
                sb.Append($"{baseEvent}\t");
                //Event Time
                sb.Append($"{baseEvent.eventTime}\t");
                // Add a line break between waves
                sb.Append("\n");
            }
        }

        // Rows are tab-separated and newline-terminated, so the clipboard text pastes as
        // spreadsheet rows.
        GUIUtility.systemCopyBuffer = sb.ToString();
        Debug.Log($"Stage [{this.name}] event data copied into the clipboard.");
    }

    public void CopyStageDataToClipboard()
    {
        var sb = new System.Text.StringBuilder();

        // For each wave, rows come in the order bosses, kill events, initial bursts, then
        // over-time enemies, with shared columns: wave, spawn rate, kind, name, quantity,
        // probability, HP, armor, damage, movement type and speed.
        for (int i = 0; i < waves.Count; i++)
        {
            Wave wave = waves[i];

            // Boss rows always report quantity 1 and probability 1.
            foreach (var boss in wave.bossList)
            {
                //Wave Number
                sb.Append($"{i + 1}\t");

                //Spawn rate
                sb.Append($"{wave.spawnRate}\t");

                //Enemy type
                sb.Append($"Boss\t");

                //Enemy Name
                sb.Append(boss.enemy.Name + "\t");

                //Enemy Quantity
                sb.Append($"{1}\t");

                //Enemy Probability
                sb.Append($"{1}\t");

                //HP
                sb.Append($"{boss.enemy.status.status.HP.baseValue}\t");

                //Armor
                sb.Append($"{boss.enemy.status.status.Armor.baseValue}\t");

                //Raw Damage
                sb.Append($"{boss.enemy.status.status.BaseDamage.baseValue}\t");

                //Movimentation Style
                sb.Append($"{boss.enemy.movimentType}\t");

                //Move Speed
                sb.Append($"{boss.enemy.status.status.Speed.baseValue}\t");

                // Each projectile skill appends four more columns, so row width varies with the
                // enemy's skills.
                foreach (var skill in boss.enemy.status.skills)
                {
                    sb.Append(GetProjetilesData(skill));
                }

                foreach (var skill in boss.enemy.status.randomTimeSkills)
                {
                    sb.Append(GetProjetilesData(skill));
                }

                // Add a line break between waves
                sb.Append("\n");
            }

            foreach (var baseEvent in wave.waveEvents)
            {
                // The type comparison is exact, so subclasses of KillEnemiesEvent are skipped.
                if (baseEvent.GetType() != typeof(KillEnemiesEvent))
                {
                    continue;
                }

                // The quantity column adds initalBurst to spawnQuantity / spawnRate * eventTime,
                // where the division and multiplication run left to right before the addition.
                // Kill-event rows get no skill columns.
                KillEnemiesEvent killEvent = baseEvent as KillEnemiesEvent;

                //Wave Number
                sb.Append($"{i + 1}\t");

                //Spawn rate
                sb.Append($"{wave.spawnRate}\t");

                //Enemy type
                sb.Append($"Initial\t");

                //Enemy Name
                sb.Append(killEvent.enemy.Name + "\t");

                //Enemy Quantity
                sb.Append($"{killEvent.initalBurst + killEvent.spawnQuantity / killEvent.spawnRate * killEvent.eventTime}\t");

                //Enemy Probability
                sb.Append($"{1}\t");

                //HP
                sb.Append($"{killEvent.enemy.status.status.HP.baseValue}\t");

                //Armor
                sb.Append($"{killEvent.enemy.status.status.Armor.baseValue}\t");

                //Raw Damage
                sb.Append($"{killEvent.enemy.status.status.BaseDamage.baseValue}\t");

                //Movimentation Style
                sb.Append($"{killEvent.enemy.movimentType}\t");

                //Move Speed
                sb.Append($"{killEvent.enemy.status.status.Speed.baseValue}\t");

                // Add a line break between waves
                sb.Append("\n");
            }

            // Initial burst rows report the configured quantity with probability 1.
            foreach (var enemy in wave.burstInicialEnemies)
            {
                //Wave Number
                sb.Append($"{i + 1}\t");

                //Spawn rate
                sb.Append($"{wave.spawnRate}\t");

                //Enemy type
                sb.Append($"Initial\t");

                //Enemy Name
                sb.Append(enemy.enemy.Name + "\t");

                //Enemy Quantity
                sb.Append($"{enemy.quantity}\t");

                //Enemy Probability
                sb.Append($"{1}\t");

                //HP
                sb.Append($"{enemy.enemy.status.status.HP.baseValue}\t");

                //Armor
                sb.Append($"{enemy.enemy.status.status.Armor.baseValue}\t");

                //Raw Damage
                sb.Append($"{enemy.enemy.status.status.BaseDamage.baseValue}\t");

                //Movimentation Style
                sb.Append($"{enemy.enemy.movimentType}\t");

                //Move Speed
                sb.Append($"{enemy.enemy.status.status.Speed.baseValue}\t");

                foreach (var skill in enemy.enemy.status.skills)
                {
                    sb.Append(GetProjetilesData(skill));
                }

                foreach (var skill in enemy.enemy.status.randomTimeSkills)
                {
                    sb.Append(GetProjetilesData(skill));
                }

                // Add a line break between waves
                sb.Append("\n");
            }

            // Over-time rows are the only ones that print the configured probability rather than
            // 1.
            foreach (var enemy in wave.enemies)
            {
                //Wave Number
                sb.Append($"{i + 1}\t");

                //Spawn rate
                sb.Append($"{wave.spawnRate}\t");

                //Enemy type
                sb.Append($"Overtime\t");

                //Enemy Name
                sb.Append(enemy.enemy.Name + "\t");

                //Enemy Quantity
                sb.Append($"{enemy.quantity}\t");

                //Enemy Probability
                sb.Append($"{enemy.probability}\t");

                //HP
                sb.Append($"{enemy.enemy.status.status.HP.baseValue}\t");

                //Armor
                sb.Append($"{enemy.enemy.status.status.Armor.baseValue}\t");

                //Raw Damage
                sb.Append($"{enemy.enemy.status.status.BaseDamage.baseValue}\t");

                //Movimentation Style
                sb.Append($"{enemy.enemy.movimentType}\t");

                //Move Speed
                sb.Append($"{enemy.enemy.status.status.Speed.baseValue}\t");

                foreach (var skill in enemy.enemy.status.skills)
                {
                    sb.Append(GetProjetilesData(skill));
                }

                foreach (var skill in enemy.enemy.status.randomTimeSkills)
                {
                    sb.Append(GetProjetilesData(skill));
                }

                // Add a line break between waves
                sb.Append("\n");
            }
        }

        GUIUtility.systemCopyBuffer = sb.ToString();
        Debug.Log($"Stage [{this.name}] wave data copied into the clipboard.");
    }

    string GetProjetilesData(SkillStruct skillData)
    {
        var sb = new System.Text.StringBuilder();

        // Only the exact types ProjectileSkill and ProjectileMultiSkill are matched, each adding
        // name, damage, minimum speed and maximum speed; any other skill returns an empty string
        // and adds no columns.
        if (skillData.skill.GetType() == typeof(ProjectileSkill))
        {
            ProjectileSkill projectileSkill = skillData.skill as ProjectileSkill;

            //Skill name
            sb.Append(projectileSkill.name + "\t");
            //Skill damage
            sb.Append($"{projectileSkill.nDamage.baseValue}\t");
            //Skill Min Speed
            sb.Append($"{projectileSkill.nSpeedMin.baseValue}\t");
            //Skill Max Speed
            sb.Append($"{projectileSkill.nSpeedMax.baseValue}\t");
        }
        else if (skillData.skill.GetType() == typeof(ProjectileMultiSkill))
        {
            ProjectileMultiSkill projectileSkill = skillData.skill as ProjectileMultiSkill;

            //Skill name
            sb.Append(projectileSkill.name + "\t");
            //Skill damage
            sb.Append($"{projectileSkill.nDamage.baseValue}\t");
            //Skill Min Speed
            sb.Append($"{projectileSkill.nSpeedMin.baseValue}\t");
            //Skill Max Speed
            sb.Append($"{projectileSkill.nSpeedMax.baseValue}\t");
        }

        return sb.ToString();
    }
}
