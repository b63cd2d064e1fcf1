/*
 * Shows one blessing's name, sprite, level pips and upgrade cost, and reports itself to the owning
 * RecipesMenuPage. Setup stores the blessing and menu and redraws. The button, wired in Start,
 * redraws again on each click, and every redraw ends by opening this blessing's info on the menu.
 * Buying an upgrade is handed to the menu.
 */
using System.Collections.Generic;
using CLUtils.UI;
using DG;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BlessingUI : MonoBehaviour
{
    public TMPro.TextMeshProUGUI blessingName;
    public TMPro.TextMeshProUGUI blessingCost;
    public Image blessingSprite;
    public Blessing myBlessing;

    public List<Toggle> Toggles = new List<Toggle>();
    public Button button;
    private RecipesMenuPage menu;

    void Start()
    {
        button.onClick.AddListener(UpdateBless);
    }

    public void Setup(Blessing blessing, RecipesMenuPage bMenu)
    {
        menu = bMenu;
        myBlessing = blessing;
        UpdateBless();
    }

    public void UpdateBless()
    {
        blessingName.text = LocalizationManager.GetTranslation(myBlessing.BlessingName);
        blessingSprite.sprite = myBlessing.BlessingSprite;

        foreach (Toggle tg in Toggles)
        {
            tg.isOn = false;
            tg.gameObject.SetActive(false);
        }

        // Toggles act as pips: with maxLevel 3 and currentLevel 1, three are shown and the first
        // is on. The list must hold at least maxLevel toggles.
        for (int i = 0; i < myBlessing.maxLevel; i++)
        {
            Toggles[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < myBlessing.currentLevel; i++)
        {
            Toggles[i].isOn = true;
        }

        UpdateBlessingCost();
        ClickAnimation();
        menu.OpenBlessingInfo(this);
    }

    public void UpdateBlessingCost()
    {
        // At max level there is nothing to buy, so the cost is hidden; otherwise it turns red when
        // DataCarrier lacks the coins.
        if (myBlessing.currentLevel == myBlessing.maxLevel)
        {
            blessingCost.gameObject.SetActive(false);
        }
        else
        {
            blessingCost.gameObject.SetActive(true);
            int cost = myBlessing.GetCost();
            blessingCost.text = cost.ToString();
            blessingCost.color = Singleton<DataCarrier>.Instance.HasCoins(cost) ? Color.white : Color.red;
        }

    }

    public void UpgradeBless()
    {
        menu.BuyBlessingUpgrade();
    }



    public void ClickAnimation()
    {
        transform.DOComplete();
        transform.DOPunchScale(new Vector3(-0.05f, -0.05f, -0.05f), 0.1f, 10, 1).SetUpdate(true);
    }
}
