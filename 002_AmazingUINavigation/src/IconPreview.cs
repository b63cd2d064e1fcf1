/*
 * Builds one child UI Image per sprite in icons at Awake, named icon0, icon1 and so on; icon ends
 * up holding the last one created.
 */
using UnityEngine;

public class IconPreview : MonoBehaviour
{
    public Sprite[] icons;
    GameObject icon;

    void Awake()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            icon = new GameObject("icon"+i);
            icon.transform.SetParent(gameObject.transform);
            icon.AddComponent<RectTransform>();
            icon.AddComponent<UnityEngine.UI.Image>();
            icon.GetComponent<UnityEngine.UI.Image>().sprite = icons[i];
        }
    }

    void Update()
    {
    }
}
