/*
 * Points arrows from each player toward a target, with one arrow parented under each player.
 * EventPointerArrowSpawner.Setup reuses a base arrow and clones more until there is one arrow per
 * player. It then calls EventPointerArrow.Setup on each, which moves the arrow onto its player.
 * Every frame an arrow turns to face the target. After a reveal period at a fixed alpha, it fades
 * with distance so that it vanishes when the player is close. The spawner destroys its clones when
 * it is disabled or destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventPointerArrow : MonoBehaviour
{
    [SerializeField]
    private float minDistance = 5f, alphaRange = 2f, revealDuration = 2f;
    [Range(0, 1)]
    [SerializeField]
    private float revealAlpha = 1f;

    /// <summary>
    /// Seconds since Setup. While this is below revealDuration, the arrow shows at revealAlpha
    /// whatever the distance.
    /// </summary>
    private float revealT;

    private Transform target;

    private Animator animator;
    private SpriteRenderer visuals;

    public void Setup (Transform parent, Transform target)
    {
        transform.SetParent(parent);
        // The arrow sits 0.25 units above the player it is parented to.
        transform.position = parent.position + Vector3.up * 0.25f;
        gameObject.SetActive(true);
        this.target = target;
        // Resetting revealT makes every Setup call show the arrow again for a full reveal period.
        revealT = 0;
        animator = GetComponent<Animator>();
        animator.SetTrigger("Reset");
        visuals = GetComponentInChildren<SpriteRenderer>();
        visuals.color = new Color(1f, 1f, 1f, RendererVisibility(target.position, transform.position));
    }

    private float RendererVisibility(Vector2 targetPosition, Vector2 basePosition)
    {
        
        if (revealT < revealDuration)
        {
            return revealAlpha;
        }

        // With the defaults minDistance 5 and alphaRange 2, a distance of 6 gives t = 0.5 and
        // alpha 0.5. Below 5 the arrow is hidden, and at 7 or more it is fully opaque.
        float distanceToPlayer = (targetPosition - basePosition).magnitude;
        
        if (distanceToPlayer < minDistance)
        {
            return 0;
        }
        else if (distanceToPlayer < minDistance + alphaRange)
        {
            float t = (distanceToPlayer - minDistance) / alphaRange;

            return Mathf.Lerp(0, 1, t);
        }

        return 1;
    }

    void Update()
    {
        // Local scale is forced back to one every frame, undoing any change made to it elsewhere.
        transform.localScale = Vector3.one;

        // Unity's object bool check also treats a destroyed target as missing.
        if (!target)
            return;

        if (revealT < revealDuration)
            revealT += Time.deltaTime;

        Vector3 v = target.position - transform.position;
        // A signed angle measured from up gives the Z rotation that turns the arrow's up axis
        // toward the target.
        transform.eulerAngles = Vector3.forward * Vector2.SignedAngle(Vector2.up, v.normalized);
        visuals.color = new Color(1f, 1f, 1f, RendererVisibility(target.position, transform.position));
    }
}
public class EventPointerArrowSpawner : MonoBehaviour
{
    [SerializeField]
    private EventPointerArrow eventArrowBase;

    List<EventPointerArrow> eventArrows;

    public bool autoSetupParent;

    void OnEnable()
    {
        if (autoSetupParent && transform.parent != null)
        {
            Setup(transform.parent);
        }
    }

    public void Setup(Transform target)
    {
        eventArrows = new List<EventPointerArrow>();
        // The base arrow is always at index 0, so it serves the first player.
        eventArrows.Add(eventArrowBase);
        List<Player> playerList = Singleton<PlayersManager>.Instance.playerList;
        // With no players the method returns early, and the base arrow is left unconfigured.
        if (playerList.Count < 1)
            return;

        if (playerList.Count > eventArrows.Count)
        {
            int missingArrows = playerList.Count - eventArrows.Count;
            for (int i = 0; i < missingArrows; i++)
            {
                // Clones start under the base arrow's parent, and EventPointerArrow.Setup then
                // reparents each one to its player.
                EventPointerArrow a = Instantiate(eventArrowBase, eventArrowBase.transform.parent);
                eventArrows.Add(a);
            }
        }

        for (int i = 0; i < playerList.Count && i < eventArrows.Count; i++)
        {
            eventArrows[i].Setup(playerList[i].transform, target);
        }
    }

    void OnDestroy()
    {
        if (eventArrows == null)
            return;

        foreach (var item in eventArrows)
        {
            if (item == null) continue;
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Cloned arrows are destroyed on disable and the base arrow is hidden; all are destroyed on
    /// destroy. Re-enabling builds a new set only
    /// when autoSetupParent is on.
    /// </summary>
    void OnDisable()
    {
        if (eventArrows == null)
            return;

        foreach (var item in eventArrows)
        {
            if (item == null) continue;
            if (item == eventArrowBase)
            {
                // The base arrow is kept for reuse. It is hidden only if it has been moved out
                // from under the spawner, as happens when Setup reparents it onto a player.
                if (!item.transform.IsChildOf(transform)) item.gameObject.SetActive(false);
                continue;
            }
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Looks for a spawner on the transform or its children and, if one is found, sets it up with
    /// that same transform as the target.
    /// </summary>
    public static EventPointerArrowSpawner TrySetup(Transform transform)
    {
        var aimingManager = transform.GetComponentInChildren<EventPointerArrowSpawner>();
        if (aimingManager)
        {
            aimingManager.Setup(transform);
            return aimingManager;
        }
        return null;
    }
}
