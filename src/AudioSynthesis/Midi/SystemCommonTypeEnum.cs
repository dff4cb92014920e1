namespace AudioSynthesis.Midi
{
	/// <summary>
	/// The system common status bytes of MIDI 1.0 (SystemCommonEvent.Command, the whole status
	/// byte), with the two that open and close a system exclusive message.
	/// </summary>
	public enum SystemCommonTypeEnum
	{
		SystemExclusive = 0xF0,
		MtcQuarterFrame = 0xF1,
		SongPosition = 0xF2,
		SongSelect = 0xF3,
		TuneRequest = 0xF6,
		SystemExclusive2 = 0xF7
	}
}
