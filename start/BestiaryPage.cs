/*
 * Builds the lobby's bestiary page in code. Glossary gathers every creature named by the stages in
 * CharacterInfo into a new EnemyGlossary, one entry per ID, and adds three fixed NPC entries.
 * BestiaryPage makes the page under the lobby, hands it that glossary and wires its texts, images
 * and buttons. Entry makes the two entry templates the page keeps as beastUiPrefab and
 * beastNpcUiPrefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The bestiary's entries: the creatures the stages spawn (their waves' enemies and bosses, the
    // wave events' and Melkar), one entry an ID (EnemyDeath_<ID> counts its kills), and the lobby's
    // NPCs, the Bestiary one locked until npc_Bestiary is saved.
    static EnemyGlossary Glossary(CharacterInfo info)
    {
        var glossary = ScriptableObject.CreateInstance<EnemyGlossary>();
        // The same creature can appear in several waves and stages, so this list may repeat IDs;
        // the loop below removes the repeats.
        var creatures = new List<PokemonScriptable>();
        foreach (StageSO stage in info.stages)
        {
            foreach (Wave wave in stage.waves)
            {
                // Each of these wave lists holds entries whose enemy field is the creature.
                creatures.AddRange(wave.burstInicialEnemies.ConvertAll(e => e.enemy));
                creatures.AddRange(wave.enemies.ConvertAll(e => e.enemy));
                creatures.AddRange(wave.bossList.ConvertAll(b => b.enemy));
                foreach (BaseEvent e in wave.waveEvents)
                {
                    // Only KillEnemiesEvent adds a creature; every other wave event type is passed
                    // over.
                    if (e is KillEnemiesEvent kill) creatures.Add(kill.enemy);
                }
            }
            // GetComponent returns null when the map has no FinalStageMap, and Unity's bool
            // conversion then skips Melkar for that stage.
            FinalStageMap final = stage.map.GetComponent<FinalStageMap>();
            if (final) creatures.Add(final.melkarInfo);
        }
        foreach (PokemonScriptable creature in creatures)
        {
            // The first creature with a given ID wins: its Name is kept, and later creatures with
            // that ID are never added to enemyVariants.
            if (glossary.enemies.Exists(e => e.ID == creature.ID)) continue;
            // The description key comes from the ID, so a creature with ID "X" reads
            // "Enemies/X_desc".
            var enemy = new EnemyGlossaryElement { Name = creature.Name, ID = creature.ID, description = "Enemies/" + creature.ID + "_desc" };
            enemy.enemyVariants.Add(creature);
            enemy.enemySprite = new Sprite { name = creature.ID };
            glossary.enemies.Add(enemy);
        }
        // The three NPCs are added in this order. "Bestiary", for example, gets the keys
        // "NPCs/Bestiary", "NPCs/Bestiary_desc" and "NPCs/Bestiary_unlock".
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
    static BestiaryMenuPage BestiaryPage(LobbyManager lobby, CharacterInfo info)
    {
        var page = Page<BestiaryMenuPage>(lobby, "Bestiary");
        GameObject go = page.gameObject;
        // A new glossary is built on each call, so it reflects CharacterInfo as it is when the
        // page is made.
        page.EnemyGlossary = Glossary(info);
        NewButton("Creatures", go.transform, -500, 420, page.SelectBeastsCategory);
        NewButton("NPCs", go.transform, -380, 420, page.SelectNPCsCategory);
        page.pageContainer = Child("Pages", go.transform, -500, 300).transform;
        page.pageText = Text("PageText", go.transform, -250, 420);
        // This one Sprite instance is also handed to both entry templates below.
        page.noneImage = new Sprite { name = "None" };
        page.beastImage = NewImage("BeastImage", go.transform, 300, 250, true);
        page.beastName = Text("BeastName", go.transform, 300, 150, true);
        page.beastDescription = Text("BeastDescription", go.transform, 300, 100, true);
        page.beastdeathCounterTitle = Text("KillsTitle", go.transform, 250, 50);
        page.beastdeathCounter = Text("Kills", go.transform, 350, 50, true);

        // The entry and page templates sit under their own child of the page.
        Transform prefabs = Prefabs(go.transform);
        page.pagePrefab = Child("BestiaryPage", prefabs, 0, 0);
        var beast = Entry<BestiaryUIItem>("Beast", prefabs);
        // The Button and Image that Entry added to the template's own object.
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
        // Calls receives the button, the entry component and two method names as strings. Both
        // templates get the same names, whatever T is.
        var calls = go.AddComponent<Calls>();
        calls.button = button;
        calls.target = entry;
        calls.onClick = "ClickRelic";
        calls.onSelect = "HoverRelic";
        return entry;
    }
}
