/*
 * Lists the relic classes and builds the relic data and the lobby's relic page. Relics adds the
 * empty relic "000" and then one asset per class, each with a three-digit id and "Relics/" text
 * keys built from it. It then hands the filled list to RelicEffects. RelicsPage needs a
 * DataCarrier whose characterInfo already holds these relics, and it queues the first three for
 * unlock. It then lays out the grid prefab, info panel, two equip slots and the equip and remove
 * popups.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // One relic asset of each relic class, numbered from "001" in this order.
    static readonly Type[] RelicClasses =
    {
        typeof(BingoRelic), typeof(ChanceDropItemRelic), typeof(ChildObjectRelic), typeof(CoinFlipRelic),
        typeof(DashEffectRelic), typeof(DashMarkerRelic), typeof(DashSkillRelic), typeof(EffectOnDamageRelic),
        typeof(EffectOnDashCollision), typeof(EffectOnEvent), typeof(FaixaMarromRelic), typeof(FreeRerollRelic),
        typeof(GeniusLampRelic), typeof(IllusionOnDamageRelic), typeof(LampadaRelic), typeof(PirateRelic),
        typeof(RerollRelic), typeof(SkillByKillsStackRelic), typeof(SkillOnDamageRelic), typeof(SkillOnEnemyDeath),
        typeof(SkillOnHealRelic), typeof(SkillOnReroll), typeof(SkillRelic), typeof(SpawnItemAroundPlayerRelic),
        typeof(SpawnItemOnDamageRelic), typeof(SpawnRelic), typeof(StageStatusRelic), typeof(StatusKillBossRelic),
        typeof(StatusRelic), typeof(StatusWhileBossRelic), typeof(TraitRelic), typeof(WantedRelic)
    };

    // The relics three of which are unlocked on a first open.
    const int StartRelics = 3;

    // Entry 0 is the empty relic "000", always unlocked: equipped, it leaves a slot empty. Then
    // one entry a relic class; each sprite is named after its relic.
    static void Relics(CharacterInfo info)
    {
        // The empty relic is a plain Relic instance.
        var empty = ScriptableObject.CreateInstance<Relic>();
        empty.name = "Empty";
        empty.id = "000";
        empty.relicSprite = new Sprite { name = "Empty" };
        info.relics.Add(new RelicInfo { relic = empty, unlocked = true });
        // Ids follow the array order: i = 0 gives "001" and the last of the 32 classes gives
        // "032".
        for (int i = 0; i < RelicClasses.Length; i++)
        {
            // The cast needs every listed class to derive from Relic.
            var relic = (Relic)ScriptableObject.CreateInstance(RelicClasses[i]);
            relic.name = RelicClasses[i].Name;
            relic.id = (i + 1).ToString("000");
            relic.relicName = "Relics/relic_name_" + relic.id;
            relic.description = "Relics/relic_desc_" + relic.id;
            relic.unlockInstructions = "Relics/relic_unlock_" + relic.id;
            relic.relicSprite = new Sprite { name = relic.name };
            info.relics.Add(new RelicInfo { relic = relic });
        }
        // RelicEffects walks info.relics, so it must run after every entry has been added.
        RelicEffects(info);
    }

    // The relic page: pages of 25 relic buttons (5 a row), the two equip slots under them, the
    // selected relic's info, the equip popup (to slot 0 or 1) and the remove popup.
    static RelicManager RelicsPage(LobbyManager lobby)
    {
        // Menu creates the DataCarrier and sets its characterInfo before this page is built.
        // Without it, data is null and the loop below throws.
        DataCarrier data = UnityEngine.Object.FindObjectOfType<DataCarrier>();
        // Starting at 1 skips the empty relic, so relics 001 to 003 are queued (BingoRelic,
        // ChanceDropItemRelic and ChildObjectRelic).
        for (int i = 1; i <= StartRelics; i++)
        {
            data.relicsToStartEnable.Add(data.characterInfo.relics[i].relic);
        }

        var page = Page<RelicManager>(lobby, "Relics");
        GameObject go = page.gameObject;
        page.pageContainer = Child("Pages", go.transform, -500, 300).transform;
        page.pageText = Text("PageText", go.transform, -250, 420);
        page.undiscoveredIcon = new Sprite { name = "Undiscovered" };

        Transform prefabs = Prefabs(go.transform);
        page.pagePrefab = Child("RelicPage", prefabs, 0, 0);
        GameObject relic = Child("Relic", prefabs, 0, 0);
        relic.AddComponent<Button>();
        var cell = relic.AddComponent<Cell>();
        // Five columns, matching the five buttons in each row.
        cell.columns = 5;
        var button = relic.AddComponent<RelicButtonSelection>();
        button.buttonImage = relic.AddComponent<Image>();
        button.relicImage = NewImage("Icon", relic.transform, 0, 0);
        button.relicNull = NewImage("Null", relic.transform, 0, 0);
        button.fita = Child("Ribbon", relic.transform, 0, 40);
        // Calls invokes "HoverRelic" on the button whenever the cell is selected.
        var calls = relic.AddComponent<Calls>();
        calls.target = button;
        calls.onSelect = "HoverRelic";
        page.relicUiPrefab = button;

        page.relicImage = NewImage("RelicImage", go.transform, 300, 250, true);
        page.relicName = Text("RelicName", go.transform, 300, 150, true);
        page.relicDescription = Text("RelicDescription", go.transform, 300, 100, true);
        // The lock sits at the same spot as the relic image, 300, 250.
        page.cadeado = Child("Lock", go.transform, 300, 250);

        for (int i = 0; i < 2; i++)
        {
            // Each lambda needs its own copy of the slot number. If it captured i, every lambda
            // would see 2 once the loop ended.
            int index = i;
            Button slot = NewButton("Slot" + i, go.transform, -500 + 120 * i, -350, () => page.OpenRemovePopup(index));
            var relicSlot = slot.gameObject.AddComponent<RelicSlot>();
            relicSlot.button = slot;
            relicSlot.sprite = NewImage("Slot" + i + "Relic", slot.transform, 0, 0, true);
            relicSlot.nullImage = NewImage("Slot" + i + "Empty", slot.transform, 0, 0);
            page.relicsImages.Add(relicSlot.sprite);
            // On each equip, both slots reload from DataCarrier.Instance.relics at their own
            // index.
            page.onEquipRelic.AddListener(() => relicSlot.LoadRelic(DataCarrier.Instance.relics[index]));
        }

        page.popupScreen = Child("EquipPopup", go.transform, 300, -350);
        page.relicPopupImage = NewImage("PopupImage", page.popupScreen.transform, 0, 100);
        // The two equip buttons pass slot 0 and slot 1.
        page.equipRelic1Button = NewButton("EquipToSlot0", page.popupScreen.transform, -100, 0, () => page.EquipSelectecRelicToSlot(0));
        NewButton("EquipToSlot1", page.popupScreen.transform, 100, 0, () => page.EquipSelectecRelicToSlot(1));
        page.popupScreenRemove = Child("RemovePopup", go.transform, 300, -350);
        page.removeRelicPopupImage = NewImage("RemoveImage", page.popupScreenRemove.transform, 0, 100);
        page.removeRelicButton = NewButton("Remove", page.popupScreenRemove.transform, 0, 0, () => { });
        // Both popups start hidden.
        page.popupScreen.SetActive(false);
        page.popupScreenRemove.SetActive(false);
        return page;
    }
}
