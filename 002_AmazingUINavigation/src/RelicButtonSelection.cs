/*
 * One entry in the relic grid. Inicializar stores the RelicManager and the relic, chooses between
 * the relic's sprite and the manager's undiscovered icon, and tints locked relics black. It also
 * shows the "fita" marker on an unlocked relic whose id is not "000" and whose saved use count is
 * 0. HoverRelic selects the button and previews the relic. Clicks go to the manager's ClicktRelic.
 */
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RelicButtonSelection : MonoBehaviour
{
    public RelicInfo relicInfo;
    public Image relicImage;
    public Image relicNull;
    public Image buttonImage;
    
    public Sprite availableSprite;
    public Sprite unavailableSprite;

    public Button button;

    public GameObject fita;
    
    Vector3 initialScale;
    
    private void Awake()
    {
        initialScale = transform.localScale;
        button = GetComponent<Button>();
        // The click listener is added once in Awake, so Inicializar can run again without
        // duplicating it.
        button.onClick.AddListener(ClickRelic);
    }
    
    RelicManager manager;
    
    public void Inicializar(RelicInfo relic, RelicManager relicManager)
    {
        manager = relicManager;
        relicImage.gameObject.SetActive(true);
        
        var relicInfos = Singleton<DataCarrier>.Instance.characterInfo.relics;
    this.relicInfo = relic;

// Find the index of relicInfo in the list
        int index = relicInfos.IndexOf(relicInfo);
        
        // A relic shows as undiscovered only when both it and the one before it are locked. Index
        // 0, and a relic not found (-1), always show their real sprite. With A unlocked, B and C
        // locked, B shows its sprite in black and C shows the undiscovered icon.
        if (index > 0 && !relicInfos[index].unlocked && !relicInfos[(index -1) % relicInfos.Count].unlocked)
        {
            relicImage.sprite = relicManager.undiscoveredIcon;
            buttonImage.sprite = unavailableSprite;
        }
        else
        {
            relicImage.sprite = relicInfo.relic.relicSprite;
            buttonImage.sprite = availableSprite;
        }
        
        // The tint follows only the relic's own unlock state, whichever sprite was chosen above.
        relicImage.color = relicInfo.unlocked ? Color.white : Color.black;

        fita.SetActive(false);
        if (relicInfo.unlocked && relic.relic.id != "000")
        {
            var relicUses = SaveManager.LoadInt("relic_" + relic.relic.id + "_uses", 0);
            // A missing use count loads as 0, so the marker also shows when the relic has no saved
            // count.
            fita.SetActive(relicUses == 0);

        }
    }

    public void HoverRelic()
    {
        button.Select();
        manager.SelectRelic(relicInfo);
        ClickAnimation();
        
    }

    public void ClickRelic()
    {
        // ClicktRelic previews the relic and opens the equip popup only for unlocked relics.
        manager.ClicktRelic(relicInfo);
        
        ClickAnimation();
    }

    public void ClickAnimation()
    {
        transform.DOComplete();
        transform.DOPunchScale(new Vector3(-0.05f, -0.05f, -0.05f), 0.1f).SetUpdate(true);        
    }
}
