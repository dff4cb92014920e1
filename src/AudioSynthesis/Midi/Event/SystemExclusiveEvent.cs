/*
 * System exclusive event: it packs a 16-bit id across Data1 and Data2 and keeps its payload bytes.
 */
namespace AudioSynthesis.Midi.Event
{
	public class SystemExclusiveEvent : SystemCommonEvent
	{
		private byte[] mdata;

		public SystemExclusiveEvent(int delta, byte status, short id, byte[] data) : base(delta, status,
			(byte) (id & 0xFF), (byte) (id >> 8))
		{
			mdata = data;
		}

		public byte[] Data
		{
			get { return mdata; }
		}

		public int ManufacturerId
		{
			// Shifting out the status rebuilds the id. For example, id 0x0102 is stored as Data1
			// 0x02 and Data2 0x01, giving 0x0102.
			get { return message >> 8; }
		}
	}
}
