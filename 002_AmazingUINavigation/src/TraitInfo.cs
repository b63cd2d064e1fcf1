/*
 * Fills one trait panel with the trait's name, description, icon, threshold numbers and the heads
 * of the characters that carry it. Setup and SetupMenu share the same steps, but SetupMenu hides
 * every icon slot first and requires numbersText, while Setup leaves unused slots as they were.
 * Characters come from DataCarrier's list and are tinted by their state against PlayersManager's
 * in-game list.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TraitInfo : MonoBehaviour
{
    public TextMeshProUGUI traitName;
    public TextMeshProUGUI numbersText;
    public Image traitImage;
    public TextMeshProUGUI traitDescription;

    public GameObject iconsAnchor;
    public List<Image> characterIcons;
    public bool showIcons = true;

    /// <summary>
    /// traitData needs at least one entry, since its first quantity is read below.
    /// </summary>
    public void Setup(Trait trait)
    {
        traitName.text = trait.TraitName;
        traitDescription.text = trait.TraitDescription;
        traitImage.sprite = trait.traitIcon;

        // Thresholds are joined with " > " and the trailing separator cut: quantities 2, 4, 6 give
        // "2 > 4 > 6 > ", then "2 > 4 > 6".
        string quantityText = "";
        foreach (TraitData data in trait.traitData)
        {
            quantityText += data.quantity.ToString() + " > ";
        }
        if(numbersText != null)
        numbersText.text = quantityText.Substring(0, quantityText.Length - 3);

        // Keeps enabled characters that have this trait, skipping locked ones that have a special
        // condition, so those stay hidden until unlocked.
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

        // Counts unlocked carriers and compares them with the first threshold.
        int numUnlocked = characters.Where(x => x.unlocked).Count();
        bool noCharacterAvailable = numUnlocked < trait.traitData[0].quantity;

        // The anchor's visibility follows showIcons whether or not icons are filled below.
        if (iconsAnchor)
        {
            iconsAnchor.SetActive(showIcons);
        }

        if (showIcons && characterIcons != null)
        {
            List<Character> charactersIngame = Singleton<PlayersManager>.Instance.GetCharactersIngame();

            int offset = 0;
            for (int i = 0; i < characters.Count; i++)
            {
                // Slots are reused modulo their count: with 3 slots and 5 characters, the fourth
                // and fifth overwrite slots 0 and 1.
                Image characterIcon = characterIcons[offset % characterIcons.Count];
                characterIcon.gameObject.SetActive(true);
                characterIcon.sprite = characters[i].characterHead;

                // Locked characters show as black silhouettes, unlocked ones not in the current
                // game as grey, and those in game as white.
                if(!characters[i].unlocked)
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
        }
    }

    /// <summary>
    /// Same as Setup, but every icon slot is hidden before filling, so leftovers from an earlier
    /// trait never show.
    /// </summary>
    public void SetupMenu(Trait trait)
    {
        traitName.text = trait.TraitName;
        traitDescription.text = trait.TraitDescription;
        traitImage.sprite = trait.traitIcon;

        foreach (Image characterIcon in characterIcons)
        {
            characterIcon.gameObject.SetActive(false);
        }

        string quantityText = "";
        foreach (TraitData data in trait.traitData)
        {
            quantityText += data.quantity.ToString() + " > ";
        }
        // Unlike Setup, this assumes numbersText is assigned.
        numbersText.text = quantityText.Substring(0, quantityText.Length - 3);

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

        if (iconsAnchor)
        {
            iconsAnchor.SetActive(showIcons);
        }

        if (showIcons && characterIcons != null)
        {
            List<Character> charactersIngame = Singleton<PlayersManager>.Instance.GetCharactersIngame();

            int offset = 0;
            for (int i = 0; i < characters.Count; i++)
            {
                Image characterIcon = characterIcons[offset % characterIcons.Count];
                characterIcon.gameObject.SetActive(true);
                characterIcon.sprite = characters[i].characterHead;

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
        }

        int numUnlocked = characters.Where(x => x.unlocked).Count();
        bool noCharacterAvailable = numUnlocked < trait.traitData[0].quantity;
    }
}
