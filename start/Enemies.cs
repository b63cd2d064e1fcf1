/*
 * Builds the enemy side of a stage beyond its first two waves. Ground points the GameManager's
 * ground and obstacle masks at layers 31 and 9. MovementWave puts a ground trigger, two trees and
 * two special points under the stage's map and appends a third wave. MovementEnemies supplies that
 * wave's enemies, one per listed LocomotionMode, with skill prefabs where the mode fires, spawns
 * or heals. MovementWave needs stage.map set first, since every part is parented under its
 * transform.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // The ground layer the GameManager's rays and overlaps look for (the map's "chaoRay" ground).
    static void Ground(GameManager game)
    {
        // Bit 31 matches the layer the ground object gets in MovementWave; in C# 1 << 31 is
        // int.MinValue, a mask with only the top bit set.
        game.chaoRayMask = 1 << 31;
        game.obstacleRayMask = 1 << 9;
    }

    // A stage's ground, trees and special points, and a third wave holding an enemy of each
    // movement class, several with the enemies' skills (the spawners call the stage's slime and bat).
    static void MovementWave(StageSO stage, PokemonScriptable slime, PokemonScriptable bat)
    {
        // The tag "chaoRay" and layer 31 together make this trigger the ground the masks look for;
        // its radius of 60 covers the play area around the map's origin.
        GameObject ground = Part("Ground", stage.map.transform);
        ground.tag = "chaoRay";
        ground.layer = 31;
        var circle = ground.AddComponent<CircleCollider2D>();
        circle.isTrigger = true;
        circle.radius = 60;
        // For t = 0 and 1, x = t * 8 - 4 gives -4 and 4: trees sit at y 4 and special points at y
        // -4, mirrored about the map's origin.
        for (int t = 0; t < 2; t++)
        {
            stage.map.trees.Add(Part("Tree" + t, stage.map.transform));
            stage.map.trees[t].transform.localPosition = new Vector3(t * 8 - 4, 4, 0);
            stage.map.specialPoints.Add(Part("Point" + t, stage.map.transform));
            stage.map.specialPoints[t].transform.localPosition = new Vector3(t * 8 - 4, -4, 0);
        }

        // Each enemy appears once in the opening burst, with quantity left at its default. Each
        // has probability 1/14 in the steady spawns, and the fourteen enemies MovementEnemies
        // returns make these sum to 1.
        var wave = new Wave { spawnRate = 3 };
        foreach (PokemonScriptable enemy in MovementEnemies(slime, bat))
        {
            wave.burstInicialEnemies.Add(new WaveEnemy { enemy = enemy });
            wave.enemies.Add(new WaveEnemy { enemy = enemy, probability = 1f / 14 });
        }
        stage.waves.Add(wave);
    }

    // One enemy for each LocomotionMode with a Moviment class but BASIC (the slimes' and bats').
    public static List<PokemonScriptable> MovementEnemies(PokemonScriptable slime, PokemonScriptable bat)
    {
        var list = new List<PokemonScriptable>();
        // Each enemy has 12 HP, speed 2 and damage 4. The mode goes on the scriptable, apart from
        // the status's FLY from Enemy. An optional skill is attached through Use. The enemy is
        // returned so the caller can set the params object its mode reads.
        PokemonScriptable Add(string id, LocomotionMode mode, Skill skill = null)
        {
            PokemonScriptable enemy = Enemy(id, 12, 2, 4);
            enemy.movimentType = mode;
            if (skill != null) enemy.status.skills.Add(Use(skill));
            list.Add(enemy);
            return enemy;
        }
        var c = CharacterEnum.Sid;

        var dash = Parts<EnemyDashProjectile>("Charger");
        // The Charger's dash is a projectile built from Parts rather than Prefab;
        // MoveWithForceParams is left at its defaults.
        Add("Charger", LocomotionMode.MOVE_WITH_FORCE, NewSkill<ProjectileSkill>("ChargerDash", c, dash, 5, 6, 2)).moveWithForceParams = new MoveWithForceParams();
        Add("Hunter", LocomotionMode.PREDICT, NewSkill<ProjectileSkill>("HunterFeather", c, Prefab<FeatherCustomProjectile>("Hunter"), 5, 3, 3)).predictParams = new PredictParams();
        // The ring fires its own bullet skill, and its projectilePrefab is that bullet skill's
        // prefab, so both refer to one object; the ring itself lasts four hits.
        var ring = Prefab<MovingCircleProjectile>("Circler", false);
        ring.SkillZ = Use(Bullet("CirclerBullet", c));
        ring.projectilePrefab = ring.SkillZ.skill.projectilePrefab.gameObject;
        Skill circle = NewSkill<ProjectileSkill>("CirclerRing", c, ring, 5, 8, 6, 2);
        Base(circle.nHitsToDestroy, 4);
        Add("Circler", LocomotionMode.SURROUND, circle).surroundParams = new SurroundParams();
        Add("Zigzag", LocomotionMode.ZIGZAG, NewSkill<DigIntoPositionSkill>("ZigzagDig", c, null, 0, 6, 1)).zigZagParams = new ZigZagParams();
        var wall = Prefab<WallOfProjectile>("Percher", false);
        wall.skillData = Use(Bullet("PercherBullet", c));
        wall.directionOptions = new List<Vector3>();
        Add("Percher", LocomotionMode.ON_TREE, NewSkill<ProjectileSkill>("PercherWall", c, wall, 5, 6, 3)).onTreeParams = new OnTreeParams();
        var spawn = Prefab<SpawnEnemyProjectile>("Blinker", false);
        spawn.clones.Add(slime);
        spawn.distancia = 1;
        Add("Blinker", LocomotionMode.TELEPORT, NewSkill<ProjectileSkill>("BlinkerSpawn", c, spawn, 0, 8, 1)).teleportParams = new TeleportParams();
        var formation = Prefab<SpawnEnemyFormationProjectile>("Sentry", false);
        formation.clones.Add(bat);
        formation.quantity = 2;
        formation.distanceFromOrigin = 1;
        Add("Sentry", LocomotionMode.ON_SPECIAL_POINT, NewSkill<ProjectileSkill>("SentrySpawn", c, formation, 0, 8, 1));
        var heal = NewSkill<HealSkill>("MedicHeal", c, null, 0, 3, 1);
        heal.value = 5;
        PokemonScriptable medic = Add("Medic", LocomotionMode.HEALER, heal);
        medic.healerParams = new HealerParams();
        // Medic overrides the FLY that Enemy set on its status, so it alone of this list moves as
        // NORMAL.
        medic.status.movimentType = MovimentType.NORMAL;
        Add("Sneak", LocomotionMode.COWARD, NewSkill<JumpToPlayerSkill>("SneakJump", c, null, 0, 6, 1)).cowardParams = new CowardParams();
        // Runner, Mole, Waver, Leech and Comet get no skill; only their mode params are set.
        Add("Runner", LocomotionMode.RUNAWAY).runawayParams = new RunawayParams();
        var digger = new DiggerParams { waitTime = new Vector2(1, 2), visual = Asset("MoleVisual") };
        Add("Mole", LocomotionMode.DIGGER).diggerParams = digger;
        Add("Waver", LocomotionMode.SENOIDAL).senoidalParams = new SenoidalParams();
        Add("Leech", LocomotionMode.LINKER).linkerParams = new LinkerParams { linkMarker = new StatusMarker { marketTag = "link" } };
        Add("Comet", LocomotionMode.BOSS_AIM).bossAimParams = new BossAimParams { speed = 3, steerRatio = 30 };
        return list;
    }
}
