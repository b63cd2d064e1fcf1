/*
 * Waits five seconds, then waits for the game to be unpaused, then tells the desert stage map to
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DesertLamp : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(5);
        yield return new WaitWhile(() => Singleton<SettingsManager>.Instance.isPaused);
        Singleton<DesertStageMap>.Instance.ChangeMap();
    }
}
