/*
 * Deals 5 electric damage (10 to bosses) about every 0.2 s for the clone's level-scaled
 * markerTime. Each hit is reported to StatisticsManager, then the behaviour detaches through the
 * base RemoveMarker.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class EletrocutedMarkerBehaviour : MarkerBehaviour
{
    /// <summary>
    /// At 0.2 s per tick, a 3 s shock at level 0 gives at most about 15 ticks, or 75 damage on a
    /// normal target.
    /// </summary>
    private float tickInterval = 0.2f;

    private float timeSinceLastTick = 0f;
    
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        base.ApplyMarker(owner, target, marker);
        this.marker = marker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        while (elapsedTime < marker.markerTime)
        {
            timeSinceLastTick += Time.deltaTime;

            // Chosen every frame, so a change to target.boss mid-effect changes the later ticks.
            int damage = target.boss ? 10 : 5;

            if (timeSinceLastTick >= tickInterval)
            {
                // Falls back to Enemy when the owner had no Character.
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
                    element = Element.ELETRIC,
                });

                StatisticsManager.Instance.UpdateStatistic(character, characterEnum, damage, Element.ELETRIC, target.boss);

                timeSinceLastTick = 0f;
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        RemoveMarker(target);
    }
}
