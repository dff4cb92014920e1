/*
 * MIDI meta event that carries an integer value next to its meta id.
 */
namespace AudioSynthesis.Midi.Event
{
	public class MetaNumberEvent : MetaEvent
	{
		private int mNumber;

		public MetaNumberEvent(int delta, byte status, byte metaId, int number) : base(delta, status, metaId, 0)
		{
			mNumber = number;
		}

		public int Value
		{
			get { return mNumber; }
		}
	}
}
