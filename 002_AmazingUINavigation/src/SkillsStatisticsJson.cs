/// <summary>
/// One character's damage in a match; character is the CharacterEnum value as text.
/// </summary>
[System.Serializable]
public class SkillsStatisticsJson
{
    public string startTime;
    public float damage;
    public float damageBoss;
    public float dps;
    public string character;
}
