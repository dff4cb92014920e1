/// <summary>
/// Sound indexes for AudioSourcesInGameManager.PlaySound, named after the sounds they play.
/// </summary>
public static class AudioSourcesEmun
{
    // The "now you" voice that hands the melody over to the player.
    public const int SND_VOICE_INTERVAL = AudioSourcesInGameManager.eSound_NowYou;
}
