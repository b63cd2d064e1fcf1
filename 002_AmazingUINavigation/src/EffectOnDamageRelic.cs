/*
 * Gives each player a limited number of emergency triggers. On every damage event from the actor
 * the relic was applied to, it checks whether that player's GetHPAlphaValue is at or under
 * hpThreshold and activations remain. If so, it spawns the visual, applies all effects to that
 * player and spends one activation.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/EffectOnDamageRelic", order = 1)]
public class EffectOnDamageRelic : Relic
{
    [SerializeReference]
    public List<BaseEffect> effects = new();

    Actor actor;

    [Range(0f, 1f)] public float hpThreshold = 0.3f;
    public int maxActivations = 2;

    /// <summary>
    /// Counters exist only for player indexes 0 and 1; any other index is ignored in OnGetDamage.
    /// </summary>
    private int[] remainingActivationsPerPlayer = new int[2];

    public override void ApplyRelic(Actor actor)
    {
        this.actor = actor;
        // Applying the relic resets the counters of both players to maxActivations, not only this
        // actor's.
        for (int i = 0; i < remainingActivationsPerPlayer.Length; i++)
        {
            remainingActivationsPerPlayer[i] = maxActivations;
        }

        actor.status.onGetDamage.AddListener(OnGetDamage);
    }

    public void OnGetDamage(float dano, Actor damagedActor)
    {
        Player player = damagedActor.GetComponent<Player>();
        if (player == null) return;

        int playerIndex = player.playerIndex;
        if (playerIndex < 0 || playerIndex >= remainingActivationsPerPlayer.Length)
            return;

        // Example with maxActivations 2: the first two hits that leave the value at or under
        // hpThreshold trigger, and later hits do nothing.
        if (player.status.GetHPAlphaValue() <= hpThreshold &&
            remainingActivationsPerPlayer[playerIndex] > 0)
        {
            SpawnVisual(damagedActor);
            foreach (var item in effects)
            {
                item.Apply(damagedActor);
            }
            remainingActivationsPerPlayer[playerIndex]--;
            Debug.Log($"Relíquia ativada para o player {playerIndex}. Ativações restantes: {remainingActivationsPerPlayer[playerIndex]}");
        }
    }
}
