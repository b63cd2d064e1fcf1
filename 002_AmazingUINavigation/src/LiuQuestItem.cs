/*
 * Switches itself off on enable unless every condition is completed (an empty list passes), and
 * FinishStep saves rewardKey as true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LiuQuestItem : MonoBehaviour
{
    public string rewardKey;
    [SerializeReference]
    public List<AchievmentCondition> conditions = new List<AchievmentCondition>();

    private void OnEnable()
    {
        gameObject.SetActive(CheckLiuSteps());
    }
    public bool CheckLiuSteps()
    {
        if (!conditions.All(ach => ach.IsCompleted()))
        {
            return false;
        }
        return true;
    }

    public void FinishStep() 
    {
        SaveManager.SaveBool(rewardKey, true);
    }
}
