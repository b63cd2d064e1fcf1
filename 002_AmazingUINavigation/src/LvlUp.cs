/*
 * Shows level-up upgrades one at a time from a queue. Update starts ReadUpgrade for the oldest
 * queued upgrade whenever none is on screen, and each one stays visible for 2 s. Skill upgrades
 * show the owning character's head, and other upgrades show their secondary image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LvlUp : MonoBehaviour
{
    public List<Upgrade> upgradesQueue = new List<Upgrade>();
    public GameObject lvlUpContainer;
    public Image lvlUpImage;
    public Image lvlUpImageChar;
    private bool isReading;

    private void Update()
    {
        // ReadUpgrade sets isReading before its first yield, so the next Update already waits.
        if(isReading) return;
        if(upgradesQueue.Count == 0) return;
        StartCoroutine(ReadUpgrade(upgradesQueue[0]));
        upgradesQueue.RemoveAt(0);
    }
    
    public void NewLevel(Upgrade upg)
    {
        upgradesQueue.Add(upg);
    }

    public IEnumerator ReadUpgrade(Upgrade upg)
    {
        isReading = true;
        
        lvlUpContainer.SetActive(true);
        if (upg as UpgradeSkill == null)
        {
            lvlUpImageChar.gameObject.SetActive(false);
            lvlUpImage.gameObject.SetActive(true);
            lvlUpImage.sprite = upg.upgradeImageSec;
        }
        else
        {
            lvlUpImageChar.gameObject.SetActive(true);
            lvlUpImage.gameObject.SetActive(false);
            lvlUpImageChar.sprite = Singleton<DataCarrier>.Instance.
                GetCharacter((upg as UpgradeSkill).character.characterEnum).characterHead;
        }
        yield return new WaitForSeconds(2);
        lvlUpContainer.SetActive(false);
        
        isReading = false;
    }
}
