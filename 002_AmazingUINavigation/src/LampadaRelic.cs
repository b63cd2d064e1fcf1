/*
 * Every wavesToActivate waves, this shows the visual on a random character. Half a second later it
 * checks GetMedianHPAlpha: at 0.5 or above, the high-HP effect goes only to the first player;
 * below it, every living player gets the low-HP effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



[CreateAssetMenu(fileName = "LampadaRelic", menuName = "ScriptableObjects/Relics/LampadaRelic", order = 1)]
public class LampadaRelic : Relic
{
    public int wavesToActivate = 5;
    [SerializeReference]
    public BaseEffect lowHpEffect;
    [SerializeReference]
    public BaseEffect highHpEffect;

    public override void ApplyRelic(Actor actor)
    {
        if ((actor as Player).playerIndex == 1)
        {
            return;
        }

        GameManager.Instance.onNewWave.AddListener(OnNewWave);
    }

    public void OnNewWave()
    {
        int wave = GameManager.Instance.currentWave;

        // With the default 5, waves 5, 10, 15 trigger; wave 0 is skipped even though 0 % 5 is 0.
        if (wave > 0 && wave % wavesToActivate == 0)
        {
            PlayersManager.Instance.StartCoroutine(LampadaCorou());
        }
    }

    public IEnumerator LampadaCorou()
    {
        SpawnVisual(PlayersManager.Instance.GetRandomCharacter());
        yield return new WaitForSeconds(0.5f);

        if (PlayersManager.Instance.GetMedianHPAlpha() >= 0.5)
        {
            highHpEffect.Apply(PlayersManager.Instance.playerList[0]);
        }
        else
        {
            foreach (var item in PlayersManager.Instance.ListAlivePlayers())
            {
                lowHpEffect.Apply(item);
            }
        }
    }
}
