/*
 * Drives the MainMenu scene through TestGame's text commands (wait, click, tap, drag, key, slide,
 * quit). It then checks the current panel, label texts, GameData's static state, and lines printed
 * to TestGame.Output, such as "audio:", "scene:" and "WriteData". Each test starts with
 * TestGame.Start, where "wait 5" gives the start sequence time to reach the menu. The test then
 * either issues more commands through TestGame.Run or changes GameData directly before acting.
 * StartWithProfile and ToGalaxies build the shared starting points, and "tap 640 360" is the tap
 * these tests use to enter the galaxy in front.
 */
using System.IO;
using System.Linq;
using TouchScript;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs, each through the built MainMenu scene and the player's commands.</summary>
public class MainMenuTests
{
	/// <summary>
	/// Tests compare the GameObject name of whatever panel GenericPanel reports as current.
	/// </summary>
	static GenericPanel Current { get { return GenericPanel.CurrentPanel; } }

	/// <summary>
	/// TestGame.Find gives null for a missing object, so a missing label fails here on the null
	/// rather than on an assertion.
	/// </summary>
	static string Text(string name) { return TestGame.Find<Text>(name).text; }

	/// <summary>
	/// Counts every output line with the prefix, so repeated loads or saves are each counted.
	/// </summary>
	static int Count(string line) { return TestGame.Output.Count(l => l.StartsWith(line)); }

	/// <summary>The main menu with a profile Anna, picked from the profile list.</summary>
	static void StartWithProfile()
	{
		TestGame.Start("wait 5");
		// The profile is added after the menu is up, so it must be picked through the list; with
		// one profile, Profile1 is Anna.
		GameData.AddProfile("Anna");
		TestGame.Run("click MainMenuProfiles", "click Profile1", "click ProfilesSelect");
	}

	static void ToGalaxies()
	{
		StartWithProfile();
		// The two-second wait covers the change to the galaxy screen before callers tap or drag on
		// it.
		TestGame.Run("click MainMenuPlay", "wait 2");
	}

	[Fact]
	public void FirstStartShowsNoNickNorCharacterAndPlayAsksForANick()
	{
		TestGame.Start("wait 5");
		Assert.Equal("MainMenuScreen", Current.name);
		Assert.Equal("", Text("Nick"));
		Assert.Null(TestGame.Find<Button>("MainMenuCharacter"));
		// With no profile, Play opens the nick entry and the main menu screen is no longer found.
		TestGame.Run("click MainMenuPlay");
		Assert.Equal("SetNickScreen", Current.name);
		Assert.Null(TestGame.Find<MainMenuScreen>("MainMenuScreen"));
	}

	[Fact]
	public void NickEntryChecksTheNickThenAddsItAndOpensTheGalaxies()
	{
		// NickOK with nothing typed gives EmptyNickPopup and the fail click sound.
		TestGame.Start("wait 5", "click MainMenuPlay", "click NickOK");
		Assert.Equal("EmptyNickPopup", Current.name);
		Assert.True(TestGame.Printed("audio: ButtonClickFail"));
		// Shift capitalises only the next letter and Delete drops the last character: "A", "An",
		// "Anx", "An", "Ann", "Anna".
		TestGame.Run("click EmptyNickOK", "click KeyShift", "click KeyA", "click KeyN", "click KeyX", "click KeyDelete", "click KeyN", "click KeyA");
		Assert.Equal("SetNickScreen", Current.name);
		Assert.Equal("Anna", Text("NickText"));
		// Adding Anna directly makes the typed nick a duplicate, so NickOK gives SameNickPopup.
		GameData.AddProfile("Anna");
		TestGame.Run("click NickOK");
		Assert.Equal("SameNickPopup", Current.name);
		TestGame.Run("click SameNickOK");
		// Fourteen presses add only twelve z's, so the nick stops growing at 16 characters.
		TestGame.Run(Enumerable.Repeat("click KeyZ", 14).ToArray());
		Assert.Equal("Annazzzzzzzzzzzz", Text("NickText"));

		TestGame.Run("click NickOK");
		Assert.Equal("Annazzzzzzzzzzzz", GameData.GetCurrentProfileNick());
		Assert.Equal(2, GameData.GetProfilesCount());
		var galaxies = TestGame.Find<SelectGalaxyScreen>("SelectGalaxyScreen");
		Assert.Equal(galaxies, Current);
		// The galaxy screen's CanvasGroup stays fully transparent for about 1.45 s; the next check
		// only needs alpha above zero.
		TestGame.Run("wait 1.45");
		Assert.Equal(0f, galaxies.GetComponent<CanvasGroup>().alpha);
		TestGame.Run("wait 0.1");
		Assert.True(galaxies.GetComponent<CanvasGroup>().alpha > 0);
		Assert.NotNull(TestGame.Find<GalaxyRotorScript>("GalaxyRotor"));
		// A horizontal drag over the rotor plays the rotor sound.
		TestGame.Run("drag 900 360 300 360");
		Assert.True(TestGame.Printed("audio: RocketRotorSound01"));
	}

