using System.Collections;
using UnityEngine;

/// <summary>
/// Poison that can never kill: each tick is cut so the target keeps at least 1 HP.
/// </summary>
[System.Serializable]
public class SwampPoisonMarkerBehaviour : MarkerBehaviour
{
    private float timeSinceLastTick = 0f;
    public Coroutine corou;
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        base.ApplyMarker(owner, target, marker, damageInfo);
        this.marker = marker;
        corou = target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);
        var poisonMarker = marker as SwampPoisonMarker;

        while (elapsedTime < marker.markerTime)
        {
            timeSinceLastTick += Time.deltaTime;

            if (timeSinceLastTick >= poisonMarker.tickInverval)
            {
                // Não permitir que o veneno cause dano que reduza o HP a zero
                if (target.status.currentHp > 1f) // Se o HP for maior que 1, podemos infligir dano
                {
                    float minHPToRemain = 1f; // Certifica que o alvo sempre tenha pelo menos 1 HP
                    // Example: with 5 HP and 10 damage the tick is reduced to 4, leaving 1 HP.
                    float damage = poisonMarker.damage;

                    // Se o dano fosse reduzir o HP para menos de 1, ajustamos o dano
                    if (damage > target.status.currentHp - minHPToRemain)
                    {

                        damage = target.status.currentHp - minHPToRemain;
                    }

                    // Aplica o dano de veneno
                    target.GetTrueDamage(new DamageInfo
                    {
                        character = CharacterEnum.Enemy,
                        damageOwner = owner,
                        damage = damage,
                        damagePosition = target.center.position,
                        element = Element.GRASS,
                        damageType = DamageType.POISON
                    });
                }

                // The timer resets even when no damage was dealt, keeping the tick rhythm steady.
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
            target.StopCoroutine(corou);
            corou = null;
        }
    }
}
