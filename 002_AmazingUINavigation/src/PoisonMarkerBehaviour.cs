/*
 * Poison that scales with stacks. Every second it deals 10 per stack (20 on bosses), adds the
 * total to PoisonDamage and reports it to StatisticsManager, until markerTime runs out. AddStacks
 * raises the count up to maxStacks; at the cap, each further application deals one unmultiplied
 * hit instead. RemoveMarker also stops the coroutine held in corou.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PoisonMarkerBehaviour : MarkerBehaviour
{
    public int maxStacks = 10;
    /// <summary>
    /// Starts at 0 and is raised by ApplyMarker right after Trigger begins, so the first tick, one
    /// second later, already sees the stacks.
    /// </summary>
    public int currentStacks = 0;
    private float tickInterval = 1f;

    private float timeSinceLastTick = 0f;
    public Coroutine corou;
    
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        base.ApplyMarker(owner, target, marker, damageInfo);
        this.marker = marker;
        // StartCoroutine runs Trigger up to its first yield at once, so AddVisual has made the
        // visual before AddStacks below updates its stack display.
        corou =  target.StartCoroutine(Trigger(target));
        var poisonMarker = marker as PoisonMarker;
        // The marker must be a PoisonMarker, or poisonMarker is null here.
        AddStacks(poisonMarker.stacksToApply + ((damageInfo != null && damageInfo.crit) ? 1 : 0));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        while (elapsedTime < marker.markerTime)
        {
            timeSinceLastTick += Time.deltaTime;

            // For example, 3 stacks on a normal target deal 30 per tick, and 10 stacks on a boss
            // deal 200.
            int damage = target.boss ? 20 : 10;

            if (timeSinceLastTick >= tickInterval)
            {
                CharacterEnum characterEnum = CharacterEnum.Enemy;
                if (character != null)
                {
                    characterEnum = character.characterEnum;
                }
                target.GetTrueDamage(new DamageInfo
                {
                    character = characterEnum,
                    damageOwner = owner,
                    damage = damage * currentStacks,
                    damagePosition = target.center.position,
                    element = Element.GRASS,
                    damageType = DamageType.POISON,
                });
                // The saved total and the statistics record the multiplied damage actually dealt.
                SaveManager.AddInt("PoisonDamage", damage * currentStacks);

                StatisticsManager.Instance.UpdateStatistic(character, characterEnum, damage * currentStacks, Element.GRASS, target.boss);

                // Reset to zero, so time past the 1 s interval is not carried over.
                timeSinceLastTick = 0f;
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        RemoveMarker(target);
    }

    public override void RemoveMarker(Actor target)
    {
        base.RemoveMarker(target);
        if(corou != null)
        {
            // Stopping the coroutine keeps a removed poison from ticking again or calling
            // RemoveMarker a second time.
            target.StopCoroutine(corou);
            corou = null;
        }
    }

    public void AddStacks(int stackQuantity = 1)
    {
        // At the cap no stacks are added; instead, one hit of the base damage (10, or 20 on
        // bosses) is dealt at once.
        if (currentStacks >= maxStacks)
        {
            int damage = target.boss ? 20 : 10;
            CharacterEnum characterEnum = CharacterEnum.Enemy;
            if (character != null)
            {
                characterEnum = character.characterEnum;
            }
            target.GetTrueDamage(new DamageInfo
            {
                character = characterEnum,
                damageOwner = owner,
                damage = damage,
                damagePosition = target.center.position,
                element = Element.GRASS,
                damageType = DamageType.POISON,
            });

            StatisticsManager.Instance.UpdateStatistic(character, characterEnum, damage, Element.GRASS, target.boss);
            return;
        }

        currentStacks += stackQuantity;
        // Clamped, so 9 stacks plus a crit's 2 gives 10, not 11.
        if (currentStacks > maxStacks)
        {
            currentStacks = maxStacks;
        }

        if(visual != null)
        {
            // The visual prefab must carry a RotationEffect component.
            visual.GetComponent<RotationEffect>().SpawnStacks(currentStacks);
        }
    }
}
