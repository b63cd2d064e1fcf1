/*
 * Pulls nearby experience items toward the player. Activate gathers every EffectItem within radius
 * of the player's center whose IsXp check passes, then sets each one's target to the player.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/CollectSkill", order = 1)]
public class CollectSkill : Skill
{
    public float radius = 5f;
    /// <summary>
    /// The mask has only bit 23 set, so the overlap finds colliders on layer 23 alone.
    /// </summary>
    LayerMask layerMask = 1 << 23;

    public override void Activate(SkillActivateInfo info)
    {
        List<EffectItem> list = FindActorsAtPoint(GameManager.Instance.player.center.position);
        foreach (EffectItem actor in list)
        {
            actor.target = GameManager.Instance.player;
        }
    }

    List<EffectItem> FindActorsAtPoint(Vector2 point)
    {
        // Usa OverlapCircleAll para pegar todos os colliders dentro do raio
        Collider2D[] hits = Physics2D.OverlapCircleAll(point, radius, layerMask);

        List<EffectItem> actors = new List<EffectItem>();

        foreach (Collider2D hit in hits)
        {
            // Tenta pegar o componente EffectItem
            EffectItem actor = hit.GetComponent<EffectItem>();
            // Items that fail IsXp are skipped, so other effect items in range keep their current
            // target.
            if (actor != null && actor.IsXp())
            {
                actors.Add(actor);
            }
        }

        return actors;
    }
}
