using System.Collections.Generic;

/// <summary>
/// One match's summary in the shape the ranking server calls its fields; the field names are the
/// JSON keys.
/// </summary>
[System.Serializable]
public class SendJson
{
    public string versao;
    public bool win;
    public bool coop;
    public string nome;
    public string start_time;
    public string end_time;
    public int final_level;
    public int stage;
    public List<int> relics_id = new List<int>();
    public List<SkillsStatisticsJson> statistics = new List<SkillsStatisticsJson>();
    public List<RecipeJson> recipes = new List<RecipeJson>();
    public List<ItemJson> itens = new List<ItemJson>();
    public string nome_pc;
    public float damage_taken;
    public float damage_healed;
    public int wave;
    public int enemies_quantity;
}
