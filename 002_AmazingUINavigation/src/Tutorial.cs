using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tutorial of one or more pages, shown once: it counts as done when the "tutorial_" + tutorialId
/// flag is saved.
/// </summary>
[CreateAssetMenu(fileName = "Tutorial", menuName = "ScriptableObjects/Tutorial", order = 1)]
public class Tutorial : ScriptableObject
{
    public string tutorialId;
    public List<TutorialPage> pages = new List<TutorialPage>();

    public bool IsDone()
    {
        return SaveManager.LoadBool("tutorial_" + tutorialId);
    }
}
