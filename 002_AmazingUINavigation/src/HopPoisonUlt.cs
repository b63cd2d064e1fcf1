/*
 * Drives a pooled pickup that hops to a random point 2.5 units away and then homes in on the
 * GameManager's player. The hop's completion callback clears onAir and sets target, which lets
 * Item.Update pull the object in and call ApplyItem. ApplyItem applies the effects, starts the
 * skill's attack coroutine on the target and returns the object to SimplePool.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HopPoisonUlt : Item
{
    public bool onAir;
    public bool jump;
    private Vector3 size;
    public SkillStruct skill;
    
    public override void Awake()
    {
        // The scale is cached once because Despawn shrinks the object to zero, and OnEnable must
        // restore it when the object is reused from the pool.
        size = transform.localScale;
    }

    private void OnEnable()
    {
        transform.localScale = size;
        if (jump)
        {
            onAir = true;
            Vector2 position = (Random.insideUnitCircle.normalized * 2.5f) +
                               (Vector2)transform.position;
            transform.DOJump(position, 0.5f, 1, 1f).OnComplete(() =>
            {
                onAir = false;
                // Within this class, target is assigned only when the hop finishes, so homing
                // starts only after landing.
                target = Singleton<GameManager>.Instance.player;
            });
        }
    }
    public override void ApplyItem()
    {
        if (onAir)
            return;
        
        base.ApplyItem();
        // The coroutine runs on the target rather than on this object, so it keeps running after
        // this item is returned to the pool.
        target.StartCoroutine(target.NewAttackCoroutine(skill));

        SimplePool.Despawn(gameObject);
    }

    public override bool CanGet()
    {
        return !onAir;
    }
    
    public IEnumerator Despawn(float time)
    {
        yield return new WaitForSeconds(time);
        onAir = true;
        transform.DOScale(Vector3.zero, 0.3f);
        yield return new WaitForSeconds(0.3f);
        SimplePool.Despawn(gameObject);
    }
}
