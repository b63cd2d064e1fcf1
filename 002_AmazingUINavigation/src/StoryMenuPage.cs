/*
 * Lists the character's stories as buttons and shows a popup with the full text for unlocked ones.
 * Opening the page rebuilds the list from DataCarrier and focuses the first entry. Hovering a
 * locked entry shows its unlock hint, and pressing an unlocked one opens the popup with focus on
 * its close button. Cancel closes an open popup before it would leave the page.
 */
using System.Collections.Generic;
using CLUtils.UI;
using DG;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoryMenuPage : BaseMenuPage
{
    public Transform storyContainer;
    public StoryUI storyPrefab;
    public List<StoryUI> storyUIList = new List<StoryUI>();

    [Header("Popup")]
    public GameObject popupStory;
    public TextMeshProUGUI storyFullTitle;
    public TextMeshProUGUI storyText;
    public Button closePopupButton;
    public GameObject unlockObject;
    public TextMeshProUGUI unlockText;

    public UnityEngine.Events.UnityEvent onOpenStory;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);

        LoadStory();

        EventSystem.current.SetSelectedGameObject(null);
        // Expects at least one story, since the first entry takes focus.
        EventSystem.current.SetSelectedGameObject(storyUIList[0].button.gameObject);
        RefreshNavigation();
    }

    public override void ClosePage()
    {
        base.ClosePage();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old children still exist while the new
    /// ones are added; switched off first, they are left out of the navigation.
    /// </summary>
    public void LoadStory()
    {
        foreach (Transform child in storyContainer)
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        storyUIList.Clear();

        List<Story> stories = Singleton<DataCarrier>.Instance.characterInfo.stories;

        for (int i = 0; i < stories.Count; i++)
        {
            // Entries are created in list order, so storyUIList[0] matches the first story.
            StoryUI ui = Instantiate(storyPrefab, storyContainer);
            storyUIList.Add(ui);
            ui.Init(stories[i], this);
        }
    }

    public void OpenPopup(Story story)
    {
        // Locked stories open nothing, and neither does any press while the inherited initialDelay
        // flag is set.
        if (!story.unlocked) return;
        if (initialDelay) return;

        // The unlock hint belongs to locked entries, so it is hidden while a story is read.
        unlockObject.gameObject.SetActive(false);

        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(closePopupButton.gameObject);
        popupStory.SetActive(true);

        if (story.unlocked)
        {
            storyFullTitle.text = story.FullTitle();
            storyText.text = story.StoryText();

            onOpenStory?.Invoke();
        }
    }

    public void HoverStory(Story story)
    {
        if (story.unlocked)
        {
            unlockObject.gameObject.SetActive(false);
            return;
        }

        unlockObject.gameObject.SetActive(true);
        unlockText.text = story.UnlockText();
    }

    public void ClosePopup()
    {
        popupStory.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        // Focus goes back to the first entry, not to the one that opened the popup.
        EventSystem.current.SetSelectedGameObject(storyUIList[0].button.gameObject);
    }

    public override void OnCancelAction()
    {
        if (popupStory.activeInHierarchy)
        {
            ClosePopup();
            return;
        }

        base.OnCancelAction();
    }
}
