/*
 * System common MIDI event: it has no channel, and the full status byte is the command used to
 * name it.
 */
namespace AudioSynthesis.Midi.Event
{
	public class SystemCommonEvent : MidiEvent
	{
		public SystemCommonEvent(int delta, byte status, byte data1, byte data2) : base(delta, status, data1, data2)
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

		public override string ToString()
		{
			return "SystemCommon: " + System.Enum.GetName(typeof (SystemCommonTypeEnum), Command);
		}
	}
}
