/*
 * Fills one trait panel and reports whether it should be shown at all. The trait icon turns yellow
 * when the player's own count for it is above 1. Characters that carry the trait are gathered as
 * in the other trait panels, and their heads fill the icon slots, tinted by lock and in-game
 * state.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TraitInfoNew : MonoBehaviour
{
    public TextMeshProUGUI traitName;
    public Image traitImage;
    public TextMeshProUGUI traitDescription;
    public List<Image> characterIcons;

    public bool Setup(Trait trait)
    {
        // myTraits maps a trait to a count; the key is checked before indexing.
        var traits = Singleton<PlayersManager>.Instance.myTraits;

        traitName.text = trait.TraitName;
        traitDescription.text = trait.TraitDescription;
        traitImage.sprite = trait.traitIcon;
        traitImage.color = traits.ContainsKey(trait) && traits[trait] > 1 ? Color.yellow : Color.white;

        // Keeps enabled carriers of the trait, dropping locked ones that have a special condition.
        List<Character> characters = new List<Character>();
        foreach (Character character in Singleton<DataCarrier>.Instance.characterInfo.characterList)
        {
            if (character.traits.Contains(trait) && character.IsEnabled())
            {
                if (character.HasSpecialCondition() && !character.unlocked)
                {
                    continue;
                }

                characters.Add(character);
            }
        }

        // Returning false before touching the icons lets the caller hide the whole panel.
        if (characters.Count < 1)
        {
            return false;
        }

        foreach (Image characterIcon in characterIcons)
        {
            characterIcon.gameObject.SetActive(false);
        }

        List<Character> charactersIngame = Singleton<PlayersManager>.Instance.GetCharactersIngame();

        int offset = 0;
        for (int i = 0; i < characters.Count; i++)
        {
            // Slot index wraps, so more characters than slots overwrite the earliest slots.
            Image characterIcon = characterIcons[offset % characterIcons.Count];
            characterIcon.gameObject.SetActive(true);
            characterIcon.sprite = characters[i].characterHead;

            // Black for locked, grey for unlocked but not in game, white for in game.
            if (!characters[i].unlocked)
            {
                characterIcon.color = Color.black;
            }
            else if (!charactersIngame.Contains(characters[i]))
            {
                characterIcon.color = new Color(0.4f, 0.4f, 0.4f, 1);
            }
            else
            {
                characterIcon.color = Color.white;
            }

            offset++;
        }

        return true;
    }
}
