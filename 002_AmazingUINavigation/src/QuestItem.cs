/*
 * Runs a quest pickup that stays hidden at zero scale until Initialize shows it and starts a timed
 * despawn. Touching a Player applies the effects to that player, gives a speed buff, fires
 * onGetItem and replaces the timer with an immediate despawn. onDespawn fires only when the
 * Initialize timer runs out, not on collection or DespawnFunc. Every despawn path destroys the
 * object rather than pooling it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class QuestItem : Item
{
    public float despawnTime = 10;
    private Player player;

    public UnityEvent onGetItem;
    public UnityEvent onDespawn;
    private Coroutine despawnCorou;

    private void OnEnable()
    {
        // Running tweens are completed first so a leftover grow tween cannot override the snap to
        // zero scale.
        transform.DOComplete();
        transform.DOScale(Vector3.zero, 0f);
    }
    
    public void Initialize(float time)
    {
        col.enabled = true;
        despawnTime = time;

        // Any earlier timer is stopped so that calling Initialize twice leaves only one despawn
        // pending.
        if (despawnCorou != null)
            StopCoroutine(despawnCorou);

        despawnCorou = StartCoroutine(Despawn(despawnTime, true));
        
        transform.DOScale(Vector3.one, 0.3f);
    }

    public override void Awake()
    {
        // Only the collider is cached. The base Awake is not called, so spriteRenderer stays unset
        // here.
        col = GetComponent<Collider2D>();
    }

    void Start()
    {
        player = Singleton<GameManager>.Instance.player;
        EventPointerArrowSpawner eventPointerArrowSpawner = GetComponentInChildren<EventPointerArrowSpawner>();
        if (eventPointerArrowSpawner)
            eventPointerArrowSpawner.Setup(transform);
    }

    public override void Update()
    {
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // This local variable hides the player field, so the colliding player, not the cached one,
        // receives the effects.
        var player = collision.gameObject.GetComponent<Player>();
        if (player == null)
            return;
        
        
        OnGetCollected(player);
    }
    
    protected virtual void OnGetCollected(Player player)
    {
        ApplyItem(player);
        player.SpeedBuff(0.75f, 0.4f);

        onGetItem?.Invoke();

        if (despawnCorou != null)
            StopCoroutine(despawnCorou);

        despawnCorou = StartCoroutine(Despawn(0));
    }
    
    public void DespawnFunc()
    {
        // A coroutine cannot start on an inactive object, so an inactive item is destroyed
        // immediately.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(Despawn(0, false));
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    public IEnumerator Despawn(float time, bool invokeEvent = false)
    {
        yield return new WaitForSeconds(time);
        // The collider is disabled before the shrink so the item cannot be collected while it
        // disappears.
        col.enabled = false;
        transform.DOScale(Vector3.zero, 0.3f);
        yield return new WaitForSeconds(0.3f);
        
        if (invokeEvent)
            onDespawn?.Invoke();
        
        Destroy(gameObject);
    }
}
