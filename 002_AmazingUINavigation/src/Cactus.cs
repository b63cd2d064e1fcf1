using DG.Tweening;
using UnityEngine;

/// <summary>
/// Desert cactus that turns into its mirage look while a mirage lasts.
/// </summary>
public class Cactus : MonoBehaviour
{
    public GameObject normalVisual;
    public GameObject mirageVisual;

    public void ChangeVisual(bool mirage)
    {
        if (normalVisual) normalVisual.SetActive(!mirage);
        if (mirageVisual) mirageVisual.SetActive(mirage);
        transform.DOKill(true);
        transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 10);
    }
}
