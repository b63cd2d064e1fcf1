/*
 * Singleton base for weather effects: UpdateEvent tweens eventStrenght toward value over time
 * seconds, and subclasses read that shared strength in their overridable Update.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
public class BaseClimatic : Singleton<BaseClimatic>
{
    [Range(0f, 1f)]
    public float eventStrenght;
    public virtual void Start()
    {

    }
    public virtual void Update()
    {

    }

    public virtual void UpdateEvent(float value = 1, float time = 3)
    {
        DOTween.To(() => eventStrenght, x => eventStrenght = x, value, time);

    }

    public virtual IEnumerator EventSpecialTrigger(float value)
    {
        yield return null;
    }
}
