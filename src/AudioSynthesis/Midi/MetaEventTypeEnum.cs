namespace AudioSynthesis.Midi
{
	/// <summary>
	/// The meta event types of a standard MIDI file, the byte after 0xFF (MetaEvent.Data1).
	/// </summary>
	public enum MetaEventTypeEnum
	{
		SequenceNumber = 0x00,
		TextEvent = 0x01,
		CopyrightNotice = 0x02,
		SequenceOrTrackName = 0x03,
		InstrumentName = 0x04,
		LyricText = 0x05,
		MarkerText = 0x06,
		CuePoint = 0x07,
		ProgramName = 0x08,
		DeviceName = 0x09,
		MidiChannelPrefix = 0x20,
		MidiPort = 0x21,
		EndOfTrack = 0x2F,
		Tempo = 0x51,
		SmpteOffset = 0x54,
		TimeSignature = 0x58,
		KeySignature = 0x59,
		SequencerSpecific = 0x7F
	}
}
