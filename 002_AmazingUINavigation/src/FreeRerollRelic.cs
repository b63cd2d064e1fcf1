/*
 * Gives a player a chance, between 0 and 1, of getting one reroll back each time they reroll.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/FreeRerollRelic", order = 1)]
public class FreeRerollRelic : Relic
{
    [Range(0, 1f)] public float chance;

    public override void ApplyRelic(Actor actor)
    {
        Player player = (actor as Player);

        if (player != null)
        {
            player.onReroll.AddListener(OnReroll);
        }
    }
    public void OnReroll(Player player)
    {
        if (Utils.RandomChance(chance))
        {
            player.AddReroll(1);
        }
    }
}
