/*
 * Drop-off point for a follower queue: it pops in when enabled, sends each queued item jumping in,
 * raises OnScoreQueue with the count, and as each item lands it fills the next hidden decoration
 * slot. A completion effect plays when the last slot fills.
 */
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class ItemQueueBasket : MonoBehaviour
{
    [SerializeField] ParticleSystem collectPS;
    [SerializeField] EventReference collectSFX;
    [SerializeField] ParticleSystem completionPS;
    [SerializeField] EventReference completionSFX;
    [SerializeField] List<EventXmasDecoration> decorations;
    private int decorationsCount;
    private Vector2 initialScale;

    [HideInInspector] public UnityEvent<int> OnScoreQueue;

    private void OnEnable()
    {
        for (int i = 0; i < decorations.Count; i++)
        {
            decorations[i].gameObject.SetActive(false);
        }
        decorationsCount = 0;

        initialScale = transform.localScale;
        transform.localScale = Vector3.zero;
        // SetUpdate(true) makes the pop-in run on unscaled time, so it still plays while the time
        // scale is zero.
        transform.DOScale(initialScale.x, .2f).SetEase(Ease.Linear).SetUpdate(true);

        EventPointerArrowSpawner.TrySetup(transform);
    }

    public void ScoreQueue(List<ItemQueueFollower> queueItems)
    {
        int queueCount = queueItems.Count;
        for (int i = 0; i < queueItems.Count; i++)
        {
            // Positions start at 1, so each item's jump delay grows by 0.15s down the queue.
            queueItems[i].SendToBasket(this, i + 1);
        }
        OnScoreQueue.Invoke(queueCount);
    }

    public void OnItemEnterBasket(EventXmasDecoration decorationData)
    {
        transform.DOPunchScale(Vector3.one * -.1f, .1f, 2, 1f);
        if (collectPS) collectPS.Play();
        RuntimeManager.PlayOneShot(collectSFX);

        // Once every slot is filled, further items still play the collect effects but change
        // nothing else.
        if (decorationsCount >= decorations.Count)
        {
            return;
        }
        else if (decorationsCount == decorations.Count - 1)
        {
            DOVirtual.DelayedCall(.6f, () => {
                if (completionPS) completionPS.Play();
                RuntimeManager.PlayOneShot(completionSFX);
            });
        }

        var decorationObject = decorations[decorationsCount];
        decorationObject.SetVisuals(decorationData.visualPack);
        decorationObject.gameObject.SetActive(true);
        decorationObject.transform.DOPunchScale(Vector3.one * .1f, .2f, 10, 1f);
        
        decorationsCount += 1;
    }

    public void Despawn()
    {
        transform.DOScale(0, .5f).OnComplete(() => {
            Destroy(gameObject);
        });
    }
}
