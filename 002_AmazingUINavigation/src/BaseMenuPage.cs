/*
 * Base behaviour for a menu page driven by one lobby player's input events as well as UI clicks.
 * OpenPage looks up the player by index and subscribes the page's virtual handlers to that
 * player's button events. ClosePage removes the same set and asks the lobby manager to close menus
 * and unpause, so each open should be matched by one close that actually runs. For 0.5 s after
 * opening, closing is ignored. Subclasses override the empty handlers to react to their own
 * buttons.
 */
using WelroVik.AmazingUINavigation;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseMenuPage : MonoBehaviour
{
    [Header("Generic Page Info")]
    AmazingUINavigation amazingUINavigation;
    public Button backButton;
    protected MenuCharacter player;
    protected bool initialDelay;
    public UnityEvent onOpen;
    public UnityEvent onClose;

    /// <summary>
    /// Clears any listeners already on the back button so that it only runs ClosePage, which
    /// includes the opening-delay check.
    /// </summary>
    public virtual void Awake()
    {
        if (backButton != null)
        {
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(ClosePage);
        }
    }

    /// <summary>
    /// playerIndex must be a valid index into the lobby player list. Each call adds the handlers
    /// again, so opening twice without closing makes every input fire twice.
    /// </summary>
    public virtual void OpenPage(int playerIndex)
    {
        player = LobbyPlayersManager.Instance.playerList[playerIndex];

        player.onPlayerConfirm.AddListener(OnPlayerConfirm);
        player.onPlayerCancel.AddListener(OnCancelAction);
        player.onPlayerStart.AddListener(OnStartAction);
        player.onPlayerSelect.AddListener(OnSelectButtonAction);
        player.onPlayerSquare.AddListener(OnSquareButtonAction);
        player.onPlayerTriangle.AddListener(OnTriangleButtonAction);
        player.onRightButton.AddListener(OnRightButtonAction);
        player.onLeftButton.AddListener(OnLeftButtonAction);
        initialDelay = true;
        // The trailing true makes the delay ignore Time.timeScale, so the guard still clears while
        // the game is paused.
        DOVirtual.DelayedCall(0.5f, () => { initialDelay = false; }, true);
        onOpen?.Invoke();
    }

    public virtual void ClosePage()
    {
        // A close requested during the first 0.5 s is dropped rather than queued, and every
        // listener stays attached.
        if (initialDelay)
            return;
        onClose?.Invoke();
        player.onPlayerConfirm.RemoveListener(OnPlayerConfirm);
        player.onPlayerCancel.RemoveListener(OnCancelAction);
        player.onPlayerStart.RemoveListener(OnStartAction);
        player.onPlayerSelect.RemoveListener(OnSelectButtonAction);
        player.onPlayerSquare.RemoveListener(OnSquareButtonAction);
        player.onPlayerTriangle.RemoveListener(OnTriangleButtonAction);
        player.onRightButton.RemoveListener(OnRightButtonAction);
        player.onLeftButton.RemoveListener(OnLeftButtonAction);
        LobbyManager.Instance.CloseMenusAndUnpause();
    }

    /// <summary>
    /// Finds the AmazingUINavigation component lazily, then rebuilds its selectable list before
    /// recomputing navigation, so newly enabled elements are included.
    /// </summary>
    public void RefreshNavigation()
    {
        if (amazingUINavigation == null)
            amazingUINavigation = GetComponent<AmazingUINavigation>();

        amazingUINavigation.GetSelectables();
        amazingUINavigation.RefreshNavigation();
    }

    /// <summary>
    /// Deferred version for changes that settle later. WaitForSeconds uses scaled time, so the
    /// refresh stalls while Time.timeScale is 0.
    /// </summary>
    public void RefreshNavigationAfter(float seconds)
    {
        StartCoroutine(RefreshNavigationCorou(seconds));
    }

    IEnumerator RefreshNavigationCorou(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (amazingUINavigation == null)
            amazingUINavigation = GetComponent<AmazingUINavigation>();

        amazingUINavigation.GetSelectables();
        amazingUINavigation.RefreshNavigation();
    }

    /// <summary>
    /// Cancel and Start both route to ClosePage, so both are subject to the same opening delay.
    /// </summary>
    public virtual void OnCancelAction()
    {
        ClosePage();
    }
    public virtual void OnStartAction()
    {
        ClosePage();
    }
    public virtual void OnPlayerConfirm()
    {
    }

    public virtual void OnRightButtonAction()
    {
    }

    public virtual void OnLeftButtonAction()
    {
    }

    public virtual void OnSelectButtonAction()
    {
    }

    public virtual void OnSquareButtonAction()
    {
    }

    public virtual void OnTriangleButtonAction()
    {
    }

}
