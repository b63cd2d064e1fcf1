/*
 * Opens the first menu tutorial one second after start, unless every tutorial is already done, in
 * which case this object destroys itself. ShowTutorial opens the lobby's tutorial screen with that
 * tutorial and saves "tutorial_" plus its id as true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using Michsky.MUIP;
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuTutorialManager : Singleton<InGameTutorialManager>
{
    public List<Tutorial> Tutorials = new List<Tutorial>();
    
    public void ShowTutorial(int index)
    {
        if(Tutorials[index].IsDone())
            return;
        
        Singleton<LobbyManager>.Instance.OpenTutorialMenu(0);
        Singleton<LobbyManager>.Instance.tutorialScreen.Set(Tutorials[index]);
        
        // This is saved right after the screen opens, so the tutorial counts as seen as soon as it
        // is shown.
        SaveManager.SaveBool("tutorial_" + Tutorials[index].tutorialId, true);
    }


    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        Init();
    }
    
    public void Init()
    {
        if (Tutorials.All(x => x.IsDone()))
        {
            Destroy(gameObject);
            return;
        }
        
        ShowTutorial(0);
    }
}
