/*
 * Drives one upgrade card in a level-up choice: StartUpgrade fills it for either a plain upgrade
 * or a character skill upgrade, and UpdateLevels lays out the level pips. Each enable restarts a
 * 0.6 s real-time intro during which select, deselect and hover are ignored; when it ends the card
 * grows or settles depending on whether its button is the EventSystem's current selection.
 * Selecting grows the card and then pulses it endlessly, and deselecting kills those tweens and
 * eases it back to normal scale. Tweens use unscaled time, so the card animates even with the time
 * scale at zero.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class UpgradePrefab : MonoBehaviour
{
    public TextMeshProUGUI ownerName;
    public TextMeshProUGUI itemName;
    public Image upgradeSprite;

    public GameObject characters;

    public TextMeshProUGUI skillName;
    public TextMeshProUGUI skillDescription;
    public Button upgradeButton;

    /// <summary>
    /// Indexed by UpgradeSkill.selectedOption, so that option must be below the list's count.
    /// </summary>
    public List<Color> upgradeColors = new List<Color>
    {
        Color.yellow,
        Color.green,
        Color.blue
    };

    /// <summary>
    /// Index 0 backs plain upgrades; skill upgrades index this list by the character's element
    /// value.
    /// </summary>
    public List<Sprite> upgradeBacks = new List<Sprite>();

    /// <summary>
    /// Each entry needs a fill image as child 0; index 9 serves as the max-level marker, so at
    /// least ten entries are required.
    /// </summary>
    [SerializeField] private GameObject[] levelObjects;

    public bool initialAnim = false;

    public void OnEnable()
    {
        // Stopping the old intro lets each enable restart the 0.6 s window; DOKill and the scale
        // reset drop any grow or pulse left from before.
        StopAllCoroutines();
        StartCoroutine(EnableRoutine());
        transform.DOKill();
        transform.localScale = Vector3.one;
    }

    public IEnumerator EnableRoutine()
    {
        initialAnim = true;

        yield return new WaitForSecondsRealtime(0.6f);
        initialAnim = false;
        if(EventSystem.current.currentSelectedGameObject == upgradeButton.gameObject)
        {
            OnSelect();
        }
        else
        {
            OnDeselect();
        }
    }
    public void StartUpgrade(Upgrade upgrade)
    {
        // Overloads bind by static type, so an UpgradeSkill passed as Upgrade would land here;
        // this check routes it to the skill overload.
        if (upgrade is UpgradeSkill us)
        {
            StartUpgrade(us);
            return;
        }


        GetComponent<Image>().sprite = upgradeBacks[0];
        itemName.gameObject.SetActive(true);
        ownerName.gameObject.SetActive(false);
        itemName.text = LocalizationManager.GetTranslation(upgrade.upgradeName);
        upgradeSprite.enabled = true;
        characters.SetActive(false);

        upgradeSprite.sprite = upgrade.upgradeImage;
        characters.SetActive(false);
        skillName.text = LocalizationManager.GetTranslation("Upgrades/LEVEL UP!");
        skillDescription.text = LocalizationManager.GetTranslation(upgrade.description);
        // Plain upgrades fill pips up to the level being bought, currentLevel + 1; the skill
        // overload passes currentLevel unchanged.
        UpdateLevels(upgrade.maxLevel, upgrade.currentLevel + 1);
    }
    public void StartUpgrade(UpgradeSkill upgrade)
    {
        var character = upgrade.character;
        GetComponent<Image>().sprite = upgradeBacks[(int)character.characterElement];
        itemName.gameObject.SetActive(false);
        ownerName.gameObject.SetActive(true);
        ownerName.text = LocalizationManager.GetTranslation(character.characterName);
        upgradeSprite.enabled = false;
        characters.SetActive(true);

        foreach (Transform child in characters.transform)
        {
            child.gameObject.SetActive(false);
        }
        // Children of characters must follow the characterEnum order; the matching child is the
        // only one left active.
        characters.transform.GetChild((int)character.characterEnum).gameObject.SetActive(true);

        skillName.text = LocalizationManager.GetTranslation("Upgrades/LEVEL UP!");
        // The text combines the first skill's upgrade description with the upgrade's extra text on
        // a second line.
        skillDescription.text = LocalizationManager.GetTranslation(upgrade.character.character.status.skills[0].skill.upgradeDescription) + "\n" + LocalizationManager.GetTranslation(upgrade.upgradeExtraText);

        UpdateLevels(upgrade.maxLevel, upgrade.currentLevel,upgrade);
    }

    public void UpdateLevels(int maxLevel, int currentLevel)
    {
        // Reset state and deactivate all
        foreach (var item in levelObjects)
        {
            item.transform.GetChild(0).GetComponent<Image>().DOKill();
            item.transform.GetChild(0).GetComponent<Image>().color = Color.white;

            item.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Regular pips stop at maxLevel - 1: with maxLevel 4 three pips show, and with
        // currentLevel 2 the first two are filled; the last level is marked by levelObjects[9].
        int activeCount = Mathf.Min(maxLevel - 1, levelObjects.Length);
        for (int i = 0; i < levelObjects.Length; i++)
        {
            bool isActive = i < activeCount;
            levelObjects[i].SetActive(isActive);

            if (isActive)
            {
                // Highlight all objects up to currentLevel, not currentLevel - 1
                levelObjects[i].transform.GetChild(0).gameObject.SetActive(i  < currentLevel);
            }
        }

        // Runs after the loop, so it overrides that loop's settings for index 9: always shown,
        // filled only when currentLevel equals maxLevel.
        levelObjects[9].SetActive(true);
        levelObjects[9].transform.GetChild(0).gameObject.SetActive(maxLevel == currentLevel);

        // The highest filled pip, index 9 when filled, blinks between white and red endlessly; the
        // DOKill at the top stops an earlier blink before the pips are redrawn.
        var lastActive = GetLastActiveChild();
        var obj = lastActive != null ? lastActive.transform.GetChild(0).gameObject : null;

        if(obj != null)
        obj.GetComponent<Image>().DOColor(Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    /// <summary>
    /// Same pip layout as the other overload, but the blink colour comes from the selected option.
    /// </summary>
    public void UpdateLevels(int maxLevel, int currentLevel,UpgradeSkill upgradeSkill)
    {
        // Reset state and deactivate all
        foreach (var item in levelObjects)
        {
            item.transform.GetChild(0).GetComponent<Image>().DOKill();
            item.transform.GetChild(0).GetComponent<Image>().color = Color.white;

            item.transform.GetChild(0).gameObject.SetActive(false);
        }

        int activeCount = Mathf.Min(maxLevel - 1, levelObjects.Length);
        for (int i = 0; i < levelObjects.Length; i++)
        {
            bool isActive = i < activeCount;
            levelObjects[i].SetActive(isActive);

            if (isActive)
            {
                // Highlight all objects up to currentLevel, not currentLevel - 1
                levelObjects[i].transform.GetChild(0).gameObject.SetActive(i < currentLevel);
            }
        }

        levelObjects[9].SetActive(true);
        levelObjects[9].transform.GetChild(0).gameObject.SetActive(maxLevel == currentLevel);

        var lastActive = GetLastActiveChild();
        var obj = lastActive != null ? lastActive.transform.GetChild(0).gameObject : null;

        if (obj != null)
            obj.GetComponent<Image>().DOColor(upgradeColors[upgradeSkill.selectedOption], 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);

        // Pips whose position in upgradeIndexes holds the selected option get that option's
        // colour: with indexes [1,0,1] and option 1, pips 0 and 2 are tinted.
        if(upgradeSkill.skill != null)
        {
            for (int i = 0; i < upgradeSkill.skill.upgradeIndexes.Count; i++)
            {
                if (upgradeSkill.selectedOption == upgradeSkill.skill.upgradeIndexes[i])
                {
                    levelObjects[i].transform.GetChild(0).GetComponent<Image>().color = upgradeColors[upgradeSkill.selectedOption];
                }
            }
        }
    }

    public void OnSelect()
    {
        // Ignored during the intro; EnableRoutine applies the right state when it ends.
        if (initialAnim)
            return;
        AnimateCard();
    }

    public void OnDeselect()
    {
        if (initialAnim)
            return;
        // Killing the transform's tweens stops both the grow and the endless pulse before easing
        // back.
        DOTween.Kill(transform);
        transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
    }

    public void OnHover()
    {
        if (initialAnim)
            return;
        // Hover selects the button, making it the EventSystem selection that EnableRoutine checks.
        upgradeButton.Select();
    }

    private void AnimateCard()
    {
        // Grow
        Vector3 originalScale = transform.localScale;
        float growFactor = 1.1f;      // How big it grows
        float pulseScale = 1.05f;    // How much it pulses
        float pulseDuration = 1f;    // Speed of pulse

        transform.DOScale(originalScale * growFactor, 0.5f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            transform.DOScale(originalScale * pulseScale, pulseDuration).SetUpdate(true).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        });

    }

    /// <summary>
    /// Scans from the end for the first entry whose fill child is active, returning null when no
    /// pip is filled.
    /// </summary>
    public GameObject GetLastActiveChild()
    {
        for (int i = levelObjects.Length - 1; i >= 0; i--)
        {
            if (levelObjects[i].transform.GetChild(0).gameObject.activeSelf)
            {
                return levelObjects[i];
            }
        }

        return null;
    }
}
