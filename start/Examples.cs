using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;
using WelroVik.AmazingUINavigation.Examples;

public static partial class Scenes
{
    /// <summary>The language pickers of the Examples scene, while it is open.</summary>
    public static GameObject LanguagePickers { get; private set; }

    // The navigation library's example (InventorySystemEmulator over a row of slots, the first
    // tagged test1 and kept) and the three language pickers no scene of the flow holds, all under
    // one AmazingUINavigation.
    public static void Examples()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var emulator = canvas.AddComponent<InventorySystemEmulator>();
        emulator.amazingUINavigation = canvas.AddComponent<AmazingUINavigation>();
        emulator.inventoryGrid = Child("Inventory", canvas.transform, 0, 200);
        emulator.inventoryGrid.AddComponent<SlotRow>();
        emulator.slotPrefab = Child("Slot", Prefabs(canvas.transform), 0, 0);
        emulator.slotPrefab.AddComponent<Image>();
        emulator.slotPrefab.AddComponent<Button>();
        emulator.slotPrefab.AddComponent<Cell>().columns = 8;
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = UnityEngine.Object.Instantiate(emulator.slotPrefab, emulator.inventoryGrid.transform);
            slot.name = "Slot" + i;
        }
        emulator.inventoryGrid.transform.GetChild(0).gameObject.tag = "test1";

        LanguagePickers = Child("LanguagePickers", canvas.transform, 0, 0);
        var arrows = Child("SetLanguageArrows", LanguagePickers.transform, 0, 0).AddComponent<SetLanguageArrows>();
        arrows.languageNames = Text("LanguageName", arrows.transform, 120, 0);
        arrows.backward = Child("Backward", arrows.transform, 0, 0).AddComponent<Button>();
        arrows.forward = Child("Forward", arrows.transform, 240, 0).AddComponent<Button>();
        GameObject dropdown = Child("SetLanguageDropdown", LanguagePickers.transform, 0, -150);
        dropdown.AddComponent<TMP_Dropdown>();
        dropdown.AddComponent<SetLanguageDropdown>();
        var picker = Child("LanguageDropdown", LanguagePickers.transform, 0, -300).AddComponent<LanguageDropdown>();
        Set(picker, "languageDropdown", picker.gameObject.AddComponent<TMP_Dropdown>());
        NewEventSystem(emulator.inventoryGrid.transform.GetChild(0).gameObject);
    }
}

/// <summary>
/// Unity's layout group part for the inventory: its children placed in a row by their place among
/// them; and, for the start's output, their names printed when they change.
/// </summary>
public class SlotRow : MonoBehaviour
{
    public float size = 120f;
    private string shown;

    private void LateUpdate()
    {
        var names = new List<string>();
        foreach (Transform child in transform)
        {
            child.localPosition = new Vector3(names.Count * size, 0f, 0f);
            names.Add(child.name);
        }
        string now = string.Join(" ", names);
        if (now != shown)
        {
            shown = now;
            Console.WriteLine("  " + name + ": " + now);
        }
    }
}
