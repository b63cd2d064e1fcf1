/*
 * Keeps a static reference to the most recently awakened instance. When win effects are requested,
 * it shows the events center object for ten seconds; the object starts hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventWinEffectCaller : MonoBehaviour
{
    public GameObject eventsCenter;
    public static EventWinEffectCaller Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if(eventsCenter)
        {
            eventsCenter.SetActive(false);           
        }
    }

    public void ActivateWinEffects()
    {
        if (!eventsCenter)
        {
            return;
        }
        else
        {
            eventsCenter.SetActive(true);
            // Each call starts its own timer, so a second call within ten seconds is cut short
            // when the first timer hides the object.
            StartCoroutine(WaitToDisable());
        }
    }

    IEnumerator WaitToDisable()
    {
        yield return new WaitForSeconds(10f);
        eventsCenter.SetActive(false);
    }
}