	[Fact]
	public void ProfileListSelectsRemovesAndAdds()
	{
		TestGame.Start("wait 5");
		foreach (var nick in new[] { "Ann", "Bob", "Cid" }) GameData.AddProfile(nick);
		GameData.SelectProfile("Ann");
		// A nonzero galaxy and level are set so that picking a profile can be seen resetting them.
		GameData.SelectedGalaxy = 2;
		GameData.SelectedLevel = 9;
		// The short wait lets the list build; Profile1 is checked because Ann is current.
		TestGame.Run("click MainMenuProfiles", "wait 0.02");
		Assert.True(TestGame.Find<Toggle>("Profile1").isOn);
		Assert.Equal("Cid", Text("ProfileNick3"));
		// Picking Bob resets SelectedGalaxy and SelectedLevel to 0 and returns to the menu showing
		// his nick.
		TestGame.Run("click Profile2", "click ProfilesSelect");
		Assert.Equal("Bob", GameData.GetCurrentProfileNick());
		Assert.Equal(0, GameData.SelectedGalaxy);
		Assert.Equal(0, GameData.SelectedLevel);
		Assert.Equal("Bob", Text("Nick"));
		Assert.Equal("MainMenuScreen", Current.name);

		// Removing the checked third entry, Cid, leaves two entries and moves the check to
		// Profile2, the current profile Bob.
		TestGame.Run("click MainMenuProfiles", "click Profile3", "click ProfilesRemove", "wait 0.02");
		Assert.Equal(2, GameData.GetProfilesCount());
		Assert.Null(TestGame.Find<Toggle>("Profile3"));
		Assert.True(TestGame.Find<Toggle>("Profile2").isOn);

		// A letter typed without Shift is lower case; after OK the popup lists and checks "d", but
		// the current profile stays Bob.
		TestGame.Run("click ProfilesAdd", "click KeyD", "click NickOK", "wait 0.02");
		Assert.Equal("ProfilesPopup", Current.name);
		Assert.Equal("d", Text("ProfileNick3"));
		Assert.True(TestGame.Find<Toggle>("Profile3").isOn);
		Assert.Equal("Bob", GameData.GetCurrentProfileNick());
	}

	[Fact]
	public void AddStopsAt20ProfilesAndIsHiddenAt30()
	{
		TestGame.Start("wait 5");
		// With 20 profiles Add does nothing visible, and the profiles popup stays current.
		for (int i = 0; i < 20; i++) GameData.AddProfile("p" + i);
		TestGame.Run("click MainMenuProfiles", "wait 0.02", "click ProfilesAdd");
		Assert.Equal("ProfilesPopup", Current.name);
		// Toggle and label numbers start at 1 and the nicks at p0, so ProfileNick30 shows p29; at
		// 30 profiles the Add button is gone.
		for (int i = 20; i < 30; i++) GameData.AddProfile("p" + i);
		TestGame.Run("click ProfilesBack", "click MainMenuProfiles");
		Assert.Equal("p29", Text("ProfileNick30"));
		Assert.Null(TestGame.Find<Button>("ProfilesAdd"));
	}

