using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// One row of the stage ranking popup: position, player name, clear time and the characters of
/// the run.
/// </summary>
public class RankingUI : MonoBehaviour
{
    public TextMeshProUGUI positionText;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI timeText;
    public List<CharacterVisualSelector> characterVisuals = new List<CharacterVisualSelector>();
    public GameObject multiplayerIcon;
    public GameObject playerBox;

    public void Setup(StatisticsData entry)
    {
        positionText.text = entry.posicao.ToString();
        nameText.text = entry.steam_name;
        timeText.text = TimerText.TimeTextBySec(entry.total_seconds);
        multiplayerIcon.SetActive(entry.multiplayer);

        // Only playable characters get a portrait; values from Enemy (200) up are not heroes.
        int shown = 0;
        foreach (CharacterDamageData data in entry.characters_damage_data)
        {
            if (shown >= characterVisuals.Count || data.character >= CharacterEnum.Enemy)
            {
                continue;
            }
            characterVisuals[shown].gameObject.SetActive(true);
            characterVisuals[shown].Setup(data.character);
            shown++;
        }
        for (int i = shown; i < characterVisuals.Count; i++)
        {
            characterVisuals[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Highlights the row when it belongs to the local player.
    /// </summary>
    public void SetupPlayerBox(bool isLocalPlayer)
    {
        playerBox.SetActive(isLocalPlayer);
    }

    /// <summary>
    /// The local player's row when the player has no ranked run: no position, time or characters.
    /// </summary>
    public void SetupUnranked(string playerName, bool multiplayer)
    {
        positionText.text = "-";
        nameText.text = playerName;
        timeText.text = "--:--.---";
        multiplayerIcon.SetActive(multiplayer);
        foreach (CharacterVisualSelector visual in characterVisuals)
        {
            visual.gameObject.SetActive(false);
        }
    }
}
