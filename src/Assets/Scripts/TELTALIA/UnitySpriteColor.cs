/// <summary>
/// Two sprite colour codes with explicit values 1 and 2; zero is unnamed.
/// </summary>
public enum UnitySpriteColor
{
    VERDE = 1,
    BLANCO = 2
}
