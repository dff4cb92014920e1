/*
 * MIDI event packed into one int: status in bits 0–7, Data1 in bits 8–15, Data2 in bits 16–23.
 */
namespace AudioSynthesis.Midi.Event
{
	public class MidiEvent
	{
		public int time;
		public int message;

		public MidiEvent(int delta, byte status, byte data1, byte data2)
		{
			time = delta;
			// Example: status 0x93 and data1 60 give 0x3C93, so Command is 0x90 and Channel is 3.
			message = status | (data1 << 8) | (data2 << 16);
		}

		public int DeltaTime
		{
			get { return time; }
			set { time = value; }
		}

		public virtual int Channel
		{
			get { return message & 0xF; }
		}

		public virtual int Command
		{
			get { return message & 0xF0; }
		}

		public int Data1
		{
			get { return (message & 0xFF00) >> 8; }
		}

		public int Data2
		{
			get { return (message & 0xFF0000) >> 16; }
		}

		public override string ToString()
		{
			var sb = "MidiEvent: " + System.Enum.GetName(typeof (MidiEventTypeEnum), Command);
			// Controller events (0xB0) also get the controller name from Data1.
			if (Command == 0xB0)
				sb += "(" + System.Enum.GetName(typeof (ControllerTypeEnum), Data1) + ")";
			return sb;
		}
	}
}
