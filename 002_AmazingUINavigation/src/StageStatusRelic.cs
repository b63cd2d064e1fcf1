/*
 * Relic asset that, when applied, spawns its optional prefab and gives the actor a fresh clone of
 * the player status upgrade. For the player with index 0 only, it also applies each stage modifier
 * to the current stage status. It then adds a clone of the enemy upgrade to that stage's upgrade
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/StageStatusRelic", order = 1)]
public class StageStatusRelic : Relic
{
    [Header("Player Status")]
    public StatusUpgrade statusUpgrade;
    [Header("Enemy Status")]
    public StatusUpgrade statusEnemy;
    [Header("Stage status")]
    public List<StageStatusUpgrade> stageStatusUpgrade = new List<StageStatusUpgrade>();

    public GameObject objectPrefab;

    public override void ApplyRelic(Actor actor)
    {
        base.ApplyRelic(actor);

        if (objectPrefab != null)
            Instantiate(objectPrefab);

        // Buffs with a clone rather than the asset's own StatusUpgrade instance, which every actor
        // given this relic shares.
        StatusUpgrade st = (StatusUpgrade)statusUpgrade.Clone();
        st.ApplyStatusBuff(actor);

        Player player = actor.GetComponent<Player>();

        // Stage changes are shared by everyone, so only player 0 makes them and they are not
        // doubled when several players get the relic. Non-player actors get only the personal
        // buff.
        if (player==null || player.playerIndex != 0)
            return;

        foreach (var item in stageStatusUpgrade)
        {
            GameManager.Instance.stage.stageStatus.ApplyModifier(item);
        }

        // Adding status to upgrades!
        var enemyStatus = (StatusUpgrade)statusEnemy.Clone();
        GameManager.Instance.stage.stageStatus.Upgrades.Add(enemyStatus);
    }
}
