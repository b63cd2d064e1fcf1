using I2.Loc;
using UnityEngine;

/// <summary>
/// One page of a tutorial; title and text are localization keys.
/// </summary>
[System.Serializable]
public class TutorialPage
{
    public string title;
    [TextArea(3, 5)]
    public string text;
    public Sprite tutorialImage;

    public string GetTitle()
    {
        return LocalizationManager.GetTranslation(title);
    }

    public string GetText()
    {
        return LocalizationManager.GetTranslation(text);
    }
}
