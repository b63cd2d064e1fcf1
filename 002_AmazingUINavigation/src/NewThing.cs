/*
 * Fills a panel announcing an upgrade and its level. Plain upgrades show their translated name and
 * image. UpgradeSkill upgrades show the translated character name, hide the image and switch on
 * the matching character child instead.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewThing : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    public Image upgradeSprite;
    public GameObject characters;

    public void StartUpgrade(Upgrade upgrade, int level, bool max)
    {

        UpgradeSkill upgradeSkill = upgrade as UpgradeSkill;

        if (upgradeSkill == null)
        {
            title.text = I2.Loc.LocalizationManager.GetTranslation(upgrade.upgradeName);
            upgradeSprite.enabled = true;
            characters.SetActive(false);
            upgradeSprite.sprite = upgrade.upgradeImage;
            characters.SetActive(false);
        }
        else
        {
            title.text = I2.Loc.LocalizationManager.GetTranslation(upgradeSkill.character.characterName);
            upgradeSprite.enabled = false;
            characters.SetActive(true);

            foreach (Transform child in characters.transform)
            {
                child.gameObject.SetActive(false);
            }

            // Picks the child whose sibling index equals the numeric value of the character's
            // enum, so child order under characters must follow the enum order.
            characters.transform.GetChild((int)upgradeSkill.character.characterEnum).gameObject.SetActive(true);
        }

        // For level 3 with max true this yields "LVL 3- MAX"; with max false, just "LVL 3".
        description.text = string.Format("LVL {0}", level) + (max ? "- MAX" : "");
    }
}
