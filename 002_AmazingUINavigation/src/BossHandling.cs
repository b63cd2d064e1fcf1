/*
 * Serializable boss data: BossEnemy chooses its drop by player count, and UnlockCharacterBoss
 * rolls whether a character-unlock boss appears.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

[System.Serializable]
public class BossEnemy
{
    public PokemonScriptable enemy;
    public GameObject drop;
    public GameObject multiplayerAlternativeDrop;

    public Sprite EnemySprite => enemy?.sprite;  

    public GameObject GetDrop()
    {
        // With more than one player and an alternative assigned, the alternative is returned;
        // otherwise the normal drop is returned.
        if (Singleton<PlayersManager>.Instance.playerList.Count > 1 && multiplayerAlternativeDrop != null)
        {
            return multiplayerAlternativeDrop;
        }

        return drop;
    }
}

[System.Serializable]
public class UnlockCharacterBoss
{
    [Range(0f, 1f)]
    public float chance;
    public CharacterEnum character;
    public PokemonScriptable enemy;
    public GameObject drop;

    public bool ShouldAppear()
    {   
        // Appears only while the save flag named after the character enum is false and the chance
        // roll succeeds.
        bool characterAlreadyUnlocked = SaveManager.LoadBool(character.ToString());
        bool calculatedChance = RandomUtils.ExBool(chance);
        return !characterAlreadyUnlocked && calculatedChance;
    }
}
