/// <summary>
/// Two state codes with explicit values 1 and 3; 0 and 2 are unnamed.
/// </summary>
public enum colorState
{
    UP = 1,
    DOWN = 3
}
