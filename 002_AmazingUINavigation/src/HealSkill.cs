/*
 * Heals the caster's team around it. Activate collects every Actor on layer 6 within radius of the
 * owner's center and keeps those on the owner's team, including the owner if found. It heals each
 * by a flat value or by a share of its HP value.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Skills/HealSkill", order = 1)]
public class HealSkill : Skill
{
    public float radius = 5f;
    LayerMask layerMask = 1 << 6;
    public float value;
    public bool isPercent;

    public override void Activate(SkillActivateInfo info)
    {
        List<Actor> list = FindActorsAtPoint(info.own.center.position).FindAll(x => x.team == info.own.team);
        foreach (Actor actor in list)
        {
            if (isPercent)
            {
                // When isPercent is set, value acts as a fraction: an HP value of 200 with value
                // 0.1 heals 20.
                actor.Heal(actor.status.status.HP.Value * value);
            }
            else
            {
                actor.Heal(value);
            }
        }
    }

    List<Actor> FindActorsAtPoint(Vector2 point)
    {
        // Usa OverlapCircleAll para pegar todos os colliders dentro do raio
        Collider2D[] hits = Physics2D.OverlapCircleAll(point, radius, layerMask);

        List<Actor> actors = new List<Actor>();

        foreach (Collider2D hit in hits)
        {
            // Tenta pegar o componente Actor
            Actor actor = hit.GetComponent<Actor>();
            if (actor != null)
            {
                actors.Add(actor);
            }
        }

        return actors;
    }
}
