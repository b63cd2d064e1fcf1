/*
 * Shows a trait's level on a badge and opens a shared TraitInfo popup for it. Init checks the
 * trait, writes the level, sets the icon and picks a badge sprite and tint from the trait's
 * threshold list, then hides the popup. The threshold list is ordered by quantity, and the helpers
 * compare the level against those quantities to find the next threshold or a badge tier.
 * OpenTraitInfo and CloseTraitInfo show and hide the popup next to this element.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TraitUI : MonoBehaviour
{
    public Image badgeImage;
    public TextMeshProUGUI traitLevel;
    public Image sprite;
    public Image levelContainer;

    public List<Sprite> badges = new List<Sprite>();

    public Trait myTrait;
    public TraitInfo myTraitInfo;


    public void Init(Trait trait, int level)
    {
        // A trait with no threshold entries is logged and left unrendered, since the badge and
        // level logic read traitData.
        if (trait == null || trait.traitData == null || trait.traitData.Count == 0)
        {
            Debug.LogError("Trait data is missing or invalid.");
            return;
        }

        // Initialize references
        myTrait = trait;

        // Update trait level text
        traitLevel.text = level.ToString();

        // Update values
        UpdateTraitValues(trait, level);

        // Set trait sprite
        sprite.sprite = trait.traitIcon;

        // Update badge based on trait level and quantity
        UpdateBadges(trait, level);

        // Starts hidden so the popup appears only through OpenTraitInfo.
        myTraitInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Computes the next-threshold text for the trait; its result is not stored.
    /// </summary>
    private void UpdateTraitValues(Trait trait, int level)
    {
        GetTraitLevelText(trait.traitData, level);
    }

    private string GetTraitLevelText(List<TraitData> traitData, int level)
    {
        int nextLevel = GetNextLevel(traitData, level);
        // With thresholds 2, 4, 6 and level 3 this gives "> 4"; at level 6 or above it gives "".
        return nextLevel == -1 ? "" : string.Format("> {0}", nextLevel);
    }

    /// <summary>
    /// Returns the first quantity above level, which assumes traitData is sorted ascending; -1
    /// means no higher threshold exists.
    /// </summary>
    private int GetNextLevel(List<TraitData> traitData, int level)
    {
        for (int i = 0; i < traitData.Count; i++)
        {
            if (level < traitData[i].quantity)
            {
                return traitData[i].quantity;
            }
        }
        return -1; // Maximum level reached
    }

    /// <summary>
    /// Resets to the default badge and white tint, then switches only when the level equals a
    /// threshold exactly: with thresholds 2, 4, 6, level 4 uses the second entry and level 5 keeps
    /// the default.
    /// </summary>
    private void UpdateBadges(Trait trait, int level)
    {
        badgeImage.sprite = badges[0];
        sprite.color = Color.white;
        // The level number is shown only above level 1.
        levelContainer.gameObject.SetActive(level > 1);

        if (level > 1)
        {
            foreach (var trait_badge in trait.traitData)
            {
                // If several entries share a quantity, the last match wins.
                if (level == trait_badge.quantity)
                {
                    badgeImage.sprite = trait_badge.levelIcon;
                    sprite.color = trait_badge.traitColor;
                }
            }
        }
    }

    /// <summary>
    /// Maps a level to a tier from 0 to 3 by where it falls among up to five thresholds; lists of
    /// other sizes, and level 1, give 0. With thresholds 2, 4, 6, level 5 falls before the third
    /// threshold and gives tier 2.
    /// </summary>
    private int GetBadgeLevel(List<TraitData> traitData, int level)
    {
        if (level == 1)
        {
            return 0;
        }
        else if (traitData.Count == 1)
        {
            if (level < traitData[0].quantity)
            {
                return 0;
            }
            else
            {
                return 3;
            }
        }
        else if (traitData.Count == 2)
        {
            if (level < traitData[0].quantity)
            {
                return 0;
            }
            else if (level < traitData[1].quantity)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
        else if (traitData.Count == 3)
        {
            if (level < traitData[0].quantity)
            {
                return 0;
            }
            else if (level < traitData[1].quantity)
            {
                return 1;
            }
            else if (level < traitData[2].quantity)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
        else if (traitData.Count == 4)
        {
            if (level < traitData[0].quantity)
            {
                return 0;
            }
            else if (level < traitData[1].quantity)
            {
                return 1;
            }
            else if (level < traitData[2].quantity)
            {
                return 1;
            }
            else if (level < traitData[3].quantity)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
        else if (traitData.Count == 5)
        {
            if (level < traitData[0].quantity)
            {
                return 0;
            }
            else if (level < traitData[1].quantity)
            {
                return 1;
            }
            else if (level < traitData[2].quantity)
            {
                return 1;
            }
            else if (level < traitData[3].quantity)
            {
                return 2;
            }
            else if (level < traitData[4].quantity)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        return 0;
    }

    public void OpenTraitInfo()
    {
        myTraitInfo.gameObject.SetActive(true);
        // Places the popup 150 units right and up of this element, in the same position space,
        // then fills it with this trait.
        myTraitInfo.GetComponent<RectTransform>().position = GetComponent<RectTransform>().position + new Vector3(150, 150, 0);
        myTraitInfo.SetupMenu(myTrait);
    }

    public void CloseTraitInfo()
    {
        myTraitInfo.gameObject.SetActive(false);
    }
}
