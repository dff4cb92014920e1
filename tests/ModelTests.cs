/*
 * Tests GameData's save, load and profile bookkeeping, the per-profile rules of ProfileData,
 * LanguagePack's binary reader, the MIDI readers, and the array and list extension helpers.
 * TestGame.Fresh resets the environment, and tests that need a saved file carry persistentDataPath
 * across it. LanguagePackBytes and Chunk build big-endian binary input by hand, and
 * Resources.Register serves that input to the readers as TextAssets.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Extensions;
using AudioSynthesis.Midi;
using AudioSynthesis.Midi.Event;
using UnityEngine;
using Xunit;

/// <summary>The model: saved game data, profiles, the language pack, the MIDI readers, the array helpers.</summary>
public class ModelTests
{
	[Fact]
	public void GameDataWrittenComesBackInAFreshStateAndNoFileLeavesNoProfiles()
	{
		TestGame.Fresh();
		GameData.Init();
		GameData.AddProfile("Old");
		GameData.SelectProfile("Old");
		// Nothing was written, so the second Init finds no file and drops the profile added in
		// memory.
		GameData.Init();
		Assert.Equal(0, GameData.GetProfilesCount());
		Assert.Null(GameData.GetCurrentProfile());

		// Every saved field is set to a non-default value on one of two profiles before the single
		// write.
		GameData.CurrentLanguageName = "Polski";
		GameData.m_fMusicVolume = 0.25f;
		GameData.m_fSoundVolume = 0.5f;
		GameData.AddProfile("Ann");
		GameData.SelectProfile("Ann");
		GameData.SetLevelStars(0, 0, 2);
		GameData.AddProfile("Bob");
		GameData.SelectProfile("Bob");
		GameData.SetLevelStars(2, 0, 3);
		GameData.UnlockLevel(1, 25);
		GameData.UnlockLevel(3, 50);
		GameData.ClearNewPackLevel(3, 1);
		GameData.UnlockInstrument(5);
		GameData.SelectInstrument(1);
		GameData.UseGalaxy(3);
		var before = new[] { GameData.GetProfile(0), GameData.GetProfile(1) };
		GameData.WriteData();

		// The folder is carried over Fresh so that Init reads back the file just written.
		var folder = Application.persistentDataPath;
		TestGame.Fresh();
		Application.persistentDataPath = folder;
		GameData.Init();
		Assert.Equal("Polski", GameData.CurrentLanguageName);
		Assert.Equal(0.25f, GameData.m_fMusicVolume);
		Assert.Equal(0.5f, GameData.m_fSoundVolume);
		Assert.Equal(2, GameData.GetProfilesCount());
		for (int i = 0; i < 2; i++)
		{
			// Each field is compared separately; the array fields are compared by contents.
			ProfileData a = before[i], b = GameData.GetProfile(i);
			Assert.Equal(a.m_szNick, b.m_szNick);
			Assert.Equal(a.m_arrLevelState, b.m_arrLevelState);
			Assert.Equal(a.m_arrInstrumentState, b.m_arrInstrumentState);
			Assert.Equal(a.m_nInstrumentIndex, b.m_nInstrumentIndex);
			Assert.Equal(a.m_arrGalaxyUse, b.m_arrGalaxyUse);
			Assert.Equal(a.m_arrNewPackLevelState, b.m_arrNewPackLevelState);
		}
		Assert.Equal("Bob", GameData.GetCurrentProfileNick());
		// Only the current profile's stars count, so Bob's 3 is returned without Ann's 2.
		Assert.Equal(3, GameData.GetAllStars());
		// With level 0 of galaxy 2 starred, the current level for that galaxy becomes 1.
		Assert.Equal(1, GameData.GetCurrentLevelForGalaxy(2));
		Assert.True(GameData.IsNewPackLevel(1, 0));
		Assert.False(GameData.IsNewPackLevel(3, 1));
		Assert.Equal(1, GameData.GetSelectedInstrument());
		// The unlocked character 5 has not been used, so an unused character remains.
		Assert.True(GameData.IsUnusedInstrument());
		Assert.True(GameData.IsGalaxyUsed(3));
	}

	[Fact]
	public void ProfilesAreAddedSelectedFoundAndRemoved()
	{
		TestGame.Fresh();
		GameData.Init();
		foreach (var nick in new[] { "Ann", "Bob", "Cid" })
			GameData.AddProfile(nick);
		// The lookup is case-sensitive and gives -1 for an unknown nick.
		Assert.Equal(2, GameData.FindProfileIndex("Cid"));
		Assert.Equal(-1, GameData.FindProfileIndex("cid"));
		GameData.SelectProfile("Bob");
		// Removing an earlier profile shifts the current index down, so Bob moves from 1 to 0.
		GameData.RemoveProfile("Ann");
		Assert.Equal(0, GameData.GetCurrentProfileIndex());
		Assert.Equal("Bob", GameData.GetCurrentProfile().m_szNick);
		// Removing the current profile leaves no selection: index -1 and an empty nick; past the
		// end, GetProfile gives null.
		GameData.RemoveProfile("Bob");
		Assert.Equal(-1, GameData.GetCurrentProfileIndex());
		Assert.Equal("", GameData.GetCurrentProfileNick());
		Assert.Equal("Cid", GameData.GetProfile(0).m_szNick);
		Assert.Null(GameData.GetProfile(1));
		GameData.SelectProfile("Cid");
		// Selecting an unknown nick clears the selection made just before.
		GameData.SelectProfile("Nobody");
		Assert.Null(GameData.GetCurrentProfile());
		// With no profile selected the level calls change nothing and give nothing.
		GameData.SetLevelStars(0, 0, 3);
		Assert.Equal(0, GameData.GetLevelStars(0, 0));
		// The remaining profile's stars are untouched as well.
		Assert.Equal(0, GameData.GetProfile(0).GetLevelStars(0, 0));
	}

	/// <summary>
	/// Each row gives a nick, whether the game runs in the editor, and the stars expected on the
	/// last level of galaxy 3. "k" opens nothing outside the editor, while "K" does in it.
	/// </summary>
	[Theory]
	[InlineData("Fgianmde", false, 3)]
	[InlineData("g4m35P01 345Y", false, 3)]
	[InlineData("k", false, 0)]
	[InlineData("K", true, 3)]
	public void CheatNicksStartWithEveryLevelAndCharacterOpen(string nick, bool editor, int stars)
	{
		TestGame.Fresh();
		Application.isEditor = editor;
		GameData.Init();
		var profile = GameData.AddProfile(nick);
		Assert.Equal(stars, profile.GetLevelStars(3, 74));
		Assert.Equal(stars > 0, profile.m_arrInstrumentState[12] == 1);
		// The global unlock flag stays 0 and the nick is kept as typed, so the opening is written
		// into the profile itself.
		Assert.Equal(0, GameData.m_nUnlockAllLevels);
		Assert.Equal(nick, profile.m_szNick);
	}

	[Fact]
	public void ProfileStarsKeepTheBestAndUnlocksOnlyOpen()
	{
		var p = new ProfileData();
		// A new profile has level 0 open, so its first locked level is 1.
		Assert.Equal(1, p.GetFirstLockedLevel(0));
		Assert.Equal(0, p.GetLevelStars(0, 1));
		// Stars only rise: 1 after 2 is ignored and so is 4, while a level of 75 and galaxy 4 are
		// outside the arrays and do nothing.
		p.SetLevelStars(0, 0, 2);
		p.SetLevelStars(0, 0, 1);
		p.SetLevelStars(0, 0, 4);
		p.SetLevelStars(0, 75, 3);
		p.SetLevelStars(4, 0, 3);
		Assert.Equal(2, p.GetLevelStars(0, 0));
		Assert.Equal(0, p.GetLevelStars(-1, 0));
		// Unlocking an already starred level keeps its stars.
		p.UnlockLevel(0, 0);
		p.UnlockLevel(0, 1);
		Assert.Equal(2, p.GetLevelStars(0, 0));
		Assert.Equal(2, p.GetFirstLockedLevel(0));
		for (int i = 0; i < 75; i++)
			p.UnlockLevel(1, i);
		// Unlocking all 75 levels gives 75; an out-of-range galaxy gives 0.
		Assert.Equal(75, p.GetFirstLockedLevel(1));
		Assert.Equal(0, p.GetFirstLockedLevel(4));
	}

	[Fact]
	public void CharactersAndNewPacksOnlyMoveForward()
	{
		var p = new ProfileData();
		// Character 0 starts in use, and a new profile already has an unlocked character it has
		// not used.
		Assert.True(p.IsUsedInstrument(0));
		Assert.True(p.IsUnusedInstrument());
		// Selecting or using the locked character 5 is ignored.
		p.SelectInstrument(5);
		p.UseInstrument(5);
		Assert.Equal(0, p.GetSelectedInstrument());
		Assert.False(p.IsUsedInstrument(5));
		p.UnlockInstrument(5);
		// Selecting the unlocked character marks it used; unlocking it again does not undo that.
		p.SelectInstrument(5);
		p.UnlockInstrument(5);
		Assert.Equal(5, p.GetSelectedInstrument());
		Assert.True(p.IsUsedInstrument(5));
		// Selecting character 1 uses the last unused one.
		p.SelectInstrument(1);
		Assert.False(p.IsUnusedInstrument());
		p.NewPackLevel(2, 1);
		Assert.True(p.IsNewPackLevel(2, 1));
		p.ClearNewPackLevel(2, 1);
		// Once cleared, a new-pack mark cannot be set again.
		p.NewPackLevel(2, 1);
		Assert.False(p.IsNewPackLevel(2, 1));
	}

	[Fact]
	public void LanguagePackGivesTheSelectedLanguagesStrings()
	{
		TestGame.Fresh();
		TestGame.ResetStatics(typeof(LanguagePack));
		// Before any pack is loaded every lookup gives "NO_LANG".
		Assert.Equal("NO_LANG", LanguagePack.GetTranslatedString("HELLO"));
		var pack = LanguagePackBytes(new[] { "HELLO", "GĘŚ" }, new[] { "Hello", "Goose" }, new[] { "Cześć", "Gęś" });
		// The index picks the language block, so 1 gives the second list of texts; an unknown id
		// comes back unchanged.
		LanguagePack.Create(new MemoryStream(pack), 1);
		Assert.Equal("Cześć", LanguagePack.GetTranslatedString("HELLO"));
		Assert.Equal("Gęś", LanguagePack.GetTranslatedString("GĘŚ"));
		Assert.Equal("NOPE", LanguagePack.GetTranslatedString("NOPE"));
		// A pack that breaks off leaves the strings loaded before.
		LanguagePack.Create(new MemoryStream(pack, 0, pack.Length - 8), 0);
		Assert.Equal("Cześć", LanguagePack.GetTranslatedString("HELLO"));
	}

	/// <summary>Big-endian: the ids (UTF-8, length in bytes), then per language a skipped block, the texts
	/// (UTF-16, length in code units) and the reduced strings.</summary>
	static byte[] LanguagePackBytes(string[] ids, params string[][] languages)
	{
		var w = new BinaryWriter(new MemoryStream());
		// BinaryWriter writes little-endian, so each int is byte-reversed first to get the
		// big-endian layout.
		Action<int> int32 = v => w.Write(BinaryPrimitives.ReverseEndianness(v));
		int32(ids.Length);
		foreach (var id in ids)
		{
			// Each id entry is a leading 7, the UTF-8 byte count, the bytes and a trailing 0.
			int32(7);
			int32(Encoding.UTF8.GetByteCount(id));
			w.Write(Encoding.UTF8.GetBytes(id));
			int32(0);
		}
		int32(languages.Length);
		foreach (var texts in languages)
		{
			// The skipped block opens each language's section.
			int32(1);
			w.Write((short)0);
			foreach (var t in texts)
			{
				// Lengths count UTF-16 code units, so "Gęś" is 3, and each unit is written
				// big-endian.
				int32(t.Length);
				foreach (var c in t)
					w.Write(BinaryPrimitives.ReverseEndianness((short)c));
			}
			// The reduced-strings part is written with fixed values.
			int32(1);
			int32(2);
			w.Write((short)0);
		}
		return ((MemoryStream)w.BaseStream).ToArray();
	}

	/// <summary>
	/// Each row gives the resource bytes in hex and the value ReadFile should return; the null row
	/// registers nothing, so the resource is missing.
	/// </summary>
	[Theory]
	[InlineData("0000 0001 00C005 00903C40 60803C00 8100FF030141 00F00243F7 00FF2F00", 1)]
	[InlineData("0000 0002 00903C40 00FF2F00", 0)]
	[InlineData("0000 0001 00903C40 103E40 00FF2F00", 0)]
	[InlineData(null, 0)]
	public void MidiReaderReadsToTheEndOfTrack(string hex, int result)
	{
		TestGame.Fresh();
		if (hex != null)
			Resources.Register("Midi/test", new TextAsset(Hex(hex)));
		Assert.Equal(result, new MidiReader().ReadFile("Midi/test"));
	}

	/// <summary>
	/// Spaces only group the hex for reading and are removed before conversion.
	/// </summary>
	static byte[] Hex(string hex) { return Convert.FromHexString(hex.Replace(" ", "")); }

	/// <summary>
	/// Builds a chunk: four ASCII id bytes, the body length as a big-endian 32-bit int, then the
	/// body, so Chunk("MTrk", "00FF2F00") is "MTrk", 00 00 00 04 and four body bytes.
	/// </summary>
	internal static byte[] Chunk(string id, string hex)
	{
		var body = Hex(hex);
		return Encoding.ASCII.GetBytes(id).Concat(BitConverter.GetBytes(BinaryPrimitives.ReverseEndianness(body.Length))).Concat(body).ToArray();
	}

	[Fact]
	public void MidiFileReadsTracksEventsAndTempo()
	{
		TestGame.Fresh();
		// The header body carries the division 0x60, seen as 96, while the XTRA chunk must be
		// passed over, as only two tracks are read.
		var bytes = Chunk("MThd", "0001 0002 0060").Concat(Chunk("XTRA", "0102"))
			.Concat(Chunk("MTrk", "00FF510307A120 00FF030454756E65 00FF580404021808 00FF2F00"))
			.Concat(Chunk("MTrk", "00C105 00913C64 603E00 81003C64 00813C00 00B10764 00F0034312F7 00FF2F00")).ToArray();
		Resources.Register("Midi/test", new TextAsset(bytes));
		Resources.Register("Midi/bad", new TextAsset(Chunk("MTrk", "00FF2F00")));

		var midi = new MidiFile("Midi/test");
		Assert.Equal(96, midi.Division);
		Assert.Equal(2, midi.Tracks.Length);
		var meta = midi.Tracks[0].MidiEvents;
		var tempo = Assert.IsType<MetaNumberEvent>(meta[0]);
		Assert.Equal(500000, tempo.Value);
		Assert.Equal(0x51, tempo.MetaStatus);
		Assert.Equal(0xFF, tempo.Command);
		Assert.Equal(-1, tempo.Channel);
		Assert.Equal("MetaEvent: Tempo", tempo.ToString());
		Assert.Equal("Tune", Assert.IsType<MetaTextEvent>(meta[1]).Text);
		Assert.Equal(new byte[] { 4, 2, 0x18, 8 }, Assert.IsType<MetaDataEvent>(meta[2]).Data);
		Assert.Equal("MetaEvent: EndOfTrack", meta[3].ToString());

		var notes = midi.Tracks[1].MidiEvents;
		// A note-on of velocity 0 under running status is read as a note-off; the running status stays the note-on's.
		Assert.Equal(new[] { 0, 0, 96, 128, 0, 0, 0, 0 }, notes.Select(e => e.DeltaTime));
		// Commands keep only the status type and Channel holds the low nibble; meta and
		// system-exclusive events report channel -1.
		Assert.Equal(new[] { 0xC0, 0x90, 0x80, 0x90, 0x80, 0xB0, 0xF0, 0xFF }, notes.Select(e => e.Command));
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, -1, -1 }, notes.Select(e => e.Channel));
		Assert.Equal(new[] { 5, 60, 62, 60, 60, 7 }, notes.Take(6).Select(e => e.Data1));
		Assert.Equal(new[] { 0, 100, 0, 100, 0, 100 }, notes.Take(6).Select(e => e.Data2));
		Assert.Equal("MidiEvent: NoteOn", notes[3].ToString());
		Assert.Equal("MidiEvent: Controller(VolumeCoarse)", notes[5].ToString());
		var sysex = Assert.IsType<SystemExclusiveEvent>(notes[6]);
		Assert.Equal(0x43, sysex.ManufacturerId);
		Assert.Equal("SystemCommon: SystemExclusive", sysex.ToString());

		// A missing resource throws FileNotFoundException, and a file that starts with a track
		// chunk instead of a header throws InvalidDataException.
		Assert.Throws<FileNotFoundException>(() => new MidiFile("Midi/none"));
		Assert.Throws<InvalidDataException>(() => new MidiFile("Midi/bad"));
	}

	[Fact]
	public void ArrayHelpersJoinAddRemoveAndCompare()
	{
		string[] s = { "a", "b", "a", "c" };
		// The default separator is ", ", and an empty array joins to "".
		Assert.Equal("a, b, a, c", s.ContentsToString());
		Assert.Equal("a-b-a-c", s.ContentsToString("-"));
		Assert.Equal("", new string[0].ContentsToString());
		// Add returns a new array, gives null for a null source and throws for a null array of
		// items.
		Assert.Equal(new[] { "a", "b", "a", "c", "d" }, s.Add("d"));
		Assert.Equal(new[] { "a", "b", "a", "c", "d", "e" }, s.Add(new[] { "d", "e" }));
		Assert.Null(((string[])null).Add("d"));
		Assert.Null(((string[])null).Add(new[] { "d" }));
		Assert.Throws<NullReferenceException>(() => s.Add((string[])null));
		// Remove by index drops one element and returns the same array for an index past the end;
		// remove by value drops every copy.
		Assert.Equal(new[] { "a", "a", "c" }, s.Remove(1));
		Assert.Same(s, s.Remove(4));
		Assert.Equal(new[] { "b", "c" }, s.Remove("a"));
		Assert.Throws<NullReferenceException>(() => new[] { null, "a" }.Remove("a"));
		Assert.Equal(0, s.IndexOf("a"));
		Assert.True(s.Contains("c"));
		Assert.False(s.Contains("d"));
		var copy = s.GetShallowCopy();
		Assert.NotSame(s, copy);
		Assert.Equal(s, copy);
		// New elements are those absent from the argument, kept with duplicates; missing elements
		// are those of the argument absent from the source.
		Assert.Equal(new[] { "b", "b", "d" }, new[] { "a", "b", "b", "d" }.GetNewElementsInCollection(new[] { "a", "c" }));
		Assert.Equal(new[] { "a", "c" }, new[] { "b" }.GetMissingElementsInCollection(new[] { "a", "b", "c" }));
	}

	[Fact]
	public void ArrayHelpersPickAtRandomByTheirRules()
	{
		string[] s = { "a", "b", "c", "d" };
		// Empty input, or input holding only the excluded value, gives null.
		Assert.Null(new string[0].GetRandomElement());
		Assert.Null(new[] { "a", "a" }.GetRandomElement("a"));
		// Random results are checked 20 times so that a lucky pick cannot pass.
		for (int i = 0; i < 20; i++)
		{
			Assert.Contains(s.GetRandomElement(), s);
			Assert.Equal("b", new[] { "a", "b", "a" }.GetRandomElement("a"));
			// Asking for more than the length returns each element once, and the picks are
			// distinct.
			Assert.Equal(s, s.GetRandomElements(9).OrderBy(x => x));
			Assert.Equal(3, s.GetRandomElements(3).Distinct().Count());
			Assert.Equal(2, new List<string>(s).GetRandomElements(2).Distinct().Count());
		}
		// With false the picks may repeat, so all 6 requested come back.
		Assert.Equal(6, s.GetRandomElements(6, false).Length);
		// A shuffle keeps every copy of a duplicate and leaves the caller's list as it was.
		Assert.Equal(new[] { "a", "a", "b" }, new[] { "a", "a", "b" }.GetRandomElements(3).OrderBy(x => x));
		var list = new List<string> { "a", "a", "b" };
		Assert.Equal(new[] { "a", "a", "b" }, list.GetRandomElements(3).OrderBy(x => x));
		Assert.Equal(new[] { "a", "a", "b" }, list);
	}
}
