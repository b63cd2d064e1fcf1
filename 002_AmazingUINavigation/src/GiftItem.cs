/*
 * Runs a gift box that falls in and then idles with a shake, and bursts open when a Player touches
 * it. The collider stays off until the drop lands. The first Player trigger calls Activate, which
 * kills the idle tweens and plays a squeeze-and-pop. Its final callback starts Open, which raises
 * the lid and spawns quantity pooled items one by one. Open then fades the lid, box and shadow and
 * destroys the gift itself rather than pooling it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class GiftItem : Item
{
    public Transform presenteFull;
    public Transform presenteTampa;
    public Transform presenteBox;
    public SpriteRenderer shadow;
    public ParticleSystem particle;
    public bool activated;
    /// <summary>
    /// Prefabs that Open chooses from at random for each spawned item.
    /// </summary>
    public List<GameObject> Items = new List<GameObject>();
    public int quantity = 5;
    /// <summary>
    /// Delay between spawns in Open. With the defaults (5 items, 0.05) the spawning takes about
    /// 0.25 seconds.
    /// </summary>
    public float inverval = 0.05f;

    public UnityEvent onGetItem;
    
    private void OnEnable()
    {
        // Disabled so the box cannot be triggered while it is still falling. The landing callback
        // turns it back on.
        col.enabled = false;
        shadow.DOFade(0.4f, 1f);
        presenteFull.localPosition = new Vector3(presenteFull.localPosition.x, 10, presenteFull.localPosition.z);
        Sequence sequence = DOTween.Sequence();
        // Falls from local y 10 to 0 over 2 seconds with a bounce ease.
        sequence.Append(presenteFull.DOLocalMoveY(0, 2).SetEase(Ease.OutBounce));
        sequence.AppendCallback(() =>
        {
            Sequence sequence1 = DOTween.Sequence();
            // Idle loop: a 0.3 second shake followed by a 1 second pause, repeated forever.
            sequence1.Append(presenteFull.DOShakeScale(0.3f, new Vector3(0.05f, 0.05f, 0f), 10, 90, false));
            sequence1.AppendInterval(1);
            sequence1.SetLoops(-1, LoopType.Restart);
            // Tagging the loop with presenteFull as its target lets presenteFull.DOKill in
            // Activate stop it.
            sequence1.SetTarget(presenteFull);
            sequence1.Play();
            col.enabled = true;
        });
        sequence.Play();
    }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Left empty to replace Item's homing movement, so the gift never moves toward a target.
    /// </summary>
    public override void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // activated is set at the start of Activate, so later Player contacts are ignored.
        if (collision.gameObject.GetComponent<Player>() != null && !activated)
        {
            Activate();
        }
    }

    public void Activate()
    {
        activated = true;
        onGetItem?.Invoke();
        presenteFull.DOKill();
        presenteTampa.DOKill();
        Sequence sequence = DOTween.Sequence();
        sequence.Append(presenteFull.DOShakeScale(0.5f, new Vector3(0.1f, 0.1f, 0f), 10, 90, false));
        // Joined with the shake, so the box squeezes to 0.9 scale while it shakes. The next two
        // steps shake it again and bounce it back to full size.
        sequence.Join(presenteFull.DOScale(Vector3.one * 0.9f, 0.5f).SetEase(Ease.InBack));
        sequence.Append(presenteFull.DOShakeScale(0.25f, new Vector3(0.1f, 0.1f, 0f), 10, 90, false));
        sequence.Append(presenteFull.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
        sequence.AppendCallback(() =>
        {
            particle.Play();
        });
        sequence.AppendCallback(() => StartCoroutine(Open()));
        sequence.Play();
    }

    public IEnumerator Open()
    {
        presenteTampa.DOLocalMoveY(1, 0.5f).SetEase(Ease.OutQuad);

            for (int i = 0; i < quantity; i++)
            {
                GameObject newItem = SimplePool.Spawn(Items.GetRandomElement(), transform.position + new Vector3(0, 0.6f, 0), Quaternion.identity);
                // Only objects that carry an Item component are flung. Any other prefab stays at
                // the spawn point 0.6 units above the gift.
                if (newItem.GetComponent<Item>() != null)
                {
                    Vector2 position = (Random.insideUnitCircle.normalized * 2f) +
                                       (Vector2)transform.position;
                    newItem.transform.DOJump(position, 0.5f, 1, 1f);
                }
                yield return new WaitForSeconds(inverval);
            }
            
        
        yield return new WaitForSeconds(0.4f);
        Sequence sequence = DOTween.Sequence();
        sequence.Join(presenteTampa.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
        sequence.Join(presenteBox.GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
        // The shadow fade lasts 1 second, so the sequence, and the wait on it, takes 1 second even
        // though the sprites finish at 0.5.
        sequence.Join(shadow.DOFade(0, 1f));
        sequence.Play();
        yield return sequence.WaitForCompletion();
        Destroyz();
    }    
    
    public void Destroyz()
    {
        Destroy(gameObject);
    }    
}
