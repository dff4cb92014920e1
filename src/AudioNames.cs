/// <summary>
/// Sound indexes named after the sounds they play. Each is a slot of the manager its callers pass
/// it to: VoiceChoode goes to AudioSourcesInGameManager, the others to AudioSourcesManager.
/// </summary>
public static class AudioNames
{
    // Picking a character during gameplay; the in-game manager has no voice for it, so it is the
    // default button sound.
    public const int VoiceChoode = AudioSourcesInGameManager.eButton_Default;

    // Main menu sounds.
    public const int RocketRotorSound01 = AudioSourcesManager.eRotateGalaxy;
    public const int DDStoneTapSuccess = AudioSourcesManager.eKeyboardLetter;
    public const int ButtonClickFail = AudioSourcesManager.eLockedLevel;
    public const int ButtonClickSuccess = AudioSourcesManager.eAccept;
}
