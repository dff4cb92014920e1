/*
 * Loads a resource as a TextAsset and walks its bytes as one MIDI event stream until the
 * end-of-track meta event. It returns 1 on success and 0 on failure. Each event is a
 * variable-length delta time followed by a status byte and its data, which ExtractMidiData copies
 * into a list. The list is cleared before the next event, so only the 1 or 0 result leaves
 * ReadFile.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MidiReader {
	byte runningCommand;

	public MidiReader () {		
	}
	
	

	/// <summary>
	/// On little-endian hosts this swaps the bytes to read a big-endian value: file bytes 00 01
	/// read as 256, and after the swap they give 1.
	/// </summary>
	int ReverseShort (short val)
	{
		byte[] data = BitConverter.GetBytes(val);
		if (BitConverter.IsLittleEndian){
			byte tmp;
			int j = data.Length - 1;
			for (int i = 0; i < data.Length/2; i++) {
				
				tmp = data[i];
				data[i] = data[j];
				data[j] = tmp;
				j--;
			}
		}
		return BitConverter.ToInt16(data, 0);
	}
	
	int ReverseInt (int val)
	{
		byte[] data = BitConverter.GetBytes(val);
		if (BitConverter.IsLittleEndian){
			byte tmp;
			int j = data.Length - 1;
			for (int i = 0; i < data.Length/2; i++) {
				
				tmp = data[i];
				data[i] = data[j];
				data[j] = tmp;
				j--;
			}
		}
		return BitConverter.ToInt32(data, 0);
	}
	
	/// <summary>
	/// Reads bytes up to the first one whose high bit is clear, at most five, to collect a
	/// variable-length quantity.
	/// </summary>
	ulong ReadVLValue(BinaryReader br)
	{
		byte[] data = new byte[5];
		
		for (int i = 0; i < 5; i++) {
			data[i] = br.ReadByte();
			if(data[i] < 128){
				break;
			}
		}
		return unpackVLV(data);
	}
	
	ulong unpackVLV(byte[] b) {

		// If the fifth byte still has its high bit set, the quantity did not end, and 0 is
		// returned.
		if (b [4] > 127) {
			return 0; //invalid
		}
		int n ;
		for (n = 0; (b[n] > 127) && (n < 5); n++)
						;
		n++; //bytes used for VL value
		
		ulong v ;
		
		v = 0;
		// Joins the low 7 bits of each byte, most significant first: bytes 0x81 0x00 give (1 << 7)
		// | 0 = 128.
		for (int i=0; i<n; i++) {
			v <<= 7;
			v |= (uint)(b [i] & 127);
		}

		return v;
	}
	
	public int ReadFile (String str) {
		
		TextAsset tf = Resources.Load(str) as TextAsset;
		if(tf == null){
			return 0;
		}
		Stream s;
		s = new MemoryStream(tf.bytes);
		if(s == null){
			return 0;
		}
		BinaryReader tr;
		tr = new BinaryReader(s);
		if(tr == null){
			return 0;
		}
		
		
		short version;

		//type
		version = tr.ReadInt16();

		//track
		version = tr.ReadInt16();

		int inttest = ReverseShort(version);
		
		if(1 != inttest){
			tr.Close();
			return 0;
		}

		
		runningCommand = 0;

		List<byte> array = new List<byte>();
		ulong delta;
		ulong lastDelta = 0;
		int nCurLength = 0;
		while(true){
		
			delta = ReadVLValue(tr);
			nCurLength += 5;
			// Adding up the deltas gives the absolute tick time of the current event.
			lastDelta += delta;

			array.Clear();
			int result = ExtractMidiData(tr, array);
			if(result == 0){
				return 0;
			}

			// Only the end-of-track meta event (FF 2F) stops the loop. If the bytes run out first,
			// BinaryReader throws EndOfStreamException rather than returning 0.
			if(array[0] == 0xFF){
				if(array[1] == 0x2F)
				{
					// end of track
					break;
				}
			}
		}

		tr.Close();
		
		return 1;

	}
	
	
	int ExtractMidiData(BinaryReader br, List<byte> array) 
	{
		int c;
		byte d;
		c = br.ReadByte();
		d = (byte)(c & 0xFF);
		// A byte below 0x80 is data, not a status, so the event is rejected with 0.
		if (d < 0x80) {
			return 0;
		}
		runningCommand = d;

		int tOffset = 0;
		
		array.Add(runningCommand);

		if(tOffset != 0) {
			array.Add(d);
		}

		// The high nibble of the status decides how many data bytes follow: two for note,
		// aftertouch, controller and pitch-bend messages, and one for program change and channel
		// pressure.
		switch (runningCommand & 0xF0) {
		case 0x80:	// NoteOff 3바이트 Note, Velocity
		case 0x90:	// NoteOn 3바이트 Note, Velocity
		case 0xA0:	// Aftertouch 3바이트 Note, Velocity
		case 0xB0:	// Continuous controller 3바이트 Controller, Value
		case 0xE0:	// Pitch bend 3바이트 LSB, MSB
			
			d = br.ReadByte();
			array.Add(d);
			
			if(tOffset == 0){
				d = br.ReadByte();
				array.Add(d);
			}
			break;
			
		case 0xC0:	// Program change 2바이트 Program, none
		case 0xD0:	// Channel Pressure 2바이트 
			
			if(tOffset == 0){
				d = br.ReadByte();
				array.Add(d);
			}
			break;
			
		case 0xF0:	// System messages
			switch (runningCommand)
			{
			case 0xFF :	// meta event
				
				if(tOffset == 0){
					d = br.ReadByte();
					array.Add(d);
				}

				// The meta length is a single byte here, so at most 255 payload bytes are read.
				byte bytes1 = br.ReadByte();
				
				array.Add(bytes1);

				for (byte i = 0; i < bytes1; ++i) {
					d = br.ReadByte();
					array.Add(d);
				}
				break;

			case 0xF0:  // sysEx
			case 0xF7: 
				// A SysEx length is a variable-length quantity and is read the same way as delta
				// times.
				ulong bytes2 = ReadVLValue(br);

				for (int i = 0; i < (int)(bytes2); ++i) {
					d = br.ReadByte();
					array.Add(d);
				}
				break;
			}
			break;
		default:
			return 0; // major error
		}

		return 1;
	}
	
}
