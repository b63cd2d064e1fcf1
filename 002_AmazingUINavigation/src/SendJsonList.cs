/// <summary>
/// Serializable holder of match summaries that RankingManager keeps; no script reads its entries.
/// </summary>
[System.Serializable]
public class SendJsonList
{
}
