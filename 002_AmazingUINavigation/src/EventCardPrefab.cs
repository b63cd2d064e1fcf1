/*
 * Upgrade reward card that fills its labels, icon and background colour from a RewardTier and
 * animates when its button is selected. On enable it resets to scale 1 and ignores selection
 * effects for 0.6 s of real time. After that it plays the select or deselect animation, depending
 * on whether its button is currently selected. A selected card pops up and then breathes between
 * two scales in an endless yoyo; deselecting kills that loop and eases back to 1. All these tweens
 * use unscaled time, so cards animate while paused.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventCardPrefab : MonoBehaviour
{
    public TextMeshProUGUI ownerName;
    public TextMeshProUGUI itemName;
    public Image upgradeSprite;
    public GameObject characters;
    public TextMeshProUGUI skillName;
    public TextMeshProUGUI skillDescription;
    public Button upgradeButton;
    public List<Color> upgradeColors = new List<Color>() { Color.yellow, Color.green, Color.blue }; //0 = amarilla, 1 = verde, 2 = azul
    public List<Sprite> upgradeBacks = new List<Sprite>();

    [SerializeField] private GameObject[] levelObjects;
    public bool initialAnim;

    public void OnEnable()
    {
        // Restarting the routine on every enable keeps a single delay running. DOKill plus the
        // scale reset drops any loop left over from an earlier selection.
        StopAllCoroutines();
        StartCoroutine(EnableRoutine());
        transform.DOKill();
        transform.localScale = Vector3.one;
    }

    public IEnumerator EnableRoutine()
    {
        initialAnim = true;
        yield return new WaitForSecondsRealtime(0.6f);
        initialAnim = false;
        // Covers a button that became selected during the blocked window, whose OnSelect call was
        // ignored then.
        if (EventSystem.current.currentSelectedGameObject == upgradeButton.gameObject)
            OnSelect();
        else
            OnDeselect();
    }

    public void StartUpgrade(RewardTier rewardTier)
    {
        // tier indexes upgradeColors directly, so it must be within 0..Count-1 (0..2 with the
        // defaults).
        GetComponent<Image>().color = upgradeColors[rewardTier.tier];

        itemName.gameObject.SetActive(true);
        itemName.text = LocalizationManager.GetTranslation(rewardTier.RewardName);
        upgradeSprite.enabled = true;
        upgradeSprite.sprite = rewardTier.rewardIcon;
        skillName.text = LocalizationManager.GetTranslation(rewardTier.RewardDescription);
    }

    public void OnSelect()
    {
        if (initialAnim)
            return;
        AnimateCard();
    }

    public void OnDeselect()
    {
        if (initialAnim)
            return;
        DOTween.Kill(transform);
        transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
    }
    /// <summary>
    /// Hovering moves EventSystem selection to the card's button, so pointer hover and controller
    /// navigation end in the same selected state.
    /// </summary>
    public void OnHover()
    {
        if (initialAnim)
            return;
        upgradeButton.Select();
    }

    // Continuous Animation
    private void AnimateCard()
    {
        // Scales are relative to the scale at the time of the call. From 1, the card pops to 1.1
        // in 0.5 s, then loops between 1.1 and 1.05 each second.
        Vector3 originalScale = transform.localScale;
        float pulseScale = 1.1f;
        float targetScale = 1.05f;
        float pulseDuration = 1f;

        // Pulsing Effect
        transform.DOScale(originalScale * pulseScale, 0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
        {
            transform.DOScale(originalScale * targetScale, pulseDuration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        });
    }
}
