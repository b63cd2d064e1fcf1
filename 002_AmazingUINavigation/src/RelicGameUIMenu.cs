/*
 * Shows the sprite of the DataCarrier relic at this index when Setup is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelicGameUIMenu : MonoBehaviour
{
    public int index;

    [Header("UI")]
    public Image relicImage;

    public void Setup()
    {
        relicImage.sprite = Singleton<DataCarrier>.Instance.relics[index].relicSprite;
    }
}
