/// <summary>
/// Direction of the next tone relative to the previous one, as the tutorial tap panels show it.
/// </summary>
public enum ToneType
{
    Lower,
    Same,
    Higher
}
