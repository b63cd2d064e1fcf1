/// <summary>
/// Older name for a CharacterEnum value, kept for code that still casts a number to it; it
/// converts to CharacterEnum, so it compares with CharacterEnum values.
/// </summary>
public struct CharacterType
{
    readonly int value;

    CharacterType(int value)
    {
        this.value = value;
    }

    public static explicit operator CharacterType(int value)
    {
        return new CharacterType(value);
    }

    public static implicit operator CharacterEnum(CharacterType type)
    {
        return (CharacterEnum)type.value;
    }
}
