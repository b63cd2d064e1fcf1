/*
 * Spawns a short-lived decoy actor that walks straight along a given direction and taunts each
 * enemy it touches. Setup sets its data, resets the pooled actor, starts it moving and starts its
 * life timer, which shrinks it and returns it to SimplePool.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class IllusionBehavior : Actor
{
    public float lifeTime = 10f;

    public IEnumerator LifeRoutine()
    {
        // Aguarda o tempo de vida
        yield return new WaitForSeconds(lifeTime);

        yield return transform.DOScale(0f, 0.5f).WaitForCompletion();

        // Devolve ao pool
        SimplePool.Despawn(gameObject);
    }

    public override void InitializeCreature()
    {
        // The instance can come from the pool, so old coroutines and tweens are stopped or
        // completed before its state is rebuilt.
        StopAllCoroutines();

        transform.DOComplete();
        transform.localScale = Vector3.one;
        InitializeComponents();
        actorInfo.AddMovimentScript(this);

        // Working on a clone of the data's status keeps the changes below off the shared data. HP
        // starts full.
        status = (ActorStatus)actorInfo.status.Clone();
        status.status.Initialize();
        status.currentHp = status.status.HP.Value;

        shadow.DOComplete();
        shadowRend.DOComplete();

        shadowRend.color = shadowColor;

        shadow.localPosition = actorInfo.status.shadowPosition;
        shadow.localScale = actorInfo.status.shadowScale;
        if (actorInfo.status.shadowSprite != null)
            shadowRend.sprite = actorInfo.status.shadowSprite;

        // The animator uses the skin that the data has selected.
        anim.runtimeAnimatorController = actorInfo.skins[actorInfo.currentSkin];

        rend.enabled = true;
        rend.DOComplete();
        rend.color = Color.white;

        transform.localScale = Vector3.one;
    }

    public void Setup(PokemonScriptable actor, Vector2 aimDir)
    {
        actorInfo = actor;
        InitializeCreature();
        SetMovingDir(aimDir);
        LookAt(aimDir);
        StartCoroutine(LifeRoutine());
        // A long invulnerability, 1000, is set for a decoy that lives only lifeTime seconds.
        Ivulnerability(1000);
    }

    public override void Update()
    {
        base.Update();
        // The walk flag is set again every frame, so the decoy always shows walking.
        anim.SetBool("Walk", true);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Enemy enemy = collision.gameObject.GetComponent<Enemy>();

        if (enemy == null) return;
        
        // Bosses get 1.5 as the taunt argument, and other enemies get 3.
        enemy.Taunt(transform, enemy.boss ? 1.5f : 3);
        Debug.Log(enemy);
    }
}
