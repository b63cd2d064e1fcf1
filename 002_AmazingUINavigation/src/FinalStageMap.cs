/*
 * Manages the final stage map. A startup coroutine spawns weighted random charge-collect plants on
 * a grid of unique tiles, and the cap on living plants rises as waves pass. Each plant's onDespawn
 * frees its tile and its slot. StartFinalBattle stops that loop and runs a transition that clears
 * the arena, stores and strips the players' acquired skills, and spawns the boss. The boss's death
 * wins the game, and having no living players loses it. The stored skills can then be handed back
 * one at a time, taking turns between players, and a coroutine casts the support skills of
 * unlocked characters who are not in play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Manager do mapa do stageTopic.
/// </summary>
public class FinalStageMap : Singleton<FinalStageMap>
{
    public FinalStageTransition stageTransition;
    public CinemachineBrain CinemachineBrain;
    public GameObject map1, map2;
    public Vector3 playerSpawnPosition;
    public Transform melkarSpawnPosition;
    public PokemonScriptable melkarInfo;
    public Enemy melkarInstance;

    public List<JunglePlant> plants = new List<JunglePlant>();
    /// <summary>
    /// Cap on plants alive at once. It grows by plantsPerWaveInterval for every
    /// waveIntervalToIncrease waves that pass.
    /// </summary>
    public int maxXpPlantsAlive = 10;
    public int waveIntervalToIncrease = 4;
    public int plantsPerWaveInterval = 1;
    /// <summary>
    /// Plant instances that are currently alive. Their count is compared against the cap.
    /// </summary>
    private List<GameObject> spawnedPlants = new List<GameObject>();
    /// <summary>
    /// Grid tiles already occupied by a plant. These prevent two plants from sharing a tile.
    /// </summary>
    List<Vector2> positionsList = new List<Vector2>();

    /// <summary>
    /// Last wave that has already been counted toward cap increases.
    /// </summary>
    int lastWaveChecked = 0;

    /// <summary>
    /// One holder per player, in playerList order, filled by ClearPlayersAdquiredSkills.
    /// </summary>
    public List<PlayersSkillsHolder> playerSkills = new List<PlayersSkillsHolder>();


    /// <summary>
    /// Round-robin cursor used by GetAdquiredSkill. Player index 0 uses the P1 skill cursor, and
    /// every other index uses the P2 cursor.
    /// </summary>
    int currentPlayerIndex = 0;
    int currentSkillIndexP1 = 0;
    int currentSkillIndexP2 = 0;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        positionsList = new List<Vector2>();
        while (!Singleton<GameManager>.Instance.gameFinished)
        {
            int wave = Singleton<GameManager>.Instance.currentWave;
            // Counts whole intervals only. For example, with lastWaveChecked 0, an interval of 4
            // and wave 9, the cap grows by 2 and lastWaveChecked becomes 8, so wave 12 adds the
            // next step.
            if (wave >= lastWaveChecked + waveIntervalToIncrease)
            {
                int intervalsPassed = (wave - lastWaveChecked) / waveIntervalToIncrease;
                maxXpPlantsAlive += intervalsPassed * plantsPerWaveInterval;
                lastWaveChecked += intervalsPassed * waveIntervalToIncrease;
            }

            // Plants spawn one per second until the cap is reached, and only during the first 90
            // seconds of a wave.
            while (spawnedPlants.Count < maxXpPlantsAlive && Singleton<GameManager>.Instance.GetWavePassedTime() < 90f)
            {
                var spawnPos = TiledPosition(Singleton<GameManager>.Instance.GetRandomPosition(Vector2.zero, 22f, false));
                // If the tile is already taken, it waits a frame and draws a new random position.
                if (positionsList.Contains(spawnPos))
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }
                else
                {
                    positionsList.Add(spawnPos);
                    JunglePlant newPlant = GetPlant();
                    // The instance is placed at the tile plus a random offset of 0.1 to 0.5 units
                    // in a random direction, while the tile itself is what gets registered.
                    var instance = SimplePool.Spawn(newPlant.plantPrefab.gameObject, spawnPos + Utils.RotateVector(Vector2.up, UnityEngine.Random.Range(0, 360)) * UnityEngine.Random.Range(0.1f, 0.5f), Quaternion.identity);
                    spawnedPlants.Add(instance);
                    instance.GetComponent<ChargeCollectProp>().RegisteredTile = spawnPos;
                    // When the plant despawns, its listener frees both the slot and the tile,
                    // which lets the loop spawn a replacement.
                    instance.GetComponent<ChargeCollectProp>().onDespawn.AddListener(UnregisterPlant);
                    yield return new WaitForSeconds(1f);
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    Vector2 TiledPosition(Vector2 position)
    {
        float offsetX = 2.5f; // size of each new horizontal tile;
        float offsetY = 2.5f; // size of each new vertical tile;

        // Snaps each axis to the nearest multiple of 2.5. Columns where x is a multiple of 10 are
        // shifted down half a tile. For example, (0.4, 0.3) becomes (0, -1.25), and (3.1, 4)
        // becomes (2.5, 5).
        float x = Mathf.RoundToInt((position.x) / offsetX) * offsetX;
        float y = Mathf.RoundToInt((position.y) / offsetY) * offsetY;

        if (x % 2 == 0)
        {
            y -= offsetY / 2;
        }

        Vector2 tiledGridPosition = new Vector2(x, y);

        return tiledGridPosition;
    }

    public void UnregisterPlant(GameObject plant)
    {
        if (spawnedPlants.Contains(plant))
        {
            spawnedPlants.Remove(plant);
        }

        // The tile is read from RegisteredTile rather than recomputed from the plant's position,
        // because spawned plants are offset from their tile.
        var pos = plant.GetComponent<ChargeCollectProp>().RegisteredTile;
        if (positionsList.Contains(pos))
        {
            positionsList.Remove(pos);
        }

        // The listener is removed so that a later pooled reuse of the same plant does not stack a
        // second registration.
        plant.GetComponent<ChargeCollectProp>().onDespawn.RemoveListener(UnregisterPlant);
    }

    public JunglePlant GetPlant()
    {
        // Weighted pick from cumulative chances. For example, chances 0.7 and 0.3 give the first
        // plant when rand is below 0.7. It returns null when rand is not below the summed chances.
        float rand = UnityEngine.Random.value;

        float cumulativeChance = 0f;
        for (int i = 0; i < plants.Count; i++)
        {
            cumulativeChance += plants[i].chance;
            if (rand < cumulativeChance)
            {
                return plants[i];
            }
        }

        return null;
    }

    public void Update()
    {
        // H starts the final battle and G hands back one stored skill.
        if (Input.GetKeyDown(KeyCode.H))
        {
            StartFinalBattle();
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            GetAdquiredSkill();
        }
    }

    public void EndCristalsSpawn()
    {
        foreach (GameObject instance in spawnedPlants)
        {
            // Entries that have already been destroyed are skipped by Unity's null check on
            // objects.
            if (instance) Destroy(instance);
        }
    }

    /// <summary>
    /// Trocar o mapa para 2 (Onde terá a 2 fase somente) e remove o '1'.
    /// </summary>
    public void ChangeMaps()
    {
        map2.SetActive(true);
        map1.SetActive(false);
    }

    /// <summary>
    /// Revive e cura totalmente os players que morreram;
    /// </summary>
    public void ReviveAndHealPlayers()
    {
        // Every player, dead or not, is set to full HP and ChangeHp is called. Only dead players
        // are revived first.
        foreach (Player item in Singleton<PlayersManager>.Instance.playerList)
        {
            if (item.status.IsDead())
            {
                item.MultiplayerRevive();
            }
            item.status.currentHp = item.status.status.HP.Value;
            item.status.ChangeHp();
        }
    }

    /// <summary>
    /// Remove os projeteis que restarem no mapa;
    /// </summary>
    public void ResetProjectiles()
    {
        Projectile[] projectiles = FindObjectsByType<Projectile>(FindObjectsSortMode.None);
        foreach (Projectile item in projectiles)
        {
            SimplePool.Despawn(item.gameObject);
        }
    }

    /// <summary>
    /// Scipt para trocar o mapa, remover inimigos, projeteis, etc;
    /// </summary>
    public void StartFinalBattle() // For testing
    {
        // Stops this component's coroutines, including the plant-spawning Start loop, before the
        // battle sequence begins.
        StopAllCoroutines();
        StartCoroutine(StartFinalBattleRoutine());
    }

    IEnumerator StartFinalBattleRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        Singleton<UIManager>.Instance.CloseMenus();

        StartCoroutine(StartFinalBattleCorou());
    }

    public void StopGamemanagerCoroutines()
    {
        Singleton<GameManager>.Instance.StopCoroutines();
    }

    /// <summary>
    /// Remove os inimigos que restarem do mapa.
    /// </summary>
    public void ResetEnemies()
    {
        foreach (Enemy enemy in Singleton<GameManager>.Instance.enemies)
        {
            Destroy(enemy.gameObject);
        }
        Singleton<GameManager>.Instance.enemies.Clear();
    }

    /// <summary>
    /// Script de fim do mapa 1;
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartFinalBattleCorou()
    {
        // With no living players, the game ends as a loss instead of transitioning.
        if (Singleton<PlayersManager>.Instance.ListAlivePlayers().Count == 0)
        {
            CheckAlivePlayers();
            yield break;
        }
        Singleton<SettingsManager>.Instance.PauseGame(true);

        Singleton<SettingsManager>.Instance.lockAllMenus = true;
        // The first action rebuilds the arena for the boss fight, and the second resumes the game.
        // ResetEnemies runs before SpawnMelkar, so the boss is never in the enemy list while it is
        // being cleared.
        yield return stageTransition.CallTransition(() =>
        {
            StopGamemanagerCoroutines();
            EndCristalsSpawn();
            ChangeMaps();
            ReviveAndHealPlayers();
            ResetPlayersPosition();
            ResetProjectiles();
            ResetEnemies();
            ClearPlayersAdquiredSkills();
            SpawnMelkar();

        }, () =>
        {
            Singleton<SettingsManager>.Instance.ResumeGame();
        }
        );

        Singleton<SettingsManager>.Instance.lockAllMenus = false;
        CheckAlivePlayers();

    }
    public void CheckAlivePlayers()
    {
        if (Singleton<PlayersManager>.Instance.ListAlivePlayers().Count == 0)
        {
            Singleton<GameManager>.Instance.FinishGame(false);
        }
    }

    public void SpawnMelkar()
    {
        melkarInstance = Singleton<GameManager>.Instance.InstantiateEnemy(melkarInfo, melkarSpawnPosition.position);
        Singleton<GameManager>.Instance.actualBoss.Add(melkarInstance);
        // The boss's death triggers KillMelkar, which ends the game as a win.
        melkarInstance.onDeath.AddListener(KillMelkar);
    }

    public void KillMelkar(Actor actor)
    {
        Singleton<GameManager>.Instance.FinishGame(true);
    }
    public void ResetPlayersPosition()
    {
        foreach (Player item in Singleton<PlayersManager>.Instance.playerList)
        {
            item.transform.position = playerSpawnPosition;
        }
        Companion[] companions = FindObjectsByType<Companion>(FindObjectsSortMode.None);
        foreach (Companion item in companions)
        {
            item.transform.position = playerSpawnPosition;
            item.targetPoint = playerSpawnPosition;
        }
    }

    public void Characters()
    {
        // Selects unlocked characters that are not already in the game and passes them to the
        // Chars coroutine.
        List<Character> characterCopy = Singleton<DataCarrier>.Instance.characterInfo.characterList.Except(Singleton<PlayersManager>.Instance.GetCharactersIngame()).Where(x => x.unlocked).ToList();
        StartCoroutine(Chars(characterCopy));
    }

    public void ClearPlayersAdquiredSkills()
    {
        Singleton<NewUIManager>.Instance.ResetSkillsAfterRemove();
        foreach (Player p in Singleton<PlayersManager>.Instance.playerList)
        {
            // The player's existing skill list is moved into a holder and the player gets an empty
            // list. Holders are appended, so their index matches the player's index in playerList.
            PlayersSkillsHolder holder = new PlayersSkillsHolder();
            holder.playerSkills = p.AdquiredSkills;
            playerSkills.Add(holder);
            p.AdquiredSkills = new List<SkillStruct>();
        }
    }

    public void GetAdquiredSkill()
    {
        if (playerSkills.Count == 0 || Singleton<PlayersManager>.Instance.playerList.Count == 0) return;

        int attempts = 0;
        bool skillGiven = false;

        // Tries each player at most once per call, starting at the round-robin cursor, and gives
        // the first unreturned skill it finds. For example, with 1 stored skill for P1 and 2 for
        // P2, successive calls give P1's skill, then P2's first, then P2's second, and after that
        // nothing.
        while (!skillGiven && attempts < Singleton<PlayersManager>.Instance.playerList.Count)
        {
            int playerIndex = currentPlayerIndex % Singleton<PlayersManager>.Instance.playerList.Count;
            Player player = Singleton<PlayersManager>.Instance.playerList[playerIndex];
            PlayersSkillsHolder holder = playerSkills[playerIndex];

            int skillIndex = playerIndex == 0 ? currentSkillIndexP1 : currentSkillIndexP2;

            if (skillIndex < holder.playerSkills.Count)
            {
                SkillStruct skill = holder.playerSkills[skillIndex];
                player.AdquiredSkills.Add(skill);

                if (playerIndex == 0)
                    currentSkillIndexP1++;
                else
                    currentSkillIndexP2++;

                skillGiven = true;
            }

            currentPlayerIndex++;
            attempts++;
        }

        if (skillGiven)
            Singleton<NewUIManager>.Instance.SetupSkills();
    }

    public IEnumerator Chars(List<Character> characters)
    {
        // Needs melkarInstance to already be spawned. Until the boss dies, it shuffles the
        // characters each round and casts a clone of each one's support skill at level 5 on a
        // random in-game character, one per second.
        while (!melkarInstance.status.IsDead())
        {
            characters.Shuffle();
            foreach (Character character in characters)
            {
                SkillStruct skill = (SkillStruct)character.characterSupp.Clone();
                skill.skillLevel = 5;
                var s = skill.skill as SupportSkill;
                if (s != null) s.cloneSkill = false;
                Singleton<PlayersManager>.Instance.GetRandomCharacter().NewAttack(skill, false);
                yield return new WaitForSeconds(1f);
            }
            yield return null;
        }
    }


}
