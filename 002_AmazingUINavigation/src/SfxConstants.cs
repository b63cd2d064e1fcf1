/// <summary>
/// Indexes into AudioManager.SFXs for sounds played by name.
/// </summary>
public static class Sfx
{
    public const int PokeballHit = 2;
}
