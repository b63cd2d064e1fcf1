/*
 * Relic that, once applied, buffs every player with its own clone of the status upgrade each time
 * a boss enemy is killed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/StatusKillBossRelic", order = 1)]
public class StatusKillBossRelic : Relic
{
    public StatusUpgrade statusUpgrade;

    public override void ApplyRelic(Actor actor)
    {
        // Player 1 does not subscribe, so one listener exists and a boss kill buffs each player
        // once rather than twice.
        if ((actor as Player).playerIndex == 1)
            return;

        GameManager.Instance.onKilledEnemy.AddListener(OnKilledEnemy);
    }

    public void OnKilledEnemy(Enemy enemy)
    {
        if (!enemy.boss)
            return;

        foreach (var item in PlayersManager.Instance.playerList)
        {
            StatusUpgrade st = (StatusUpgrade)statusUpgrade.Clone();
            st.ApplyStatusBuff(item);
        }
    }


}
