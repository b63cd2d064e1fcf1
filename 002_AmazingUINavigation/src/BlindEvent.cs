/*
 * Shows a blind screen effect for eventTime while the timer counts down. It then plays victory
 * feedback and reports victory before hiding the event UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlindEvent : BaseEvent
{


    public override IEnumerator InternalPlay()
    {
        yield return base.InternalPlay();
        yield return InitializeEventUI();



        bool eventFired = false;

        elapsedTime = 0;
        ScreenEffectsManager.Instance.Blind(eventTime);
        while (eventFired == false && elapsedTime < eventTime)
        {
            elapsedTime += Time.deltaTime;
            UpdateTimerDisplay();

            yield return null;
        }




        yield return VictoryFeedback();


        // No defeat branch exists here, so lasting until the blind ends counts as success.
        HandleVictory();

        uiManager.eventUi.gameObject.SetActive(false);
    }



}
