/// <summary>
/// Indexes into AudioManager.SFXs for the wave event sounds.
/// </summary>
public static class Sfxs
{
    public const int eventWin = 9;
}
