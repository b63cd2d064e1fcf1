using UnityEngine;

public static partial class Scenes
{
    // Each character's creature, as its PokemonScriptable asset holds it: the lobby avatar reads its
    // skin and shadow; a run reads its status and skills.
    static PokemonScriptable Creature(CharacterEnum c)
    {
        var creature = ScriptableObject.CreateInstance<PokemonScriptable>();
        creature.name = c.ToString();
        creature.ID = c.ToString();
        creature.Name = c.ToString();
        creature.status = new ActorStatus();
        creature.skins.Add(new RuntimeAnimatorController { name = c + "Skin" });
        return creature;
    }
}
