/*
 * MIDI meta event that carries text next to its meta id.
 */
namespace AudioSynthesis.Midi.Event
{
	public class MetaTextEvent : MetaEvent
	{
		private string mText;

		public MetaTextEvent(int delta, byte status, byte metaId, string text) : base(delta, status, metaId, 0)
		{
			mText = text;
		}

		public string Text
		{
			get { return mText; }
		}
	}
}
