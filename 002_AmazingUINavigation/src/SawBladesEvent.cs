using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class SawBladesEvent : BaseEvent
{
    public GameObject sawPrefab;
    public int spawnAmount = 20;

    private List<GameObject> sawsList;

    public override IEnumerator InternalPlay()
    {
        // Without a prefab the event ends before the base play runs or any UI is shown.
        if (sawPrefab == null)
            yield break;

        yield return base.InternalPlay();

        yield return InitializeEventUI(true, 0f, "0s");

        // Initialize the timer
        elapsedTime = 0f;

        // Create the list that tracks the spawned saws
        sawsList = new List<GameObject>();

        // The loop makes spawnAmount attempts, so fewer saws appear when positions come back as
        // Vector3.zero.
        for (int i = 0; i < spawnAmount; i ++)
        {
            Vector3 position = GameManager.Instance.GetRandomGroundPosition(Vector3.zero, 25f, false);

            // Skip if no valid position was found
            if (position == Vector3.zero)
                continue;

            // Instantiate the saw prefab at the calculated position
            GameObject saw = Object.Instantiate(sawPrefab, position, Quaternion.identity);

            // Store the instantiated saw prefab for tracking
            sawsList.Add(saw);
        }

        // Encerrar o evento.
        while (elapsedTime < eventTime)
        {
            // Time only counts while this coroutine runs; the saws stay until eventTime has passed
            // and nothing here ends the event early.
            elapsedTime += Time.deltaTime;
            UpdateTimerDisplay();
            yield return new WaitForEndOfFrame();
        }

        // Once the event time has elapsed, finish the event
        float scaleDuration = 0.3f;
        // Scale down each saw independently
        foreach (GameObject saw in sawsList)
        {
            // Start scaling down the sawBlade
            saw.transform.DOScale(0f, scaleDuration).SetEase(Ease.Linear);
        }

        // Wait for the scale down animation to complete
        yield return new WaitForSeconds(scaleDuration);
        // Destroy the saws after they finish scaling down

        foreach (GameObject saw in sawsList)
        {
            // Destroy the sawBlades
            Object.Destroy(saw);
        }

        // The list is replaced after the destroy loop so a later play starts with no references to
        // destroyed saws.
        sawsList = new List<GameObject>();
        // Continue with other logic
        yield return VictoryFeedback(2f);
        // Victory is always handled here; this event has no defeat path in the shown code.
        HandleVictory();
        uiManager.eventUi.gameObject.SetActive(false);
    }

    public override string GetEventStatusText()
    {
        return GetEventHeaderText() ?? string.Empty;
    }
}
