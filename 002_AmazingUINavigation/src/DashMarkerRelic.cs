/*
 * On each completed dash, spawns the visual, runs the actions on a coroutine owned by the player,
 * and applies every marker's behaviour. The player is passed to each marker as both source and
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/DashMarkerRelic", order = 1)]
public class DashMarkerRelic : Relic
{
    [SerializeReference] public List<BaseAction> actions = new();
    [SerializeReference] public List<Marker> markers = new();

    public override void ApplyRelic(Actor actor)
    {
        (actor as Player).onAfterDash.AddListener(OnAfterDash);
    }

    public void OnAfterDash(DashJumpSkillParams dashJumpSkillParams, Player player)
    {

        SpawnVisual(player);
        player.StartCoroutine(StartActions(player));
        foreach (var item in markers)
        {
            // Markers apply at once and do not wait for the action sequence started above.
            item.ApplyBehaviour(player, player, 0, null);
        }
    }

    /// <summary>
    /// Each action's returned value is yielded before the next starts, so actions run one after
    /// another.
    /// </summary>
    public IEnumerator StartActions(Player player)
    {
        foreach (var item in actions)
        {
            yield return item.Apply(player);
        }
    }
}
