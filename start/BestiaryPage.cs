using UnityEngine;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The bestiary's entries: the enemies, each with its creature (EnemyDeath_<ID> counts its
    // kills), and the lobby's NPCs, the Bestiary one locked until npc_Bestiary is saved.
    static EnemyGlossary Glossary()
    {
        var glossary = ScriptableObject.CreateInstance<EnemyGlossary>();
        foreach (string id in new[] { "Enemy1", "Enemy2", "Boss1" })
        {
            var creature = ScriptableObject.CreateInstance<PokemonScriptable>();
            creature.name = id;
            creature.ID = id;
            creature.Name = id;
            creature.NameKey = "Enemies/" + id;
            var enemy = new EnemyGlossaryElement { Name = id, ID = id, description = "Enemies/" + id + "_desc" };
            enemy.enemyVariants.Add(creature);
            enemy.enemySprite = new Sprite { name = id };
            glossary.enemies.Add(enemy);
        }
        foreach (string id in new[] { "Characters", "Stages", "Bestiary" })
        {
            glossary.NPCs.Add(new NpcGlossaryElement
            {
                npcSprite = new Sprite { name = id },
                npcName = id,
                npcID = id,
                npcNameKey = "NPCs/" + id,
                npcDescriptionKey = "NPCs/" + id + "_desc",
                npcUnlockKey = "NPCs/" + id + "_unlock",
                startLocked = id == "Bestiary"
            });
        }
        return glossary;
    }

    // The bestiary page: Creatures and NPCs buttons, pages of entries (5 a row; a click shows the
    // entry) and the shown entry's picture, name, description and kill count.
    static BestiaryMenuPage BestiaryPage(LobbyManager lobby)
    {
        var page = Page<BestiaryMenuPage>(lobby, "Bestiary");
        GameObject go = page.gameObject;
        page.EnemyGlossary = Glossary();
        NewButton("Creatures", go.transform, -500, 420, page.SelectBeastsCategory);
        NewButton("NPCs", go.transform, -380, 420, page.SelectNPCsCategory);
        page.pageContainer = Child("Pages", go.transform, -500, 300).transform;
        page.pageText = Text("PageText", go.transform, -250, 420);
        page.noneImage = new Sprite { name = "None" };
        page.beastImage = NewImage("BeastImage", go.transform, 300, 250, true);
        page.beastName = Text("BeastName", go.transform, 300, 150, true);
        page.beastDescription = Text("BeastDescription", go.transform, 300, 100, true);
        page.beastdeathCounterTitle = Text("KillsTitle", go.transform, 250, 50);
        page.beastdeathCounter = Text("Kills", go.transform, 350, 50, true);

        Transform prefabs = Prefabs(go.transform);
        page.pagePrefab = Child("BestiaryPage", prefabs, 0, 0);
        var beast = Entry<BestiaryUIItem>("Beast", prefabs);
        beast.button = beast.GetComponent<Button>();
        beast.image = beast.GetComponent<Image>();
        beast.noneImage = page.noneImage;
        page.beastUiPrefab = beast;
        var npc = Entry<BestiaryNPCUIItem>("Npc", prefabs);
        npc.button = npc.GetComponent<Button>();
        npc.image = npc.GetComponent<Image>();
        npc.noneImage = page.noneImage;
        page.beastNpcUiPrefab = npc;
        return page;
    }

    // An entry button of the grid whose selection and click show the entry.
    static T Entry<T>(string name, Transform parent) where T : MonoBehaviour
    {
        GameObject go = Child(name, parent, 0, 0);
        go.AddComponent<Cell>().columns = 5;
        var button = go.AddComponent<Button>();
        go.AddComponent<Image>();
        var entry = go.AddComponent<T>();
        var calls = go.AddComponent<Calls>();
        calls.button = button;
        calls.target = entry;
        calls.onClick = "ClickRelic";
        calls.onSelect = "HoverRelic";
        return entry;
    }
}
