/*
 * A menu page that lists blessings (recipes) from the character data in pages of 20 buttons. It
 * shows details of the selected one and lets the player buy level upgrades or sell levels back for
 * coins. OpenPage starts a 0.3 s purchase block and rebuilds every page through InitializeRecipes.
 * Buttons call OpenBlessingInfo to fill the info panel. Purchases and sales write levels to
 * "recipe_<index>" save keys, track spending in "RecipesSpentMoney" and update recipeLevel and
 * "MaxRecipeLevel". Closing the page asks UnlockManager to reload unlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RecipesMenuPage : BaseMenuPage
{
    /// <summary>
    /// Sum of currentLevel over all blessings, recomputed by UpdateRecipeLevel after builds and
    /// purchases.
    /// </summary>
    public int recipeLevel;

    public BlessingUI blessingUiPrefab;
    public Transform blessingUIContainer;
    
    public Transform boxInfo;
    
    [Header("Pages")]
    public Transform pageContainer;
    private List<GameObject> pages = new List<GameObject>();
    public GameObject pagePrefab;
    public int currentPage = 0;
    public TextMeshProUGUI pageText;
    public List<Toggle> Toggles = new List<Toggle>();
    public List<BlessingUI> blessingUI = new List<BlessingUI>();
    private int pageCount = 0;
    
    [Header("Blessing Info")]
    public Image blessingImage;
    public TextMeshProUGUI blessingName;
    public TextMeshProUGUI blessingStatName;
    public TextMeshProUGUI blessingDescription;
    
    public TextMeshProUGUI currentValueText;
    public TextMeshProUGUI bonusValueText;
    public TextMeshProUGUI blessingPrice;
    public Button buyBlessing;


    public BlessingUI currentSelectedBlessing;
    
    
    /// <summary>
    /// Set for 0.3 s after the page opens; BuyBlessingUpgrade returns at once while it is true.
    /// </summary>
    private bool initialBlock;
    
    public UnityEvent onGetRecipePoint;
    public UnityEvent onResetRecipe;
    public UnityEvent onResetRecipes;


    public override void Awake()
    {
        base.Awake();
    }

    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);
        // The coroutine sets initialBlock on its first step, before the rebuild below runs.
        StartCoroutine(InitialDelay());

        InitializeRecipes();
    }


    public override void ClosePage()
    {
        base.ClosePage();
        
        Singleton<UnlockManager>.Instance.LoadUnlocksAfterRecipes();
    }

    public void NextPage(bool selectFirstRelic = false)
    {

        // pageCount comes from InitializeRecipes. With 3 pages, index 2 wraps to 0.
        currentPage = (currentPage + 1) % pageCount;
        SelectPage(currentPage, selectFirstRelic);
    }

    public void PreviousPage(bool selectFirstRelic = false)
    {
        currentPage = (currentPage - 1 + pageCount) % pageCount;
        SelectPage(currentPage, selectFirstRelic);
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
        // Shown one-based, e.g. "2/3" for page index 1.
        pageText.text = $"{currentPage + 1}/{pageCount}";

        if (selectFirstRelic)
        {
            // Clearing first makes the EventSystem treat the next selection as new, even if that
            // object was already selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(pages[currentPage].transform.GetChild(0).transform.GetChild(0).gameObject);
        }

        RefreshNavigation();
    }
    public void BoxInfoAnimation()
    {
        boxInfo.DOComplete();
        boxInfo.DOPunchScale(new Vector3(-0.02f, -0.02f, -0.02f), 0.1f).SetUpdate(true);
    }

    /// <summary>
    /// The toggles act as level pips. All are cleared and hidden, then the first maxLevel are shown
    /// and the first currentLevel are lit. For example, maxLevel 5 and currentLevel 2 shows five
    /// pips with two on. The list needs at least maxLevel toggles.
    /// </summary>
    public void UpdateToggleLevel(Blessing myBlessing)
    {
        foreach (var item in Toggles)
        {
            item.isOn = false;
            item.gameObject.SetActive(false);
        }
        
        for (int i = 0; i < myBlessing.maxLevel; i++)
        {        
            Toggles[i].gameObject.SetActive(true);
        }
        
        for (int i = 0; i < myBlessing.currentLevel; i++)
        {        

            Toggles[i].isOn = true;
        }
    }
    
    public void InitializeRecipes()
    {
        // Recipe data is loaded before the buttons below read characterInfo.blessings.
        Singleton<DataCarrier>.Instance.LoadRecipes();
        
        foreach (Transform item in pageContainer)
        {
            // Destroy is deferred to the end of the frame: switched off now, the old pages are
            // left out of the navigation rebuilt below.
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
        }
        
        
        pages.Clear();
        blessingUI.Clear();
        
        // 20 blessings per page, rounded up: 45 blessings make 3 pages, the last holding 5.
        pageCount = Mathf.CeilToInt(Singleton<DataCarrier>.Instance.characterInfo.blessings.Count / 20.0f);
        
        for (int i = 0; i < pageCount; i++)
        {
            var page = Instantiate(pagePrefab, pageContainer);
            pages.Add(page);  
        }
        
        
        for (int i = 0; i < Singleton<DataCarrier>.Instance.characterInfo.blessings.Count; i++)
        {
            // Integer division puts blessing i on page i / 20, e.g. blessing 41 on page 2.
            int actualPage = i / 20; 

            var button = Instantiate(blessingUiPrefab, pages[actualPage].transform);
            blessingUI.Add(button);
            button.Setup(Singleton<DataCarrier>.Instance.characterInfo.blessings[i],this);

        }
        
        blessingUI[0].UpdateBless();
        
        SelectPage(0, true);
        
        // Removing before adding leaves exactly one BuyBlessingUpgrade listener, however many
        // times the page is rebuilt.
        buyBlessing.onClick.RemoveListener(BuyBlessingUpgrade);
        buyBlessing.onClick.AddListener(BuyBlessingUpgrade);
        
        UpdateRecipeLevel();
        RefreshNavigation();
    }

    public void OpenBlessingInfo(BlessingUI blessingUI)
    {
        currentSelectedBlessing = blessingUI;
        blessingImage.sprite = blessingUI.myBlessing.BlessingSprite;
        blessingName.text = LocalizationManager.GetTranslation(blessingUI.myBlessing.BlessingName);
        blessingStatName.text = LocalizationManager.GetTranslation(blessingUI.myBlessing.BlessingStat);
        blessingDescription.text = LocalizationManager.GetTranslation(blessingUI.myBlessing.BlessingDescription);
        blessingPrice.text = blessingUI.myBlessing.GetCost().ToString();
        
        UpdateToggleLevel(blessingUI.myBlessing);
        
        currentValueText.text = blessingUI.myBlessing.GetCurrentValueText() + blessingUI.myBlessing.GetSufix();
        bonusValueText.text = blessingUI.myBlessing.GetNextValueText() + blessingUI.myBlessing.GetSufix();
        
        RefreshNavigation();
        BoxInfoAnimation();
    }



    public void BuyBlessingUpgrade()
    {
        // Checks run in order: open-delay block, a selection, an upgradable level, enough coins,
        // and a known button. Any failure returns without spending.
        if (initialBlock)
            return;
        
        if(currentSelectedBlessing == null)
            return;

        if(!currentSelectedBlessing.myBlessing.CanUpgrade())
            return;

        if (!Singleton<DataCarrier>.Instance.HasCoins(currentSelectedBlessing.myBlessing.GetCost()))
            return;
        
        // Buttons were built in the order of characterInfo.blessings, so this index is also the
        // blessing's position and its save key number.
        var index = blessingUI.IndexOf(currentSelectedBlessing);
        
        if(index == -1)
            return;
        
        // The cost is read before currentLevel rises, so the spent total and the coins removed
        // both use the price of the level being bought.
        SaveManager.AddInt("RecipesSpentMoney", currentSelectedBlessing.myBlessing.GetCost());

        Singleton<DataCarrier>.Instance.RemoveCoins(currentSelectedBlessing.myBlessing.GetCost());
        currentSelectedBlessing.myBlessing.currentLevel++;
        SaveManager.SaveInt("recipe_" + index, currentSelectedBlessing.myBlessing.currentLevel);
        currentSelectedBlessing.UpdateBless();

        // After a purchase, every button refreshes its cost, not only the one that was bought.
        UpdateAllRecipesCost();
        UpdateRecipeLevel();

        onGetRecipePoint?.Invoke();
    }

    public void UpdateAllRecipesCost()
    {
        foreach (var item in blessingUI)
        {
            item.UpdateBlessingCost();
        }
    }

    public void UpdateRecipeLevel()
    {
        int total = 0;
        
        foreach (var item in Singleton<DataCarrier>.Instance.characterInfo.blessings)
        {
            total += item.currentLevel;
        }

        recipeLevel = total;
        
        // The saved maximum only rises: selling lowers recipeLevel but leaves "MaxRecipeLevel" as
        // it was.
        if (recipeLevel > SaveManager.LoadInt("MaxRecipeLevel", 0))
        {
            SaveManager.SaveInt("MaxRecipeLevel", recipeLevel);            
        }
    }

    public void SellBlessings()
    {
        foreach (var item in Singleton<DataCarrier>.Instance.characterInfo.blessings)
        {
            // The refund is the sum of upgradeCost for every level bought. A blessing at level 3
            // with costs 10, 20, 40 returns 70.
            for (int i = 0; i < item.currentLevel; i++)
            {
                Singleton<DataCarrier>.Instance.AddCoins(item.upgradeCost[i], true);
            }
        }
        
        
        // Every blessing's saved level is set to 0 before InitializeRecipes rebuilds the page.
        for (int i = 0; i < Singleton<DataCarrier>.Instance.characterInfo.blessings.Count; i++)
        {
            SaveManager.SaveInt("recipe_" + i, 0);
        }
        
        SaveManager.SaveInt("RecipesSpentMoney", 0);
        
        InitializeRecipes();
        
        onResetRecipes?.Invoke();
    }

    public void SellCurrentRecipe()
    {
        var index = blessingUI.IndexOf(currentSelectedBlessing);
        
        // Refunds one blessing level by level, like SellBlessings, but lowers "RecipesSpentMoney"
        // by each refunded price instead of zeroing it.
        for (int i = 0; i <Singleton<DataCarrier>.Instance.characterInfo.blessings[index].currentLevel; i++)
        {
            Singleton<DataCarrier>.Instance.AddCoins(Singleton<DataCarrier>.Instance.characterInfo.blessings[index].upgradeCost[i], true);
            SaveManager.AddInt("RecipesSpentMoney", -Singleton<DataCarrier>.Instance.characterInfo.blessings[index].upgradeCost[i]);
        }
        
        // The index comes from blessingUI, which lines up with characterInfo.blessings as built in
        // InitializeRecipes.
        SaveManager.SaveInt("recipe_" + index, 0);
                
        InitializeRecipes();
        
        onResetRecipe?.Invoke();
    }

    public IEnumerator InitialDelay()
    {
        initialBlock = true;
        yield return new WaitForSeconds(.3f);
        initialBlock = false;
    }
    
    /// <summary>
    /// The triangle button sells every level of the selected blessing.
    /// </summary>
    public override void OnTriangleButtonAction()
    {   
        SellCurrentRecipe();
        
    }

    public override void OnLeftButtonAction()
    {
        base.OnLeftButtonAction();
        // The shoulder buttons change page and move focus to the new page's first entry.
        PreviousPage(true);
    }

    public override void OnRightButtonAction()
    {
        base.OnRightButtonAction();
        NextPage(true);
    }
}
