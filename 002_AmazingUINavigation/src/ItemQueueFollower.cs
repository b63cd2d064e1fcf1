/*
 * Collectible that joins the touching player's ItemQueue and moves toward the targets the queue
 * sets. ReturnToMap detaches it and re-enables pickup after two seconds. SendToBasket makes it
 * jump into a basket, which then receives its decoration data.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ItemQueueFollower : QuestItem
{
    [SerializeField] float velocity = 1;
    [SerializeField] GameObject shadow;
    [SerializeField] ParticleSystem highlightPS;

    protected List<ItemQueue> queuesReference;
    private bool attatched;
    private Vector2 targetPosition;
    private Collider2D coll2D;

    /// <summary>
    /// Must be called before any collision, because the collider is cached here.
    /// </summary>
    public void SetupReference(List<ItemQueue> queuesReference)
    {
        this.queuesReference = queuesReference;
        coll2D = GetComponent<Collider2D>();
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.gameObject.GetComponent<Player>();

        if (player == null) { return; }

        if (queuesReference == null || queuesReference.Count < 1) { return; }

        // Finds the queue owned by this player; a player with no queue cannot pick the item up.
        var basket = queuesReference.Find(q => q.player == player);
        if (basket == null) { return; }

        if (!basket.AddFollower(this)) { return; }
        // Disabling the collider stops the item from being collected again while it is in a queue.
        coll2D.enabled = false;
        if (highlightPS)highlightPS.Stop();
        onGetItem?.Invoke();
    }

    public void ReturnToMap()
    {
        if (highlightPS)highlightPS.Play();
        attatched = false;
        DOVirtual.DelayedCall(2f, () => {
            coll2D.enabled = true;
        });
    }

    protected override void OnGetCollected(Player player){}

    public void SetTargetPosition(Vector2 position)
    {
        attatched = true;
        targetPosition = position;
    }

    public override void Update()
    {
        if (!attatched)return;
        // Moves at a fixed velocity in units per second, so it trails the target instead of
        // snapping to it.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, velocity * Time.deltaTime);
    }

    public void SendToBasket(ItemQueueBasket basket, int queuePosition)
    {
        attatched = false;
        targetPosition = basket.transform.position;
        shadow.SetActive(false);
        
        // Jumps to one unit above the basket over 0.4s after a delay of 0.15s per queue position;
        // for example, the third item starts after 0.45s.
        transform.DOJump(basket.transform.position + (Vector3.up * 1f), 1.5f, 1, .4f, false)
                 .SetDelay(.15f * queuePosition)
                 .SetEase(Ease.Linear)
                 .OnComplete(() => {
            OnReachBasket(basket);
        });
    }

    void OnReachBasket(ItemQueueBasket basket)
    {
        
        gameObject.SetActive(false);
        // Hides itself, then passes its EventXmasDecoration so the basket can copy that
        // decoration's visual pack.
        basket.OnItemEnterBasket(GetComponent<EventXmasDecoration>());
    }
}