	[Fact]
	public void OptionsSetTheVolumesAndLanguageAndBackSaves()
	{
		// Slider values go straight into GameData, and the music volume also reaches the
		// AudioSourcesManager's AudioSource.
		TestGame.Start("wait 5", "click MainMenuOptions", "slide OptionsMusic 0.3", "slide OptionsSound 0.6", "wait 0.02");
		Assert.Equal(0.3f, GameData.m_fMusicVolume);
		Assert.Equal(0.6f, GameData.m_fSoundVolume);
		Assert.Equal(0.3f, TestGame.Find<AudioSource>("AudioSourcesManager").volume);
		// The test expects a second press of OptionsLanguage to bring back the starting language
		// and label text.
		string language = GameData.CurrentLanguageName, label = Text("MusicLabel");
		TestGame.Run("click OptionsLanguage");
		Assert.NotEqual(language, GameData.CurrentLanguageName);
		Assert.Equal(GameData.CurrentLanguageName, Text("LanguageName"));
		Assert.NotEqual(label, Text("MusicLabel"));
		TestGame.Run("click OptionsLanguage");
		Assert.Equal(language, GameData.CurrentLanguageName);
		Assert.Equal(label, Text("MusicLabel"));
		// A third press leaves the language changed, so the reload after Back can show it was
		// saved.
		TestGame.Run("click OptionsLanguage", "click OptionsBack");
		Assert.Equal("MainMenuScreen", Current.name);
		// Statics are reset before ReadData, so the values can only come from the file written on
		// Back.
		TestGame.ResetStatics(typeof(GameData));
		GameData.ReadData();
		Assert.Equal(0.3f, GameData.m_fMusicVolume);
		Assert.NotEqual(language, GameData.CurrentLanguageName);
	}

	[Fact]
	public void CreditsOpenOverTheMenuAndClose()
	{
		TestGame.Start("wait 5", "click MainMenuCredits");
		Assert.Equal("CreditsPopup", Current.name);
		// Credits is a popup over the menu, so the main menu screen is still found while it shows.
		Assert.NotNull(TestGame.Find<MainMenuScreen>("MainMenuScreen"));
		TestGame.Run("click CreditsBack");
		Assert.Null(TestGame.Find<CreditsViewPopupScreen>("CreditsPopup"));
		Assert.Equal("MainMenuScreen", Current.name);
	}

	[Fact]
	public void GalaxiesShowStarsAndInfoEnterByTapAndGoBack()
	{
		ToGalaxies();
		// A new profile shows no stars earned.
		Assert.Equal("0/675", Text("Stars"));
		// This tap opens the info popup for the galaxy in front; its texts come from the
		// GameplayMode1 and GalaxyDescription1 keys through Translate.
		TestGame.Run("tap 748 468");
		Assert.Equal("GalaxyPopup", Current.name);
		Assert.True(TestGame.Printed("audio: Button"));
		Assert.Equal("GameplayMode1".Translate(), Text("GalaxyName"));
		Assert.Equal("GalaxyDescription1".Translate(), Text("GalaxyDescription"));
		TestGame.Run("click GalaxyInfoOK", "tap 640 360");
		var levels = TestGame.Find<SelectLevelScreen>("SelectLevelScreen");
		Assert.Equal(levels, Current);
		TestGame.Run("wait 1.45");
		Assert.Equal(0f, levels.GetComponent<CanvasGroup>().alpha);

		// Each Back is followed by a wait long enough for its transition; the menu then sits at
		// alpha 0 before fading in.
		TestGame.Run("wait 0.1", "click LevelsBack", "wait 1.6", "click GalaxiesBack", "wait 1.45");
		Assert.Equal("MainMenuScreen", Current.name);
		Assert.Equal(0f, Current.GetComponent<CanvasGroup>().alpha);
		TestGame.Run("wait 0.1", "drag 900 360 300 360");
		Assert.True(Current.GetComponent<CanvasGroup>().alpha > 0);
		// On the menu the same drag reaches no rotor, so no rotor sound is printed.
		Assert.False(TestGame.Printed("audio: RocketRotorSound01"));
	}

