/*
 * Places an enemy on a random tree at start and parents it there, so it rides the tree instead of
 * walking, and removes the enemy if no tree comes back. Per-frame movement does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using ZLinq;

public class OnTreeMoviment : Moviment
{
    public float yOffset = 1.3f;
    private GameObject myTree;

    public Enemy actor;
    void Awake()
    {
        actor = GetComponent<Enemy>();
    }
    void Start()
    {
        myTree = Singleton<GameManager>.Instance.currentMap.GetRandomTreesWithoutEnemyBehaviour().GetRandomElement();
        if (myTree == null)
        {
            Singleton<GameManager>.Instance.RemoveEnemy(actor);
            return;
        }
        transform.position = myTree.transform.position + new Vector3(0, yOffset, 0);
        actor.cantBeDespawn = true;
        transform.SetParent(myTree.transform);

    }

    void Update()
    {
        MovimentUpdate();
    }

    public void MovimentUpdate()
    {
    }
    public GameObject GetNearestTree(List<GameObject> trees)
    {
        // Sorts a new list by distance from the player and returns the first, or null when the
        // list is empty.
        trees = trees.AsValueEnumerable().OrderBy(x => Vector2.Distance(actor.player.transform.position, x.transform.position)).ToList();
        if (trees.Count == 0)
        {
            return null;
        }
        return trees[0];
    }
}
