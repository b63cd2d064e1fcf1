/*
 * Fills and animates the end-of-run results screen from a StatisticsData record. UpdateEndStats
 * writes the character, trait and relic damage rows, the win or defeat label, stage info, summed
 * damage and healing, enemy and event counts and coins, then starts StartAnimation. OnEnable also
 * starts StartAnimation, using the statistics manager's data. The animation first hides every
 * element, then reveals them one by one with unscaled tweens and real-time waits. It ends by
 * counting the coin label up from the coins held before the run to the current total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndgameStatsScreen : MonoBehaviour
{
    public CanvasGroup generalCG;

    [Header("Characters Screen")]
    public CanvasGroup charactersCG;
    public List<CharEndInfo> charEndInfos = new List<CharEndInfo>();
    public MiscEndInfo traitEndInfo;
    public MiscEndInfo relicEndInfo;

    [Header("General Info Screen")]
    public CanvasGroup generalInfoCG;
    public TextMeshProUGUI VictoryText, DefeatText;
    public CanvasGroup difficultyCG;
    public TextMeshProUGUI StageName;
    public Image StageImage;
    public Color lossColor;
    public TextMeshProUGUI TimeText, DamageTakenText, HealText, enemiesText, eventsText, relicsRewardText;
    public GameObject newUnlocksDisplay;

    [Header("Currency")]
    public TextMeshProUGUI currentEvoShards;
    public TextMeshProUGUI plusEvoShards;
    public TextMeshProUGUI currentCoins;
    public TextMeshProUGUI plusCoins;

    [Header("Currency")]
    public Button mainMenuButton;
    public Button restartButton;

    [Header("")]
    public TextMeshProUGUI extraDataDisplay;
    

    /// <summary>
    /// Runs the reveal on every enable; the text fields keep whatever UpdateEndStats last wrote.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(StartAnimation(StatisticsManager.Instance.statisticsData));
    }

    public void UpdateEndStats(StatisticsData statisticsData)
    {
        // Every character row's box is hidden first; rows the loop below never reaches stay that
        // way.
        foreach (var info in charEndInfos)
            info.boxInfo.SetActive(false);

        // Reads at most six entries, and entry i goes to row i, so charEndInfos needs six rows;
        // with 8 entries only indices 0 to 5 are used.
        for (int i = 0; i < Mathf.Clamp(statisticsData.characters_damage_data.Count, 0, 6); i++)
        {
            // Entries with a character value of 200 or more are skipped; that row stays hidden and
            // later entries keep their own index instead of moving up.
            if (statisticsData.characters_damage_data[i].character >= (CharacterType)200) continue;
            charEndInfos[i].Setup(statisticsData.characters_damage_data[i]);
        }
        traitEndInfo.Setup(statisticsData.trait_damage_data);
        relicEndInfo.Setup(statisticsData.relic_damage_data);

        VictoryText.gameObject.SetActive(statisticsData.win);
        DefeatText.gameObject.SetActive(!statisticsData.win);

        // The stage number is shown one-based, so a selectedStage of 0 displays as 1.
        StageName.text = $"{LocalizationManager.GetTranslation("Menu/stage_number")} {DataCarrier.Instance.selectedStage + 1} - {LocalizationManager.GetTranslation(DataCarrier.Instance.stage.stageName)}";
        StageImage.sprite = DataCarrier.Instance.stage.StagePortrait;
        TimeText.text = LocalizationManager.GetTranslation("EndScreen/Conclusion_time:") + " " + statisticsData.end_time_text;

        // Damage taken and healing are stored as lists and summed here; an empty list gives 0.
        float damageTaken = 0;
        foreach (var i in statisticsData.damage_taken)
            damageTaken += i;

        float healTaken = 0;
        foreach (var i in statisticsData.damage_healed)
            healTaken += i;

        DamageTakenText.text = damageTaken.ToString();
        HealText.text = healTaken.ToString();
        enemiesText.text = statisticsData.enemies_quantity.ToString();

        // Shows completed events out of a fixed total of three.
        eventsText.text = $"{DataCarrier.Instance.stage.CheckEventsComplete()}/3";
        
        // Reads the statistics manager's data, not the parameter, and shows 100 per first-time
        // relic, so 2 relics show 200.
        relicsRewardText.text = (StatisticsManager.Instance.statisticsData.first_time_relics * 100).ToString();

        if (newUnlocksDisplay)
            newUnlocksDisplay.SetActive(statisticsData.unlocks_quantity > 0);

        // The coin count from before the run; StartAnimation later counts this label up.
        currentCoins.text = GameManager.Instance.beforeCoins.ToString();
        plusCoins.text = $"+{statisticsData.coins}";

        // When this flag is set, the restart button is hidden, but the animation still scales its
        // transform.
        if (GameManager.Instance.zerouOJogo)
        {
            restartButton.gameObject.SetActive(false);
        }

        StartCoroutine(StartAnimation(statisticsData));
    }

    public IEnumerator StartAnimation(StatisticsData statisticsData)
    {
        // Canvas groups and labels start at zero alpha and other elements at zero scale, so each
        // later tween only brings one back.
        generalCG.alpha = 0;
        charactersCG.alpha = 0;
        generalInfoCG.alpha = 0;

        foreach (var info in charEndInfos)
            info.transform.localScale = Vector3.zero;
        traitEndInfo.transform.localScale = Vector3.zero;
        relicEndInfo.transform.localScale = Vector3.zero;

        TimeText.transform.localScale = Vector3.zero;
        DamageTakenText.transform.parent.localScale = Vector3.zero;
        HealText.transform.parent.localScale = Vector3.zero;
        enemiesText.transform.parent.localScale = Vector3.zero;
        eventsText.transform.parent.localScale = Vector3.zero;
        relicsRewardText.transform.parent.localScale = Vector3.zero;

        VictoryText.alpha = 0;
        DefeatText.alpha = 0;

        difficultyCG.transform.localScale = Vector3.zero;
        StageName.transform.localScale = Vector3.zero;
        StageImage.transform.parent.localScale = Vector3.zero;

        currentCoins.transform.parent.localScale = Vector3.zero;
        currentEvoShards.transform.parent.localScale = Vector3.zero;
        plusCoins.alpha = 0;
        plusEvoShards.alpha = 0;

        restartButton.transform.localScale = Vector3.zero;
        mainMenuButton.transform.localScale = Vector3.zero;

        // Clearing the selection first makes the next call select the main menu button even if it
        // was already selected.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(mainMenuButton.gameObject);

        if (extraDataDisplay)
            extraDataDisplay.enabled = false;

        // SetUpdate(true) tweens and WaitForSecondsRealtime ignore timeScale, so the sequence
        // plays even while the game is paused.
        yield return generalCG.DOFade(1, 0.2f).SetUpdate(true).WaitForCompletion();
        charactersCG.DOFade(1, 0.2f).SetUpdate(true);
        // Rows pop in 0.05s apart, so each 0.1s scale overlaps the next.
        foreach (var info in charEndInfos)
        {
            info.transform.DOScale(1, 0.1f).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.05f);
        }
        traitEndInfo.transform.DOScale(1, 0.1f).SetUpdate(true);
        yield return new WaitForSecondsRealtime(0.1f);
        relicEndInfo.transform.DOScale(1, 0.1f).SetUpdate(true);
        yield return new WaitForSecondsRealtime(0.1f);
        yield return generalInfoCG.DOFade(1, 0.2f).SetUpdate(true).WaitForCompletion();

        yield return mainMenuButton.transform.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return restartButton.transform.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();

        // Both labels fade, but only the one UpdateEndStats made active can be seen.
        VictoryText.DOFade(1, 0.3f).SetUpdate(true);
        DefeatText.DOFade(1, 0.3f).SetUpdate(true);

        yield return difficultyCG.transform.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return StageName.transform.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return StageImage.transform.parent.DOScale(1, 0.2f).SetUpdate(true).WaitForCompletion();
        // On a defeat the portrait tints to lossColor over one second, and the sequence does not
        // wait for it.
        if (statisticsData.win == false)
            StageImage.DOColor(lossColor, 1).SetUpdate(true);

        yield return TimeText.transform.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return DamageTakenText.transform.parent.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return HealText.transform.parent.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return enemiesText.transform.parent.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return eventsText.transform.parent.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return relicsRewardText.transform.parent.DOScale(1, 0.1f).SetUpdate(true).WaitForCompletion();

        yield return new WaitForSecondsRealtime(0.1f);
        // The currency panels grow to 1.5 scale, not 1.
        yield return currentEvoShards.transform.parent.DOScale(1.5f, 0.1f).SetUpdate(true).WaitForCompletion();
        yield return currentCoins.transform.parent.DOScale(1.5f, 0.1f).SetUpdate(true).WaitForCompletion();

        yield return new WaitForSecondsRealtime(0.1f);

        // The count-up runs only when the coin total rose during the run.
        int start = GameManager.Instance.beforeCoins;
        int end = DataCarrier.Instance.GetCoins();
        int difference = end - start;
        if (difference > 0)
        {
            yield return plusCoins.DOFade(1, 0.5f).SetUpdate(true).WaitForCompletion();
            yield return plusEvoShards.DOFade(1, 0.5f).SetUpdate(true).WaitForCompletion();

            // The step aims for about 50 ticks of 0.01s: a difference of 1000 gives a step of 20,
            // and under 50 the step is 1, so 30 coins take 30 ticks.
            int step = Mathf.Max(1, difference / 50); // faster when large numbers

            int current = start;
            while (current < end)
            {
                current += step;
                // Clamps the step so the last tick lands exactly on the end value.
                if (current > end)
                    current = end;

                currentCoins.text = current.ToString();

                yield return new WaitForSecondsRealtime(0.01f);
            }
        }

        // Always writes the final total, including when the difference is zero or negative.
        currentCoins.text = DataCarrier.Instance.GetCoins().ToString();
    }
}