	/// <summary>
	/// Each row gives the moves before entering, then the expected galaxy index and mode flags. ""
	/// splits into a single empty command that changes nothing. A short drag stays on galaxy 0, a
	/// leftward drag reaches 1, two taps at 856 378 reach 2, and a rightward drag from galaxy 0
	/// lands on 3.
	/// </summary>
	[Theory]
	[InlineData("", 0, false, false)]
	[InlineData("drag 700 360 600 360", 0, false, false)]
	[InlineData("drag 900 360 300 360", 1, true, false)]
	[InlineData("tap 856 378|wait 2|tap 856 378", 2, false, true)]
	[InlineData("drag 300 360 900 360", 3, true, true)]
	public void TheFrontGalaxyTappedSetsItsModeFlags(string moves, int galaxy, bool tempo, bool interval)
	{
		ToGalaxies();
		TestGame.Run(moves.Split('|'));
		TestGame.Run("wait 2", "tap 640 360");
		Assert.Equal("SelectLevelScreen", Current.name);
		Assert.Equal(galaxy, GameData.SelectedGalaxy);
		Assert.Equal(tempo, GameData.m_bTempoVersion);
		Assert.Equal(interval, GameData.m_bIntervalVersion);
	}

	[Theory]
	[InlineData(340, 360)]
	[InlineData(940, 920)]
	public void ADragTurnedBackALittleFromTheFirstGalaxyStaysOnIt(float x, float back)
	{
		// 11.7 degrees one way, then 0.8 back, in one touch.
		ToGalaxies();
		// Each touch step runs in its own frame, so begin, both moves and end form one touch
		// across four frames; the rows go 300 px left or right and then 20 px back.
		Host.Frame(() => TouchManager.Instance.BeginTouch(0, new Vector2(640, 360)));
		Host.Frame(() => TouchManager.Instance.MoveTouch(0, new Vector2(x, 360)));
		Host.Frame(() => TouchManager.Instance.MoveTouch(0, new Vector2(back, 360)));
		Host.Frame(() => TouchManager.Instance.EndTouch(0, new Vector2(back, 360)));
		TestGame.Run("wait 2", "tap 640 360");
		// The galaxy entered is still galaxy 0 for either direction.
		Assert.Equal(0, GameData.SelectedGalaxy);
	}

	[Fact]
	public void LevelViewShowsTheSongAndPlayLoadsGameplayBlockingBack()
	{
		ToGalaxies();
		// Level 1 shows "Echo" with no author and no Play button; Level5 is index 4 because
		// buttons count from 1.
		TestGame.Run("tap 640 360", "wait 2");
		Assert.Equal("Echo", Text("SongTitle"));
		Assert.Null(TestGame.Find<Text>("SongAuthor"));
		Assert.Null(TestGame.Find<Button>("LevelsPlay"));
		TestGame.Run("click Level5");
		Assert.Equal(4, GameData.SelectedLevel);
		Assert.Equal("Frère Jacques", Text("SongTitle"));
		Assert.Equal("Traditional", Text("SongAuthor"));
		Assert.Equal("Part 1", Text("SongFragment"));
		// Escape pressed while the game is loading leaves the level screen current; the loading
		// scene is printed once and then a second time before Gameplay.
		TestGame.Run("click LevelsPlay", "wait 0.5", "key Escape");
		Assert.Equal("SelectLevelScreen", Current.name);
		Assert.Equal(1, Count("scene: LoadingScene"));
		TestGame.Run("wait 0.5");
		Assert.Equal(2, Count("scene: LoadingScene"));
		Assert.True(TestGame.Printed("scene: Gameplay"));
	}

	/// <summary>
	/// Button numbers start at 1 and SelectedLevel at 0; the numeral changes every 25 levels, so
	/// Level25 (24) gives " I", and Level26 (25) gives " II".
	/// </summary>
	[Theory]
	[InlineData("Level1", 0, " I")]
	[InlineData("Level25", 24, " I")]
	[InlineData("Level26", 25, " II")]
	[InlineData("Level75", 74, " III")]
	public void ALevelButtonSelectsItsLevelAndPlanetNumeral(string button, int level, string numeral)
	{
		ToGalaxies();
		TestGame.Run("tap 640 360", "wait 2", "click " + button);
		Assert.Equal(level, GameData.SelectedLevel);
		Assert.Equal(GameData.SongsData[0][level].SongName, Text("SongTitle"));
		Assert.Equal("GameplayMode1".Translate() + numeral, Text("Mode1"));
		Assert.NotNull(TestGame.Find<Button>("LevelsPlay"));
	}

