/*
 * Pins an Enemy to a random map special point that has no enemy behaviour. On Start it moves
 * there, becomes a child of the point and is marked as not despawnable. If no point is free, it is
 * removed from the game manager's enemy list instead. Its per-frame movement does nothing, so it
 * follows only its parent point.
 */
using System.Collections.Generic;
using UnityEngine;
using ZLinq;

public class OnSpecialPointMoviment : Moviment
{
    public Enemy actor;
    private GameObject mySpecialPoint;
    private void Awake()
    {
        actor = GetComponent<Enemy>();
    }

    private void Start()
    {
        mySpecialPoint = Singleton<GameManager>.Instance.currentMap.
            GetRandomSpecialPointsWithoutEnemyBehaviour().GetRandomElement();
        if (mySpecialPoint == null)
        {
            // Without a point, the rest of Start is skipped, so the object is neither moved nor
            // parented.
            Singleton<GameManager>.Instance.RemoveEnemy(actor);
            return; 
        }
        transform.position = mySpecialPoint.transform.position;
        actor.cantBeDespawn = true;
        transform.SetParent(mySpecialPoint.transform);
    }


    private void Update()
    {
        MovimentUpdate();
    }

    public void MovimentUpdate()
    {
    }

    #nullable enable

    /// <summary>
    /// Retorna a árvore mais próxima do player.
    /// Se a lista estiver vazia, retorna null.
    /// </summary>
    public GameObject? GetNearestTree(List<GameObject> trees)
    {
        // 1) Ordena pela distância
        trees = trees
            .AsValueEnumerable()
            .OrderBy(x => Vector2.Distance(actor.player.transform.position, x.transform.position))
            .ToList();

        // 2) Retorna o primeiro elemento
        return trees.Count == 0 ? null : trees[0];
    }
}
