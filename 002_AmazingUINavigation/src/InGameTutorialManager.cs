/*
 * Shows the first-stage tutorials, triggered by startup, the first wave and killing one specific
 * enemy. Start waits 7 seconds, and then until any lobby unlock screen closes, before calling
 * Init. Init removes the manager outside stage "001" or when every tutorial is done. Otherwise it
 * shows tutorial 0 and subscribes to GameManager events for tutorials 1 and 2.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InGameTutorialManager : Singleton<InGameTutorialManager>
{
    public List<Tutorial> Tutorials = new List<Tutorial>();

    public void ShowTutorial(int index)
    {
        if (Tutorials[index].IsDone())
        {
            return;
        }
        Singleton<UIManager>.Instance.OpenTutorialMenu(Tutorials[index]);
        // Saves a flag under "tutorial_" plus the id once the menu is opened.
        SaveManager.SaveBool("tutorial_" + Tutorials[index].tutorialId, value: true);
    }

    private IEnumerator Start()
    {
        // Players with fewer than two runs do not get the restartEnd control.
        if (SaveManager.LoadInt("Runs") < 2)
        {
            Singleton<UIManager>.Instance.restartEnd.gameObject.SetActive(value: false);
        }
        yield return new WaitForSeconds(7f);
        if (Singleton<LobbyManager>.Instance != null)
        {
            yield return new WaitUntil(() => !Singleton<LobbyManager>.Instance.unlockScreen.gameObject.activeSelf);
        }
        Init();
    }

    public void Init()
    {
        if (Singleton<GameManager>.Instance.stage.stageId != "001" || Tutorials.All((Tutorial x) => x.IsDone()))
        {
            Object.Destroy(base.gameObject);
            return;
        }
        ShowTutorial(0);
        Singleton<GameManager>.Instance.onNewWave.AddListener(OnNewWave);
        Singleton<GameManager>.Instance.onKilledEnemy.AddListener(OnKilledEnemy);
    }

    public void OnNewWave()
    {
        if (Singleton<GameManager>.Instance.currentWave == 1)
        {
            ShowTutorial(1);
        }
    }

    public void OnKilledEnemy(Enemy enemy)
    {
        if (enemy.actorInfo.ID == "3e4b7a8b-5e76-4e69-b66c-5a276103d1ef")
        {
            ShowTutorial(2);
        }
    }
}
