/// <summary>
/// Phase of a gameplay run. GamePlayScript switches through Intro, Auto, WaitingForUser, UserTaps
/// and Finish; Paused is set from outside (the tutorials) and makes the update loop do nothing.
/// </summary>
public enum GameModeType
{
    Intro,
    Auto,
    WaitingForUser,
    UserTaps,
    Finish,
    Paused
}
