namespace AudioSynthesis.Midi
{
	/// <summary>
	/// The channel message commands of MIDI 1.0: the high nibble of the status byte, with the
	/// channel in the low nibble left out, as MidiEvent.Command gives it.
	/// </summary>
	public enum MidiEventTypeEnum
	{
		NoteOff = 0x80,
		NoteOn = 0x90,
		NoteAftertouch = 0xA0,
		Controller = 0xB0,
		ProgramChange = 0xC0,
		ChannelAftertouch = 0xD0,
		PitchBend = 0xE0
	}
}
