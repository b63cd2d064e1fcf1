/*
 * Plays the unlocks queued in UnlockManager one after another as full-screen reveals for
 * characters, stages, relics and stories. OpenPage wires the skip button and starts UnlockRoutine,
 * which runs the setup coroutine matching each queue item's type and waits for it to end. Each
 * setup clears the other screens, fills its texts from DataCarrier and LocalizationManager, fades
 * the black overlay away, then waits for the skip flag before fading back to black. The skip
 * button and the cancel, start and triangle actions all raise that flag briefly. ClosePage tells
 * UnlockManager to finish its unlocks.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UnlockScreen : BaseMenuPage
{
    [SerializeField] public Button skipButton;
    /// <summary>
    /// Raised by SkipCoroutine across two frame ends; setups poll it in WaitUntil, so a press only
    /// counts if a setup is waiting within that window.
    /// </summary>
    private bool skip;

    [Header("CharacterUnlock")]
    public CharacterVisualSelector CharacterAnimator;
    public CanvasGroup CharacterBanner;
    public CharacterVisualSelector characterVisualSelector;
    public TextMeshProUGUI characterNameText;
    public TextMeshProUGUI characterTitleText;
    public Image elementImage;
    public List<Sprite> elementSprites = new List<Sprite>();
    public TextMeshProUGUI elementText;
    public CanvasGroup blackScreen;
    public TextMeshProUGUI characterUnlock;


    [Header("StageUnlock")]
    public GameObject StageScreen;
    public TextMeshProUGUI StageNameText;
    public TextMeshProUGUI StageNumberText;
    public TextMeshProUGUI StageLoreText;
    public Image StageImage;

    [Header("RelicUnlock")]
    public GameObject RelicScreen;
    public TextMeshProUGUI RelicName;
    public TextMeshProUGUI RelicDescription;
    public TextMeshProUGUI RelicUnlock;
    public Image RelicImage;

    [Header("StoryUnlock")]
    public GameObject StoryScreen;
    public TextMeshProUGUI storyFullTitle;
    public TextMeshProUGUI storyText;
    public TextMeshProUGUI storyUnlock;

    public UnityEvent onStartUnlock;
    public UnityEvent onSkipUnlock;

    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);

        // Listeners are cleared first so reopening the page does not register Skip twice.
        skipButton.onClick.RemoveAllListeners();
        skipButton.onClick.AddListener(Skip);

        // With an empty queue the page closes at once, past the opening delay, which still runs
        // FinishUnlocks through ClosePage.
        if (Singleton<UnlockManager>.Instance.unlocksList.Count <= 0)
        {
            initialDelay = false;
            ClosePage();
            return;
        }

        StartCoroutine(UnlockRoutine());
    }

    public IEnumerator UnlockRoutine()
    {
        // An item matching none of the four queue types is passed over with no pause.
        foreach (var unlock in Singleton<UnlockManager>.Instance.unlocksList)
        {
            if(unlock is CharacterUnlockQueueItem c)
            {
                yield return StartCoroutine(SetupCharacter(c.character));

            }
            if (unlock is StageUnlockQueueItem s)
            {
                yield return StartCoroutine(SetupStage(s.stageId));

            }
            if (unlock is RelicUnlockQueueItem r)
            {
                yield return StartCoroutine(SetupRelic(r.relicId));

            }

            if (unlock is StoryUnlockQueueItem l)
            {
                yield return StartCoroutine(SetupStory(l.storyId));

            }
        }
        // Each reveal ends on a black overlay; after a short pause the page closes and the lobby
        // fades in over 0.2 s.
        yield return new WaitForSeconds(0.25f);
        ClosePage();
        Singleton<LobbyManager>.Instance.FadeIn(0.2f);
    }

    public override void ClosePage()
    {
        base.ClosePage();

        // Runs on every close, including the empty-queue path in OpenPage.
        Singleton<UnlockManager>.Instance.FinishUnlocks();
    }

    /// <summary>
    /// Stage, relic and story reveals fade the overlay away over blackFadeOut; every reveal ends by
    /// fading to black over blackFadeIn.
    /// </summary>
    float blackFadeOut => 0.1f;

    float blackFadeIn => 0.2f;

    public IEnumerator SetupCharacter(CharacterEnum characterToUnlock)
    {
        ClearScreens();

        onStartUnlock?.Invoke();
        blackScreen.DOFade(1, 0);
        blackScreen.DOFade(0, 0.4f);
        CharacterAnimator.gameObject.SetActive(false);
        // The banner is made transparent before activation so it fades in later instead of
        // appearing at once.
        CharacterBanner.DOFade(0, 0);
        CharacterBanner.gameObject.SetActive(true);

        Character currentCharacter = Singleton<DataCarrier>.Instance.GetCharacter(characterToUnlock);
        // The element's int value indexes both elementSprites and the Elements/element_N
        // translation key, so the sprite list must follow the enum order.
        elementImage.sprite = elementSprites[(int)currentCharacter.characterElement];
        elementText.text = LocalizationManager.GetTranslation($"Elements/element_{(int)currentCharacter.characterElement}");
        characterNameText.text = LocalizationManager.GetTranslation(currentCharacter.characterName);
        characterTitleText.text = LocalizationManager.GetTranslation(currentCharacter.characterTitle);
        characterUnlock.text = LocalizationManager.GetTranslation(currentCharacter.characterUnlock);

        CharacterAnimator.Setup(characterToUnlock);
        characterVisualSelector.Setup(characterToUnlock);
        blackScreen.DOFade(0, 0.5f);

        yield return new WaitForSeconds(0.3f);

        // The animator appears 0.3 s in; the banner then fades in over 1 s after another 1 s, and
        // skip is polled only after that fade completes.
        CharacterAnimator.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);
        yield return CharacterBanner.DOFade(1, 1).WaitForCompletion();
        yield return new WaitUntil(() => skip == true);

        onSkipUnlock?.Invoke();
        yield return blackScreen.DOFade(1, blackFadeIn).WaitForCompletion();
    }

    public IEnumerator SetupStage(int stage)
    {
        ClearScreens();

        onStartUnlock?.Invoke();
        StageScreen.SetActive(true);

        // stage is a zero-based index into stages, while the shown number is stage + 1: index 0
        // displays the translated label followed by 1.
        StageSO stageData = Singleton<DataCarrier>.Instance.characterInfo.stages[stage];
        StageNameText.text = LocalizationManager.GetTranslation(stageData.stageName);
        StageNumberText.text = $"{LocalizationManager.GetTranslation("Menu/stage_number")} {stage + 1}";
        StageLoreText.text = LocalizationManager.GetTranslation(stageData.stageLore);
        StageImage.sprite = stageData.StagePortrait;

        // Snap to black, then fade out; the wait of the same length lets that fade finish before
        // skip is polled.
        blackScreen.DOFade(1, 0);
        blackScreen.DOFade(0, blackFadeOut);

        yield return new WaitForSeconds(blackFadeOut);
        yield return new WaitUntil(() => skip == true);

        onSkipUnlock?.Invoke();
        yield return blackScreen.DOFade(1, blackFadeIn).WaitForCompletion();
    }

    public IEnumerator SetupRelic(string relicId)
    {
        ClearScreens();

        onStartUnlock?.Invoke();
        RelicScreen.SetActive(true);

        RelicInfo relicData = Singleton<DataCarrier>.Instance.characterInfo.GetRelicById(relicId);
        RelicImage.sprite = relicData.relic.relicSprite;
        RelicName.text = LocalizationManager.GetTranslation(relicData.relic.relicName);
        RelicDescription.text = relicData.relic.GetDescription();
        RelicUnlock.text = relicData.relic.GetUnlockText();

        blackScreen.DOFade(1, 0);
        blackScreen.DOFade(0, blackFadeOut);

        yield return new WaitForSeconds(blackFadeOut);

        yield return new WaitUntil(() => skip == true);

        onSkipUnlock?.Invoke();

        yield return blackScreen.DOFade(1, blackFadeIn).WaitForCompletion();
    }

    public IEnumerator SetupStory(int storyId)
    {
        ClearScreens();

        onStartUnlock?.Invoke();
        StoryScreen.SetActive(true);

        // storyId indexes the stories collection directly.
        Story storyData = Singleton<DataCarrier>.Instance.characterInfo.stories[storyId];
        storyFullTitle.text = storyData.FullTitle();
        storyText.text = storyData.StoryText();
        storyUnlock.text = storyData.UnlockText();

        blackScreen.DOFade(1, 0);
        blackScreen.DOFade(0, blackFadeOut);
        yield return new WaitForSeconds(blackFadeOut);
        yield return new WaitUntil(() => skip == true);
        onSkipUnlock?.Invoke();
        yield return blackScreen.DOFade(1, blackFadeIn).WaitForCompletion();
    }

    /// <summary>
    /// Hides every reveal screen, including the character animator and banner, so only the one
    /// being set up shows.
    /// </summary>
    public void ClearScreens()
    {
        StageScreen.SetActive(false);
        RelicScreen.SetActive(false);
        StoryScreen.SetActive(false);

        CharacterAnimator.gameObject.SetActive(false);
        CharacterBanner.gameObject.SetActive(false);
    }

    public void Skip()
    {
        StartCoroutine(SkipCoroutine());
    }

    /// <summary>
    /// Holding the flag through two end-of-frame waits gives a per-frame WaitUntil a chance to see
    /// it, then resetting it makes the next reveal wait for a new press.
    /// </summary>
    public IEnumerator SkipCoroutine()
    {
        skip = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        skip = false;
    }

    public override void OnTriangleButtonAction()
    {
        base.OnTriangleButtonAction();
        Skip();
    }


    /// <summary>
    /// Cancel and start skip without calling the base handlers, unlike the triangle action.
    /// </summary>
    public override void OnCancelAction()
    {
        Skip();
    }


    public override void OnStartAction()
    {
        Skip();
    }
}
