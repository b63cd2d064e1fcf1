/*
 * One story button: Init sets the short title, or "???" with a black icon while locked, and routes
 * press and hover to the owning StoryMenuPage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryUI : MonoBehaviour
{
    public TextMeshProUGUI storyName;
    public Button button;
    public Image icon;

    private Story story;
    private StoryMenuPage storyMenuPage;

    public void Init(Story story, StoryMenuPage storyMenuPage)
    {
        this.story = story;
        this.storyMenuPage = storyMenuPage;

        storyName.text = story.unlocked ? story.SmallTitle() : "???";
        icon.color = story.unlocked ? Color.white : Color.black;

        // Cleared first so running Init again on the same button leaves one listener, not several.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnButtonPress);
    }

    public void OnButtonPress()
    {
        storyMenuPage.OpenPopup(story);
    }

    public void OnHover()
    {
        storyMenuPage.HoverStory(story);
    }
}
