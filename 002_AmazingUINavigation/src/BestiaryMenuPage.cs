/*
 * Builds a paged bestiary grid for either enemies or NPCs from EnemyGlossary and shows the hovered
 * entry in a shared info panel. Opening the page, or picking a category, tears down every existing
 * page, creates ceil(count / itensPerPage) page objects under pageContainer and spreads item
 * prefabs across them in order. It then shows page 0 with its first item selected. The left and
 * right actions cycle pages with wraparound, and each item calls SelectMonster or SelectNpc back
 * on this page to fill the panel.
 */
using System.Collections.Generic;
using CLUtils.UI;
using DG;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BestiaryMenuPage : BaseMenuPage
{
    public EnemyGlossary EnemyGlossary;
    public List<BestiaryUIItem> BeastsButtons = new List<BestiaryUIItem>();
    public List<BestiaryNPCUIItem> NpcsButtons = new List<BestiaryNPCUIItem>();
    private List<GameObject> pages = new List<GameObject>();
    /// <summary>
    /// Entries per page; also the divisor for both the page count and each item's page index.
    /// </summary>
    public int itensPerPage = 25;

    [Header("Ui")]
    public Transform pageContainer;
    public int currentPage = 0;
    public TMPro.TextMeshProUGUI pageText;
    public GameObject pagePrefab;
    public BestiaryUIItem beastUiPrefab;
    public BestiaryNPCUIItem beastNpcUiPrefab;
    int beastsCount = 0;
    int pageCount = 0;

    [Header("Info")]
    public Image beastImage;
    public TMPro.TextMeshProUGUI beastName;
    public TMPro.TextMeshProUGUI beastDescription;
    public TMPro.TextMeshProUGUI beastdeathCounter;
    public TMPro.TextMeshProUGUI beastdeathCounterTitle;
    public Sprite noneImage;

    public UnityEngine.Events.UnityEvent onChangePage;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OpenPage(int playerIndex)
    {
        base.OpenPage(playerIndex);

        InitializeBeasts();
    }

    public override void ClosePage()
    {
        base.ClosePage();
    }

    public void NextPage(bool selectFirstRelic = false)
    {
        onChangePage?.Invoke();
        // Wraps forward: with 3 pages, page 2 goes to 0. pageCount is set by the Initialize
        // methods, which run from OpenPage.
        currentPage = (currentPage + 1) % pageCount;
        SelectPage(currentPage, selectFirstRelic);
    }

    public void PreviousPage(bool selectFirstRelic = false)
    {
        onChangePage?.Invoke();
        // Adding pageCount keeps the left side non-negative, since C# % of a negative number is
        // negative: from page 0 of 3, (0 - 1 + 3) % 3 = 2.
        currentPage = (currentPage - 1 + pageCount) % pageCount; // Loop
        SelectPage(currentPage, selectFirstRelic);
    }

    public int GetPageForItem(int itemIndex)
    {
        return (itemIndex / 20);
    }

    public void SelectPage(int pageIndex, bool selectFirstRelic = false)
    {
        if (pages.Count == 0) return;

        // Normalises any index into range the same way, e.g. -1 with 3 pages becomes 2; an empty
        // list has already returned above, so this modulo never divides by zero.
        currentPage = (pageIndex + pages.Count) % pages.Count; // Loop
        // Ativar a página atual e desativar as outras
        for (int i = 0; i < pages.Count; i++)
        {
            pages[i].SetActive(i == currentPage);
        }

        // One-based for display: the first of 3 pages reads "1/3".
        pageText.text = string.Format("{0}/{1}", (currentPage + 1), pageCount);

        if (selectFirstRelic)
        {
            // Clearing first matters because EventSystem ignores a request to select the object
            // that is already selected, so the item would not get a fresh select.
            EventSystem.current.SetSelectedGameObject(null);
            // Child 0 is the first item instantiated into that page, since items are added in
            // glossary order.
            EventSystem.current.SetSelectedGameObject(pages[currentPage].transform.GetChild(0).gameObject);
        }

        RefreshNavigation();
    }

    public void SelectBeastsCategory()
    {
        InitializeBeasts();
    }

    public void SelectNPCsCategory()
    {
        InitializeNPCs();
    }

    public void InitializeNPCs()
    {
        // Children are switched off before Destroy, which only takes effect at frame end, so the
        // old pages drop out of layout and navigation at once.
        foreach (Transform child in pageContainer)
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        // Both lists are emptied whichever category is built, so only the shown category's items
        // are listed.
        BeastsButtons.Clear();
        NpcsButtons.Clear();
        pages.Clear(); // Clear the previous pages

        // Set the total number of entries
        beastsCount = EnemyGlossary.NPCs.Count;

        // Calculate the number of pages
        pageCount = Mathf.CeilToInt((float)beastsCount / itensPerPage);

        // Rounded up: 26 entries at 25 per page give 2 pages, the second holding one item; no
        // entries give no pages, and SelectPage then returns at once.
        for (int i = 0; i < pageCount; i++)
        {
            GameObject page = Instantiate(pagePrefab, pageContainer);
            pages.Add(page); // Add page to the list
        }

        for (int i = 0; i < beastsCount; i++)
        {
            // Integer division fills pages in order: indices 0 to 24 go to page 0, index 25 goes
            // to page 1.
            int pageIndex = i / itensPerPage;
            BestiaryNPCUIItem instance = Instantiate(beastNpcUiPrefab, pages[pageIndex].transform);
            instance.Inicializar(EnemyGlossary.NPCs[i], this);

            NpcsButtons.Add(instance);
        }

        // Shows page 0 and puts focus on its first item.
        SelectPage(0, true);

        RefreshNavigation();
    }

    /// <summary>
    /// Same teardown and layout as InitializeNPCs, drawn from EnemyGlossary.enemies with
    /// BestiaryUIItem prefabs.
    /// </summary>
    public void InitializeBeasts()
    {
        foreach (Transform child in pageContainer)
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        BeastsButtons.Clear();
        NpcsButtons.Clear();
        pages.Clear(); // Clear the previous pages

        // Set the total number of entries
        beastsCount = EnemyGlossary.enemies.Count;

        // Calculate the number of pages
        pageCount = Mathf.CeilToInt((float)beastsCount / itensPerPage);

        for (int i = 0; i < pageCount; i++)
        {
            GameObject page = Instantiate(pagePrefab, pageContainer);
            pages.Add(page); // Add page to the list
        }

        for (int i = 0; i < beastsCount; i++)
        {
            int pageIndex = i / itensPerPage;
            BestiaryUIItem instance = Instantiate(beastUiPrefab, pages[pageIndex].transform);
            instance.Inicializar(EnemyGlossary.enemies[i], this);

            BeastsButtons.Add(instance);
        }

        SelectPage(0, true);

        RefreshNavigation();
    }

    public override void OnLeftButtonAction()
    {
        base.OnLeftButtonAction();

        // Flips a page and selects its first item so focus is not left on a button that is now
        // hidden.
        PreviousPage(true);
    }

    public override void OnRightButtonAction()
    {
        base.OnRightButtonAction();

        NextPage(true);
    }

    public void SelectMonster(EnemyGlossaryElement enemy)
    {
        // Entries that fail Valid() show noneImage tinted black, "???" text and no death count,
        // and the count title is hidden to match.
        beastImage.sprite = enemy.Valid() ? enemy.enemySprite : noneImage;
        beastImage.color = enemy.Valid() ? Color.white : Color.black;
        beastImage.SetNativeSize();
        // The name comes from the first variant's key.
        beastName.text = enemy.Valid() ? LocalizationManager.GetTranslation(enemy.enemyVariants[0].NameKey) : "???";
        beastDescription.text = enemy.Valid() ? LocalizationManager.GetTranslation(enemy.description) : "???";

        // Kill total read from the save under "EnemyDeath_" plus the enemy ID.
        beastdeathCounter.text = enemy.Valid() ? SaveManager.LoadInt("EnemyDeath_" + enemy.ID).ToString() : "";

        beastdeathCounterTitle.gameObject.SetActive(enemy.Valid());
    }

    public void SelectNpc(NpcGlossaryElement npc)
    {
        beastImage.sprite = npc.Valid() ? npc.npcSprite : noneImage;
        beastImage.color = npc.Valid() ? Color.white : Color.black;
        beastImage.SetNativeSize();
        beastName.text = npc.Valid() ? LocalizationManager.GetTranslation(npc.npcNameKey) : "???";
        // Unlike enemies, an invalid NPC shows its translated unlock hint instead of "???".
        beastDescription.text = npc.Valid() ? LocalizationManager.GetTranslation(npc.npcDescriptionKey) : LocalizationManager.GetTranslation(npc.npcUnlockKey);

        // The panel is shared with enemies, so the death counter is cleared and hidden for NPCs.
        beastdeathCounter.text = "";
        beastdeathCounterTitle.gameObject.SetActive(false);
    }
}
