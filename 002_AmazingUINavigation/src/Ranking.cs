/*
 * Fills one leaderboard row from a SendJson entry, turning the zero-based rank into a position
 * that starts at 1, so rank 0 shows as 1.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Ranking : MonoBehaviour
{
    public TextMeshProUGUI nome;
    public TextMeshProUGUI textoTempo;
    public List<Image> images = new();
    public TextMeshProUGUI posicao;

    public void InicializarRanking(SendJson stat, int rank)
    {
        nome.text = stat.nome;
        textoTempo.text = stat.end_time;
        posicao.text = (rank + 1).ToString();
    }
}
