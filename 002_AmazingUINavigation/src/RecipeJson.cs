/// <summary>
/// A recipe (blessing) by its index in CharacterInfo.blessings and the level bought.
/// </summary>
[System.Serializable]
public class RecipeJson
{
    public int id;
    public int level;
}
