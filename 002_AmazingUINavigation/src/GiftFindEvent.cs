/*
 * A shell-game event. Round 1 shows a single reward box. Each later round places as many boxes as
 * the round number on a circle under a rotation anchor, previews which one holds the reward, spins
 * the anchor and then lets players touch one. EventGiftBox reports through NotifyOpen, which sets
 * resultState to Win or Lose. The main loop advances the timer only while Running, and it plays
 * the reveal and the next round's setup inside the Win case. Clearing every round ends in victory;
 * a wrong box or a timeout ends in defeat.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

[System.Serializable]
public class GiftFindEvent : BaseEvent
{
    public GameObject rotationAnchorPrefab;
    public EventGiftBox eventGiftPrefab;
    public Vector2 anchorSpawnPosition;

    public float maxRounds = 3;
    public AnimationCurve rotationCurve;

    private int round = 1;
    List<GameObject> items = new List<GameObject>();

    int score = 0;

    ResultState resultState = ResultState.Running;

    GameObject rotationAnchor;

    public override IEnumerator InternalPlay()
    {
        items.Clear();
        elapsedTime = 0;
        round = 1;
        score = 0;

        yield return base.InternalPlay();

        yield return InitializeEventUI();

        rotationAnchor = GameObject.Instantiate(rotationAnchorPrefab, anchorSpawnPosition, Quaternion.identity);

        items = new List<GameObject>();

        // maxRounds + 1 boxes are created once, inactive and parked above the anchor, then reused.
        // For example, maxRounds 3 gives 4 boxes, while the largest round activates 3.
        for (int i = 0; i < maxRounds + 1; i++)
        {
            GameObject newGift = GameObject.Instantiate(eventGiftPrefab.gameObject, Vector2.up * 100, Quaternion.identity, rotationAnchor.transform);

            newGift.SetActive(false);
            items.Add(newGift);
        }

        float giftActivationTime = 1;

        EventGiftBox giftBox = items[0].GetComponent<EventGiftBox>();

        giftBox.gameObject.SetActive(true);
        giftBox.transform.localPosition = Vector2.zero;
        // Round 1 has a single box that is always the right option.
        giftBox.Setup(this, true);


        yield return new WaitForSeconds(giftActivationTime);
        giftBox.SetInteraction(true);

        resultState = ResultState.Running;
        float hideTime = 0.15f;
        while (elapsedTime < eventTime)
        {
            switch (resultState)
            {
                // The timer advances only while waiting for a pick, so reveal and spin time are
                // not charged.
                case ResultState.Running:

                    elapsedTime += Time.deltaTime;
                    break;

                case ResultState.Win:

                    yield return new WaitForSeconds(0.4f);

                    // Opens every active box without feedback; OpenBox ignores the box the player
                    // already opened.
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].gameObject.activeSelf)
                        {
                            items[i].GetComponent<EventGiftBox>().OpenBox();
                        }
                    }

                    yield return new WaitForSeconds(1.9f);

                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i].transform.DOScale(0, hideTime);
                    }
                    yield return new WaitForSeconds(hideTime * 2);


                    // After the last round the loop ends with round at maxRounds + 1, which the
                    // final check treats as victory; with maxRounds 3 it ends at round 4.
                    round++;
                    if (round > maxRounds)
                    {
                        elapsedTime = eventTime;
                        break;
                    }






                    // Resetting the anchor first means the angles below are measured on an
                    // unrotated circle.
                    rotationAnchor.transform.eulerAngles = Vector3.zero;
                    // Round n activates boxes 0 to n-1, which covers every box shown in earlier
                    // rounds, and box 0 is always the right option.
                    int itemQttPerRound = round;

                    float randomStartRotation = Random.Range(0f, 360f);

                    for (int i = 0; i < itemQttPerRound; i++)
                    {



                        EventGiftBox item = items[i].GetComponent<EventGiftBox>();

                        item.gameObject.SetActive(true);
                        item.transform.localScale = Vector3.one;

                        // Boxes are spaced evenly from a random start angle. With 3 boxes and a
                        // start of 40°, they sit at 40°, 160° and 280° on a circle of radius 2.9.
                        float giftRotationFromGameObjectParentizeThatMFBro = 360 * ((float)i / (float)itemQttPerRound) + randomStartRotation;
                        item.transform.localPosition = Utils.RotateVector(Vector2.up * 2.9f, giftRotationFromGameObjectParentizeThatMFBro);


                        item.transform.eulerAngles = Vector3.zero;
                        item.Setup(this, i == 0);
                    }

                    yield return new WaitForSeconds(0.4f);

                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].gameObject.activeSelf)
                        {
                            items[i].GetComponent<EventGiftBox>().PreviewReward();
                        }
                    }

                    yield return new WaitForSeconds(1.9f);

                    // The spin grows with the round. For round 2 it is 360 × (1.26 + a value in
                    // [-0.1, 0.15]), about 418° to 508°. Random.Range(0,2) returns 0 or 1, which
                    // picks the direction.
                    float randomXRotation = 360 * (1 + round * 0.13f + Random.Range(-0.1f, 0.15f)) * (Random.Range(0,2) == 0 ? 1 : -1);

                    yield return rotationAnchor.transform.
                        DORotate(Vector3.forward * randomXRotation, 5, RotateMode.WorldAxisAdd).
                        SetEase(rotationCurve).WaitForCompletion();

                    yield return new WaitForSeconds(giftActivationTime);

                    // Boxes become touchable only after the spin plus another second, so nothing
                    // can be picked mid-spin.
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].gameObject.activeSelf)
                        {
                            items[i].GetComponent<EventGiftBox>().SetInteraction(true);
                        }
                    }

                    resultState = ResultState.Running;
                    break;

                case ResultState.Lose:


                    yield return new WaitForSeconds(0.4f);

                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].gameObject.activeSelf)
                        {
                            items[i].GetComponent<EventGiftBox>().OpenBox();
                        }
                    }

                    yield return new WaitForSeconds(1.9f);

                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i].transform.DOScale(0, hideTime);
                    }
                    yield return new WaitForSeconds(hideTime * 2);

                    // Setting round to -1 makes the final round <= maxRounds check choose defeat.
                    round = -1;
                    elapsedTime = eventTime;

                    break;
            }

            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();
            yield return null;
        }



        foreach (GameObject item in items)
        {
            if (item != null)
            {
                yield return item.transform.DOScale(0, 0.15f).WaitForCompletion();
                GameObject.Destroy(item.gameObject);
            }
        }

        GameObject.Destroy(rotationAnchor);

        // A timeout also reaches this branch, because round is then still at most maxRounds.
        if (round <= maxRounds)
        {
            HandleDefeat();
        }
        else
        {
            yield return VictoryFeedback();
            HandleVictory();
        }

        items.Clear();
        uiManager.eventUi.gameObject.SetActive(false);
    }

    public override string GetEventStatusText()
    {
        return GetEventHeaderText() + " \n" + HighlightText(string.Format("{0}/{1}", score, maxRounds));
    }

    public void NotifyOpen(bool rightOption)
    {
        // Only the first report in a round counts, because resultState stays away from Running
        // until the Win case resets it.
        if (resultState != ResultState.Running)
        {
            return;
        }

        resultState = rightOption ? ResultState.Win : ResultState.Lose;

        if (rightOption)
        {
            score++;
            uiManager.eventUi.description.text = GetEventStatusText();
        }
    }

    enum ResultState
    {
        Running,
        Win,
        Lose
    }
}
