/*
 * Once a player other than index 1 applies it, this loads the prefab named objectName from
 * Resources and spawns it at the actor's center.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SpawnRelic", order = 1)]
public class SpawnRelic : Relic
{
    public string objectName;

    public override void ApplyRelic(Actor actor)
    {
        if ((actor as Player).playerIndex == 1)
        {
            return;
        }
        SimplePool.Spawn(Resources.Load<GameObject>(objectName), actor.center.position, Quaternion.identity);
    }
}
