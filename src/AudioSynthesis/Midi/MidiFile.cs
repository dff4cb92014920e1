using System.Collections.Generic;
using System.IO;
using AudioSynthesis.Midi.Event;

namespace AudioSynthesis.Midi
{
	/// <summary>
	/// A standard MIDI file read from the TextAsset at a Resources path (Unity keeps a binary file as
	/// a .bytes TextAsset). Channel messages, running status included, become MidiEvent (a note-on
	/// of velocity 0 as a note-off); the meta events whose payload is one number (sequence number,
	/// channel prefix, port, tempo) become MetaNumberEvent, text metas (0x01-0x0F) MetaTextEvent
	/// and the other metas MetaDataEvent; 0xF0 and 0xF7 messages become SystemExclusiveEvent.
	/// Chunks other than MThd and MTrk are skipped.
	/// </summary>
	public class MidiFile
	{
		private int mDivision;
		private MidiTrack[] mTracks;

		/// <summary>
		/// The path is what Resources.Load takes: relative to a Resources folder, without the
		/// extension, e.g. "Midi/song".
		/// </summary>
		public MidiFile(string path)
		{
			var asset = UnityEngine.Resources.Load(path) as UnityEngine.TextAsset;
			if (asset == null)
				throw new FileNotFoundException("No MIDI file at the Resources path \"" + path + "\".");
			Read(asset.bytes);
		}

		/// <summary>
		/// Ticks per quarter note, the header's division word. A file timed in SMPTE frames (high bit
		/// set) keeps the raw word.
		/// </summary>
		public int Division
		{
			get { return mDivision; }
		}

		/// <summary>
		/// One track per MTrk chunk, in file order.
		/// </summary>
		public MidiTrack[] Tracks
		{
			get { return mTracks; }
		}

		private void Read(byte[] data)
		{
			if (data == null)
				throw new InvalidDataException("The MIDI file is empty.");

			var pos = 0;
			if (ReadChunkId(data, ref pos) != "MThd")
				throw new InvalidDataException("The MIDI file does not start with an MThd chunk.");
			var headerLength = ReadInt32(data, ref pos);
			if (headerLength < 6)
				throw new InvalidDataException("The MIDI header is too short.");
			var headerEnd = ChunkEnd(data, pos, headerLength);
			ReadInt16(data, ref pos); // format: 0, 1 or 2; tracks are read the same way for each
			var trackCount = ReadInt16(data, ref pos);
			mDivision = ReadInt16(data, ref pos);
			pos = headerEnd;

			var tracks = new List<MidiTrack>(trackCount);
			// Bytes too few for a chunk header at the end of the file are ignored.
			while (data.Length - pos >= 8)
			{
				var id = ReadChunkId(data, ref pos);
				var length = ReadInt32(data, ref pos);
				var end = ChunkEnd(data, pos, length);
				if (id == "MTrk")
					tracks.Add(ReadTrack(data, pos, end));
				pos = end;
			}
			mTracks = tracks.ToArray();
		}

		private static MidiTrack ReadTrack(byte[] data, int pos, int end)
		{
			var events = new List<MidiEvent>();
			byte runningStatus = 0;
			while (pos < end)
			{
				var delta = ReadVariableLength(data, ref pos, end);
				var status = ReadByte(data, ref pos, end);
				if (status < 0x80)
				{
					// Running status: the byte is already the first data byte of a message with the
					// status of the previous channel message.
					if (runningStatus == 0)
						throw new InvalidDataException("A MIDI data byte stands where a status byte is needed.");
					pos--;
					status = runningStatus;
				}

				if (status < 0xF0)
				{
					runningStatus = status;
					var data1 = ReadByte(data, ref pos, end);
					byte data2 = 0;
					var command = status & 0xF0;
					if (command != 0xC0 && command != 0xD0)
						data2 = ReadByte(data, ref pos, end);
					// A note-on of velocity 0 ends the note: it is read as the note-off of its channel.
					var eventStatus = command == 0x90 && data2 == 0 ? (byte) (0x80 | (status & 0x0F)) : status;
					events.Add(new MidiEvent(delta, eventStatus, data1, data2));
				}
				else if (status == 0xFF)
				{
					// Meta and system exclusive events cancel running status.
					runningStatus = 0;
					var metaId = ReadByte(data, ref pos, end);
					var payload = ReadBytes(data, ref pos, end, ReadVariableLength(data, ref pos, end));
					events.Add(CreateMetaEvent(delta, status, metaId, payload));
					if (metaId == 0x2F)
						break; // end of track
				}
				else if (status == 0xF0 || status == 0xF7)
				{
					runningStatus = 0;
					var payload = ReadBytes(data, ref pos, end, ReadVariableLength(data, ref pos, end));
					events.Add(new SystemExclusiveEvent(delta, status, ManufacturerId(status, payload), payload));
				}
				else
				{
					// System common and real-time messages do not belong in a file, but their
					// lengths are known, so they are read as they would come over the wire.
					runningStatus = 0;
					byte data1 = 0;
					byte data2 = 0;
					if (status == 0xF1 || status == 0xF3)
					{
						data1 = ReadByte(data, ref pos, end);
					}
					else if (status == 0xF2)
					{
						data1 = ReadByte(data, ref pos, end);
						data2 = ReadByte(data, ref pos, end);
					}

					if (status >= 0xF8)
						events.Add(new RealTimeEvent(delta, status, data1, data2));
					else
						events.Add(new SystemCommonEvent(delta, status, data1, data2));
				}
			}
			return new MidiTrack(events.ToArray());
		}

