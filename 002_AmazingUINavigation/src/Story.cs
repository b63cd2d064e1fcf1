/*
 * Asset holding localization keys for one story entry. Each accessor returns the translation of
 * its key, and unlocked decides whether the story menu shows the text or a locked placeholder.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Story", menuName = "ScriptableObjects/Story/Story", order = 1)]
public class Story : ScriptableObject
{
	public int storyId;
	public string storySmallTitle;
	public string storyFullTitle;
	public string storyText;
	public string unlockText;
	public bool unlocked;

	public string SmallTitle()
	{
		return LocalizationManager.GetTranslation(storySmallTitle);
	}

	public string FullTitle()
	{
		return LocalizationManager.GetTranslation(storyFullTitle);
	}

	public string StoryText()
	{
		return LocalizationManager.GetTranslation(storyText);
	}

	public string UnlockText()
	{
		return LocalizationManager.GetTranslation(unlockText);
	}
}
