/*
 * Instantiates the prefab under the actor's center or rotating center, chosen by centerRot, and
 * places it at the local origin. It then activates every ReflectorRelic in the new object's
 * hierarchy with the actor.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/ChildObjectRelic", order = 1)]
public class ChildObjectRelic : Relic
{
    public GameObject objectPrefab;
    public bool centerRot;

    public override void ApplyRelic(Actor actor)
    {
        GameObject newItem = Instantiate(objectPrefab);
        // SetParent without a second argument keeps the world position, which is why localPosition
        // is zeroed next.
        newItem.transform.SetParent(centerRot == true? actor.centerRot : actor.center);
        newItem.transform.localPosition = Vector3.zero;

        var comps = newItem.GetComponentsInChildren<ReflectorRelic>();
        if (comps != null && comps.Length > 0)
            foreach (var comp in comps)
                comp.Activate(actor);
    }

}
