/// <summary>
/// Effect a pickup, relic or action applies to an actor.
/// </summary>
[System.Serializable]
public abstract class BaseEffect
{
    public abstract void Apply(Actor actor);
}
