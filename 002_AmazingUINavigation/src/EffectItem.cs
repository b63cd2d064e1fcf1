/*
 * Drives a pickup that pops in from zero scale, can hop to a random nearby spot and shrinks away
 * after a timer. Homing and effect application come from Item: once something sets target,
 * Item.Update pulls the pickup in and calls ApplyItem, which applies the effects, fires onGetItem
 * and returns the object to SimplePool. onAir is the shared gate: it is raised during the hop and
 * the despawn shrink, and CanGet also needs every ItemCondition to pass.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class EffectItem : Item
{
    /// <summary>
    /// True while hopping or shrinking away, so CanGet refuses pickup during those animations.
    /// </summary>
    private bool onAir;
    public bool jump;
    public float jumpDistance = 2.5f;
    public float jumpPower = 0.5f;
    public float jumpTime = 1f;
    public float despawnTime = 3f;

    [SerializeReference]
    public List<ItemCondition> conditions = new List<ItemCondition>();

    public UnityEvent onGetItem;
    
    public UnityEvent onDestroyItem;
    private Vector3 initialScale;
    
    public override void Awake()
    {
        base.Awake();
        // The prefab's scale is cached before zeroing, because OnEnable grows back to it on every
        // reuse from the pool.
        initialScale = transform.localScale;
        transform.localScale = Vector3.zero;
        
        // Awake runs once per instance, so a pooled XP item is added to the GameManager list only
        // once, not on each respawn.
        if (IsXp())
        {
            Singleton<GameManager>.Instance.xpItens.Add(this);
        }
    }

    public override void OnEnable()
    {
        // Clears coroutines left over from the object's previous pooled life. It has to run before
        // base.OnEnable, or it would also stop the ground-check coroutine that base starts.
        StopAllCoroutines();
        base.OnEnable();
        transform.localScale = Vector3.zero;
        transform.DOScale(initialScale, 0.5f);
        onAir = false;
        if (jump)
        {
            onAir = true;
            // A normalized random direction times jumpDistance, so with the default 2.5 the
            // landing point is exactly 2.5 units from the spawn point.
            Vector2 position = (Random.insideUnitCircle.normalized * jumpDistance) +
                               (Vector2)transform.position;
            transform.DOJump(position, jumpPower, 1, jumpTime).OnComplete(() =>
            {
                onAir = false;
            });
        }

        if (despawnTime > 0)
        {
            StartCoroutine(Despawn(despawnTime));
        }
    }
    
    public override void ApplyItem()
    {
        base.ApplyItem();
        onGetItem?.Invoke();
        if (IsHeal() && target != null && target is Player)
        {
            SaveManager.AddInt("HealItensConsumed", 1);
        }
        // Target is cleared before pooling so a reused instance does not start homing toward the
        // old actor.
        target = null;
        SimplePool.Despawn(gameObject);
    }

    public override bool CanGet()
    {
        // All conditions must pass, and the loop stops at the first failure. An empty list leaves
        // state true.
        bool state = true;
        foreach (ItemCondition condition in conditions)
        {
            Debug.Log(condition.ConditionCheck());
            if (!condition.ConditionCheck())
            {
                state = false;
                break;
            }
        }
        
        return !onAir && state;
    }
    
    public void DespawnF(float time = 0)
    {
        // Raised at once, so the item cannot be picked up during the wait before the shrink.
        onAir = true;
        StartCoroutine(Despawn(time));
    }

    public IEnumerator Despawn(float time)
    {
        yield return new WaitForSeconds(time);
        onAir = true;
        transform.DOScale(Vector3.zero, 0.3f);
        yield return new WaitForSeconds(0.3f);
        onDestroyItem?.Invoke();
        SimplePool.Despawn(gameObject);
    }

    public bool IsXp()
    {
        foreach (BaseEffect effect in effects)
        {
            // This is an exact type match, so a subclass of XpEffect does not count. IsHeal works
            // the same way.
            if (effect.GetType() == typeof(XpEffect))
                return true;
        }

        return false;
    }
    public bool IsHeal()
    {
        foreach (BaseEffect effect in effects)
        {
            if (effect.GetType() == typeof(HealEffect))
                return true;
        }

        return false;
    }
}
