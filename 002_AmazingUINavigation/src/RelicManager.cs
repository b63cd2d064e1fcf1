/*
 * A relic selection page. It builds a grid of RelicButtonSelection buttons, 25 per page, from the
 * character's relic list and previews the selected relic in an info panel. Popups equip the
 * selected relic into a slot or clear a slot. Equipped relics are saved as indices into
 * characterInfo.relics under "Relic" plus the slot number. After each change,
 * DataCarrier.LoadRelics runs and LoadRelics copies DataCarrier.relics sprites into relicsImages.
 * While a popup is open, cancel, start and page changes are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class RelicManager : BaseMenuPage
{
    // Array com todas as slots. | Eu digo slot porque relicSlot já é algo nativo do menu e n quero confundir as coisas.
    public List<RelicButtonSelection> RelicButtons = new List<RelicButtonSelection>();

    public int selectedRelicSlot = 0;

    [Header("Ui")] 

    public Transform pageContainer;
    private List<GameObject> pages = new List<GameObject>();
    public int currentPage = 0;
    public TextMeshProUGUI pageText;
    public GameObject pagePrefab;
    public RelicButtonSelection relicUiPrefab;
    private int relicCount = 0;
    private int pageCount = 0;


    

    //Info UI
    public GameObject cadeado;
    public Sprite undiscoveredIcon;
    
    
    [Header("Popup")]
    public GameObject popupScreen;
    public Image relicPopupImage;
    public Button equipRelic1Button;
          
    [Header("Popup Remove")]
    public GameObject popupScreenRemove;
    public Image removeRelicPopupImage;
    public Button removeRelicButton;   
    
    [Header("Info")]
    public Image relicImage;
    public TextMeshProUGUI relicName;
    public TextMeshProUGUI relicDescription;
    
    //Lista de imagens dos relicsss
    public List<Image> relicsImages = new List<Image>();
    
    //relic selecionado
    public RelicInfo selectedRelic;

    /// <summary>
    /// True for 0.3 s of real time after each OnEnable; OpenPopup and OpenRemovePopup return at
    /// once while it is set.
    /// </summary>
    private bool waiter;
    
    public UnityEvent onEquipRelic;
    public UnityEvent onChangePage;


    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);
        ClosePopup();
        InitializeRelicButtons();
    }
    public void NextPage(bool selectFirstRelic = false)
    {
        // onChangePage is raised before the page index actually changes.
        onChangePage?.Invoke();
        currentPage = (currentPage + 1) % pageCount;
        SelectPage(currentPage, selectFirstRelic);
    }

    public void PreviousPage(bool selectFirstRelic = false)
    {
        onChangePage?.Invoke();
        currentPage = (currentPage - 1 + pageCount) % pageCount;
        SelectPage(currentPage, selectFirstRelic);
    }
    
    public int GetPageForItem(int itemIndex)
    {
        return itemIndex / 20; 
    }

    public void SelectPage(int pageIndex, bool selectFirstRelic = false)
    {
        if (pages.Count == 0)
            return;
        
        currentPage = (pageIndex + pages.Count) % pages.Count;

        for (int i = 0; i < pages.Count; i++)
        {
            pages[i].SetActive(i == currentPage);
        }
        pageText.text = $"{currentPage + 1}/{pageCount}";

        if (selectFirstRelic)
        {
            EventSystem.current.SetSelectedGameObject(null);
            // Here the page's first child is a relic button placed directly on the page by
            // InitializeRelicButtons.
            EventSystem.current.SetSelectedGameObject(pages[currentPage].transform.GetChild(0).gameObject);
        }

        RefreshNavigation();
    }
    
    public void InitializeRelicButtons()
    {
        

        foreach (Transform item in pageContainer)
        {
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
        }
        
        
        RelicButtons.Clear();        
        pages.Clear();

        
        var infos = Singleton<DataCarrier>.Instance.characterInfo.relics;
        relicCount = infos.Count;
        
        // 25 relics per page, rounded up: 51 relics make 3 pages, the last holding 1.
        pageCount = Mathf.CeilToInt(relicCount / 25.0f);
        
        
        for (int i = 0; i < pageCount; i++)
        {
            var page = Instantiate(pagePrefab, pageContainer);
            pages.Add(page);  
        }
        
        
        for (int i = 0; i < relicCount; i++)
        {
            int actualPage = i / 25; 

            var button = Instantiate(relicUiPrefab, pages[actualPage].transform);
            button.Inicializar(infos[i], this);
            RelicButtons.Add(button);
   
        }
        
        // A rebuild always returns to page 0 and focuses its first relic before the equipped-relic
        // images are refreshed.
        SelectPage(0, true);
        LoadRelics();
        RefreshNavigation();


    }
    
    
    //Seleciona qual relic ta aparecendo no preview
    public void SelectRelic(RelicInfo relicInfo)
    {
        selectedRelic = relicInfo;
        UpdateRelicInfo(relicInfo);
    }
    
    /// <summary>
    /// Finds the RelicInfo whose relic is DataCarrier.relics[index] and previews it. If nothing
    /// matches, the current selectedRelic stays. If several match, the last one wins.
    /// </summary>
    public void SelectRelic(int index)
    {
        RelicInfo relicInfo = selectedRelic;
        foreach (var item in Singleton<DataCarrier>.Instance.characterInfo.relics)
        {
            if (Singleton<DataCarrier>.Instance.relics[index] == item.relic)
            {
                relicInfo = item;
            }
        }
        selectedRelic = relicInfo;
        UpdateRelicInfo(relicInfo);
    }

    //Atualiza as informações de qual relic esta selecionado
    void UpdateRelicInfo(RelicInfo relicInfo)
    {
        var relicInfos = Singleton<DataCarrier>.Instance.characterInfo.relics;

// Find the index of relicInfo in the list
        int index = relicInfos.IndexOf(relicInfo);
        // Same undiscovered rule as the grid buttons: hidden only when both this relic and the
        // previous one are locked.
        if (index > 0 && !relicInfo.unlocked && !relicInfos[(index - 1) % relicInfos.Count].unlocked)
        {
            relicImage.sprite = undiscoveredIcon;
            relicDescription.text = "???";
        }
        else
        {
            relicImage.sprite = relicInfo.relic.relicSprite;
            // A locked relic that is not hidden shows its translated unlock instructions instead
            // of its description.
            relicDescription.text = relicInfo.unlocked ? relicInfo.relic.GetDescription() : LocalizationManager.GetTranslation(relicInfo.relic.unlockInstructions);
        }

        relicImage.color = relicInfo.unlocked ? Color.white : Color.black;
        
        relicName.text = relicInfo.unlocked ? LocalizationManager.GetTranslation(relicInfo.relic.relicName) : "???";
        
        // The padlock shows for every locked relic, discovered or not.
        cadeado.SetActive(!relicInfo.unlocked);
    }

    //Função para caso o jogador clique na relic na lista, tipo um preview
    public void ClicktRelic(RelicInfo relicInfo)
    {
        selectedRelic = relicInfo;
        UpdateRelicInfo(relicInfo);
        
        if (relicInfo.unlocked)
        {
            OpenPopup();
        }
    }


    //Abre a Janela de popup que aparece as opções de equipar
    public void OpenPopup()
    {
        if (waiter)
            return;
        
        popupScreen.SetActive(true);
        
        relicPopupImage.sprite = selectedRelic.relic.relicSprite;

        // Clearing first makes the EventSystem treat the button as newly selected, so focus lands
        // on the equip button.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(equipRelic1Button.gameObject);
    }
    
    
    public void OpenRemovePopup(int index)
    {
        if (waiter)
            return;

        popupScreenRemove.SetActive(true);
        removeRelicPopupImage.sprite = Singleton<DataCarrier>.Instance.relics[index].relicSprite;
        
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(removeRelicButton.gameObject);

        // Old listeners are dropped so the button only clears the slot from the latest call.
        removeRelicButton.onClick.RemoveAllListeners();
        
        removeRelicButton.onClick.AddListener(() =>
        {
            // Clearing writes relic index 0 into the slot, the same value LoadInt returns when the
            // key is missing.
            SaveManager.SaveInt("Relic" + index, 0);
            Singleton<DataCarrier>.Instance.LoadRelics();
            LoadRelics();
            ClosePopup();
        });
    }

    
    //Equipa a relíquia encima do "Player".
    public void EquipSelectecRelicToSlot(int indexSlot)
    {
        int otherSlot;

        // Two slots: slot 0 pairs with 1, and any other slot number pairs with 0.
        if(indexSlot == 0)
            otherSlot = 1;
        else
            otherSlot = 0;
        
        
        
        var otherIndex = SaveManager.LoadInt("Relic" + otherSlot, 0); //Pega a relíquia do outro slot

        var currentIndex = SaveManager.LoadInt("Relic" + indexSlot, 0); //Pega a relíquia equipada atualmente

        
        SaveManager.SaveInt("Relic" + indexSlot, Singleton<DataCarrier>.Instance.characterInfo.relics.IndexOf(selectedRelic)); //Equipa a nova relíquia selecionada 

        
        // If the other slot already holds the chosen relic, it receives this slot's previous
        // relic, so one relic isn't kept twice. With Relic0=3 and Relic1=5, equipping 5 into slot
        // 0 gives Relic0=5 and Relic1=3. When the chosen index is 0, the other slot is left as is.
        if (otherIndex == Singleton<DataCarrier>.Instance.characterInfo.relics.IndexOf(selectedRelic))//Caso a relíquia de outro slot for a mesma selecionada, troca e coloca a relíquia atual no outro slot!
        {
            if(otherIndex != 0) 
                SaveManager.SaveInt("Relic" + otherSlot, currentIndex);
        }

        // DataCarrier reloads from the saved indices before the slot images are copied from it.
        Singleton<DataCarrier>.Instance.LoadRelics();
        LoadRelics();
        ClosePopup();
        onEquipRelic?.Invoke();
    }
    
    

    public void ClosePopup()
    {
        popupScreenRemove.SetActive(false);
        
        popupScreen.SetActive(false);        
        
        // Closing either popup returns focus to the first relic of the current page.
        SelectPage(currentPage, true);
        
    }

    
    public void LoadRelics()
    {
        // relicsImages needs at least as many entries as DataCarrier.relics.
        for (int i = 0; i < Singleton<DataCarrier>.Instance.relics.Count; i++)
        {
            relicsImages[i].sprite = Singleton<DataCarrier>.Instance.relics[i].relicSprite;
        }
    }

    public void OnEnable()
    {
        // Stopping old coroutines restarts the wait on each enable. The realtime wait runs even
        // when timeScale is zero.
        StopAllCoroutines();
        waiter = false;
        StartCoroutine(WaiterCorou());
    }
    
    IEnumerator WaiterCorou()
    {
        waiter = true;
        yield return new WaitForSecondsRealtime(.3f);
        waiter = false;
    }

    public override void OnCancelAction()
    {
        // While either popup is open, cancel is swallowed here and never reaches the base page.
        if (popupScreen.activeInHierarchy || popupScreenRemove.activeInHierarchy)
            return;
        
        base.OnCancelAction();
    }

    public override void OnStartAction()
    {
        if (popupScreen.activeInHierarchy || popupScreenRemove.activeInHierarchy)
            return;
        
        base.OnStartAction();

    }

    public override void OnLeftButtonAction()
    {
        base.OnLeftButtonAction();

        // Base handling runs first even with a popup open; only the page change is suppressed.
        if (popupScreen.activeInHierarchy || popupScreenRemove.activeInHierarchy)            return;

        PreviousPage(true);
    }

    public override void OnRightButtonAction()
    {
        base.OnRightButtonAction();
        if (popupScreen.activeInHierarchy || popupScreenRemove.activeInHierarchy)
            return;
        
        NextPage(true);
    }
}
