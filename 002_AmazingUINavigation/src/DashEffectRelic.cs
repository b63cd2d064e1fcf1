/*
 * Hooks the player's after-dash event. Each completed dash spawns the relic visual and applies
 * every configured effect to the dashing player. Unlike several other relics, it subscribes
 * whatever the player index is.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/DashEffectRelic", order = 1)]
public class DashEffectRelic : Relic
{
    [SerializeReference]
    public List<BaseEffect> effects = new();

    public override void ApplyRelic(Actor actor)
    {
        Debug.Log("active");
        (actor as Player).onAfterDash.AddListener(OnAfterDashs);
    }

    private void OnAfterDashs(DashJumpSkillParams dashJumpSkillParams, Player player)
    {
        SpawnVisual(player);
        foreach (var item in effects)
        {
            item.Apply(player);
        }
    }
}
