/// <summary>
/// How a user tap was judged. None comes first so that it is the default value, the one
/// new TapType() gives; the tutorials count it as correct.
/// </summary>
public enum TapType
{
    None,
    Undetermined,
    Ignored,
    FirstCorrect,
    LowerCorrect,
    SameCorrect,
    HigherCorrect,
    LowerWrong,
    SameWrong,
    HigherWrong
}
