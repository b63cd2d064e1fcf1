/*
 * A juggling event: it spawns a SoccerBall within 4 units of a random character and counts each
 * onJuggling call as a point. The event is won once points reach quantity. The timer pauses while
 * the ball reports isShooting. On victory, a saved "Ronaldex" counter increases by one for each
 * player whose character is Dex.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class JugglingEvent : BaseEvent
{
    public SoccerBall soccerBallPrefab;
    public int quantity = 5;

    public int points;

    public override IEnumerator InternalPlay()
    {
        elapsedTime = 0;
        points = 0;

        yield return base.InternalPlay();

        yield return InitializeEventUI();

        UnityAction action = () =>
        {
            points++;
        };

        Vector3 spawnPos = Singleton<GameManager>.Instance.GetRandomGroundPosition(Singleton<PlayersManager>.Instance.GetRandomCharacter().center.position, 4f);

        SoccerBall soccerBall = GameObject.Instantiate(soccerBallPrefab, spawnPos, Quaternion.identity);
        soccerBall.onJuggling.AddListener(action);

        while (elapsedTime < eventTime)
        {
            // Time while the ball is shooting is not charged against the players.
            if (!soccerBall.isShooting)
            {
                elapsedTime += Time.deltaTime;
            }

            uiManager.eventUi.description.text = GetEventStatusText();
            UpdateTimerDisplay();

            // Reaching quantity, for example the 5th point with quantity 5, ends the loop after
            // this frame's UI update.
            if (points >= quantity)
            {
                elapsedTime = eventTime;
            }

            yield return null;
        }

        if (points < quantity)
        {
            soccerBall.Despawn();
            HandleDefeat();
        }
        else
        {
            soccerBall.Despawn();
            yield return VictoryFeedback();

            foreach (Player player in Singleton<PlayersManager>.Instance.playerList)
            {
                if (player.character.characterEnum == CharacterEnum.Dex)
                {
                    SaveManager.AddInt("Ronaldex", 1);
                }
            }

            HandleVictory();
        }

        uiManager.eventUi.gameObject.SetActive(false);
    }
    public override string GetEventStatusText()
    {
        return $"{GetEventHeaderText()} \n" + HighlightText(string.Format("{0}/{1}", points, quantity));
    }
}
