/*
 * Hides item and waits 0.3 seconds, then listens for new waves only if every condition is
 * completed. On each wave listed in specificWaves the item is shown, and FinishStep activates
 * liuKong.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LiuQuestFinal : MonoBehaviour
{
    public List<int> specificWaves = new List<int>();
    [SerializeReference]
    public List<AchievmentCondition> conditions = new List<AchievmentCondition>();
    public GameObject item;
    public GameObject liuKong;

    private IEnumerator Start()
    {
        item.SetActive(false);
        yield return new WaitForSeconds(0.3f);

        if (!CheckLiuSteps())
            yield break;

        GameManager.Instance.onNewWave.AddListener(OnNewWave);
    }

    public void OnNewWave()
    {
        Debug.Log(GameManager.Instance.currentWave);
        bool spawn = specificWaves.Contains(GameManager.Instance.currentWave);
        Debug.Log(spawn);
        if (item != null & spawn)
        {
            item.gameObject.SetActive(true);
        }
    }
    public bool CheckLiuSteps()
    {
        // All returns true for an empty list, so with no conditions the quest counts as met.
        if (!conditions.All(ach => ach.IsCompleted()))
        {
            return false;
        }
        return true;
    }
    public void FinishStep() 
    {
        liuKong.SetActive(true);
    }
}
