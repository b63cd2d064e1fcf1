using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A card of the upgrade, reward and squad-member menus. It pulses while selected and takes the
/// selection when hovered; animations run on unscaled time so they work while the game is paused.
/// Subclasses fill it and block the effects while initialAnim is set.
/// </summary>
public class BaseSelectionCard : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler
{
    [Header("References")]
    public Button cardButton;
    public Image cardBorder;
    public TextMeshProUGUI YellowName;
    public TextMeshProUGUI TopName;
    public TextMeshProUGUI Description;

    [Header("Levels")]
    public List<GameObject> levelIcons = new List<GameObject>();
    public List<Sprite> levelIconsSprites = new List<Sprite>();

    [Header("Backs")]
    public List<Sprite> upgradeBacks = new List<Sprite>();

    public bool initialAnim;

    public virtual void OnSelect()
    {
        AnimateCard();
    }

    public virtual void OnDeselect()
    {
        DOTween.Kill(transform);
        transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
    }

    public virtual void OnHover()
    {
        cardButton.Select();
    }

    /// <summary>
    /// Grows to 110 % and then pulses between 110 % and 105 % until OnDeselect kills it.
    /// </summary>
    private void AnimateCard()
    {
        DOTween.Kill(transform);
        transform.DOScale(Vector3.one * 1.1f, 0.5f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            transform.DOScale(Vector3.one * 1.05f, 1f).SetUpdate(true).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        });
    }

    // The event system's select, deselect and pointer-enter reach the card through these.
    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        OnSelect();
    }

    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
        OnDeselect();
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        OnHover();
    }
}
