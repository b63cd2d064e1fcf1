/*
 * Shows stars for the saved difficulty of the saved stage. Star i is active when the level is at
 * least i, so level 1 shows the first two stars.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class DifficultyStarsDisplay : MonoBehaviour
{
    public List<Image> starDisplays = new List<Image>();

    void Start()
    {
        int difficultyLevel = SaveManager.LoadInt(string.Format("DifficultyLevelSt{0}", SaveManager.LoadInt("stage",0)),0);

        for (int i = 0; i < starDisplays.Count; i++)
        {
            starDisplays[i].gameObject.SetActive(difficultyLevel >= i);
        }
    }
}
