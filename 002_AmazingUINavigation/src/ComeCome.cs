/*
 * Extends Companion so that, when near its player, it walks to the nearest item whose IsHeal is
 * true within radius 5, waits eatTime and absorbs its heal value instead of patrolling. Absorbed
 * heal accumulates in absorvedHeal, which drives the displayed text, the body scale and the first
 * skill's level.
 */
using System.Collections;
using PokeRoguelike;
using TMPro;
using UnityEngine;
using ZLinq;

public class ComeCome : Companion
{
    EffectItem targetItem;
    public float absorvedHeal;
    public TextMeshProUGUI absorved;

    public override IEnumerator BehaviorLoop()
    {
        yield return new WaitForSeconds(1f);

        while (true)
        {
            if (Vector3.Distance(player.transform.position, transform.position) > followDistance)
                yield return StartCoroutine(SetStateAndRun(CompanionState.Following, FollowPlayerRoutine()));
            else
            {
                targetItem = FindHealItem();
                if (targetItem != null)
                    yield return StartCoroutine(SetStateAndRun(CompanionState.SpecialBehavior, EatRoutine()));
                else
                    yield return StartCoroutine(SetStateAndRun(CompanionState.Patrolling, PatrolRoutine()));
            }

            yield return null;
        }
    }
    public float eatTime = 0.5f;

    public virtual IEnumerator EatRoutine()
    {
        if (targetItem == null)
            yield break;

        targetPoint = targetItem.transform.position;

        // targetPoint is captured once, so the companion walks to where the item was when the
        // routine began.
        while (Vector3.Distance(targetPoint, transform.position) > 0.1f)
        {
            if (!lockMovimentInput)
                SetMovingDir((targetPoint - transform.position).normalized);

            if (!lockAim)
                SetAimDir(movimentDir);

            yield return null;
        }

        SetMovingDir(Vector2.zero);

        yield return new WaitForSeconds(eatTime);

        // Rechecked after the wait because the item may be gone by then. Each HealEffect on it
        // adds its HealValue.
        if (targetItem != null)
        {
            foreach (var d in targetItem.effects)
            {
                if (d.GetType() == typeof(HealEffect))
                {
                    DoVisualJump();
                    AddAvsorved(((HealEffect)d).HealValue);
                    UpdateSkillLevel();
                    targetItem.DespawnF();
                }
            }
        }
    }
    public void AddAvsorved(float value)
    {
        absorvedHeal += value;
        absorved.text = absorvedHeal.ToString();
        // Scale grows 0.1% per absorbed point; for example, 250 absorbed gives 1.25.
        transform.localScale = Vector3.one + Vector3.one * absorvedHeal * 0.001f;
    }
    public void UpdateSkillLevel()
    {
        // The cast binds before the division, so this is integer division: 74.9 absorbed becomes
        // 74 / 25 = level 2.
        Skills[0].skillLevel = (int)absorvedHeal / 25;
    }

    public EffectItem FindHealItem()
    {
        Vector3 origin = transform.position;

        // Colliders without an EffectItem are dropped, and sorting by squared distance makes
        // list[0] the nearest heal item.
        var list = Physics2D
            .OverlapCircleAll(origin, 5, Singleton<GameManager>.Instance.player.xpLayer)
            .AsValueEnumerable()
            .Select(c => c.GetComponent<EffectItem>())
            .Where(e => e != null && e.IsHeal())
            .OrderBy(e => Vector3.SqrMagnitude(e.transform.position - origin))
            .ToList();

        Debug.Log(list.Count);
        if (list.Count > 0)
            return list[0];

        return null;
    }
}
