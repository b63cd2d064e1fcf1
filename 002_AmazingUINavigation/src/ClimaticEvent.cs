/*
 * Marks itself completed at once. If a weather singleton exists, it starts tweening that
 * singleton's strength to climaticValue over time seconds, with no UI or timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ClimaticEvent : BaseEvent
{
    public float time = 3f;
    [Range(0f, 1f)]
    public float climaticValue;


    public override IEnumerator InternalPlay()
    {
        completed = true;

        if (BaseClimatic.Instance == null)
        {
            yield break;
        }

        BaseClimatic.Instance.UpdateEvent(climaticValue, time);


        yield break;
    }


}
