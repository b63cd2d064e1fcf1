/*
 * Selection card offering one upgrade. StartUpgrade branches on the upgrade type. A plain upgrade
 * shows its image, a generic back, its translated name and description, and pips previewing the
 * next level. A skill upgrade shows the character visual, a back chosen by the character's
 * element, and pips at the current level; at max level 10 it also gets an option-coloured border
 * and per-upgrade pip sprites. The click handler is replaced on each setup, so it applies the
 * upgrade, plays a sound and closes the menus. While initialAnim is true, the select, deselect and
 * hover overrides skip the base behaviour.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSelectionCard : BaseSelectionCard
{
    public Image upgradeSprite;

    public CharacterVisualSelector characterVisualSelector;

    /// <summary>
    /// Indexed by the skill upgrade's selectedOption, which also indexes levelIconsSprites for the
    /// blinking pip.
    /// </summary>
    public List<Color> borderColors = new List<Color>();

    private NewUpgradeCardSelectionMenu newUpgradeCardSelectionMenu;

    private Character character;

    public void StartUpgrade(Upgrade upgrade, Player player)
    {
        initialAnim = true;
        // Because the cast result has static type UpgradeSkill, the call below resolves to the
        // skill overload rather than back to this one.
        UpgradeSkill upgradeSkill = upgrade as UpgradeSkill;
        if (upgradeSkill != null)
        {
            StartUpgrade(upgradeSkill, player);
            return;
        }

        // Non-skill upgrades always use the first back sprite.
        GetComponent<Image>().sprite = upgradeBacks[0];
        TopName.text = LocalizationManager.GetTranslation(upgrade.upgradeName);
        upgradeSprite.enabled = true;
        characterVisualSelector.gameObject.SetActive(value: false);
        upgradeSprite.sprite = upgrade.upgradeImage;
        YellowName.text = LocalizationManager.GetTranslation("Upgrades/LEVEL UP!");
        Description.text = LocalizationManager.GetTranslation(upgrade.description);
        // Clearing the listeners stops a reused card from also firing the handler of an upgrade it
        // showed before.
        cardButton.onClick.RemoveAllListeners();
        cardButton.onClick.AddListener(delegate
        {
            // Clicks are ignored while the trait info menu is open.
            if (!Singleton<UIManager>.Instance.traitInfoMenu.activeInHierarchy)
            {
                upgrade.ApplyUpgrade(player);
                Singleton<AudioManager>.Instance.PlaySfx(8);
                Singleton<UIManager>.Instance.CloseMenus();
            }
        });
        // Passes currentLevel + 1 to preview the level after picking: at current level 2, three
        // pips fill and the third blinks.
        UpdateLevels(upgrade.maxLevel, upgrade.currentLevel + 1);
    }

    public void StartUpgrade(UpgradeSkill upgrade, Player player)
    {
        initialAnim = true;
        Character character = upgrade.character;
        // The element's enum value indexes the backs, so upgradeBacks needs an entry for each
        // element value.
        GetComponent<Image>().sprite = upgradeBacks[(int)character.characterElement];
        TopName.text = LocalizationManager.GetTranslation(character.characterName);
        upgradeSprite.enabled = false;
        characterVisualSelector.gameObject.SetActive(value: true);
        characterVisualSelector.Setup(character.characterEnum);
        YellowName.text = LocalizationManager.GetTranslation("Upgrades/LEVEL UP!");
        // Combines the upgrade text of the character's first skill with the upgrade's extra text
        // on a new line.
        Description.text = LocalizationManager.GetTranslation(upgrade.character.character.status.skills[0].skill.upgradeDescription) + "\n" + LocalizationManager.GetTranslation(upgrade.upgradeExtraText);
        cardButton.onClick.RemoveAllListeners();
        cardButton.onClick.AddListener(delegate
        {
            upgrade.ApplyUpgrade(player);
            Singleton<AudioManager>.Instance.PlaySfx(8);
            Singleton<UIManager>.Instance.CloseMenus();
        });
        // The skill path passes currentLevel unchanged, without the + 1 used for plain upgrades.
        if (upgrade.maxLevel == 10)
        {
            UpdateLevels(upgrade.maxLevel, upgrade.currentLevel, upgrade);
        }
        else
        {
            UpdateLevels(upgrade.maxLevel, upgrade.currentLevel);
        }
    }

    public void UpdateLevels(int maxLevel, int currentLevel)
    {
        // Every pip is first reset: looping fades killed, colour restored, hidden and given the
        // default sprite.
        foreach (GameObject levelIcon in levelIcons)
        {
            levelIcon.transform.GetChild(0).GetComponent<Image>().DOKill();
            levelIcon.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            levelIcon.transform.GetChild(0).gameObject.SetActive(value: false);
            levelIcon.transform.GetChild(0).GetComponent<Image>().sprite = levelIconsSprites[0];
        }
        for (int i = 0; i < levelIcons.Count; i++)
        {
            bool shown = i < maxLevel;
            levelIcons[i].SetActive(shown);
            if (shown)
            {
                levelIcons[i].transform.GetChild(0).gameObject.SetActive(i < currentLevel);
            }
        }
        // The last filled pip blinks, fading alpha to 0.1 over 1 s and back again forever. The
        // independent update keeps it running while timeScale is 0.
        GameObject lastPip = GetLastActiveChild().transform.GetChild(0).gameObject;
        if (lastPip != null)
        {
            lastPip.GetComponent<Image>().DOFade(0.1f, 1f).SetLoops(-1, LoopType.Yoyo)
                .SetUpdate(isIndependentUpdate: true);
        }
        cardBorder.color = Color.white;
    }

    public void UpdateLevels(int maxLevel, int currentLevel, UpgradeSkill upgradeSkill)
    {
        foreach (GameObject levelIcon in levelIcons)
        {
            levelIcon.transform.GetChild(0).GetComponent<Image>().DOKill();
            levelIcon.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            levelIcon.transform.GetChild(0).gameObject.SetActive(value: false);
            // Restores scale that an earlier call may have set to 1.1 on the previous last pip.
            levelIcon.transform.localScale = Vector3.one;
        }
        for (int i = 0; i < levelIcons.Count; i++)
        {
            bool shown = i < maxLevel;
            levelIcons[i].SetActive(shown);
            if (shown)
            {
                levelIcons[i].transform.GetChild(0).gameObject.SetActive(i < currentLevel);
            }
        }
        GameObject lastPip = GetLastActiveChild().transform.GetChild(0).gameObject;
        // A null upgradeSkill falls back to option 0.
        int option = ((upgradeSkill == null) ? 0 : upgradeSkill.selectedOption);
        cardBorder.color = borderColors[option];
        if (upgradeSkill != null)
        {
            // Already-applied levels take the sprite of the option recorded for them, overriding
            // the defaults.
            for (int j = 0; j < upgradeSkill.skill.upgradeIndexes.Count; j++)
            {
                levelIcons[j].transform.GetChild(0).GetComponent<Image>().DOKill();
                levelIcons[j].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                levelIcons[j].transform.GetChild(0).GetComponent<Image>().sprite = levelIconsSprites[upgradeSkill.skill.upgradeIndexes[j]];
            }
        }
        if (lastPip != null)
        {
            // The pending pip shows the currently selected option's sprite, blinks twice as fast
            // as in the plain variant, and its icon is enlarged by 10%.
            lastPip.GetComponent<Image>().sprite = levelIconsSprites[option];
            lastPip.GetComponent<Image>().DOFade(0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo)
                .SetUpdate(isIndependentUpdate: true);
            lastPip.transform.parent.localScale = Vector3.one * 1.1f;
        }
    }

    /// <summary>
    /// Scans from the end for the first icon whose pip is itself active (activeSelf ignores
    /// parents), and returns null if none is.
    /// </summary>
    public GameObject GetLastActiveChild()
    {
        for (int i = levelIcons.Count - 1; i >= 0; i--)
        {
            if (levelIcons[i].transform.GetChild(0).gameObject.activeSelf)
            {
                return levelIcons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Selection effects are suppressed while initialAnim is set.
    /// </summary>
    public override void OnSelect()
    {
        if (!initialAnim)
        {
            base.OnSelect();
        }
    }

    public override void OnDeselect()
    {
        if (!initialAnim)
        {
            base.OnDeselect();
        }
    }

    public override void OnHover()
    {
        if (!initialAnim)
        {
            base.OnHover();
        }
    }
}
