/*
 * MIDI meta event that carries a raw byte payload next to its meta id.
 */
namespace AudioSynthesis.Midi.Event
{
	public class MetaDataEvent : MetaEvent
	{
		private byte[] mdata;

		public MetaDataEvent(int delta, byte status, byte metaId, byte[] data) : base(delta, status, metaId, 0)
		{
			mdata = data;
		}

		public byte[] Data
		{
			get { return mdata; }
		}
	}
}
