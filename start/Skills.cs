/*
 * Builds each character's skill list in memory. CharacterSkills picks a main skill for each
 * CharacterEnum, chains any follow-up skills into its projectile prefab or dash parameters, and
 * puts the main skill first in the status's list. NewSkill makes every skill asset with the shared
 * stats and level-up choices, and Prefab makes the projectile GameObjects they fire. The small
 * builders (Melee, Bullet, Feather, Thunderbolt, Shockwave, Dance) combine the two for shapes that
 * recur. Skills held in SkillStruct fields or lists go through Use, while the MultiSkillSkill and
 * SupportSkill lists take the skill objects directly.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static partial class Scenes
{
    // Each character's skills, the first being the one its level-up cards raise. Between the
    // characters and the enemies (start/Enemies.cs) every Skill and Projectile class is used.
    static void CharacterSkills(ActorStatus status, CharacterEnum c)
    {
        // Every asset name derives from the enum name: Prefab<ChaserProjectile>("Deruto") names
        // its asset "DerutoChaserProjectile", and a suffixed skill such as n + "Wave" becomes
        // "HausWave".
        string n = c.ToString();
        Skill main;
        switch (c)
        {
            case CharacterEnum.Braut:
                main = Melee(n, c);
                break;
            case CharacterEnum.Deruto:
                // The acceleration is set on the prefab itself. The skill gets damage 6, cooldown
                // 1.2 and time 2, with speed left at NewSkill's default of 8.
                var chaser = Prefab<ChaserProjectile>(n);
                chaser.acceleration = 40;
                main = NewSkill<ProjectileMultiSkill>(n, c, chaser, 6, 1.2f, 2);
                break;
            case CharacterEnum.Haus:
                // The dash has no prefab and 0 damage. The only projectile it brings is the one
                // fired by the ProjectileSkill added to onStartSkill below.
                var dash = NewSkill<DashSkill>(n, c, null, 0, 2, 1);
                dash.dashJumpSkillParams = new DashJumpSkillParams { dashForce = 8, dashTime = 0.3f };
                dash.dashJumpSkillParams.onStartSkill.Add(Use(NewSkill<ProjectileSkill>(n + "Wave", c, Shockwave(n), 8, 1, 1)));
                main = dash;
                break;
            case CharacterEnum.Kiara:
                var curve = NewSkill<DashCurveSkill>(n, c, null, 0, 2, 1);
                // Kiara's curve parameters keep their defaults, unlike Haus's explicit dashForce
                // and dashTime.
                curve.dashJumpSkillParams = new DashCurveSkillParams();
                curve.dashJumpSkillParams.onStartSkill.Add(Use(NewSkill<ProjectileSkill>(n + "Line", c, Prefab<MissileLineProjectile>(n), 8, 1, 1)));
                main = curve;
                break;
            case CharacterEnum.Nana:
                var jump = NewSkill<JumpSkill>(n, c, null, 0, 2, 1);
                jump.dashJumpSkillParams = new DashJumpSkillParams { dashForce = 4, jumpHeight = 1 };
                var spiral = Prefab<SpiralProjectile>(n);
                spiral.vibrato = 6;
                // The trailing 3 is the speed argument, which replaces the default 8 for both the
                // minimum and maximum speed.
                jump.dashJumpSkillParams.onStartSkill.Add(Use(NewSkill<ProjectileSkill>(n + "Spiral", c, spiral, 8, 1, 2, 3)));
                main = jump;
                break;
            case CharacterEnum.Slap:
                var leap = NewSkill<JumpToEnemySkill>(n, c, null, 0, 2, 1);
                leap.chargeTime = 0.2f;
                leap.jumpTime = 0.4f;
                leap.afterTime = 0.1f;
                // onEndSkill holds a single SkillStruct, so the bolt is assigned outright rather
                // than added to a list as the dash and jump skills do.
                leap.onEndSkill = Use(NewSkill<ProjectileSkill>(n + "Bolt", c, Thunderbolt(n), 10, 1, 3));
                main = leap;
                break;
            case CharacterEnum.Zippy:
                // Parts gives the DashProjectile a hit particle system and a sound emitter on top
                // of the plain prefab.
                main = NewSkill<ProjectileSkill>(n, c, Parts<DashProjectile>(n), 8, 3, 2);
                break;
            case CharacterEnum.Dex:
                // The turret has no collider (hits false), so it only carries the steering skill
                // in skillZ. The outer skill deals 0 damage.
                var turret = Prefab<TurretProjectile>(n, false);
                turret.skillZ = Use(NewSkill<ProjectileSkill>(n + "Steer", c, Prefab<CustomSteerProjectile>(n + "Steer"), 6, 0.5f, 1.5f));
                main = NewSkill<ProjectileSkill>(n, c, turret, 0, 4, 3);
                break;
            case CharacterEnum.Mossy:
                var boomerang = Prefab<NoDamageMissileProjectile>(n);
                boomerang.boomerang = true;
                boomerang.velocidadeVolta = 8;
                // The boomerang prefab is a NoDamageMissileProjectile. Its hit comes from the
                // melee skill held by the OnHitSkill component added to it.
                boomerang.gameObject.AddComponent<OnHitSkill>().SkillZ = Use(Melee(n + "Hit", c));
                main = NewSkill<ProjectileSkill>(n, c, boomerang, 0, 1.5f, 1);
                var heal = Prefab<SuppMissileProjectile>(n + "Heal");
                heal.effects.Add(new HealEffect());
                // The heal is added now, but main is inserted at index 0 after the switch, so the
                // heal ends up second.
                status.skills.Add(Use(NewSkill<ProjectileSkill>(n + "Heal", c, heal, 0, 3, 1)));
                break;
            case CharacterEnum.Kai:
                var anywhere = Prefab<RandomInMapProjectile>(n, false);
                anywhere.range = 0.5f;
                anywhere.dist = 1.5f;
                anywhere.skillZ = Use(Feather(n + "Feather", c));
                main = NewSkill<ProjectileSkill>(n, c, anywhere, 0, 1.5f, 1);
                break;
            case CharacterEnum.Juno:
                // Juno's chain has three links: main fires the map projectile, whose skillZ fires
                // the tile projectile, whose skillZ holds the melee hit. The tile prefab is built
                // first because the map's skill needs it, and neither prefab has a collider.
                var tiled = Prefab<RandomAroundTiledProjectile>(n + "Tile", false);
                tiled.targetType = TargetSelectType.NEAREST_ENEMY;
                tiled.skillZ = Use(Melee(n + "Hit", c));
                var map = Prefab<RandomMapProjectile>(n, false);
                map.skillZ = Use(NewSkill<ProjectileSkill>(n + "Tile", c, tiled, 0, 1, 1));
                main = NewSkill<ProjectileSkill>(n, c, map, 0, 1.5f, 1);
                break;
            case CharacterEnum.Snarky:
                var arrows = Prefab<FeatherArrowsProjectile>(n, false);
                // Start and End are child parts of the arrows prefab. End is moved to local (3, 0,
                // 0).
                arrows.lineStart = Part("Start", arrows.transform).transform;
                arrows.lineEnd = Part("End", arrows.transform).transform;
                arrows.lineEnd.localPosition = Vector3.right * 3;
                arrows.sections = 2;
                arrows.skillZ = Use(Feather(n + "Feather", c));
                main = NewSkill<ProjectileSkill>(n, c, arrows, 0, 3, 1);
                break;
            case CharacterEnum.Drip:
                var beyblade = Prefab<BeybladeProjectile>(n);
                beyblade.speedMultiplier = 300;
                main = NewSkill<ProjectileSkill>(n, c, beyblade, 6, 2, 3, 4);
                break;
            case CharacterEnum.Klaus:
                var poison = NewSkill<ProjectileSkill>(n, c, Prefab<MissileProjectile>(n), 6, 1, 2);
                // A probability of 1 puts the poison marker on every hit of this skill.
                poison.marker.Add(new PoisonMarker { probability = 1 });
                var ult = NewSkill<KlausUltSkill>(n + "Ult", c, null, 0, 4, 1);
                // The ult's SkillStruct wraps the same Skill instance that becomes main, so both
                // refer to one object.
                ult.skill = Use(poison);
                main = poison;
                status.skills.Add(Use(ult));
                break;
            case CharacterEnum.HopHop:
                var holo = Prefab<HologramProjectile>(n);
                holo.speedMultiplier = 300;
                var hologram = NewSkill<ProjectileSkill>(n, c, holo, 6, 1.5f, 3, 4);
                hologram.marker.Add(new PoisonMarker { probability = 1 });
                var balls = NewSkill<HopHopUltSkill>(n + "Ult", c, null, 0, 5, 1);
                // The ball asset gets only a SpriteRenderer, with no collider or Projectile
                // component.
                balls.ball = Asset(n + "Ball");
                balls.ball.AddComponent<SpriteRenderer>();
                main = hologram;
                status.skills.Add(Use(balls));
                break;
            case CharacterEnum.Lilac:
                var roulette = Prefab<RouletteAndReleaseProjectile>(n, false);
                roulette.attachType = RouletteAndReleaseProjectile.AttachType.Self;
                // Linear(0, 1, 1, 1) is flat at 1 over the curve's whole 0 to 1 range.
                roulette.speedCurve = AnimationCurve.Linear(0, 1, 1, 1);
                roulette.SkillZ = Use(Bullet(n + "Bullet", c));
                main = NewSkill<ProjectileSkill>(n, c, roulette, 0, 4, 3.5f);
                // Hits-to-destroy is set after NewSkill because NewSkill never touches that stat.
                // It is 4 here and 3 for Edge.
                Base(main.nHitsToDestroy, 4);
                break;
            case CharacterEnum.Edge:
                var ring = Prefab<RotationProjectile>(n, false);
                ring.SkillZ = Use(Bullet(n + "Bullet", c));
                // This line reads ring.SkillZ, so it must follow the assignment above. It gives
                // the ring the same prefab object the bullet skill fires.
                ring.projectilePrefab = ring.SkillZ.skill.projectilePrefab.gameObject;
                main = NewSkill<ProjectileSkill>(n, c, ring, 0, 4, 3);
                Base(main.nHitsToDestroy, 3);
                break;
            case CharacterEnum.Blip:
                var ricochet = Prefab<RicochetProjectile>(n + "Ricochet");
                ricochet.velocidade = 10;
                // The hit particles are attached by hand rather than through Parts, so the
                // ricochet has no sound emitter.
                ricochet.hit = Part("Hit", ricochet.transform).AddComponent<ParticleSystem>();
                ricochet.skillstruct = Use(Melee(n + "Hit", c));
                var multi = NewSkill<MultiSkillSkill>(n, c, null, 0, 1.2f, 1);
                // random is false, and the two skills go into the list in order: Follow, then
                // Ricochet. They are added as bare skills, not wrapped by Use.
                multi.random = false;
                multi.skills.Add(NewSkill<ProjectileSkill>(n + "Follow", c, Prefab<TargetFollowProjectile>(n), 8, 1, 1));
                multi.skills.Add(NewSkill<ProjectileSkill>(n + "Ricochet", c, ricochet, 8, 1, 3));
                main = multi;
                break;
            case CharacterEnum.Dorian:
                var around = Prefab<RandomAroundProjectile>(n, false);
                around.targetType = TargetSelectType.NEAREST_ENEMY;
                around.skillZ = Use(Melee(n + "Hit", c));
                var support = NewSkill<SupportSkill>(n, c, null, 0, 1.5f, 1);
                support.skills.Add(NewSkill<ProjectileSkill>(n + "Around", c, around, 0, 1, 1));
                main = support;
                break;
            case CharacterEnum.Akari:
                main = NewSkill<ProjectileSkill>(n, c, Dance(n, c), 0, 5, 1);
                // The collect skill is built with no prefab and 0 damage.
                status.skills.Add(Use(NewSkill<CollectSkill>(n + "Collect", c, null, 0, 2, 1)));
                break;
            case CharacterEnum.LiuKong:
                var thrown = Prefab<RandonThrowProjectile>(n, false);
                thrown.projectileChild = Part("Child", thrown.transform).transform;
                // The jump ease runs linearly from 0 to 1.
                thrown.jumpEase = AnimationCurve.Linear(0, 0, 1, 1);
                thrown.range = 0.3f;
                thrown.dist = 1.5f;
                // location is a separate asset carrying only a SkillTargetArea, not a child of the
                // thrown prefab.
                thrown.location = Asset(n + "Area");
                thrown.location.AddComponent<SkillTargetArea>();
                thrown.SkillZ = Use(Melee(n + "Hit", c));
                main = NewSkill<ProjectileSkill>(n, c, thrown, 0, 1.5f, 1);
                break;
            default:
                // Every CharacterEnum value without a case above falls through to this single
                // shot.
                main = Shot(n + "Shot", c, 10, 0.8f, 8);
                break;
        }
        // Inserting at 0 rather than appending puts main ahead of everything already in the list,
        // including the extras added above. For Klaus the list starts with the poison skill and
        // then the ult.
        status.skills.Insert(0, Use(main));
    }

    /// <summary>
    /// Use leaves skillLevel unset, whereas the squad builders in start/Squad.cs give it 1.
    /// </summary>
    static SkillStruct Use(Skill skill)
    {
        return new SkillStruct { skill = skill };
    }

    // A skill asset of class S with the plain stats; its level-up cards offer damage or cooldown.
    static S NewSkill<S>(string name, CharacterEnum c, Projectile prefab, float damage, float cooldown, float time, float speed = 8) where S : Skill
    {
        // CreateInstance makes the asset in memory only. Its name, skillName and
        // upgradeDescription all repeat the given name, and the sprite is a bare Sprite carrying
        // just that name.
        var skill = ScriptableObject.CreateInstance<S>();
        skill.name = name;
        skill.skillName = name;
        skill.sprite = new Sprite { name = name };
        skill.upgradeDescription = name;
        skill.characterIndex = c;
        skill.projectilePrefab = prefab;
        Base(skill.nDamage, damage);
        Base(skill.nCooldown, cooldown);
        Base(skill.nTime, time);
        // The speed goes to both the minimum and the maximum, so each skill built here flies at
        // one fixed speed.
        Base(skill.nSpeedMin, speed);
        Base(skill.nSpeedMax, speed);
        // Every level adds 1 damage. The two cards offered on level-up are +2 damage or -0.1
        // cooldown.
        skill.levelUpgrades.Add(new Skill.SkillStatUpgrade { stat = Skill.SkillStat.DAMAGE, value = 1 });
        skill.UpgradeSkillStatsPossibility.UpgradesPossibilities.Add(new Skill.UpgradePossibility { text = "Damage", upgrades = { new Skill.SkillStatUpgrade { stat = Skill.SkillStat.DAMAGE, value = 2 } } });
        skill.UpgradeSkillStatsPossibility.UpgradesPossibilities.Add(new Skill.UpgradePossibility { text = "Cooldown", upgrades = { new Skill.SkillStatUpgrade { stat = Skill.SkillStat.COOLDOWN, value = -0.1f } } });
        return skill;
    }

    // A projectile prefab: sprite, body and trigger circle; those that only carry or spawn other
    // projectiles have no circle.
    static T Prefab<T>(string name, bool hits = true) where T : Projectile
    {
        // The asset name joins the given name and the class name, so
        // Prefab<Projectile>("LilacBullet") becomes "LilacBulletProjectile".
        GameObject go = Asset(name + typeof(T).Name);
        go.AddComponent<SpriteRenderer>();
        // A gravity scale of 0 keeps Unity's 2D gravity from pulling the body.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        if (hits)
        {
            var collider = go.AddComponent<CircleCollider2D>();
            collider.isTrigger = true;
            // A radius of 0.3 suits most projectiles. Melee widens its own to 0.8 afterwards.
            collider.radius = 0.3f;
        }
        // The projectile class is added last, after the renderer, the body and any collider
        // already exist on the object.
        return go.AddComponent<T>();
    }

    // The dashing projectiles' hit particles and sound.
    static T Parts<T>(string name) where T : Projectile
    {
        T projectile = Prefab<T>(name);
        projectile.gameObject.AddComponent<FMODUnity.StudioEventEmitter>();
        ParticleSystem hit = Part("Hit", projectile.transform).AddComponent<ParticleSystem>();
        // At most one of these three type tests matches. Any other projectile type keeps the Hit
        // child and emitter but has no field pointing to them.
        if (projectile is DashProjectile dash) dash.hit = hit;
        if (projectile is EnemyDashProjectile enemyDash) enemyDash.hit = hit;
        if (projectile is ThunderboltProjectile bolt) bolt.hit = hit;
        return projectile;
    }

    static ThunderboltProjectile Thunderbolt(string name)
    {
        var bolt = Parts<ThunderboltProjectile>(name);
        bolt.velocidade = 10;
        return bolt;
    }

    static ShockwaveProjectile Shockwave(string name)
    {
        var wave = Prefab<ShockwaveProjectile>(name);
        // The trail sits on the prefab itself, while the wave particles live on a "Waves" child
        // part.
        wave.mainTrail = wave.gameObject.AddComponent<TrailRenderer>();
        wave.wavesPS = Part("Waves", wave.transform).AddComponent<ParticleSystem>();
        return wave;
    }

    // A close hit on the caster's aim, for the time of the skill.
    static MeleeSkill Melee(string name, CharacterEnum c)
    {
        var melee = NewSkill<MeleeSkill>(name, c, Prefab<MeleeeProjectile>(name), 10, 1, 0.4f);
        // GetComponent finds a collider here only because Prefab was called with hits left true.
        melee.projectilePrefab.GetComponent<CircleCollider2D>().radius = 0.8f;
        melee.directionMultiplier = Vector2.one;
        // The melee skill's hits-to-destroy is set to 5 through baseValue and then recomputed with
        // UpdateValue.
        melee.nHitsToDestroy.baseValue = 5;
        melee.nHitsToDestroy.UpdateValue();
        return melee;
    }

    // A plain projectile that a ring or wall of projectiles carries.
    static ProjectileSkill Bullet(string name, CharacterEnum c)
    {
        // The plain Projectile base class is used, with damage 8, cooldown 1 and time 1.
        return NewSkill<ProjectileSkill>(name, c, Prefab<Projectile>(name), 8, 1, 1);
    }

    static ProjectileSkill Feather(string name, CharacterEnum c)
    {
        var feather = Prefab<FeatherProjectile>(name);
        // The reverse duration and speed are set on the prefab, while the skill itself gets damage
        // 8, cooldown 1 and time 2.
        feather.reverseDuration = 0.3f;
        feather.speed = 2;
        return NewSkill<ProjectileSkill>(name, c, feather, 8, 1, 2);
    }

    // The rhythm game: four arrows around the caster, notes flying to them, the hit counter.
    static DanceDanceProjectile Dance(string name, CharacterEnum c)
    {
        var dance = Prefab<DanceDanceProjectile>(name, false);
        dance.noteParent = Part("Notes", dance.transform).transform;
        dance.pointsParent = Part("Points", dance.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            // Each arrow gets a z rotation stepping by -90: 0, -90, -180 and -270 degrees. The
            // setas entry with the same index is a child under pointsParent.
            dance.rots.Add(Quaternion.Euler(0, 0, -90 * i));
            dance.setas.Add(Part("Seta" + i, dance.pointsParent).transform);
        }
        dance.contadorText = Part("Count", dance.transform).AddComponent<TextMeshProUGUI>();
        // The note prefab is a separate asset with a sprite on its "Sprite" child and no
        // Projectile component.
        dance.NotePrefab = Asset(name + "Note");
        Part("Sprite", dance.NotePrefab.transform).AddComponent<SpriteRenderer>();
        dance.skillZ = Use(Melee(name + "Hit", c));
        return dance;
    }
}
