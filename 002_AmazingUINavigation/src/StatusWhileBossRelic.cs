/*
 * Relic that keeps a status upgrade on an actor only while a boss condition holds. With bossAlive
 * set, the condition is that GameManager.actualBoss has entries; otherwise it is that the list is
 * empty. A coroutine on the actor checks the condition once per frame until the actor dies. When
 * the condition holds and the clone is inactive, it waits, applies the clone and attaches a
 * visual. When the condition fails, it removes both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/StatusWhileBossRelic", order = 1)]
public class StatusWhileBossRelic : Relic
    {
    public bool bossAlive = true;

    public StatusUpgrade statusUpgrade;
    [HideInInspector]
    public List<StatusUpgrade> statusUpgrades = new List<StatusUpgrade>();
    public GameObject visual;

    public float delay = 4;

    public override void ApplyRelic(Actor actor)
    {

        // Hosted on the actor, so the loop stops if the actor's object is disabled or destroyed.
        actor.StartCoroutine(ApplyCorou(actor));
    }


    public IEnumerator ApplyCorou(Actor actor)
    {
        // This list lives on the shared asset and is cleared on each apply, so it holds only the
        // latest clone.
        statusUpgrades.Clear();
        StatusUpgrade statusUpgradeClone = (StatusUpgrade)statusUpgrade.Clone();
        statusUpgrades.Add(statusUpgradeClone); // Add to a Database for manage the status!

        GameObject myVisual = null;

        while (!actor.status.IsDead())
        {
            yield return new WaitForEndOfFrame();

            // Example: bossAlive true and one boss in actualBoss gives true; after that boss is
            // removed the else branch takes the status off.
            if (bossAlive ? GameManager.Instance.actualBoss.Count > 0 :
                GameManager.Instance.actualBoss.Count == 0)
            {

                if (!statusUpgradeClone.Active())
                {
                    // The condition is not rechecked after this wait, so a boss that dies
                    // meanwhile still gets the status applied, and a later pass removes it.
                    yield return new WaitForSeconds(delay);
                    statusUpgradeClone.Apply(actor);
                    SpawnVisual(actor);

                    if (visual != null)
                    {
                        myVisual = Instantiate(visual, actor.transform);
                        myVisual.transform.localPosition = actor.center.localPosition;
                        actor.visuals.Add(myVisual);
                    }
                   
                }
            }
            else
            {
                // Only an active clone is removed, so repeated frames without the condition do
                // nothing.
                if (statusUpgradeClone.Active())
                {
                    statusUpgradeClone.Remove(actor);
                    if(myVisual != null)
                    {
                        actor.visuals.Remove(myVisual);
                        Destroy(myVisual);
                    }
                }
            }
        }



    }

    public virtual void RemoveVisual()
    {
        if(visual != null)
            Destroy(visual);
    }

}
