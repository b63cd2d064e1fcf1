/*
 * UI box that shows either skill cooldowns on one or two fill bars, or an item image with a row of
 * level pips. Awake hides every optional part, and an Initialize overload then reveals what
 * applies. Update keeps the cooldown fills following the stored skills' timers every frame. Pips
 * come from a five- or ten-pip parent and are coloured from levelVariantColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleBoxLevel : MonoBehaviour
{
    [Header("Visuals")]
    public GameObject characters;
    public Image itemImage;
    public Transform fiveLevelsParent;
    public Transform tenLevelsParent;
    public List<Image> levels = new();
    public List<Color> levelVariantColor = new();
    public List<SkillStruct> skill = new();

    [Header("Sliders")]
    public Image primarySlider;
    public Slider secondarySlider;
    public Image secondarySliderFill;

    public void InitializeSliders(List<SkillStruct> skills)
    {
        skill = skills;
        if (skill.Count <= 0) return;
        // The fill is timer / Cooldown, e.g. 1.5 of 3 seconds shows half. A zero Cooldown gives an
        // infinite or NaN fill.
        primarySlider.fillAmount = skill[0].timer / skill[0].Cooldown;
        primarySlider.color = Singleton<DataCarrier>.Instance.GetElementColor(skills[0].skill.element);
        if (skill.Count > 1)
        {
            secondarySlider.transform.parent.gameObject.SetActive(true);
            secondarySlider.value = skill[1].timer / skill[1].Cooldown;
            secondarySliderFill.color = Singleton<DataCarrier>.Instance.GetElementColor(skills[0].skill.element);
        }
    }

    public void InitializeLevels(int maxLevel, int currentLevel)
    {
        // Any maxLevel other than 10 uses the five-pip parent.
        Transform parentl = maxLevel == 10 ? tenLevelsParent : fiveLevelsParent;
        parentl.gameObject.SetActive(true);
        // Starts from an empty pip list so repeated calls collect each child once.
        levels.Clear();
        foreach (Transform child in parentl)
        {
            levels.Add(child.GetComponent<Image>());
            child.gameObject.SetActive(false);
        }
        UpdatePoints(currentLevel);
    }

    public void InitializeLevels(int maxLevel, List<int> upgradeIndexes)
    {
        Transform parentl = maxLevel == 10 ? tenLevelsParent : fiveLevelsParent;
        parentl.gameObject.SetActive(true);
        foreach (Transform child in parentl)
        {
            levels.Add(child.GetComponent<Image>());
            child.gameObject.SetActive(false);
        }
        UpdatePoints(upgradeIndexes);
    }

    /// <summary>
    /// Shows the first quantity pips, all in levelVariantColor[0], e.g. three pips for quantity 3.
    /// Hidden pips are recoloured too.
    /// </summary>
    public void UpdatePoints(int quantity)
    {
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].gameObject.SetActive(i < quantity);
            levels[i].color = levelVariantColor[0];
        }
    }

    /// <summary>
    /// Pip i is shown and coloured by the variant index in upgradeIndexes[i], so every entry must
    /// index into levelVariantColor. Hidden pips keep their old colour.
    /// </summary>
    public void UpdatePoints(List<int> upgradeIndexes)
    {
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].gameObject.SetActive(i < upgradeIndexes.Count);
            if (i < upgradeIndexes.Count)
                levels[i].color = levelVariantColor[upgradeIndexes[i]];
        }
    }

    private void Awake()
    {
        fiveLevelsParent.gameObject.SetActive(false);
        tenLevelsParent.gameObject.SetActive(false);
        primarySlider.fillAmount = 0f;
        secondarySlider.transform.parent.gameObject.SetActive(false);
        characters.gameObject.SetActive(false);
        itemImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes only the fill amounts each frame; colours and pips keep what initialisation set,
    /// and with no skills nothing happens.
    /// </summary>
    private void Update()
    {
        if (skill.Count <= 0) return;
        primarySlider.fillAmount = skill[0].timer / skill[0].Cooldown;
        if (skill.Count > 1)
            secondarySlider.value = skill[1].timer / skill[1].Cooldown;
    }

    /// <summary>
    /// Needs at least one skill, because skill[0] supplies the pip colours and the character child
    /// to show.
    /// </summary>
    public void Initialize(List<SkillStruct> skills)
    {
        InitializeSliders(skills);
        UpdatePoints(skill[0].skill.upgradeIndexes);
        //Mostra somente o correspondente ao index
        foreach (Transform child in characters.transform)
        {
            child.gameObject.SetActive(false);
        }
        // characterIndex doubles as a child index, so the children of characters must be ordered
        // to match; every other child stays hidden.
        characters.transform.GetChild((int)skill[0].skill.characterIndex).gameObject.SetActive(true);
    }
    public void Initialize(PassiveUpgrade passiveUpgrade)
    {
        itemImage.gameObject.SetActive(true);
        itemImage.sprite = passiveUpgrade.upgrade.upgradeImage;
        InitializeLevels(passiveUpgrade.maxLevel, passiveUpgrade.currentLevel);
    }

    public void Initialize(Relic relic, List<SkillStruct> skills)
    {
        itemImage.gameObject.SetActive(true);
        itemImage.sprite = relic.relicSprite;
        // Only a SkillRelic gets cooldown bars, with the primary fill forced to white over the
        // element colour set in InitializeSliders.
        if (relic is SkillRelic)
        {
            InitializeSliders(skills);
            primarySlider.color = Color.white;
        }
    }
}
