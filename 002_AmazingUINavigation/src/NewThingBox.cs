/*
 * Fills a popup box for one upgrade. Skill upgrades show the character's translated name and that
 * character's visual, while other upgrades show the upgrade's translated title and image. The
 * description line always shows the level, and a max marker when asked.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewThingBox : MonoBehaviour
{
    public TextMeshProUGUI title;

    public TextMeshProUGUI titleNonLoc;

    public TextMeshProUGUI description;

    public Image upgradeSprite;

    public GameObject characters;

    public CanvasGroup cg;

    public void StartUpgrade(Upgrade upgrade, int level, bool max)
    {
        UpgradeSkill upgradeSkill = upgrade as UpgradeSkill;
        // The two branches toggle opposite pairs of objects, so exactly one title and one visual
        // stay active.
        if (upgradeSkill == null)
        {
            titleNonLoc.gameObject.SetActive(value: false);
            title.gameObject.SetActive(value: true);
            title.text = LocalizationManager.GetTranslation(upgrade.upgradeName);
            characters.SetActive(value: false);
            upgradeSprite.gameObject.SetActive(value: true);
            upgradeSprite.sprite = upgrade.upgradeImage;
        }
        else
        {
            titleNonLoc.gameObject.SetActive(value: true);
            title.gameObject.SetActive(value: false);
            titleNonLoc.text = LocalizationManager.GetTranslation(upgradeSkill.character.characterName);
            upgradeSprite.gameObject.SetActive(value: false);
            characters.SetActive(value: true);
            foreach (Transform character in characters.transform)
            {
                character.gameObject.SetActive(value: false);
            }
            // The child index is the character enum value, so the children of characters must be
            // ordered to match the enum.
            characters.transform.GetChild((int)upgradeSkill.character.characterEnum).gameObject.SetActive(value: true);
        }
        // For level 3 with max true, this gives the translated level label, a space, "3", then "-
        // " and the translated max label; with max false it stops after "3".
        description.text = $"{LocalizationManager.GetTranslation("Menu/level")} {level}" + ((!max) ? "" : ("- " + LocalizationManager.GetTranslation("Menu/max")));
    }
}
