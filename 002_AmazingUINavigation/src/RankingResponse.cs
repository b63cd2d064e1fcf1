/// <summary>
/// The ranking server's answer for one version, stage, mode and difficulty. Its rows are the
/// StatisticsData that matches posted, with posicao filled in by the server.
/// </summary>
[System.Serializable]
public class RankingResponse
{
    // The asking player's own row; null (or without characters) when the player is not ranked.
    public StatisticsData minha_posicao;
    // Best rows first; posicao is 1 for the first.
    public StatisticsData[] ranking;
}
