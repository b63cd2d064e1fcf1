/*
 * Builds the recipe data and the lobby's recipes page. Recipes fills info.blessings in save order
 * through Recipe, which turns a stat, a per-level bonus and a price list into a Blessing asset
 * with "Recipes/" text keys. RecipesPage lays out two things. First, the page's info box, with its
 * five level markers, price, Buy button and a coins text. Second, the row prefab of button, icon,
 * name, cost and five markers, which the page keeps as blessingUiPrefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The recipes in save order (recipe_0, recipe_1, ...): a stat, its bonus a level and each
    // level's price.
    static void Recipes(CharacterInfo info)
    {
        info.blessings.Add(Recipe("Health", StatusEnum.HP, 10, 100, 200, 300, 400, 500));
        info.blessings.Add(Recipe("Damage", StatusEnum.BASE_DAMAGE_MULTIPLIER, 0.05f, 150, 300, 450, 600, 750));
        // Two prices give Rerolls a maxLevel of 2.
        info.blessings.Add(Recipe("Rerolls", StatusEnum.REROLLS, 1, 200, 400));
        // A single price makes Revive a one-level recipe.
        info.blessings.Add(Recipe("Revive", StatusEnum.REVIVE, 1, 10000));
    }

    /// <summary>
    /// The price list sets both the level count and the costs. Health's five prices give maxLevel 5
    /// and upgradeCost [100, 200, 300, 400, 500], with HP +10 as the upgrade's value.
    /// </summary>
    static Blessing Recipe(string name, StatusEnum stat, float value, params int[] prices)
    {
        var recipe = ScriptableObject.CreateInstance<Blessing>();
        recipe.name = name;
        recipe.BlessingName = "Recipes/" + name;
        recipe.BlessingDescription = "Recipes/" + name + "_desc";
        recipe.BlessingStat = "Recipes/" + name + "_stat";
        // Only the sprite's name is set, taken from the recipe.
        recipe.BlessingSprite = new Sprite { name = name };
        recipe.maxLevel = prices.Length;
        recipe.upgradeCost = new List<int>(prices);
        recipe.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = stat, value = value });
        return recipe;
    }

    // The recipes page: pages of recipe rows (a row button, then its level markers), the selected
    // recipe's info with its level markers, price and Buy button, and the coins.
    static RecipesMenuPage RecipesPage(LobbyManager lobby)
    {
        var page = Page<RecipesMenuPage>(lobby, "Recipes");
        GameObject go = page.gameObject;
        page.pageContainer = Child("Pages", go.transform, -500, 300).transform;
        page.pageText = Text("PageText", go.transform, -250, 420);
        page.boxInfo = Child("Info", go.transform, 300, 0).transform;
        page.blessingImage = NewImage("RecipeImage", page.boxInfo, 0, 300, true);
        page.blessingName = Text("RecipeName", page.boxInfo, 0, 250, true);
        page.blessingStatName = Text("RecipeStat", page.boxInfo, 0, 200);
        page.blessingDescription = Text("RecipeDescription", page.boxInfo, 0, 150, true);
        page.currentValueText = Text("CurrentValue", page.boxInfo, -100, 100, true);
        page.bonusValueText = Text("NextValue", page.boxInfo, 100, 100);
        // Five markers cover the longest price lists (Health and Damage have five levels each).
        for (int i = 0; i < 5; i++)
        {
            page.Toggles.Add(Marker("Level" + (i + 1), page.boxInfo, -200 + 100 * i, 50));
        }
        page.blessingPrice = Text("Price", page.boxInfo, 0, -50, true);
        page.buyBlessing = NewButton("Buy", page.boxInfo, 0, -150, () => { });
        // MoneyText on this text shows the coins.
        Text("Coins", go.transform, 300, 420, true).gameObject.AddComponent<MoneyText>();

        Transform prefabs = Prefabs(go.transform);
        page.pagePrefab = Child("RecipePage", prefabs, 0, 0);
        GameObject row = Child("Recipe", prefabs, 0, 0);
        row.AddComponent<Cell>();
        var recipe = row.AddComponent<BlessingUI>();
        recipe.button = Child("RecipeButton", row.transform, 0, 0).AddComponent<Button>();
        recipe.blessingSprite = NewImage("Icon", row.transform, 0, 0);
        recipe.blessingName = Text("Name", row.transform, 100, 0);
        recipe.blessingCost = Text("Cost", row.transform, 400, 0);
        for (int i = 0; i < 5; i++)
        {
            // The markers sit 40 apart from x 150 (150, 190, 230, 270, 310), left of the cost at
            // 400.
            recipe.Toggles.Add(Marker("Level" + (i + 1), row.transform, 150 + 40 * i, 0));
        }
        page.blessingUiPrefab = recipe;
        return page;
    }
}
