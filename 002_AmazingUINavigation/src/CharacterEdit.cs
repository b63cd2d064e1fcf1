/*
 * Singleton exposing two PokemonScriptable slots, an Actor and a Sprite.
 */
using UnityEngine;

public class CharacterEdit : Singleton<CharacterEdit>
{
    public PokemonScriptable character;
    public PokemonScriptable anotherCharacter;
    public Actor actor;
    public Sprite oldShadow;
}
