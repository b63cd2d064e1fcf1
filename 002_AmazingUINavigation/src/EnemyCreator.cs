/*
 * Inspector-held monster data: a name, base sprite, example animator and CharacterEdit.
 */
using UnityEngine;

public class EnemyCreator : MonoBehaviour
{
    public string MonsterName;

    public Sprite baseSprite;
    public Animator animatorExemple;

    public CharacterEdit characterEdit;
}
