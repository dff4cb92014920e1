/// <summary>
/// Non-instrument sounds played through GameplayAudioManager.PlaySound.
/// </summary>
public enum GameplaySoundType
{
    NowYou,
    GoodMetronome,
    BadMetronome
}
