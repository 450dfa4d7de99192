/// <summary>
/// Kinds of ice drawing; StraightLine reports Line through its Typ property.
/// </summary>
public enum DrawingType
{
    Line,
    Square,
    Circle,
    Text
}
