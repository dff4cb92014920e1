/*
 * Plays the Gameplay scene end to end through the test game's commands: taps, clicks, keys and
 * waits, read back from its output lines, UI texts and GameData. Level sets up GameData as the
 * menu leaves it and loads the scene. Play taps a level's melody at the places and times the
 * gameplay asks for, with chosen notes wrong. The tests cover judging in the same-note, rhythm and
 * interval modes, scoring and stars, pause, the HUD, tutorials and the editor cheats. Each test
 * begins in a fresh game through Level.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.LocalizationSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Gameplay scene: a level chosen as the menu chooses it, played through the player's commands.</summary>
public class GameplayTests
{
	/// <summary>GameData as the menu leaves it when Play is pressed, then the scene loaded as the menu loads it.</summary>
	static GamePlayScript Level(int galaxy, int level, bool editor = false, byte[] midi = null)
	{
		// Each level starts with a fresh game, the cheat mode switched off, a new profile selected
		// and 13 character sprites set.
		TestGame.Fresh();
		Player.Start();
		Application.isEditor = editor;
		Build.Set(typeof(ScorePopupScreen), "_cheatMode", false);
		GameData.Load();
		GameData.Init();
		LocalizationManager.Initialize();
		GameData.AddProfile("Ann");
		GameData.SelectProfile("Ann");
		MainMenuScreen.CharacterSprites = Build.Sprites("Character", 13);
		MainMenuScreen.CharacterLockedSprites = Build.Sprites("Locked", 13);
		GameData.SelectedGalaxy = galaxy;
		GameData.SelectedLevel = level;
		// Odd galaxies are the tempo versions, and galaxies 2 and up the interval versions.
		GameData.m_bTempoVersion = galaxy % 2 == 1;
		GameData.m_bIntervalVersion = galaxy >= 2;
		// A given MIDI file is registered under the song's name, so the level loads it in place of
		// the shipped melody.
		if (midi != null) Resources.Register("Midi/" + GameData.CurrentSongData.FileName, new TextAsset(midi));
		LoadingSceneManager.LoadLevel(SceneNames.GameplayScene);
		// A short wait lets the loading scene hand over to Gameplay.
		TestGame.Run("wait 0.12");
		return GamePlayScript.Instance;
	}

	static void Until(Func<bool> done)
	{
		// Polls every 0.02 s for up to 2000 steps, 40 s of game time, then fails when the
		// condition still does not hold.
		for (int i = 0; i < 2000 && !done(); i++) TestGame.Run("wait 0.02");
		Assert.True(done());
	}

	static void ToUser(GamePlayScript gp) { Until(() => gp.CurrentGameMode == GameModeType.WaitingForUser); }

	static string Text(string name) { return TestGame.Find<Text>(name)?.text; }

	static bool Active(string name) { return TestGame.Find<Transform>(name) != null; }

	/// <summary>
	/// Tone sound names count from 1, so index 7 is Tone_0_8.
	/// </summary>
	static string Tone(int instrument, int index) { return "audio: Tone_" + instrument + "_" + (index + 1); }

	/// <summary>
	/// Invariant culture keeps a decimal point in the command text.
	/// </summary>
	static string N(float f) { return f.ToString(CultureInfo.InvariantCulture); }

	static int Count(string line) { return TestGame.Output.Count(l => l == line); }

	static void NoExceptions() { Assert.DoesNotContain(TestGame.Output, l => l.StartsWith("exception")); }

	/// <summary>
	/// Taps the melody from its first note: the first tap in the middle, each next one right/left of the last by
	/// 1.5 same-tone tolerances (the centre of the interval window in the interval modes), or in the same place,
	/// spaced as the melody. A note in `wrong` is tapped in the last place (a changing note) or 150 px off.
	/// </summary>
	static void Play(GamePlayScript gp, params int[] wrong)
	{
		var min = (float[])Build.Get(gp, "minToneTapDist");
		var max = (float[])Build.Get(gp, "maxToneTapDist");
		int n = gp.GetMelodySize();
		var ideal = new float[n];
		for (int i = 1; i < n; i++)
		{
			int d = gp.GetMelodyTone(i).m_nSoundIndex - gp.GetMelodyTone(i - 1).m_nSoundIndex;
			// In interval mode a step is the centre of the tone-distance window in screen widths;
			// otherwise 1.5 twenty-fifths of the width, 76.8 px on a 1280 px screen.
			float step = gp.IsIntervalsMode ? (min[Math.Abs(d)] + max[Math.Abs(d)]) / 2 * Screen.width : Screen.width / 25f * 1.5f;
			ideal[i] = ideal[i - 1] + Math.Sign(d) * step;
		}
		// The first tap is placed so that the ideal positions are centred on the screen.
		float x = Screen.width / 2f - (ideal.Min() + ideal.Max()) / 2;
		for (int i = 0; i < n; i++)
		{
			if (i > 0)
			{
				// Each tap waits the melody's time from the previous note, less 0.04 s.
				TestGame.Run("wait " + N(gp.GetMelodyTone(i).m_fTimeFromPrev - 0.04f));
				bool same = ideal[i] == ideal[i - 1];
				// A wrong note repeats the last place when the note changes, or moves 150 px when
				// it stays the same.
				x += wrong.Contains(i) ? (same ? 150 : 0) : ideal[i] - ideal[i - 1];
			}
			TestGame.Run("tap " + N(x) + " 360");
		}
	}

	[Theory]
	[InlineData(0, 5)]
	[InlineData(1, 5)]
	[InlineData(2, 5)]
	[InlineData(3, 1)]
	public void ALevelPlaysTheMelodyThenJudgesEachTapInItsGalaxysMode(int galaxy, int level)
	{
		var gp = Level(galaxy, level);
		ToUser(gp);
		int n = gp.GetMelodySize();
		// The melody's tones must sound in order before the player's turn.
		var melody = Enumerable.Range(0, n).Select(i => Tone(0, gp.GetMelodyTone(i).m_nSoundIndex)).ToArray();
		Assert.Equal(melody, TestGame.Output.Where(l => l.StartsWith("audio: Tone")));
		TestGame.Run("wait 0.5");
		Assert.Equal("Now you!", Text("SongName"));

		TestGame.Output.Clear();
		// Note 2 is tapped wrong, so its sound is expected two semitones from the melody's note:
		// below it, or above when the note is under 2.
		Play(gp, 2);
		var tones = TestGame.Output.Where(l => l.StartsWith("audio: Tone")).ToList();
		var third = gp.GetMelodyTone(2).m_nSoundIndex;
		Assert.Equal(melody.Take(3).Append(Tone(0, third >= 2 ? third - 2 : third + 2)).Concat(melody.Skip(3)), tones);
		// All but one note count as good, and the progress bar is full.
		Assert.Equal((n - 1) + " / " + n, Text("Stats"));
		Assert.Equal(1f, TestGame.Find<Slider>("Progress").value);

		// The score popup is not up at 1.4 s but shows the result by 1.6 s.
		TestGame.Run("wait 1.4");
		Assert.False(Active("ScorePopup"));
		TestGame.Run("wait 0.2");
		Assert.Equal((n - 1) + " / " + n, Text("Result"));
		NoExceptions();
	}

	[Fact]
	public void AnEarlyOrLateRhythmTapAndAMissedIntervalCountAsWrong()
	{
		// Rightward steps 0.5 s apart in the melody: tapped 0.7 s and 0.34 s after the last one.
		var gp = Level(1, 1);
		ToUser(gp);
		// Only the first of the three taps counts as good.
		TestGame.Run("tap 640 360", "wait 0.66", "tap 717 360", "wait 0.3", "tap 794 360");
		Assert.Equal("1 / 4", Text("Stats"));

		// 0 -> 4 -> 4 -> 2: a four-semitone step goes 0.2125 to 0.25625 screen widths (272 to 328 px), widened
		// by half of what the window lacks to 0.1 (36 px) on each side; a two-semitone step 136 to 208 px.
		gp = Level(2, 4);
		ToUser(gp);
		// +400 px overshoots 364, the same tone repeats in place, and -170 px falls in 136 to 208,
		// so three of four are good.
		TestGame.Run("tap 100 360", "tap 500 360", "tap 500 360", "tap 330 360");
		Assert.Equal("3 / 4", Text("Stats"));
		// 350 px is off the window but within its widening.
		TestGame.Run("click RepeatUser", "tap 100 360", "tap 450 360", "tap 450 360", "tap 300 360");
		Assert.Equal("4 / 4", Text("Stats"));

		// A tap the window's width the wrong way: the correct place is shown 300 px right of the last tap.
		gp = Level(2, 4);
		GameData.m_bShowCorrect = true;
		ToUser(gp);
		// A tap 300 px to the left is wrong; the good particle appears at 800 px, 160 px right of
		// the centre, that is 160 / 72 units.
		TestGame.Run("tap 500 360", "tap 200 360");
		Assert.Equal("1 / 4", Text("Stats"));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "GoodParticle(Clone)" && Math.Abs(t.position.x - 160 / 72f) < 0.01f);
		NoExceptions();
	}

	[Fact]
	public void ARhythmSongOnOneTrackKeepsItsBeatAndAnOffBeatTapCountsAsWrong()
	{
		// One track: tempo, then C D E a second apart, so the beat is 0.5 s. The metronome is switched on.
		var midi = ModelTests.Chunk("MThd", "0000 0001 01E0").Concat(ModelTests.Chunk("MTrk",
			"00FF510307A120 00903C64 8740803C00 00903E64 8740803E00 00904064 8740804000 00FF2F00")).ToArray();
		var gp = Level(1, 5, false, midi);
		TestGame.Run("click Metronome");
		ToUser(gp);
		Assert.Equal(0.5f, (float)Build.Get(gp, "m_fBeatTime"), 3);
		Func<float> beat = () => (float)Build.Get(gp, "m_fCurrentBeatTime");
		// Between two ticks, a second apart as the melody: the spacing is right, the beat is not.
		Until(() => Math.Abs(beat() - 0.25f) < 0.02f);
		TestGame.Run("tap 640 360", "wait 0.96", "tap 740 360");
		Assert.Equal("0 / 3", Text("Stats"));
		TestGame.Run("click RepeatUser");
		// After the repeat, tapping on a tick makes both taps good.
		Until(() => beat() < 0.03f);
		TestGame.Run("tap 640 360", "wait 0.96", "tap 740 360");
		Assert.Equal("2 / 3", Text("Stats"));
		NoExceptions();
	}

	[Fact]
	public void APerfectScoreShowsStarsOneByOneSavesTheBestAndNextPlaysTheNextLevel()
	{
		var gp = Level(0, 5);
		ToUser(gp);
		Play(gp);
		// No verdict yet at 1.6 s; then a star and one point of the global score appear each step.
		TestGame.Run("wait 1.6");
		Assert.False(Active("Verdict"));
		Assert.Equal("0/675", Text("GlobalScore"));
		TestGame.Run("wait 0.5");
		Assert.True(Active("Star1"));
		Assert.False(Active("Star2"));
		Assert.Equal("1/675", Text("GlobalScore"));
		TestGame.Run("wait 1.6");
		Assert.Equal("PERFECT!", Text("Verdict"));
		Assert.Equal("3/675", Text("GlobalScore"));
		// Each star plays its own bang sound before the Perfect one.
		Assert.Equal(new[] { "audio: Bang", "audio: Bang2", "audio: Bang3", "audio: Perfect" },
			TestGame.Output.Where(l => l.StartsWith("audio: B") || l == "audio: Perfect"));
		var states = (int[,])Build.Get(GameData.GetCurrentProfile(), "m_arrLevelState");
		// The level stores three stars while the next level's state stays 0.
		Assert.Equal(3, states[0, 5]);
		Assert.Equal(0, states[0, 6]);

		TestGame.Run("click Replay");
		Assert.Equal(GameModeType.Intro, gp.CurrentGameMode);
		ToUser(gp);
		Assert.Equal("0 / 6", Text("Stats"));
		// With three of six notes wrong the verdict is NICE!, but the global score and the saved
		// stars stay at the earlier best.
		Play(gp, 1, 3, 5);
		TestGame.Run("wait 3.5");
		Assert.Equal("NICE!", Text("Verdict"));
		Assert.Equal("3/675", Text("GlobalScore"));
		// Reloading the profile shows the three stars were saved.
		GameData.Init();
		Assert.Equal(3, GameData.GetLevelStars(0, 5));

		// Next loads the level even while the game stands paused.
		Time.timeScale = 0;
		// Two clicks of Next load Gameplay once more, two loads in all, on level 6.
		TestGame.Run("click Next", "click Next", "wait 1");
		Assert.Equal(2, Count("scene: Gameplay"));
		Assert.Equal(6, GameData.SelectedLevel);
		NoExceptions();
	}

	/// <summary>
	/// Rows: at level 3, three good notes of four give BAD while at level 9 six of eight give GOOD,
	/// so the verdict is not the share alone; the forced level is the next level when a star is
	/// won, except at the last level, 74.
	/// </summary>
	[Theory]
	[InlineData(9, 8, 8, "PERFECT!", 3, 10)]
	[InlineData(9, 6, 8, "GOOD!", 2, 10)]
	[InlineData(9, 4, 8, "NICE!", 1, 10)]
	[InlineData(9, 3, 8, "BAD", 0, 9)]
	[InlineData(3, 3, 4, "BAD", 0, 3)]
	[InlineData(3, 4, 4, "PERFECT!", 3, 4)]
	[InlineData(74, 8, 8, "PERFECT!", 3, 74)]
	public void TheScoreGivesStarsByShareOfGoodNotesAndHomeOpensTheLevelView(int level, int good, int size, string verdict, int stars, int forced)
	{
		Level(0, level);
		GameData.m_nGoodSounds = good;
		GameData.m_nSoundsSize = size;
		// Opens the score popup straight from the HUD, with no level played.
		HudCanvasScript.Instance.OnExternalMethod(5);
		TestGame.Run("wait 2.5");
		Assert.Equal(verdict, Text("Verdict"));
		Assert.Equal(stars, new[] { "Star1", "Star2", "Star3" }.Count(Active));
		Assert.Equal(stars, GameData.GetLevelStars(0, level));
		Assert.Equal(stars > 0 && level < 74, Active("Next"));
		TestGame.Run("click Home", "wait 1");
		Assert.Equal(1, GameData.m_nMainMenuStartScreen);
		// Home opens the menu on screen 1 with the forced level set.
		Assert.Equal(forced, GameData.m_nForcedLevel);
		Assert.Equal(1, Count("scene: MainMenu"));
	}

	[Fact]
	public void CrossingAGalaxysStarCountOpensItsUnlockPopupBeforeTheStars()
	{
		Level(0, 40);
		// 33 levels of galaxy 1 at three stars give 99, and this level's perfect adds 3, 102 in
		// all.
		for (int i = 0; i < 33; i++) GameData.SetLevelStars(1, i, 3);
		GameData.m_nGoodSounds = GameData.m_nSoundsSize = 4;
		HudCanvasScript.Instance.OnExternalMethod(5);
		TestGame.Run("wait 1");
		// The unlock popup and its sound come before any star is shown.
		Assert.True(Active("GalaxyIcon1"));
		Assert.False(Active("GalaxyIcon0") || Active("Star1"));
		Assert.Equal(1, Count("audio: NewItem"));
		TestGame.Run("click OK", "wait 2");
		Assert.False(Active("NewGalaxyPopup"));
		Assert.Equal("PERFECT!", Text("Verdict"));
		Assert.Equal("102/675", Text("GlobalScore"));
	}

	[Fact]
	public void PauseFreezesTheGameUntilResumedAndReplayStartsOver()
	{
		var gp = Level(0, 9);
		// The pause comes 1.6 s into the level's melody.
		TestGame.Run("wait 1.6", "click Pause", "wait 0.02", "show");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameModeType.Paused, gp.CurrentGameMode);
		// The popup numbers the song from 1, so level 9 shows as 10.
		Assert.Contains("panel PausePopup\n  Title: Pause\n  SongNumber: 10.\n  SongName: Ode to Joy", TestGame.Output.Last().Replace("\r", ""));
		int tones = TestGame.Output.Count(l => l.StartsWith("audio: Tone"));
		// While paused, neither time nor a tap plays a tone.
		TestGame.Run("wait 2", "tap 640 360");
		Assert.Equal(tones, TestGame.Output.Count(l => l.StartsWith("audio: Tone")));

		// Resume restores time and goes back to playing the melody.
		TestGame.Run("click Resume", "wait 0.6");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameModeType.Auto, gp.CurrentGameMode);
		Assert.True(TestGame.Output.Count(l => l.StartsWith("audio: Tone")) > tones);

		// Escape opens the pause popup and closes it again, back to the melody.
		TestGame.Run("key Escape");
		Assert.True(Active("PausePopup"));
		TestGame.Run("key Escape");
		Assert.False(Active("PausePopup"));
		Assert.Equal(GameModeType.Auto, gp.CurrentGameMode);

		// Replay from the pause restores time, closes the popup and starts the level over.
		TestGame.Run("click Pause", "click Replay");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameModeType.Intro, gp.CurrentGameMode);
		Assert.False(Active("PausePopup"));
		NoExceptions();
	}

	[Theory]
	[InlineData("Levels", 1)]
	[InlineData("Home", 0)]
	public void PauseLevelsAndHomeGoToTheMenuOnce(string button, int screen)
	{
		Level(0, 5);
		TestGame.Run("wait 1", "click Pause", "click " + button);
		// After the first click all three buttons are disabled, so the second click loads the menu
		// no more.
		Assert.False(TestGame.Find<Button>("Resume").enabled || TestGame.Find<Button>("Replay").enabled || TestGame.Find<Button>("Home").enabled);
		TestGame.Run("click " + button, "wait 1.2");
		Assert.Equal(1, Count("scene: MainMenu"));
		Assert.Equal(screen, GameData.m_nMainMenuStartScreen);
		// Both buttons send the menu to the level just left, 5, and unpause.
		Assert.Equal(5, GameData.m_nForcedLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheHudRepeatsCyclesTheMetronomeAndChangesTheCharacter()
	{
		var gp = Level(1, 1);
		ToUser(gp);
		// RepeatUser clears the attempt to 0 / 4 and keeps waiting for the player.
		TestGame.Run("tap 640 360", "click RepeatUser");
		Assert.Equal(GameModeType.WaitingForUser, gp.CurrentGameMode);
		Assert.Equal("0 / 4", Text("Stats"));

		// None -> sound -> visual -> none: each replay beats with the metronome's sound, flashes or stays silent.
		foreach (var type in new[] { 0, 1, 2 })
		{
			TestGame.Output.Clear();
			TestGame.Run("click Metronome", "click Repeat");
			Assert.Equal(GameModeType.Intro, gp.CurrentGameMode);
			Assert.Equal("Metronome_" + type, TestGame.Find<Image>("Metronome").sprite.name);
			TestGame.Run("wait 3");
			Assert.Equal(4, TestGame.Output.Count(l => l.StartsWith("audio: Tone_0")));
			Assert.Equal(type == 0, Count("audio: Metronome") > 2);
			Assert.Equal(type == 1, Active("MetronomeParticle(Clone)"));
		}

		// Choosing a character pauses the game; the tap meanwhile plays no tone.
		TestGame.Run("click Character");
		Assert.True(Active("SelectRocket"));
		Assert.Equal(GameModeType.Paused, gp.CurrentGameMode);
		TestGame.Output.Clear();
		TestGame.Run("tap 640 360", "click Character1", "click Accept");
		Assert.False(Active("SelectRocket"));
		Assert.Equal(GameModeType.Intro, gp.CurrentGameMode);
		// The new character's instrument 1 plays the melody at the next replay.
		Assert.Equal(1, GameData.GetSelectedInstrument());
		ToUser(gp);
		Assert.Equal(4, TestGame.Output.Count(l => l.StartsWith("audio: Tone_1_")));
		Assert.DoesNotContain(TestGame.Output, l => l.StartsWith("audio: Tone_0_"));
		NoExceptions();
	}

	[Fact]
	public void TheSameNoteTutorialLeadsEachTapAndAWrongTapMustBeRedone()
	{
		var gp = Level(0, 0);
		TestGame.Run("wait 0.1");
		Assert.Equal("Listen carefully to the melody.", Text("HintText"));
		ToUser(gp);
		TestGame.Run("wait 0.5");
		Assert.Equal("Tap anywhere to play the first note.", Text("HintText"));
		Assert.True(Active("FirstTapView"));
		Assert.NotEqual("Now you!", Text("SongName"));

		TestGame.Output.Clear();
		// The first tap closes the first-tap view and shows the centre marker.
		TestGame.Run("tap 640 360", "wait 0.1");
		Assert.False(Active("FirstTapView"));
		Assert.True(Active("CenterMarker"));
		Assert.Equal("The next note is the same. Tap in the same place as before.", Text("HintText"));
		// 120 px right of the first tap is too far, and it counts against the score, 1 / 3.
		TestGame.Run("tap 760 360", "wait 0.1");
		Assert.Equal("Too far to the right! Try again.", Text("HintText"));
		Assert.Equal("1 / 3", Text("Stats"));
		// The note is redone within 10 px either side of the first tap, and the tutorial then
		// ends.
		TestGame.Run("tap 650 360", "wait 0.1");
		Assert.Equal("The same note once more. Tap in the same place again.", Text("HintText"));
		TestGame.Run("tap 630 360", "wait 0.1");
		Assert.False(Active("Hint"));
		// Tone 7 sounds three times for the same-note melody.
		Assert.Equal(3, Count(Tone(0, 7)));
		TestGame.Run("wait 3.5");
		Assert.Equal("PERFECT!", Text("Verdict"));
		NoExceptions();
	}

	[Theory]
	[InlineData(1, "TutorialInfoRhythm", 1)]
	[InlineData(2, "TutorialInfoIntervals", 6)]
	public void RhythmAndIntervalTutorialsHoldTheGameUntilEachPopupIsConfirmed(int galaxy, string key, int popups)
	{
		var gp = Level(galaxy, 0);
		// Each popup holds the game paused until confirmed; numbered keys are used when there is
		// more than one popup.
		for (int i = 1; i <= popups; i++)
		{
			TestGame.Run("wait 1");
			Assert.Equal(GameModeType.Paused, gp.CurrentGameMode);
			Assert.Equal((key + (popups > 1 ? "" + i : "")).Translate(), Text("TutorialText"));
			TestGame.Run("click Confirm", "wait 0.1");
		}
		Assert.False(Active("TutorialPopup"));
		// No tone sounds until the last popup is confirmed.
		Assert.DoesNotContain(TestGame.Output, l => l.StartsWith("audio: Tone"));
		ToUser(gp);
		Play(gp);
		TestGame.Run("wait 3.5");
		Assert.Equal("PERFECT!", Text("Verdict"));
		NoExceptions();
	}

	[Fact]
	public void RepeatAtALaterTutorialPopupStartsTheTutorialOverAndKeepsTheGameHeld()
	{
		var gp = Level(2, 0);
		// Repeat at the second popup goes back to the first, still paused and ignoring taps.
		TestGame.Run("wait 1", "click Confirm", "wait 0.1", "click Repeat", "wait 0.1");
		Assert.Equal("TutorialInfoIntervals1".Translate(), Text("TutorialText"));
		Assert.Equal(GameModeType.Paused, gp.CurrentGameMode);
		Assert.True(gp.IgnoreTaps);
	}

	[Fact]
	public void InTheEditorTheSameNoteRepeatsAndTheCheatsCompleteTheLevel()
	{
		var gp = Level(0, 5, true);
		// The scene's CheatsDisplayManager is set to ignore tap counting.
		Build.Set(UnityEngine.Object.FindObjectOfType<CheatsDisplayManager>(), "_ignoreTapsCounting", true);
		ToUser(gp);
		TestGame.Output.Clear();
		// 563.2 is 76.8 px left of the centre, one step; the same note sounds three times and the
		// tone index stays 1.
		TestGame.Run("tap 640 360", "tap 563.2 360", "tap 563.2 360", "tap 563.2 360");
		Assert.Equal(3, Count(Tone(0, gp.GetMelodyTone(1).m_nSoundIndex)));
		Assert.Equal(1, gp.GetCurrentToneIndex());
		Assert.Equal("4 / 6", Text("Stats"));

		// Completing by cheat saves three stars and, after a second, loads level 6.
		TestGame.Run("click Cheat", "click Complete", "wait 0.1");
		Assert.Contains("Cheat mode activated.", TestGame.Output);
		Assert.Contains("Activating cheats, completing level.", TestGame.Output);
		Assert.Equal(3, GameData.GetLevelStars(0, 5));
		TestGame.Run("wait 1");
		Assert.Equal(6, GameData.SelectedLevel);
		// The output was cleared before, so the count is only the load of the next level.
		Assert.Equal(1, Count("scene: Gameplay"));

		// The cheat mode stays on: with the scene's own setting taps count, and a level of wrong taps still scores perfect.
		gp = GamePlayScript.Instance;
		ToUser(gp);
		// Six of seven notes are wrong, yet with the cheat mode still on the level scores PERFECT.
		Play(gp, 1, 2, 3, 4, 5, 6);
		TestGame.Run("wait 3.5");
		Assert.Equal("1 / 7", Text("Result"));
		Assert.Equal("PERFECT!", Text("Verdict"));
		NoExceptions();
	}
}
