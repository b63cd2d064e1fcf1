using System.Collections.Generic;
using Cinemachine;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public static partial class Scenes
{
    // The stages of map props, weather, bosses and the final stage, appended after the others:
    // "Desert" (wind, the piggy bank, Liu's quest item, a boss wave), "Storm" (rain and lightning),
    // then the events stage and plain stages up to the game's last, index 7 (the one whose win
    // beats the game, GameManager.CheckLastStageWin): "Final" (snow, XP plants, the final event,
    // the transition and Melkar, Liu's last step).
    static void StageMaps(CharacterInfo info)
    {
        info.stages.Add(Desert(info.stages.Count));
        info.stages.Add(Storm(info.stages.Count));
        Events(info);
        while (info.stages.Count < 7)
        {
            info.stages.Add(NewStage(info.stages.Count, "Stage" + info.stages.Count));
        }
        info.stages.Add(Final(info.stages.Count));
    }

    // What the run scene holds for them: the boss bars and the canvas's designer hotkeys, and the
    // event screen's parts when no other part of the scene gave them.
    static void StageMapsScene(Transform canvas, Transform prefabs, NewUIManager hud, UIManager ui)
    {
        canvas.gameObject.AddComponent<TurnOffCanvas>();
        hud.bossHpBarsContainer = Child("BossBars", canvas, 0, 400).transform;
        hud.bossHpBarPrefab = Template<BossHpBar>("BossHpBar", prefabs);
        hud.bossHpBarPrefab.lifeBar = hud.bossHpBarPrefab.gameObject.AddComponent<Image>();
        hud.bossHpBarPrefab.lifeBarBack = Child("Back", hud.bossHpBarPrefab.transform, 0, 0).AddComponent<Image>();
        hud.bossHpBarPrefab.bossName = Text("Name", hud.bossHpBarPrefab.transform);
        hud.bossHpBarPrefab.bossPortrait = Child("Portrait", hud.bossHpBarPrefab.transform, 0, 0).AddComponent<Image>();
        var screen = (EventScreen)Get(ui, "eventsMenu");
        if (screen.cg == null)
        {
            screen.cg = screen.gameObject.AddComponent<CanvasGroup>();
            screen.box = Child("Box", screen.transform, 0, 0).transform;
            screen.headerText = Text("Header", screen.box);
            screen.text = Text("Text", screen.box);
            screen.init = screen.gameObject.AddComponent<StudioEventEmitter>();
            screen.skipButton = NewButton("Skip", screen.box, 0, -200, screen.SkipEvent);
        }
        if (hud.eventUi.description == null)
        {
            hud.eventUi.description = Text("Description", hud.eventUi.transform);
            hud.eventUi.clockTimerUI = Child("Clock", hud.eventUi.transform, 0, 0).AddComponent<ClockTimerUI>();
            Set(hud.eventUi.clockTimerUI, "fillImage", hud.eventUi.clockTimerUI.gameObject.AddComponent<Image>());
            Set(hud.eventUi.clockTimerUI, "valueDisplay", Text("Value", hud.eventUi.clockTimerUI.transform));
            Set(hud.eventUi.clockTimerUI, "canvasGroup", hud.eventUi.clockTimerUI.gameObject.AddComponent<CanvasGroup>());
            hud.eventUi.gameObject.SetActive(false);
        }
        new GameObject("StageMapsLog").AddComponent<StageMapsLog>();
    }

    // A stage as NewStage makes it (its map with the ground), with its own waves.
    static StageSO MapStage(int i, string name, out Map map)
    {
        StageSO stage = NewStage(i, name);
        stage.waves.Clear();
        map = stage.map;
        return stage;
    }

    static Wave Weather(float strength, PokemonScriptable enemy)
    {
        var wave = new Wave { spawnRate = 2, climaticEvent = new ClimaticEvent { climaticValue = strength, time = 3 } };
        wave.burstInicialEnemies.Add(new WaveEnemy { enemy = enemy, quantity = 3 });
        wave.enemies.Add(new WaveEnemy { enemy = enemy, probability = 1 });
        return wave;
    }

    // The desert: wave 1 blows the wind up, wave 2 brings the Golem, a boss that rages under half
    // HP; once it is down the wave waits for the map's change (h) and the run is won.
    static StageSO Desert(int i)
    {
        StageSO stage = MapStage(i, "Desert", out Map map);
        var desert = map.gameObject.AddComponent<DesertStageMap>();
        desert.map1 = Part("Map1", map.transform);
        desert.map2 = Part("Map2", map.transform);
        desert.map2.SetActive(false);
        var cactus = Part("Cactus", desert.map1.transform).AddComponent<Cactus>();
        cactus.normalVisual = Part("Normal", cactus.transform);
        cactus.mirageVisual = Part("Mirage", cactus.transform);
        desert.cactusList.Add(cactus);
        desert.berryPoints.Add(Part("BerryPoint", map.transform).transform);
        desert.desertBerry = Asset("DesertBerry");
        desert.idleSandPS = Part("IdleSand", map.transform).AddComponent<ParticleSystem>();
        desert.sand = Part("Sand", map.transform).AddComponent<ParticleSystem>();
        desert.windTimer = new Vector2(4, 6);
        desert.moveQuantity = new Vector2(1, 2);
        var wind = Part("Wind", map.transform).AddComponent<WindClimatic>();
        wind.chuva.Add(Particles("Gust", wind.transform, 50));

        var pig = Prop("Cofrinho", map.transform, new Vector2(2, 0), 4, new MoneyCollectReward { moneyValue = 100 });
        OnFinishCalls.Wire(pig, pig.gameObject.AddComponent<Cofrinho>(), "AddModifier");
        var liuItem = Prop("LiuQuestItem", map.transform, new Vector2(-2, 0), 4, new HealCollectReward());
        var step = liuItem.gameObject.AddComponent<LiuQuestItem>();
        step.rewardKey = "LiuQuestStep";
        OnFinishCalls.Wire(liuItem, step, "FinishStep");

        PokemonScriptable scorpion = Enemy("Scorpion", 10, 1.5f, 5);
        stage.waves.Add(Weather(1, scorpion));
        var boss = new Wave { spawnRate = 3, wavePassType = WavePassType.SPECIAL_BEHAVIOR };
        boss.enemies.Add(new WaveEnemy { enemy = scorpion, probability = 1 });
        boss.bossList.Add(new BossEnemy { enemy = BossCreature<Boss>("Golem", 150) });
        stage.waves.Add(boss);
        return stage;
    }

    // The storm: rain grows to lightning strength (0.8: flashes) then full rain (1: the weather's
    // bolts); the weather manager thunders every 5 to 10 s.
    static StageSO Storm(int i)
    {
        StageSO stage = MapStage(i, "Storm", out Map map);
        var rain = Part("Rain", map.transform).AddComponent<RainClimatic>();
        rain.chuva.Add(Particles("Drops", rain.transform, 200));
        rain.audioChuva = rain.gameObject.AddComponent<StudioEventEmitter>();
        rain.audioRelampago = rain.gameObject.AddComponent<StudioEventEmitter>();
        rain.audioRaio = rain.gameObject.AddComponent<StudioEventEmitter>();
        rain.escuro = Part("Dark", rain.transform).AddComponent<PostProcessVolume>();
        rain.raio = Part("Flash", rain.transform).AddComponent<PostProcessVolume>();
        var weather = Part("WeatherManager", map.transform).AddComponent<WeatherManager>();
        weather.raio = rain.raio;
        weather.tempoMin = 5;
        weather.tempoMax = 10;
        weather.source = weather.gameObject.AddComponent<AudioSource>();
        weather.sourceDmg = weather.gameObject.AddComponent<AudioSource>();
        PokemonScriptable frog = Enemy("Frog", 10, 1.5f, 5);
        stage.waves.Add(Weather(0.8f, frog));
        stage.waves.Add(Weather(1, frog));
        return stage;
    }

    // The final stage: snow, XP plants to charge, the final event's crystal (charge it 5 s: the
    // final battle, also h), the transition, Melkar on the second map (his death wins the run).
    // The ground (layer 31, "chaoRay") is where the plants grow.
    // After Liu's quest item (Desert), Liu's last item shows from wave 1 (LiuQuestFinal listens for
    // waves from 0.3 s in; wave 0, the final event's, ends at the first kill); charged, Liu Kong joins.
    static StageSO Final(int i)
    {
        StageSO stage = MapStage(i, "Final", out Map map);
        var final = map.gameObject.AddComponent<FinalStageMap>();
        final.map1 = Part("Map1", map.transform);
        final.map2 = Part("Map2", map.transform);
        final.map2.SetActive(false);
        final.playerSpawnPosition = Vector3.zero;
        final.melkarSpawnPosition = Part("MelkarSpawn", final.map2.transform).transform;
        final.melkarSpawnPosition.localPosition = new Vector3(0, 6, 0);
        final.melkarInfo = BossCreature<Melkar>("Melkar", 300);
        Base(final.melkarInfo.status.status.BaseDamage, 2);
        final.maxXpPlantsAlive = 3;
        GameObject ground = Part("Ground", final.map1.transform);
        ground.layer = 31;
        ground.tag = "chaoRay";
        var groundCollider = ground.AddComponent<CircleCollider2D>();
        groundCollider.isTrigger = true;
        groundCollider.radius = 25;
        var plant = Prop("XpPlant", assets, Vector2.zero, 3, new XPChargeCollectReward { xpQuantity = new Vector2(3, 6) });
        final.plants.Add(new JunglePlant { plantPrefab = plant, chance = 1 });
        final.stageTransition = Transition(map.transform);
        var snow = Part("Snow", map.transform).AddComponent<SnowClimatic>();
        snow.snow = Particles("Flakes", snow.transform, 80);
        snow.snow.gameObject.AddComponent<ParticleSystemRenderer>();
        snow.mist = Particles("Mist", snow.transform, 5);
        snow.frostCanvasGroup = Part("Frost", snow.transform).AddComponent<CanvasGroup>();
        var mural = Part("Mural", final.map1.transform).AddComponent<MuralFinalStage>();
        mural.characters.Add(Part("Akari", mural.transform));
        mural.characters.Add(Part("LiuKong", mural.transform));

        var quest = Part("LiuQuestFinal", final.map1.transform).AddComponent<LiuQuestFinal>();
        quest.conditions.Add(new BoolAchievmentCondition { conditionKey = "LiuQuestStep", value = true });
        quest.specificWaves.Add(1);
        var liuItem = Prop("LiuItem", quest.transform, new Vector2(-3, 0), 3, new HealCollectReward());
        quest.item = liuItem.gameObject;
        OnFinishCalls.Wire(liuItem, quest, "FinishStep");
        quest.liuKong = Part("LiuKong", quest.transform);
        quest.liuKong.AddComponent<LiuCompanion>();
        quest.liuKong.SetActive(false);

        var crystal = Part("FinalEventCrystal", assets).AddComponent<FinalEventCrystal>();
        crystal.timeToComplete = 5;
        crystal.cristal = Part("Cristal", crystal.transform).transform;
        crystal.ParticleSystem = crystal.cristal.gameObject.AddComponent<ParticleSystem>();
        crystal.circlesAnchor = Part("Circles", crystal.transform).transform;
        crystal.cooldownImage = Part("Cooldown", crystal.circlesAnchor).AddComponent<SpriteRenderer>();
        crystal.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        PokemonScriptable yeti = Enemy("Yeti", 12, 1.5f, 5);
        var wave = Weather(1, yeti);
        wave.wavePassType = WavePassType.BY_KILLS;
        wave.killedMonstersRequisite = 1;
        wave.waveEvents.Add(new FinalEvent { eventID = "final", eventTitleText = "Final", eventText = "Final", eventTime = 60, initialWaitTime = 3, eventCrystalPrefab = crystal, position = new Vector2(0, 3) });
        stage.waves.Add(wave);
        var last = Weather(1, yeti);
        last.wavePassType = WavePassType.BY_KILLS;
        last.killedMonstersRequisite = 100000;
        stage.waves.Add(last);
        return stage;
    }

    static ParticleSystem Particles(string name, Transform parent, float rate)
    {
        var particles = Part(name, parent).AddComponent<ParticleSystem>();
        var emission = particles.emission;
        emission.rateOverTime = rate;
        return particles;
    }

    // A prop that charges while a player stands in it and gives its reward when full.
    static ChargeCollectProp Prop(string name, Transform parent, Vector2 position, float time, ChargeCollectRewardBase reward)
    {
        var prop = Part(name, parent).AddComponent<ChargeCollectProp>();
        prop.transform.localPosition = position;
        prop.timeToComplete = time;
        prop.mainRenderer = prop.gameObject.AddComponent<SpriteRenderer>();
        prop.chargeAnchor = Part("Charge", prop.transform).transform;
        prop.chargeCollectRewardBases.Add(reward);
        Set(prop, "maxIdleTimeBeforeDespawn", 60f);
        prop.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        return prop;
    }

    // A boss creature with its own prefab (the T script on an enemy's body) and one skill.
    static PokemonScriptable BossCreature<T>(string id, float hp) where T : Enemy
    {
        PokemonScriptable creature = Enemy(id, hp, 1.2f, 10);
        creature.NameKey = id;
        ProjectileSkill shot = Shot(id + "Shot", CharacterEnum.Sid, 8, 1.5f, 6);
        creature.status.skills.Add(new SkillStruct { skill = shot });
        T boss = Body<T>(id, assets);
        boss.aimLineSprite = Part("AimLine", boss.centerRot).AddComponent<SpriteRenderer>();
        boss.alvo = Part("Alvo", boss.transform);
        boss.killBoss = Part("KillBoss", boss.transform).AddComponent<ParticleSystem>();
        boss.skillParticle = Part("SkillParticle", boss.transform).AddComponent<ParticleSystem>();
        boss.materialNormal = boss.materialBoss = boss.rend.material;
        if (boss is Melkar melkar)
        {
            // Melkar's attacks are his phases' skills, not the status' skills on their cooldowns.
            creature.status.updateSkills = false;
            melkar.phaseChangeRange = new Vector2(0.2f, 0.6f);
            melkar.phaseOneWaitTime = melkar.phaseTwoWaitTime = melkar.phaseThreeWaitTime = new Vector2(2, 3);
            foreach (SkillStruct skill in new[] { melkar.teleportSkill1, melkar.spawnSkill1, melkar.startUpSkill, melkar.phaseChangeSkill })
            {
                skill.skill = shot;
            }
            melkar.skillsPhaseOne.Add(new SkillStruct { skill = shot });
            melkar.skillPairs.Add(new Melkar.SkillPair { skill1 = new SkillStruct { skill = shot }, skill2 = new SkillStruct { skill = shot } });
        }
        creature.specialPrefab = boss.gameObject;
        return creature;
    }

    // The transition's overlay; its animation raises the growl and its end as the clip's events.
    static FinalStageTransition Transition(Transform parent)
    {
        GameObject go = Part("FinalStageTransition", parent);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<Animator>();
        go.AddComponent<TransitionAnimation>().length = 3;
        var transition = go.AddComponent<FinalStageTransition>();
        transition.bossCenteredVC = Part("BossCamera", parent).AddComponent<CinemachineVirtualCamera>();
        return transition;
    }
}

