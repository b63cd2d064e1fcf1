/*
 * An escort event: FrogEvent spawns a FrogNPCBehaviour that walks a path, and the event is won if
 * that path completes before the timer runs out. The frog's path-complete callback sets the win
 * flag, which ends the loop early. The event timer advances only on frames when the frog is
 * standing still. On defeat the frog is sent toward failPoint. In both outcomes, whatever remains
 * of the frog is destroyed three seconds later and the event UI is hidden.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FrogEvent : BaseEvent
{
    public FrogNPCBehaviour frogPrefab;
    public FrogNPCBehaviour frog;
    bool win = false;

    public override IEnumerator InternalPlay()
    {
        win = false;
        elapsedTime = 0;
        yield return base.InternalPlay();

        yield return InitializeEventUI();

        frog = GameObject.Instantiate(frogPrefab);
        frog.Setup(() => {
            win = true;
        });

        while (elapsedTime < eventTime)
        {
            // Time spent while the frog walks is not charged against the players, so escorting it
            // keeps the clock paused.
            if (!frog.moving)
            {
                elapsedTime += Time.deltaTime;

            }

            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            // Setting elapsedTime to eventTime ends the loop after this frame's UI update.
            if (win)
            {
                elapsedTime = eventTime;
            }

            yield return null;
        }

        if (!win)
        {
            HandleDefeat();

            if (frog != null)
            {
                frog.SetLoseState(2.5f);
            }
        }
        else
        {
            yield return VictoryFeedback();
            HandleVictory();
        }
        yield return new WaitForSeconds(3f);

        // On a win, EndCorou destroys the frog about 2.1 s after the path ends (0.3 + 1 + 0.8), so
        // it is usually gone by this point and the null check skips it.
        if (frog != null)
        {
            GameObject.Destroy(frog.gameObject);
        }

        uiManager.eventUi.gameObject.SetActive(false);
    }
}

/// <summary>
/// A frog NPC moved by a PathFollower. For the first forcedMovementTime seconds it walks on its
/// own; after that it walks only while at least one Player is inside its trigger. Nearby players
/// are tracked per collider so that a player with several colliders counts once.
/// </summary>
public class FrogNPCBehaviour : MonoBehaviour
{
    public float forcedMovementTime = 5;

    public Animator mainAnimator;
    public SpriteRenderer mainVisuals;
    public SpriteRenderer stateArrow;

    [Header("Moving State")]
    public SpriteRenderer rangeDisplay;
    public Color rangeCloseColor;
    public Color rangeFarColor;

    [Header("End State")]
    public Vector2 failPoint;
    public Vector2 jumpPoint1;
    public Vector2 jumpPoint2;

    public bool moving { get; private set; } = false;

    float t = 0;
    List<Player> nearbyPlayers = new List<Player>();
    List<Collider2D> nearbyColliders = new List<Collider2D>();
    bool completed = false;
    int distanceCount = 0;
    Vector2 previousPosition;

    PathFollower pathFollower;

    public void Setup(UnityAction OnCompleteAction)
    {
        pathFollower = GetComponent<PathFollower>();

        // Removing existing listeners first means only the two added below react to path
        // completion.
        pathFollower.OnPathCompleteEvent.RemoveAllListeners();

        pathFollower.OnPathCompleteEvent.AddListener(OnCompleteAction);
        pathFollower.OnPathCompleteEvent.AddListener(() =>
        {
            StartCoroutine(EndCorou());
        });

        t = 0;
        EventPointerArrowSpawner.TrySetup(transform);
    }

    void Update()
    {
        if (completed)
        {
            return;
        }

        rangeDisplay.color = nearbyPlayers.Count > 0 ? rangeCloseColor : rangeFarColor;

        // UpdateMoving runs every frame only during the forced window. The call on the frame t
        // passes forcedMovementTime decides movement from nearby players alone. After that, only
        // the trigger callbacks change it.
        if (t < forcedMovementTime)
        {
            t += Time.deltaTime;

            UpdateMoving();
        }

        if (transform.position.x != previousPosition.x)
        {
            // flipX is true when x grew since the last frame, so the sprite faces its direction of
            // travel.
            mainVisuals.flipX = (transform.position.x > previousPosition.x);
        }

        previousPosition = transform.position;

        FearStateLogic();
    }

    void FearStateLogic()
    {
        // distanceCount counts consecutive still frames. The looping shake and the "Vertical" 1
        // pose start exactly on the 10th still frame, once rather than every frame.
        if (!moving && distanceCount == 10)
        {
            mainVisuals.transform.DOKill();
            mainVisuals.transform.localPosition = Vector3.zero;
            mainVisuals.transform.DOShakePosition(0.5f, 0.02f, 30, 90, false, false, ShakeRandomnessMode.Full).SetLoops(-1);
            mainAnimator.SetFloat("Vertical", 1);
        }
        else if (moving && distanceCount > 9) 
        {
            mainVisuals.transform.DOKill();
            mainVisuals.transform.localPosition = Vector3.zero;
            mainAnimator.SetFloat("Vertical", -1);
        }


        if (moving)
        {
            distanceCount = 0;
        }
        else
        {
            distanceCount++;
        }
    }


    void UpdateMoving()
    {
        // For example, with t = 3 and forcedMovementTime 5, the frog walks even with nobody near.
        moving = (nearbyPlayers.Count > 0 || t < forcedMovementTime);

        pathFollower.SetMoving(moving);
        mainAnimator.SetBool("Walk", moving);
        stateArrow.color = moving ? Color.yellow : Color.red;
    }

    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.gameObject.GetComponentInParent<Player>();

        if (!player)
        {
            return;
        }

        // Every entering player collider is recorded, even several from one player, so the exit
        // handler can tell when that player's last collider has left.
        nearbyColliders.Add(collision);

        if (nearbyPlayers.Contains(player))
        {
            return;
        }

        nearbyPlayers.Add(player);
        UpdateMoving();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Player player = collision.gameObject.GetComponentInParent<Player>();

        if (!player)
        {
            return;
        }

        nearbyColliders.Remove(collision);

        // The player stays counted while any of its other colliders is still inside; destroyed
        // colliders are skipped.
        if (nearbyColliders.Exists(c => c != null && c.gameObject.GetComponentInParent<Player>() == player))
        {
            return;
        }

        if (!nearbyPlayers.Contains(player))
        {
            return;
        }

        nearbyPlayers.Remove(player);
        UpdateMoving();
    }

    public IEnumerator EndCorou()
    {
        // Setting completed makes Update return early, so neither movement nor fear logic runs
        // during the exit jumps.
        completed = true;

        mainVisuals.transform.DOKill();
        rangeDisplay.enabled = false;
        pathFollower.SetMoving(false);
        pathFollower.enabled = false;

        yield return new WaitForSeconds(0.3f);

        mainAnimator.SetFloat("Vertical", 1);
        // Two 0.8 s jumps, first to jumpPoint1 and then to jumpPoint2 in world coordinates, after
        // which the frog destroys itself.
        this.transform.DOJump(jumpPoint1, 0.5f, 1,0.8f);
        yield return new WaitForSeconds(1f);

        this.transform.DOJump(jumpPoint2, 0.5f, 1,0.8f);
        yield return new WaitForSeconds(0.8f);

        Destroy(gameObject);
    }

    public void SetLoseState(float duration)
    {
        mainVisuals.transform.DOKill();
        rangeDisplay.enabled = false;
        pathFollower.SetMoving(false);
        pathFollower.enabled = false;
        pathFollower.DestroyHighlight();
        mainAnimator.SetBool("Walk", true);

        // The completion wait is not yielded, so this method returns at once while the frog moves
        // toward failPoint over duration seconds.
        transform.DOMove(failPoint, duration).SetEase(Ease.InExpo).WaitForCompletion();
    }
}
