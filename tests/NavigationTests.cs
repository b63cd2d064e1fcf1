using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;
using WelroVik.AmazingUINavigation.Examples;
using Xunit;

// The gamepad-navigation library on a grid of buttons, driven by the engine's frame loop.
public class NavigationTests
{
    private static EventSystem Setup()
    {
        TestHost.Reset();
        return new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
    }

    // A 100x100 button at (x, y) under parent (none: a scene root).
    private static Button MakeButton(string name, Transform parent, float x, float y)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go.GetComponent<Button>();
    }

    // Rows top to bottom, columns left to right, 150 apart; navigation refreshed on the first frame.
    private static Button[,] MakeGrid(out AmazingUINavigation navigation, System.Action<Button[,]> beforeStart = null)
    {
        var root = new GameObject("Grid", typeof(RectTransform));
        var grid = new Button[3, 3];
        for (int r = 0; r < 3; r++)
            for (int c = 0; c < 3; c++)
                grid[r, c] = MakeButton("B" + r + c, root.transform, c * 150, -r * 150);
        navigation = root.AddComponent<AmazingUINavigation>();
        beforeStart?.Invoke(grid);
        Engine.Frame();
        return grid;
    }

    [Fact]
    public void GridGetsNeighboursAndSaversKeepFocus()
    {
        EventSystem system = Setup();
        Button[,] b = MakeGrid(out _);

        Navigation center = b[1, 1].navigation;
        Assert.Equal(Navigation.Mode.Explicit, center.mode);
        Assert.Same(b[1, 0], center.selectOnLeft);
        Assert.Same(b[1, 2], center.selectOnRight);
        Assert.Same(b[0, 1], center.selectOnUp);
        Assert.Same(b[2, 1], center.selectOnDown);
        Assert.Null(b[0, 0].navigation.selectOnLeft);
        Assert.Null(b[0, 0].navigation.selectOnUp);

        // The selected button going away hands focus to its closest friend (ties go left).
        system.SetSelectedGameObject(b[1, 1].gameObject);
        b[1, 1].gameObject.SetActive(false);
        Assert.Same(b[1, 0].gameObject, system.currentSelectedGameObject);

        // An unselected one going away moves nothing.
        b[2, 2].gameObject.SetActive(false);
        Assert.Same(b[1, 0].gameObject, system.currentSelectedGameObject);
    }

    [Fact]
    public void SettingsKeepLinksAndHideTargets()
    {
        Setup();
        Button[,] b = MakeGrid(out _, grid =>
        {
            Navigation nav = grid[1, 1].navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnLeft = grid[2, 2];
            grid[1, 1].navigation = nav;
            grid[1, 1].gameObject.AddComponent<NavigationSettings>().acceptsLeftAssignments = false;
            grid[1, 2].gameObject.AddComponent<NavigationSettings>().cannotBeTargeted = true;
        });

        Assert.Same(b[2, 2], b[1, 1].navigation.selectOnLeft);
        Assert.Same(b[0, 1], b[1, 1].navigation.selectOnUp);
        foreach (Button button in b)
        {
            Navigation nav = button.navigation;
            Assert.DoesNotContain(b[1, 2], new Selectable[] { nav.selectOnLeft, nav.selectOnRight, nav.selectOnUp, nav.selectOnDown });
        }
        Assert.NotNull(b[1, 2].navigation.selectOnLeft);
    }

    // The library's example as the start's Examples scene holds it: three slots, the first kept (test1).
    [Fact]
    public void InventoryExampleAddsAndDeletesSlots()
    {
        TestHost.Reset();
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Examples");
        Engine.Frame();
        EventSystem system = EventSystem.current;
        Transform inventory = Object.FindObjectOfType<InventorySystemEmulator>().inventoryGrid.transform;
        Button[] slots = inventory.GetComponentsInChildren<Button>();

        Press(KeyCode.G);
        Assert.Equal(4, inventory.childCount);
        Button added = inventory.GetChild(3).GetComponent<Button>();
        Assert.Same(slots[2], added.navigation.selectOnLeft);
        Assert.Same(added, slots[2].navigation.selectOnRight);

        system.SetSelectedGameObject(slots[1].gameObject);
        Press(KeyCode.F);
        Assert.True(slots[1] == null);
        Assert.Same(slots[0].gameObject, system.currentSelectedGameObject);
        // An arrow from it reaches the deleted slot's neighbour.
        var navigate = Scenes.Controls.asset.FindAction("UI/Navigate");
        navigate.Press(Vector2.right);
        Engine.Frame();
        navigate.Release();
        Assert.Same(slots[2].gameObject, system.currentSelectedGameObject);

        system.SetSelectedGameObject(slots[0].gameObject);
        Press(KeyCode.F);
        Assert.False(slots[0] == null);
        Assert.Same(slots[0].gameObject, system.currentSelectedGameObject);
    }

    // One frame with the key down, then past the example's cooldown.
    private static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
        Engine.Run(0.3f);
    }
}
