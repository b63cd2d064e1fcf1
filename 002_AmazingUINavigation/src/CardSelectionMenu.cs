/*
 * Base menu in which one player picks one card from a row. It shows the player's portrait and
 * number image, throws the cards into place with DOTween, and drives a reroll button from the
 * player's reroll count. Subclasses call InitializePlayerInfo, wait for InitialAnim, fill the
 * cards, and then call InitializeCards, which starts AnimateCards. The onAnim flag is set while
 * the cards fly in and is cleared at the end of AnimateCards. CanReroll refuses while that flag is
 * set. Tweens use SetUpdate(true) and the waits use realtime, so everything keeps animating when
 * Time.timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;
using TMPro;
using FMODUnity;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using ZLinq;
public class CardSelectionMenu : MonoBehaviour
{
    public Player player;

    [Header("General")]
    public AmazingUINavigation navigation;

    [Header("Top Info")]
    public Image playerCharacterVisual;
    public Image playerNumberImage;
    public List<Sprite> playerTextImages = new List<Sprite>();
    public TextMeshProUGUI menuTitle;

    [Header("Cards")]
    public float cardSpacing = 20f;
    public List<BaseSelectionCard> cards = new List<BaseSelectionCard>();
    public RectTransform cardsParent;
    public StudioEventEmitter cardThrowSfx;

    [Header("Reroll")]
    public GameObject rerollsAnchor;
    public Button rerollButton;
    public TextMeshProUGUI rerollText;
    public bool allowReroll = true;
    public bool onAnim;
    public bool lockRoll;

    public CanvasGroup extraReroll;
    public virtual void Start()
    {
    }

    public virtual void InitializePlayerInfo(Player player, bool showReroll = true)
    {
        this.player = player;
        // The sprite index is the player index plus 2 when the current language name contains
        // "Chinese". For example, player index 1 uses sprite 1 normally and sprite 3 in Chinese,
        // so the list must be long enough for both.
        int languageExtra = I2.Loc.LocalizationManager.CurrentLanguage.Contains("Chinese") ? 2 : 0;
        playerNumberImage.sprite = playerTextImages[player.playerIndex + languageExtra];
        playerCharacterVisual.sprite = player.character.characterPortraitFixedSize;
        // This needs player to be assigned first, because UpdateRerollState reads
        // player.currentRerolls. The button is then hidden at zero scale until AnimateCards grows
        // it back.
        UpdateRerollState();
        onAnim = true;
        // Finishing any running scale tween first stops a leftover tween from overwriting the zero
        // scale set next.
        rerollButton.transform.DOComplete();
        rerollButton.transform.localScale = Vector3.zero;
        rerollButton.gameObject.SetActive(showReroll);
        // Both listeners are removed again in OnDisable, and only when player has been set.
        player.onSquarePress.AddListener(Reroll);
        player.onAddReroll.AddListener(AddReroll);
    }


    void OnDisable()
    {
        if (player == null) return;
        player.onSquarePress.RemoveListener(Reroll);
        player.onAddReroll.RemoveListener(AddReroll);
    }

    public void InitializeCards(int amount, bool allowReroll = true)
    {
        this.allowReroll = allowReroll;
        // This stops every coroutine on this component, including an earlier AnimateCards, so two
        // card throws never overlap.
        StopAllCoroutines();
        StartCoroutine(AnimateCards(amount));
    }
    public virtual IEnumerator AnimateCards(int amount)
    {
        onAnim = true;
        rerollButton.transform.DOComplete();
        rerollButton.transform.localScale = Vector3.zero;
        if (rerollsAnchor)
        {
            rerollsAnchor.SetActive(allowReroll);
        }
        // The clamp always shows at least one card. A request of 0 shows card 0, and a request of
        // 6 with 4 cards shows 4. cards[0] is read below, so the list must not be empty.
        amount = Mathf.Clamp(amount, 1, cards.Count);
        foreach (BaseSelectionCard card in cards)
            card.GetComponent<RectTransform>().DOKill();
        // Ensure correct cards are active
        for (int i = 0; i < cards.Count; i++)
            cards[i].gameObject.SetActive(i < amount);

        // Compute total width to center them
        float cardWidth = cards[0].GetComponent<RectTransform>().sizeDelta.x;
        // This is the x of the leftmost card, so the row is centred on 0. With width 200, spacing
        // 20 and 3 cards, center is -(2*220)/2 = -220, giving positions -220, 0 and 220.
        float center = -((amount - 1) * (cardWidth + cardSpacing)) / 2f;

        for (int t = 0; t < amount; t++)
        {
            RectTransform rect = cards[t].GetComponent<RectTransform>();

            // Final target position
            Vector2 finalPos = new Vector2(center + t * (cardWidth + cardSpacing), 0);

            // START the card off below the center
            rect.anchoredPosition = new Vector2(0, -Screen.height);

            // Apply a small random rotation offset
            rect.localRotation = Quaternion.Euler(0, 0, Random.Range(-40f, -15f));

            // Slight delay per card so they fall in order
            float delay = 0.1f * t;

            // Each card starts 0.1s after the previous one and moves for 0.5s. With 3 cards the
            // last one lands at 0.7s, before the 0.77s wait below ends.
            rect.DOAnchorPos(finalPos, 0.5f)
                .SetDelay(delay)
                .SetUpdate(true)
                .SetEase(Ease.OutBack)
                .OnStart(() =>
                {
                    // The throw sound plays once per card, when that card's tween starts after its
                    // delay.
                    cardThrowSfx.Play();
                  
                });

            // Also rotate back to zero to settle
            rect.DORotate(Vector3.zero, 0.5f)
                 .SetDelay(delay)
                 .SetUpdate(true)
                 .SetEase(Ease.OutBack);
        }

        yield return new WaitForSecondsRealtime(0.77f);
        // Navigation is refreshed after the wait, so it is built from the final active cards and
        // their positions.
        navigation.RefreshNavigation();
        rerollButton.transform.DOScale(1, 0.3f).SetUpdate(true);

        foreach (var card in cards)
        {
            // Cards check initialAnim to ignore clicks, selection and hover while they are still
            // flying in.
            card.initialAnim = false;
        }

        onAnim = false;

        // This runs after onAnim is cleared, so the reroll button can become interactable again.
        UpdateRerollState();

        // Clearing the selection first makes the EventSystem select card 0 even if it was already
        // the selected object.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(cards[0].cardButton.gameObject);
    }

    /// <summary>
    /// Plays the header intro in about 0.5s of realtime. It kills old tweens, hides the title,
    /// portrait and number image, then fades and slides in the portrait, pops the number image with
    /// an elastic ease, and fades in the title.
    /// </summary>
    public virtual IEnumerator InitialAnim()
    {
        DOTween.Kill(menuTitle);
        DOTween.Kill(playerCharacterVisual);
        DOTween.Kill(playerNumberImage.transform);
        menuTitle.transform.localScale = Vector3.zero;
        playerCharacterVisual.transform.localScale = Vector3.zero;
        playerNumberImage.transform.localScale = Vector3.zero;
        menuTitle.DOFade(0, 0).SetUpdate(true);
        playerCharacterVisual.DOFade(0, 0).SetUpdate(true);

        yield return new WaitForSecondsRealtime(0.2f);

        playerCharacterVisual.transform.localScale = Vector3.one;
        menuTitle.transform.localScale = new Vector3(0.5f, 1, 0f);
        playerCharacterVisual.DOFade(1, 0.5f).SetUpdate(true);
        // The zero-duration tween snaps the portrait to y -17.5 so that the next tween slides it
        // up to 33.
        playerCharacterVisual.GetComponent<RectTransform>().DOAnchorPosY(-17.5f, 0).SetUpdate(true);
        playerCharacterVisual.GetComponent<RectTransform>().DOAnchorPosY(33f, 0.5f).SetUpdate(true);

        yield return new WaitForSecondsRealtime(0.2f);
        playerNumberImage.transform.DOScale(new Vector3(0.5f, 1, 0f), 0.3f).SetEase(Ease.OutElastic).SetUpdate(true);
        yield return new WaitForSecondsRealtime(0.1f);
        menuTitle.DOFade(1, 0.3f).SetUpdate(true);
    }

    public void DeactivateCards()
    {
        foreach (BaseSelectionCard card in cards)
        {
            card.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true only when rerolls are allowed for this set of cards, are not locked, no card
    /// animation is running, a player is set, and that player has more than zero rerolls left.
    /// </summary>
    public virtual bool CanReroll()
    {
        if (!allowReroll)
            return false;
        if (lockRoll)
            return false;
        if (onAnim)
            return false;
        if (player == null)
            return false;
        if (player.currentRerolls <= 0)
            return false;
        return true;
    }

    /// <summary>
    /// This base version does not check CanReroll; the subclass overrides check it before calling
    /// here. It is bound to onSquarePress, so the override of the runtime type is the one that
    /// runs.
    /// </summary>
    public virtual void Reroll()
    {
        player.Reroll();
        UpdateRerollState();
    }

    /// <summary>
    /// DOComplete first finishes any earlier sequence, whose OnComplete hides the object, before
    /// the new one starts. The sequence fades in for 0.5s, holds for 0.5s, fades out for 0.5s and
    /// then deactivates.
    /// </summary>
    public virtual void AddReroll(Player player)
    {
        extraReroll.DOComplete();
        extraReroll.gameObject.SetActive(true);
        extraReroll.alpha = 0;
        var fadeSequence = DOTween.Sequence(extraReroll).SetUpdate(true);
        fadeSequence.Append(extraReroll.DOFade(1, 0.5f));
        fadeSequence.AppendInterval(0.5f);
        fadeSequence.Append(extraReroll.DOFade(0, 0.5f));
        fadeSequence.OnComplete(() => extraReroll.gameObject.SetActive(false));
    }

    public void UpdateRerollState()
    {
        rerollButton.interactable = CanReroll();
        // For example, 3 rerolls left shows "x3".
        rerollText.text = string.Format("x{0}", player.currentRerolls);
    }
}
