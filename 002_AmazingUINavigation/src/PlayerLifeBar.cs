/*
 * Shows one player's HUD. It covers the health bar with a trailing back bar, the XP bar, level,
 * reroll and defeated-enemy counters, skill level pips and passive upgrade icons. StartGame binds
 * the player, subscribes to damage, upgrade, skill-level and death events, seeds the cached values
 * and draws every text once. After that, Update polls each frame: it sets the bar fills directly
 * but rebuilds a text only when its cached value differs from the live one. All text building
 * shares one StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLifeBar : MonoBehaviour
{
    [Header("Info")]
    private Player player;

    [Header("Skill Upgrades")]
    public List<GameObject> levelIcons;

    public List<Sprite> levelIconsSprites;

    [Header("Upgrades")]
    public List<UpgradeIcon> Upgrades = new List<UpgradeIcon>();

    [Header("UI")]
    public Image hpBar;

    public Image hpBarBack;

    public TextMeshProUGUI hpText;

    public Image xpBar;

    public TextMeshProUGUI lvlText;

    public TextMeshProUGUI diceText;

    public TextMeshProUGUI enemiesText;

    public CharacterVisualSelector charactersVisual;

    /// <summary>
    /// These last-drawn values let Update skip rebuilding strings on frames where nothing changed.
    /// </summary>
    private float cachedCurrentHp;

    private float cachedMaxHp;

    private int cachedLevel;

    private int cachedRerolls;

    private int cachedDefeatedEnemies;
    /// <summary>
    /// Shared by every Update*Text method, and each one clears it before use.
    /// </summary>
    private readonly StringBuilder stringBuilder = new StringBuilder();

    public void StartGame(Player player)
    {
        this.player = player;
        player.status.onGetDamage.AddListener(OnGetDamage);
        player.onUpdateUpgrades.AddListener(SetupUpgrade);
        player.onNewPlayerSkillLevel.AddListener(UpdateLevels);
        // An anonymous delegate cannot be unsubscribed later; on death it drops the trailing bar
        // to empty at once instead of letting it lerp down.
        player.status.onDeath += delegate
        {
            hpBarBack.fillAmount = 0f;
        };
        charactersVisual.Setup(player.character.characterEnum);
        // The caches are filled before the Update*Text calls, because those methods read the
        // caches rather than the player.
        cachedCurrentHp = player.status.currentHp;
        cachedMaxHp = player.status.status.HP.Value;
        cachedLevel = Singleton<PlayersManager>.Instance.level;
        cachedRerolls = player.currentRerolls;
        cachedDefeatedEnemies = Singleton<GameManager>.Instance.defeatedEnemies;
        UpdateHpText();
        UpdateLevelText();
        UpdateDiceText();
        UpdateEnemiesText();
        UpdateLevels();
        ResetUpgrades();
    }

    private void Update()
    {
        if (player == null)
        {
            return;
        }
        ActorStatus status = player.status;
        GameManager gameManager = Singleton<GameManager>.Instance;
        hpBar.fillAmount = status.GetHPAlphaValue();
        // The back bar closes a fraction of the gap each frame: at 60 fps, t is about 7/60 ≈
        // 0.117. Mathf.Lerp clamps t at 1, so frames longer than 1/7 s snap it to the target.
        hpBarBack.fillAmount = Mathf.Lerp(hpBarBack.fillAmount, status.GetHPAlphaValue(), Time.deltaTime * 7f);
        // Exact float comparison, so any change in current or max HP triggers a redraw.
        if (cachedCurrentHp != status.currentHp || cachedMaxHp != status.status.HP.Value)
        {
            cachedCurrentHp = status.currentHp;
            cachedMaxHp = status.status.HP.Value;
            UpdateHpText();
        }
        xpBar.fillAmount = Singleton<PlayersManager>.Instance.GetXPSliderValue();
        if (cachedLevel != Singleton<PlayersManager>.Instance.level)
        {
            cachedLevel = Singleton<PlayersManager>.Instance.level;
            UpdateLevelText();
        }
        if (cachedRerolls != player.currentRerolls)
        {
            cachedRerolls = player.currentRerolls;
            UpdateDiceText();
        }
        if (cachedDefeatedEnemies != gameManager.defeatedEnemies)
        {
            cachedDefeatedEnemies = gameManager.defeatedEnemies;
            UpdateEnemiesText();
        }
    }

    private void UpdateHpText()
    {
        stringBuilder.Clear();
        // Append(float) uses the current culture's formatting, so fractional values show decimals,
        // for example 45.5/100.
        stringBuilder.Append(cachedCurrentHp).Append("/").Append(cachedMaxHp);
        hpText.text = stringBuilder.ToString();
    }

    private void UpdateLevelText()
    {
        stringBuilder.Clear();
        stringBuilder.Append("Lvl ").Append(cachedLevel);
        lvlText.text = stringBuilder.ToString();
    }

    private void UpdateDiceText()
    {
        stringBuilder.Clear();
        stringBuilder.Append(cachedRerolls);
        diceText.text = stringBuilder.ToString();
    }

    private void UpdateEnemiesText()
    {
        stringBuilder.Clear();
        stringBuilder.Append(cachedDefeatedEnemies);
        enemiesText.text = stringBuilder.ToString();
        // The earlier punch is completed first so repeated kills do not stack scale offsets.
        enemiesText.transform.DOComplete();
        enemiesText.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.1f, 10);
    }

    public void OnGetDamage(float dmg, Actor actor)
    {
        // Completing the earlier punch keeps scale from drifting when hits arrive quickly.
        transform.DOComplete();
        transform.DOPunchScale(new Vector3(0.02f, 0.02f, 0.02f), 0.1f, 10);
    }

    public void ResetUpgrades()
    {
        foreach (UpgradeIcon upgrade in Upgrades)
        {
            upgrade.gameObject.SetActive(value: false);
        }
    }

    /// <summary>
    /// Matches on the upgrade reference itself, and every matching icon is updated.
    /// </summary>
    public void SetupUpgrade(PassiveUpgrade passiveUpgrade)
    {
        foreach (UpgradeIcon upgrade in Upgrades)
        {
            if (upgrade.Upgrade == passiveUpgrade.upgrade)
            {
                upgrade.gameObject.SetActive(value: true);
                upgrade.Setup(passiveUpgrade);
                // A newly acquired upgrade (level 1) is moved to the first sibling, so the newest
                // icons lead the layout.
                if (passiveUpgrade.currentLevel == 1)
                {
                    upgrade.transform.SetAsFirstSibling();
                }
            }
        }
    }

    public void UpdateLevels()
    {
        // Reads only the first skill, so player.Skills must hold at least one entry.
        int skillLevel = player.Skills[0].skillLevel;
        Skill skill = player.Skills[0].skill;
        for (int i = 0; i < levelIcons.Count; i++)
        {
            // Pips are filled for i < skillLevel; level 4 fills icons 0 to 3 out of the 10 shown.
            bool shown = i < 10;
            levelIcons[i].SetActive(shown);
            if (shown)
            {
                levelIcons[i].transform.GetChild(0).gameObject.SetActive(i < skillLevel);
            }
        }
        // Each recorded upgrade index picks the sprite for pip j. j must stay below
        // levelIcons.Count, and every index must be valid in levelIconsSprites.
        for (int j = 0; j < skill.upgradeIndexes.Count; j++)
        {
            levelIcons[j].transform.GetChild(0).GetComponent<Image>().sprite = levelIconsSprites[skill.upgradeIndexes[j]];
        }
    }
}
