using Cinemachine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Manager do mapa do stageTopic.
/// </summary>
public class DesertStageMap : Singleton<DesertStageMap>
{
    public GameObject desertBerry;
    public CinemachineBrain CinemachineBrain;

    /// <summary>
    /// Lista de cactos para "virar" durante ilusões.
    /// </summary>
    public List<Cactus> cactusList = new List<Cactus>();
    public List<Transform> berryPoints = new List<Transform>();
    public GameObject map1, map2;
    public Vector3 playerSpawnPosition;
    public ParticleSystem idleSandPS;
    private Camera mainCamera;

    [Header("Wind")]
    public ParticleSystem sand;
    public Vector2 windTimer; //Timer setado entre certos valores para gerenciar os ventos de areia na fase;
    public Vector2 moveQuantity; //Quantidade que os itens se movem pra frente a cada leve ventania;
    public void SpawnBerry()
    {
        // Picks the berry point farthest from the first player only; other players are ignored.
        // With an empty point list nothing is spawned.
        Transform playerT = Singleton<PlayersManager>.Instance.playerList[0].transform;
        Transform furthestPoint = null;
        float maxDistance = float.MinValue;
        foreach (var point in berryPoints)
        {
            // Squared distances keep the same order as real distances, so the farthest point is
            // still found.
            float distance = (point.position - playerT.position).sqrMagnitude; // Use sqrMagnitude for efficiency
            if (distance > maxDistance)
            {
                maxDistance = distance;
                furthestPoint = point;
            }
        }
        if (furthestPoint != null) Instantiate(desertBerry, furthestPoint.position, furthestPoint.rotation);
    }

    /// <summary>
    /// Mostra os cactos se estiver em ilusão;
    /// </summary>
    public void StartMirage()
    {
        foreach (Cactus item in cactusList)
        {
            item.ChangeVisual(true);
        }
    }

    /// <summary>
    /// Esconde os cactos se estiver em ilusão;
    /// </summary>
    public void EndMirage()
    {
        foreach (Cactus item in cactusList)
        {
            item.ChangeVisual(false);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = Camera.main;
        StartCoroutine(Wind());

        // When the scene loads at wave 9 or later, the second map is shown at once and the wind
        // loop below ends without running.
        if(OnSecondState)
        {
            ChangeMaps();
        }
    }

    public void Update()
    {
        // From wave 9 on, the ambient sand stops following the camera and the H shortcut no longer
        // works.
        if (OnSecondState) return;

        if (Input.GetKeyDown(KeyCode.H))
        {
            ChangeMap();
        }
        idleSandPS.transform.position = mainCamera.transform.position;
    }

    /// <summary>
    /// Wave 9 is the switch point: the wind loop, the Update work and the map swap on Start all use
    /// this threshold.
    /// </summary>
    private bool OnSecondState => Singleton<GameManager>.Instance.currentWave >= 9;

    public IEnumerator Wind()
    {
        // The wave is checked only once per gust, so the loop can run one more gust after wave 9
        // is reached.
        while(!OnSecondState)
        {
            //Espera aleatoria para gerenciar os ventos
            yield return new WaitForSeconds(RandomUtils.RandomBetween(windTimer));
            //toca uma ventania na fase (Particulas)
            sand.Play();
            //espera um tempinho para mover os itens ao redor;
            yield return new WaitForSeconds(1);

            foreach (EffectItem item in Singleton<GameManager>.Instance.xpItens)
            {

                // Only pickups with no target that are still active get pushed; one already flying
                // to a player keeps its path.
                if(item.target == null && item.gameObject.activeInHierarchy)
                {
                    // Gusts always push along negative X, by a random amount within moveQuantity,
                    // over half a second.
                    item.transform.DOMoveX(item.transform.position.x - RandomUtils.RandomBetween(moveQuantity), 0.5f);
                }
                
            }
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
    /// Revive os players que morreram;
    /// </summary>
    public void ReviveAndHealPlayers()
    {
        foreach (Player item in Singleton<PlayersManager>.Instance.playerList)
        {
            if (item.status.IsDead())
            {
                item.MultiplayerRevive();
            }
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
    public void ChangeMap() // For testing
    {
        Singleton<UIManager>.Instance.CloseMenus();
        // Stops the wind loop so it cannot move pickups during the transition.
        StopAllCoroutines();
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
        // Destroys each enemy first and then clears the list; the list is not changed inside the
        // loop.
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
        // Checks before the transition so a wiped team ends the game and is not revived.
        if (Singleton<PlayersManager>.Instance.ListAlivePlayers().Count == 0)
        {
            CheckAlivePlayers();
            yield break;
        }
        Singleton<SettingsManager>.Instance.PauseGame(true);

        Singleton<SettingsManager>.Instance.lockAllMenus = true;

        Singleton<NewUIManager>.Instance.blackScreen.DOComplete();
        // SetUpdate(true) lets the fade run while the game is paused; DOComplete first finishes
        // any fade still running on the black screen.
        yield return Singleton<NewUIManager>.Instance.blackScreen.DOFade(1f, 1f).SetUpdate(true).WaitForCompletion();

        // The map swap, revive and cleanup happen behind the full black screen, so the player
        // never sees the jump.
        ChangeMaps();

        ReviveAndHealPlayers();
        ResetPlayersPosition();
        ResetProjectiles();
        ResetEnemies();

        // Realtime waits are used because the game is still paused here.
        yield return new WaitForSecondsRealtime(1f);

        Singleton<SettingsManager>.Instance.ResumeGame();
        yield return new WaitForSecondsRealtime(0.5f);
        // specialBehavior is set only after resuming and before the fade-in ends.
        Singleton<GameManager>.Instance.specialBehavior = true;
        yield return Singleton<NewUIManager>.Instance.blackScreen.DOFade(0f, 1f).SetUpdate(true).WaitForCompletion();
        Singleton<SettingsManager>.Instance.lockAllMenus = false;
        // Checks again after the revive step; only players that still count as dead end the game.
        CheckAlivePlayers();

    }
    public void CheckAlivePlayers()
    {
        if (Singleton<PlayersManager>.Instance.ListAlivePlayers().Count == 0)
        {
            Singleton<GameManager>.Instance.FinishGame(false);
        }
    }

    public void ResetPlayersPosition()
    {
        foreach (Player item in Singleton<PlayersManager>.Instance.playerList)
        {
            item.transform.position = playerSpawnPosition;
        }
        // Companions also get a new targetPoint, otherwise they would walk back to where they
        // were.
        Companion[] companions = FindObjectsByType<Companion>(FindObjectsSortMode.None);
        foreach (Companion item in companions)
        {
            item.transform.position = playerSpawnPosition;
            item.targetPoint = playerSpawnPosition;
        }
    }



}
