/*
 * Relic that adds its trait to the shared PlayersManager; player 1 is skipped so the trait is
 * added once.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/TraitRelic", order = 1)]
public class TraitRelic : Relic
{
    public Trait trait;

    public override void ApplyRelic(Actor actor)
    {
        if ((actor as Player).playerIndex == 1)
            return;

        PlayersManager.Instance.AddTrait(trait);
    }


}
