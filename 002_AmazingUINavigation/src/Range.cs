/*
 * Shows a coloured range indicator in front of the player, only for the Kiara and Zippy
 * characters. Initialize must be called from elsewhere. It caches the player, hides the object for
 * any other character, and tints and sizes the sprite from the character's element and identity.
 * After that, Update keeps the indicator at distance units along the player's aim direction from
 * the player's centre.
 */
using UnityEngine;

public class Range : Singleton<Range>
{
    SpriteRenderer rend;
    Player target;
    public float distance;

    public void Initialize()
    {
        Character charac = Singleton<GameManager>.Instance.player.character;
        target = Singleton<GameManager>.Instance.player;
        if (charac.characterEnum != CharacterEnum.Kiara && charac.characterEnum != CharacterEnum.Zippy)
        {
            // For other characters the object is deactivated, so Update never runs to move it.
            gameObject.SetActive(false);
            return;
        }
        rend = GetComponent<SpriteRenderer>();
        rend.gameObject.SetActive(true);
        rend.color = Singleton<DataCarrier>.Instance.GetElementColor(charac.characterElement);
        if (charac.characterEnum == CharacterEnum.Kiara)
        {
            // Kiara's indicator is scaled to 3.5. Zippy's indicator is scaled to 5.
            rend.transform.localScale = new Vector3(3.5f, 3.5f, 1);
        }

        if (charac.characterEnum == CharacterEnum.Zippy)
        {
            rend.transform.localScale = new Vector3(5, 5, 1);
        }
    }

    void Update()
    {
        // Update does nothing until Initialize has set the target.
        if (target == null) return;
        // For example, with aimDir (1, 0) and distance 2, the indicator sits two units to the
        // right of the player's centre.
        transform.position = target.center.position + ((Vector3)target.aimDir * distance);
    }
}
