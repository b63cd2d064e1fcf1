/*
 * Shows a tutorial page by page inside a menu page that fades in. Set stores the tutorial, fades
 * the CanvasGroup in, shows the first page and focuses the next button; ChangePage steps the index
 * and raises onTutorialClose once it passes the last page. OnEnable must run before Set, since it
 * fetches the CanvasGroup and resets its alpha to 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class TutorialTipsCanvas : BaseMenuPage
{
    [Header("References")]
    public TextMeshProUGUI titleDisplay;
    public TextMeshProUGUI tipDisplay;
    public Image printDisplay;
    public GameObject pageCountBox;
    public TextMeshProUGUI pageCountDisplay;
    public Button arrowLeft;
    public Button arrowRight;
    public Button nextButton;
    public TextMeshProUGUI closeDisplay;

    [Header("Settings")]
    public float fadeInTime = 0.5f;

    /// <summary>
    /// Can go past the last page; SetPage takes it modulo the page count.
    /// </summary>
    private int pageIndex = 0;
    private Tutorial tutorial;

    private CanvasGroup canvasGroup;
    public UnityEvent onTutorialClose;

    /// <summary>
    /// Alpha is reset on every enable so the fade in Set always starts from invisible.
    /// </summary>
    private void OnEnable()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
    }

    public void Next()
    {
        ChangePage(1);
    }

    public void Close()
    {
        // Raises the onClose event inherited from BaseMenuPage.
        onClose?.Invoke();
    }

    public void Set(Tutorial tutorial)
    {
        this.tutorial = tutorial;
        // SetUpdate(true) runs the fade on unscaled time, so it still plays while the game is
        // paused.
        canvasGroup.DOFade(1, fadeInTime).SetUpdate(true);

        pageIndex = 0;
        SetPage(pageIndex);

        // Cleared first so the next button receives a fresh select.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(nextButton.gameObject);
    }

    /// <summary>
    /// Each display reference is optional and skipped when unassigned.
    /// </summary>
    private void SetPage(int index)
    {
        if (tutorial == null || tutorial.pages.Count < 1)
        {
            return;
        }
        // The modulo keeps the read in range when the index has run past the last page.
        TutorialPage tip = tutorial.pages[index % tutorial.pages.Count];

        if (titleDisplay)
        {
            titleDisplay.text = tip.GetTitle();
        }

        if (tipDisplay)
        {
            tipDisplay.text = tip.GetText();
        }

        if (printDisplay)
        {
            printDisplay.sprite = tip.tutorialImage;
        }

        if (pageCountBox)
        {
            // The page counter is hidden for single-page tutorials.
            pageCountBox.SetActive(tutorial.pages.Count > 1);
        }

        if (pageCountDisplay)
        {
            pageCountDisplay.text = string.Format("{0} / {1}", index + 1, tutorial.pages.Count);
        }
    }

    /// <summary>
    /// Focus is restored to the next button before the page guard, so it happens even for an empty
    /// tutorial.
    /// </summary>
    public void ChangePage(int change)
    {
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(nextButton.gameObject);

        if (tutorial == null || tutorial.pages.Count < 1)
        {
            return;
        }

        pageIndex += change;
        // Stepping back from the first page wraps to the last.
        if (pageIndex < 0)
        {
            pageIndex = tutorial.pages.Count - 1;
        }

        // Passing the last page raises the close event without resetting pageIndex.
        if (pageIndex > tutorial.pages.Count - 1)
        {
            onTutorialClose?.Invoke();
        }

        SetPage(pageIndex);
    }
}
