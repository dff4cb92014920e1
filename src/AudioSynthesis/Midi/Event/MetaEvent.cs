/*
 * Base for MIDI meta events: the status byte is the command, the meta type id sits in Data1, and
 * there is no channel.
 */
namespace AudioSynthesis.Midi.Event
{
	public class MetaEvent : MidiEvent
	{
		public MetaEvent(int delta, byte status, byte data1, byte data2) : base(delta, status, data1, data2)
		{
		}

		public override int Channel
		{
			get { return -1; }
		}

		public override int Command
		{
			// The whole status byte, not just its high nibble.
			get { return message & 0xFF; }
		}

		public int MetaStatus
		{
			get { return Data1; }
		}

		public override string ToString()
		{
			return "MetaEvent: " + System.Enum.GetName(typeof (MetaEventTypeEnum), Data1);
		}
	}
}