/// <summary>
/// A prop's onFinish persistent listener, as the prefab wires it: the target's method by name.
/// </summary>
public class OnFinishCalls : MonoBehaviour
{
    public MonoBehaviour target;
    public string method;

    public static void Wire(ChargeCollectProp prop, MonoBehaviour target, string method)
    {
        var calls = prop.gameObject.AddComponent<OnFinishCalls>();
        calls.target = target;
        calls.method = method;
    }

    private void Awake()
    {
        GetComponent<ChargeCollectProp>().onFinish.AddListener(() => target.GetType().GetMethod(method).Invoke(target, null));
    }
}

/// <summary>
/// Unity's Animator part of the final stage's transition: once enabled, the clip plays on unscaled
/// time, raising _GrowlSFX halfway and _AnimationDone at its end.
/// </summary>
public class TransitionAnimation : MonoBehaviour
{
    public float length;
    private float played = -1;

    private void Update()
    {
        if (played < 0 && GetComponent<Animator>().enabled)
        {
            played = 0;
        }
        if (played < 0 || played >= length)
        {
            return;
        }
        float before = played;
        played += Time.unscaledDeltaTime;
        if (before < length / 2 && played >= length / 2)
        {
            GetComponent<FinalStageTransition>()._GrowlSFX();
        }
        if (played >= length)
        {
            GetComponent<FinalStageTransition>()._AnimationDone();
        }
    }
}

