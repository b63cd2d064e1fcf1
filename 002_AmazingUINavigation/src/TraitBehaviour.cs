/// <summary>
/// Effect of a trait tier. ApplyBehaviour hooks it to the players and the game when the tier is
/// reached and returns the instance to keep; RemoveBehaviour unhooks it. Each trait overrides both.
/// </summary>
[System.Serializable]
public abstract class TraitBehaviour
{
    public virtual TraitBehaviour ApplyBehaviour()
    {
        return this;
    }

    public virtual void RemoveBehaviour()
    {
    }
}