		private static MidiEvent CreateMetaEvent(int delta, byte status, byte metaId, byte[] payload)
		{
			switch (metaId)
			{
				case 0x00: // sequence number
				case 0x20: // channel prefix
				case 0x21: // port
				case 0x51: // tempo, microseconds per quarter note
					if (payload.Length <= 4)
					{
						var number = 0;
						for (var i = 0; i < payload.Length; i++)
							number = (number << 8) | payload[i];
						return new MetaNumberEvent(delta, status, metaId, number);
					}
					break;
			}

			if (metaId >= 0x01 && metaId <= 0x0F)
			{
				// One character per byte, so no text byte is lost whatever the file's encoding.
				var chars = new char[payload.Length];
				for (var i = 0; i < payload.Length; i++)
					chars[i] = (char) payload[i];
				return new MetaTextEvent(delta, status, metaId, new string(chars));
			}

			return new MetaDataEvent(delta, status, metaId, payload);
		}

		/// <summary>
		/// The first payload byte, or the two bytes after it when it is 0 (the three-byte ids).
		/// A continuation (0xF7) packet has none.
		/// </summary>
		private static short ManufacturerId(byte status, byte[] payload)
		{
			if (status != 0xF0 || payload.Length == 0)
				return 0;
			if (payload[0] == 0 && payload.Length >= 3)
				return (short) ((payload[1] << 8) | payload[2]);
			return payload[0];
		}

		private static int ChunkEnd(byte[] data, int pos, int length)
		{
			if (length < 0 || length > data.Length - pos)
				throw new InvalidDataException("A MIDI chunk runs past the end of the file.");
			return pos + length;
		}

		private static string ReadChunkId(byte[] data, ref int pos)
		{
			var bytes = ReadBytes(data, ref pos, data.Length, 4);
			return new string(new[] {(char) bytes[0], (char) bytes[1], (char) bytes[2], (char) bytes[3]});
		}

		private static int ReadInt32(byte[] data, ref int pos)
		{
			var bytes = ReadBytes(data, ref pos, data.Length, 4);
			return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
		}

		private static int ReadInt16(byte[] data, ref int pos)
		{
			var bytes = ReadBytes(data, ref pos, data.Length, 2);
			return (bytes[0] << 8) | bytes[1];
		}

		/// <summary>
		/// Seven bits a byte, most significant first, at most four bytes: 0x81 0x00 gives 128.
		/// </summary>
		private static int ReadVariableLength(byte[] data, ref int pos, int end)
		{
			var value = 0;
			for (var i = 0; i < 4; i++)
			{
				var b = ReadByte(data, ref pos, end);
				value = (value << 7) | (b & 0x7F);
				if (b < 0x80)
					return value;
			}
			throw new InvalidDataException("A MIDI variable-length number is longer than four bytes.");
		}

		private static byte ReadByte(byte[] data, ref int pos, int end)
		{
			if (pos >= end)
				throw new InvalidDataException("A MIDI event runs past the end of its chunk.");
			return data[pos++];
		}

		private static byte[] ReadBytes(byte[] data, ref int pos, int end, int count)
		{
			if (count < 0 || count > end - pos)
				throw new InvalidDataException("MIDI data runs past the end of its chunk.");
			var bytes = new byte[count];
			System.Array.Copy(data, pos, bytes, 0, count);
			pos += count;
			return bytes;
		}
	}
}
