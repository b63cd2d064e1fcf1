/*
 * Shows the medal sprite for the saved difficulty of the saved stage; medals needs an entry at
 * every possible level index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyText : MonoBehaviour
{
    public Image image;
    public List<Sprite> medals = new List<Sprite>();

    void Start()
    {
        int difficultyLevel = SaveManager.LoadInt(string.Format("DifficultyLevelSt{0}", SaveManager.LoadInt("stage", 0)), 0);
        image.sprite = medals[difficultyLevel];
    }
}
