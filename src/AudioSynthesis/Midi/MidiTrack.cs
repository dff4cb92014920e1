using AudioSynthesis.Midi.Event;

namespace AudioSynthesis.Midi
{
	/// <summary>
	/// The events of one MTrk chunk in file order, each with its delta time in ticks from the event
	/// before it.
	/// </summary>
	public class MidiTrack
	{
		private MidiEvent[] mEvents;

		public MidiTrack(MidiEvent[] midiEvents)
		{
			mEvents = midiEvents;
		}

		public MidiEvent[] MidiEvents
		{
			get { return mEvents; }
		}
	}
}
