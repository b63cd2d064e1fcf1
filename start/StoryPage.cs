/*
 * Fills a CharacterInfo with three Story assets and builds the story page. The page holds a story
 * column, an unlock hint and a popup that starts hidden. It also holds one StoryUI entry template
 * that storyPrefab points to.
 */
using UnityEngine;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The stories in Story_<i> order; the first is unlocked on a first open.
    static void Stories(CharacterInfo info)
    {
        // The story ids are 0, 1 and 2. They match the stories' places in info.stories only if
        // that list was empty before.
        for (int i = 0; i < 3; i++)
        {
            var story = ScriptableObject.CreateInstance<Story>();
            story.name = "Story" + i;
            story.storyId = i;
            // Each field holds a key string ending in the story's index, such as "Story/text_2".
            story.storySmallTitle = "Story/small_title_" + i;
            story.storyFullTitle = "Story/full_title_" + i;
            story.storyText = "Story/text_" + i;
            story.unlockText = "Story/unlock_" + i;
            info.stories.Add(story);
        }
    }

    // The story page: a column of story buttons (locked ones read "???" and, selected, show how to unlock them) and the story popup.
    static StoryMenuPage StoryPage(LobbyManager lobby)
    {
        var page = Page<StoryMenuPage>(lobby, "Story");
        GameObject go = page.gameObject;
        page.storyContainer = Child("Stories", go.transform, -300, 300).transform;
        page.unlockObject = Child("Unlock", go.transform, 300, -300);
        page.unlockText = Text("UnlockText", page.unlockObject.transform, 0, 0);
        page.popupStory = Child("StoryPopup", go.transform, 300, 0);
        page.storyFullTitle = Text("StoryTitle", page.popupStory.transform, 0, 200, true);
        page.storyText = Text("StoryText", page.popupStory.transform, 0, 100, true);
        page.closePopupButton = NewButton("CloseStory", page.popupStory.transform, 0, -100, page.ClosePopup);
        page.popupStory.SetActive(false);

        // The entry is built under Prefabs' transform as a template, not inside storyContainer.
        GameObject story = Child("StoryEntry", Prefabs(go.transform), 0, 0);
        story.AddComponent<Cell>();
        var entry = story.AddComponent<StoryUI>();
        entry.button = story.AddComponent<Button>();
        entry.icon = NewImage("Icon", story.transform, -100, 0);
        var calls = story.AddComponent<Calls>();
        calls.target = entry;
        // The handler is named by the string "OnHover" with entry as its target, so the compiler
        // does not check that the name exists.
        calls.onSelect = "OnHover";
        entry.storyName = Text("StoryName", story.transform, 0, 0, true);
        page.storyPrefab = entry;
        return page;
    }
}
