/*
 * Relic that, for any player whose index is not 1, spawns a bingo board as a child of that player
 * with its canvas group at alpha 0. Two seconds later it fades the board in and marks one random
 * cell. The same delayed fade-and-mark sequence runs again on every even level reported by the
 * players manager.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "BingoRelic", menuName = "ScriptableObjects/Relics/BingoRelic", order = 1)]
public class BingoRelic : Relic
{
    public BingoManager manager;
    public StatusUpgrade statusUpgrade;

    public float activationTime = 10;

    private BingoManager bingoInstance;


    public override void ApplyRelic(Actor actor)
    {
        var player = actor as Player;

        if (player.playerIndex == 1)
            return;
        bingoInstance = Instantiate(manager);
        bingoInstance.transform.SetParent(player.transform, true);
        bingoInstance.transform.localPosition = Vector2.zero + new Vector2(0.6f, 1.3f);
        bingoInstance.cg.alpha = 0;
        // A ScriptableObject cannot host coroutines, so the players manager runs them.
        Singleton<PlayersManager>.Instance.StartCoroutine(BingoCorou());
        Singleton<PlayersManager>.Instance.OnNewLevel.AddListener(StartBingo);
    }

    public void StartBingo(int level)
    {
        // Levels 2, 4, 6 and so on rerun the sequence; odd levels do nothing.
        if (level % 2 == 0)
        {
            Singleton<PlayersManager>.Instance.StartCoroutine(BingoCorou());

        }
    }

    public IEnumerator BingoCorou()
    {
        yield return new WaitForSeconds(2);

        yield return bingoInstance.cg.DOFade(1, 0.5f).WaitForCompletion();
        bingoInstance.MarkRandomCell();
    }
}
