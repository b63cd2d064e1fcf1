using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    // The assets that prefabs stand for: templates kept under an inactive root that outlives the
    // scenes, as project assets do.
    static Transform assets;

    static GameObject Asset(string name)
    {
        if (!assets)
        {
            var root = new GameObject("Assets");
            root.SetActive(false);
            Object.DontDestroyOnLoad(root);
            assets = root.transform;
        }
        var go = new GameObject(name);
        go.transform.SetParent(assets, false);
        return go;
    }

    // Each character's creature, as its PokemonScriptable asset holds it: the lobby avatar reads its
    // skin and shadow; a run reads its status and skills.
    static PokemonScriptable Creature(CharacterEnum c)
    {
        var creature = ScriptableObject.CreateInstance<PokemonScriptable>();
        creature.name = c.ToString();
        creature.ID = c.ToString();
        creature.Name = c.ToString();
        creature.status = Status(100, 3, 0);
        creature.skins.Add(new RuntimeAnimatorController { name = c + "Skin" });
        CharacterSkills(creature.status, c);
        // The upgraded skills (<Char>SP): the same ones built again, the first one stronger (half its cooldown).
        var upgraded = new ActorStatus();
        CharacterSkills(upgraded, c);
        Skill first = upgraded.skills[0].skill;
        first.name = first.skillName = c + "SP";
        first.sprite = new Sprite { name = first.name };
        Base(first.nCooldown, first.nCooldown.baseValue / 2);
        creature.status.skillsShardPower = upgraded.skills;
        return creature;
    }

    // An enemy: it walks at the nearest player and hurts on contact.
    static PokemonScriptable Enemy(string id, float hp, float speed, float damage)
    {
        var enemy = ScriptableObject.CreateInstance<PokemonScriptable>();
        enemy.name = id;
        enemy.ID = id;
        enemy.Name = id;
        enemy.NameKey = "Enemies/" + id;
        enemy.status = Status(hp, speed, damage);
        enemy.status.movimentType = MovimentType.FLY;
        return enemy;
    }

    static ActorStatus Status(float hp, float speed, float damage)
    {
        var status = new ActorStatus { status = new Status(), onGetDamage = new UnityEvent<float, Actor>(), onHeal = new UnityEvent<float>() };
        Base(status.status.HP, hp);
        Base(status.status.Speed, speed);
        Base(status.status.BaseDamage, damage);
        Base(status.status.DashCooldown, 2);
        Base(status.status.DashInvulTime, 0.3f);
        Base(status.status.IvulnerabilityTime, 0.5f);
        Base(status.status.PickupRange, 2);
        Base(status.status.TurnSpeed, 10);
        return status;
    }

    static void Base(StatusValue value, float baseValue)
    {
        value.baseValue = baseValue;
        value.UpdateValue();
    }

    // A skill that shoots a projectile along the aim; its level-up cards offer damage or cooldown.
    static ProjectileSkill Shot(string name, CharacterEnum c, float damage, float cooldown, float speed)
    {
        GameObject go = Asset(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        var collider = go.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = 0.3f;
        return NewSkill<ProjectileSkill>(name, c, go.AddComponent<Projectile>(), damage, cooldown, 1, speed);
    }

    // The level-up cards: seven item upgrades, each raising one stat up to level 3.
    static List<PassiveUpgrade> Upgrades()
    {
        var upgrades = new List<PassiveUpgrade>();
        StatusEnum[] stats = { StatusEnum.HP, StatusEnum.SPEED, StatusEnum.ARMOR, StatusEnum.HP_REGEN, StatusEnum.PICKUP_RANGE, StatusEnum.CRITICAL_CHANCE, StatusEnum.CDR };
        float[] values = { 20, 0.5f, 1, 1, 0.5f, 5, 0.05f };
        for (int i = 0; i < stats.Length; i++)
        {
            var upgrade = ScriptableObject.CreateInstance<Upgrade>();
            upgrade.name = upgrade.upgradeName = upgrade.description = stats[i].ToString();
            upgrade.maxLevel = 3;
            upgrade.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = stats[i], value = values[i] });
            upgrades.Add(new PassiveUpgrade { upgrade = upgrade, maxLevel = 3 });
        }
        return upgrades;
    }

    // What a run reads of the game data beside the lobby's: the element colours and the stages' waves.
    static void RunData(CharacterInfo info)
    {
        info.elementColors.AddRange(new[] { Color.white, Color.red, Color.yellow, Color.blue, Color.green, Color.cyan, Color.magenta });
        for (int i = 0; i < info.stages.Count; i++)
        {
            Stage(info.stages[i], i);
        }
        Squad(info);
        StageMaps(info);
        // Each further stage's win opens the next, as the first stage's rewards do.
        var rewards = typeof(StageSO).GetField("stageRewards", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        for (int i = 1; i + 1 < info.stages.Count; i++)
        {
            ((List<StageReward>)rewards.GetValue(info.stages[i])).Add(new StageStageReward { stageID = i + 1 });
        }
    }

    // A further stage after the lobby's, named, with the waves Stage gives it.
    static StageSO NewStage(int i, string name)
    {
        var stage = ScriptableObject.CreateInstance<StageSO>();
        stage.name = stage.stageName = name;
        stage.stageId = (i + 1).ToString("000");
        Stage(stage, i);
        return stage;
    }

    // A stage: two waves of 45 s (a burst, then enemies at the wave's rate), then the movement
    // wave; no difficulty change on "normal", the enemies' HP and the coins doubled on hard (entry
    // 0), halved on easy (entry 1).
    static void Stage(StageSO stage, int i)
    {
        stage.stageStatus = new StageStatus();
        foreach (float factor in new[] { 2f, 0.5f })
        {
            var entry = new StageDifficultyParams { statusEnemy = new StatusUpgrade() };
            entry.statusEnemy.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.HP, value = factor, StackMode = StackMode.Multiplicative });
            entry.stageStatusUpgrade.Add(new StageStatusUpgrade { Status = StageStatusEnum.REWARD_MULTIPLIER, value = factor, StackMode = StackMode.Multiplicative });
            stage.stageStatus.StageDifficultyParams.Add(entry);
        }
        var map = Asset("Map" + (i + 1)).AddComponent<Map>();
        stage.map = map;
        PokemonScriptable slime = Enemy("Slime", 10, 1.5f, 5);
        PokemonScriptable bat = Enemy("Bat", 6, 2.5f, 3);
        var first = new Wave { spawnRate = 2 };
        first.burstInicialEnemies.Add(new WaveEnemy { enemy = slime, quantity = 3 });
        first.enemies.Add(new WaveEnemy { enemy = slime, probability = 1 });
        var second = new Wave { spawnRate = 1.5f };
        second.burstInicialEnemies.Add(new WaveEnemy { enemy = bat, quantity = 4 });
        second.enemies.Add(new WaveEnemy { enemy = slime, probability = 0.5f });
        second.enemies.Add(new WaveEnemy { enemy = bat, quantity = 2, probability = 0.5f });
        stage.waves.Add(first);
        stage.waves.Add(second);
        Captures(stage, i);
        MovementWave(stage, slime, bat);
    }
}
