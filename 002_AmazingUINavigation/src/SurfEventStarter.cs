/*
 * Pickup that starts surfing when a Player touches it. Setup stores the callback, makes sure
 * OnStartSurfingEvent exists, adds a pointer arrow, and keeps the collider off for 1.5 seconds. On
 * contact it fires both the callback and the event, then deactivates itself so it triggers only
 * once.
 */
using System.Collections;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.Assertions;

public class SurfEventStarter : MonoBehaviour
{
    public UnityEvent OnStartSurfingEvent;
    UnityAction OnTouchPlayer;
    Collider2D coll2D;
    public void Setup(UnityAction OnTouchPlayer)
    {
        this.OnTouchPlayer = OnTouchPlayer;

        // The delay keeps a player who already overlaps the spawn point from triggering it
        // immediately.
        StartCoroutine(ToggleColliderAfterTime(1.5f));

        if (OnStartSurfingEvent == null)
            OnStartSurfingEvent = new UnityEvent();

        EventPointerArrowSpawner.TrySetup(transform);
    }
    IEnumerator ToggleColliderAfterTime(float time)
    {
        //store reference to the collider
        coll2D = GetComponent<Collider2D>();
        //disable collider
        coll2D.enabled = false;
        //wait for a set amount of time
        yield return new WaitForSeconds(time);
        //enable collider
        coll2D.enabled = true;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Only a Player component on the touching collider's own object counts, not one on a
        // parent.
        if (!collision.GetComponent<Player>())
            return;

        if (OnTouchPlayer != null)
            OnTouchPlayer.Invoke();
        OnStartSurfingEvent.Invoke();

        gameObject.SetActive(false);
    }
}
