using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // An inactive holder for a page's prefabs: what it holds stays active, so its copies are.
    static Transform Prefabs(Transform page)
    {
        GameObject prefabs = Child("Prefabs", page, 0, 0);
        prefabs.SetActive(false);
        return prefabs.transform;
    }

    static TextMeshProUGUI Text(string name, Transform parent, float x, float y, bool shown = false)
    {
        var text = Child(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        if (shown)
        {
            text.gameObject.AddComponent<Shown>().text = text;
        }
        return text;
    }

    static Image NewImage(string name, Transform parent, float x, float y, bool shown = false)
    {
        var image = Child(name, parent, x, y).AddComponent<Image>();
        if (shown)
        {
            image.gameObject.AddComponent<Shown>().image = image;
        }
        return image;
    }

    // A level marker, shown but never a navigation target.
    static Toggle Marker(string name, Transform parent, float x, float y)
    {
        var toggle = Child(name, parent, x, y).AddComponent<Toggle>();
        toggle.gameObject.AddComponent<NavigationSettings>().cannotBeTargeted = true;
        return toggle;
    }
}

/// <summary>
/// Unity's drawing part, for the start's output: prints a text, or an image's sprite (and a float
/// of its material), when it changes while shown.
/// </summary>
public class Shown : MonoBehaviour
{
    public TMP_Text text;
    public Image image;
    public string materialFloat;
    private string shown;

    private void LateUpdate()
    {
        string now = text != null ? text.text : image.sprite != null ? image.sprite.name : "";
        if (!string.IsNullOrEmpty(materialFloat))
        {
            now += " " + materialFloat + " " + image.material.GetFloat(materialFloat);
        }
        if (now != shown)
        {
            shown = now;
            Console.WriteLine("  " + name + ": " + now);
        }
    }
}

/// <summary>
/// Unity's layout group part: a copy placed in its parent's grid by its place among the children.
/// </summary>
public class Cell : MonoBehaviour
{
    public int columns = 1;
    public float size = 120f;

    private void Awake()
    {
        Transform parent = transform.parent;
        int index = 0;
        while (parent.GetChild(index) != transform)
        {
            index++;
        }
        transform.localPosition = new Vector3(index % columns * size, -(index / columns) * size, 0f);
    }
}

/// <summary>
/// Unity's persistent listeners, kept by a prefab's copies: the button's click and its selection
/// call methods of a component by name.
/// </summary>
public class Calls : MonoBehaviour, ISelectHandler
{
    public Button button;
    public MonoBehaviour target;
    public string onClick;
    public string onSelect;

    private void Awake()
    {
        if (!string.IsNullOrEmpty(onClick))
        {
            button.onClick.AddListener(() => Call(onClick));
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (!string.IsNullOrEmpty(onSelect))
        {
            Call(onSelect);
        }
    }

    private void Call(string method)
    {
        target.GetType().GetMethod(method).Invoke(target, null);
    }
}
