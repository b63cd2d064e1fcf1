/*
 * Deals fixed fire damage over time. Trigger sets target.burned and hits for 2 (5 on bosses) about
 * every 0.2 s until the clone's markerTime runs out. Each hit is reported to StatisticsManager,
 * then the flag is cleared and the behaviour detaches.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BurnMarkerBehaviour : MarkerBehaviour
{
    public float tickInterval = 0.2f;
    private float timeSinceLastTick = 0f;

    public override void ApplyMarker(Actor owner, Actor target, Marker marker,DamageInfo damageInfo = null)
    {
        base.ApplyMarker(owner, target, marker);
        this.marker = marker;
        // StartCoroutine runs Trigger up to its first yield at once, so the visual and the burned
        // flag exist before BurnMarker adds this behaviour to target.markers.
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        target.burned = true;

        // BurnMarker can reset elapsedTime to 0, which extends this loop. A 3 s burn gives at most
        // about 15 ticks, or 30 damage on a normal target.
        while (elapsedTime < marker.markerTime)
        {
            timeSinceLastTick += Time.deltaTime;

            int damage = target.boss ? 5 : 2;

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
                    damage = damage,
                    damagePosition = target.center.position,
                    element = Element.FIRE,
                    damageType = DamageType.BURN,
                });

                StatisticsManager.Instance.UpdateStatistic(character, CharacterEnum.Trait, damage, Element.FIRE, target.boss);

                // Reset to zero rather than reduced by the interval, so time past 0.2 s is
                // dropped.
                timeSinceLastTick = 0f;
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // burned is cleared only here, when the loop ends.
        target.burned = false;

        RemoveMarker(target);
    }
}