	/// <summary>
	/// The same picker is opened from three screens; each row gives the path there, the screen
	/// expected after Accept, its character button and its new-character mark.
	/// </summary>
	[Theory]
	[InlineData("", "MainMenuScreen", "MainMenuCharacter", "MainMenuNewCharacter")]
	[InlineData("click MainMenuPlay|wait 2", "SelectGalaxyScreen", "GalaxiesCharacter", "GalaxiesNewCharacter")]
	[InlineData("click MainMenuPlay|wait 2|tap 640 360|wait 2", "SelectLevelScreen", "LevelsCharacter", "LevelsNewCharacter")]
	public void ThePickerSelectsACharacterAndTheScreenBelowShowsIt(string path, string screen, string button, string newMark)
	{
		StartWithProfile();
		TestGame.Run(path.Split('|'));
		// The mark is shown before the picker is first opened.
		Assert.NotNull(TestGame.Find<Image>(newMark));
		TestGame.Run("click " + button, "wait 0.02");
		Assert.Equal("SelectRocketScreen", Current.name);
		var character2 = TestGame.Find<Button>("Character2").transform;
		// In the picker the current character, Character1, carries the Selected mark and
		// Character2 carries the New mark.
		Assert.True(TestGame.Find<Button>("Character1").transform.Find("Selected").gameObject.activeSelf);
		Assert.True(character2.Find("New").gameObject.activeSelf);
		TestGame.Run("click Character2");
		Assert.True(TestGame.Printed("audio: RocketRotorSound01"));
		Assert.True(character2.Find("Selected").gameObject.activeSelf);
		// Selecting a character instantiates its animation prefab, seen as a "(Clone)" object.
		Assert.NotNull(TestGame.Find<Animator>("CharacterAnimation2(Clone)"));
		TestGame.Run("click CharactersAccept");
		// Accept stores index 1 for Character2, returns to the screen below, puts
		// CharacterSprites[1] on its button and removes the mark.
		Assert.Equal(1, GameData.GetSelectedInstrument());
		Assert.Equal(screen, Current.name);
		Assert.Equal(MainMenuScreen.CharacterSprites[1], TestGame.Find<Button>(button).image.sprite);
		Assert.Null(TestGame.Find<Image>(newMark));
	}

	[Fact]
	public void ComingBackFromALevelOpensTheLevelViewAtTheForcedLevel()
	{
		StartWithProfile();
		// These statics make the reloaded menu open straight on the level view of galaxy 2 at
		// level 29, with no main menu screen.
		GameData.SelectedGalaxy = 2;
		GameData.m_nMainMenuStartScreen = 1;
		GameData.m_nForcedLevel = 29;
		Host.Frame(() => LoadingSceneManager.LoadLevel(SceneNames.MainMenu));
		TestGame.Run("wait 1");
		Assert.Equal("SelectLevelScreen", Current.name);
		Assert.Null(TestGame.Find<MainMenuScreen>("MainMenuScreen"));
		Assert.Equal(29, GameData.SelectedLevel);
		Assert.Equal(GameData.SongsData[2][29].SongName, Text("SongTitle"));
		// Level 29 lies in the second block of 25, so Mode3 carries " II".
		Assert.Equal("GameplayMode3".Translate() + " II", Text("Mode3"));
		// Entering the front galaxy again, still galaxy 2, turns on the interval flag.
		TestGame.Run("click LevelsBack", "wait 2", "tap 640 360");
		Assert.Equal("SelectLevelScreen", Current.name);
		Assert.True(GameData.m_bIntervalVersion);
	}

	[Fact]
	public void TheMenuSavesOnEveryOpeningAndWhenFocusIsLost()
	{
		// Accepting a nick and reaching the galaxies writes once, going Back writes again, and
		// losing focus on quit writes a third time.
		TestGame.Start("wait 5", "click MainMenuPlay", "click KeyA", "click NickOK", "wait 2");
		Assert.Equal(1, Count("WriteData"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "gamedata.dat")));
		TestGame.Run("click GalaxiesBack");
		Assert.Equal(2, Count("WriteData"));
		TestGame.Run("quit");
		Assert.Equal(3, Count("WriteData"));
		// The reloaded data has the lower-case nick typed above.
		TestGame.ResetStatics(typeof(GameData));
		GameData.Init();
		Assert.Equal("a", GameData.GetCurrentProfileNick());
	}
}
