/*
 * Real-time MIDI event: it has no channel (-1), and the full status byte serves as its command.
 */
namespace AudioSynthesis.Midi.Event
{
	public class RealTimeEvent : MidiEvent
	{
		public RealTimeEvent(int delta, byte status, byte data1, byte data2) : base(delta, status, data1, data2)
		{
		}

		public override int Channel
		{
			get { return -1; }
		}

		public override int Command
		{
			get { return message & 0xFF; }
		}
	}
}