/// <summary>
/// The host's log of the stage maps: weather strength, props charged, bosses and their rage, the
/// final battle.
/// </summary>
public class StageMapsLog : MonoBehaviour
{
    float weather, previous;
    readonly HashSet<object> seen = new HashSet<object>();

    private void Update()
    {
        // The weather's strength once its change has settled.
        float strength = BaseClimatic.Instance != null ? BaseClimatic.Instance.eventStrenght : 0;
        if (strength == previous && strength != weather)
        {
            weather = strength;
            System.Console.WriteLine("  Weather " + BaseClimatic.Instance.GetType().Name + ": " + weather.ToString("0.0"));
        }
        previous = strength;
        foreach (ChargeCollectProp prop in FindObjectsOfType<ChargeCollectProp>(false))
        {
            if (prop.finish && seen.Add(prop))
            {
                System.Console.WriteLine("  Charged: " + prop.name);
            }
        }
        foreach (Enemy boss in GameManager.Instance.actualBoss)
        {
            if (boss != null && seen.Add(boss))
            {
                System.Console.WriteLine("  Boss: " + boss.actorInfo.ID + " " + boss.status.currentHp);
            }
            if (boss is Boss b && b.rage && seen.Add(b.status))
            {
                System.Console.WriteLine("  Boss rage: " + boss.actorInfo.ID);
            }
        }
        if (FinalStageMap.Instance != null && FinalStageMap.Instance.map2.activeSelf && seen.Add(FinalStageMap.Instance))
        {
            System.Console.WriteLine("  Final battle");
        }
        if (DesertStageMap.Instance != null && DesertStageMap.Instance.map2.activeSelf && seen.Add(DesertStageMap.Instance))
        {
            System.Console.WriteLine("  Desert map changed");
        }
    }
}
