using System.Collections.Generic;

/// <summary>
/// A list of match summaries kept as one serializable object.
/// </summary>
[System.Serializable]
public class SendJsonList
{
    public List<SendJson> stats = new List<SendJson>();
}
