/*
 * Builds the MainMenu scene's thirteen panels and wires their buttons, links and sounds. Panels
 * first creates every panel, inactive and with its isPopup flag, so that later fields and lambdas
 * can refer to any of them. It then fills the panels one by one. MenuButton adds each button's
 * sound listener before its action listener, and Keyboard lays out the same nick entry for both
 * nick panels.
 */
using Assets.Scripts.LanguageSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene's panels, all inactive at load (MenuRoot opens the first). They are made in the order the
/// Back links run (a panel before those that go back to it), so one Escape press goes back one step.
/// </summary>
public static partial class MainMenuScene
{
	static void Panels(Transform ui, MenuRoot root, SpaceCameraScript space, GalaxyRotorScript rotor, SuperNovaLogoScript logo, AudioSourcesManager audio)
	{
		// The third argument is isPopup: full screens pass false and popups pass true.
		// SetNickPopupScreen is created twice, once as a full screen and once as a popup.
		var main = Panel<MainMenuScreen>("MainMenuScreen", ui, false);
		var setNick = Panel<SetNickPopupScreen>("SetNickScreen", ui, false);
		var profiles = Panel<ProfilesPopupScreen>("ProfilesPopup", ui, true);
		var nickPopup = Panel<SetNickPopupScreen>("SetNickPopup", ui, true);
		var emptyNick = Panel<EmptyNickPopupScreen>("EmptyNickPopup", ui, true);
		var sameNick = Panel<SameNickPopupScreen>("SameNickPopup", ui, true);
		var options = Panel<OptionsScreen>("OptionsScreen", ui, false);
		var credits = Panel<CreditsViewPopupScreen>("CreditsPopup", ui, true);
		var galaxies = Panel<SelectGalaxyScreen>("SelectGalaxyScreen", ui, false);
		var galaxyInfo = Panel<GalaxyPopupScreen>("GalaxyPopup", ui, true);
		var galaxyLocked = Panel<GalaxyLockedPopupScreen>("GalaxyLockedPopup", ui, true);
		var levels = Panel<SelectLevelScreen>("SelectLevelScreen", ui, false);
		var rocket = Panel<SelectRocketScreen>("SelectRocketScreen", ui, true);
		root.MainPanel = main;
		root.SelectLevelPanel = levels;

		// Main menu: play (nick entry without a profile), profiles, options, credits, the character.
		main.m_camera = space;
		main.m_rotor = rotor;
		main.nickPanel = setNick;
		main.nickText = Build.Text("Nick", main.transform);
		main.characterIcons = Build.Sprites("CharacterIcon", GameData.eMaxInstruments);
		main._characterLockedIcons = Build.Sprites("CharacterLockedIcon", GameData.eMaxInstruments);
		// Play moves on with NextScreen, while the other main-menu buttons use SwitchTo.
		MenuButton(main, "MainMenuPlay", () => main.NextScreen(galaxies), "Play", audio, AudioSourcesManager.eStart);
		MenuButton(main, "MainMenuProfiles", () => main.SwitchTo(profiles), "Profiles", audio, AudioSourcesManager.eOpenPopup1);
		MenuButton(main, "MainMenuOptions", () => main.SwitchTo(options), "Options", audio, AudioSourcesManager.eClick1);
		MenuButton(main, "MainMenuCredits", () => main.SwitchTo(credits), "Credits", audio, AudioSourcesManager.eOpenPopup1);
		// The character button has no label key, so it gets no text child. Its "new" marker is
		// parented under it.
		main.instrumentButton = MenuButton(main, "MainMenuCharacter", () => main.SwitchTo(rocket), null, audio, AudioSourcesManager.eOpenPopup2);
		main.newCharacterImage = Build.Image("MainMenuNewCharacter", main.instrumentButton.transform).gameObject;

		// Nick entry: the full screen the main menu opens without a profile, and the popup the profile list adds with.
		Keyboard(setNick, galaxies, emptyNick, sameNick, space, rotor, audio);
		// Both nick panels share the same empty-nick and same-nick popups and lead on to galaxy
		// selection.
		Keyboard(nickPopup, galaxies, emptyNick, sameNick, space, rotor, audio);
		Build.Label("EmptyNickInfo", emptyNick.transform, "EmptyNickInfo");
		MenuButton(emptyNick, "EmptyNickOK", emptyNick.Back, "OK", audio, AudioSourcesManager.eClose);
		Build.Label("SameNickInfo", sameNick.transform, "SameNickInfo");
		MenuButton(sameNick, "SameNickOK", sameNick.Back, "OK", audio, AudioSourcesManager.eClose);

		// Profile list: a toggle per profile (30), Select, Remove, Add, Back.
		Build.Label("ProfilesTitle", profiles.transform, "Profiles");
		// The profile list's Add button leads to nickPopup, the popup version of nick entry.
		profiles.newProfilePopup = nickPopup;
		profiles.content = (RectTransform)Build.UI("ProfilesContent", profiles.transform).transform;
		profiles.profilesToggle = new Toggle[30];
		profiles.profilesNick = new Text[30];
		for (int i = 0; i < 30; i++)
		{
			// index is copied for each pass because a lambda capturing i would see the loop's
			// final value, 30, for every toggle.
			int index = i;
			// The toggle's bool is ignored, so SelectToggle(index) runs whether the toggle turns
			// on or off.
			profiles.profilesToggle[i] = Build.Toggle("Profile" + (i + 1), profiles.content, on => profiles.SelectToggle(index));
			profiles.profilesNick[i] = Build.Text("ProfileNick" + (i + 1), profiles.profilesToggle[i].transform);
		}
		profiles.scrollBar = Build.UI("ProfilesScrollbar", profiles.transform).AddComponent<Scrollbar>();
		profiles.selectButton = MenuButton(profiles, "ProfilesSelect", profiles.OnSelectProfile, "Select", audio, AudioSourcesManager.eClick1);
		profiles.removeButton = MenuButton(profiles, "ProfilesRemove", profiles.OnRemoveProfile, "Remove", audio, AudioSourcesManager.eClick1);
		profiles.addButton = MenuButton(profiles, "ProfilesAdd", profiles.OnAddProfile, "Add", audio, AudioSourcesManager.eClick1);
		MenuButton(profiles, "ProfilesBack", profiles.Back, "Back", audio, AudioSourcesManager.eBack);

		// Options: music and sound volume, language, Back (saves).
		Build.Label("OptionsTitle", options.transform, TranslationKeys.MenuOptions);
		Build.Label("MusicLabel", options.transform, "Music");
		// Both slider lambdas drop the new value and call the screen's handler with no argument.
		options.musicVolume = Build.Slider("OptionsMusic", options.transform, v => options.OnMusicSliderChange());
		Build.Label("SoundLabel", options.transform, "Sound");
		options.soundVolume = Build.Slider("OptionsSound", options.transform, v => options.OnSoundSliderChange());
		Build.Label("LanguageLabel", options.transform, "Language");
		var language = MenuButton(options, "OptionsLanguage", options.OnEditLanguage, null, audio, AudioSourcesManager.eClick1);
		options.languageText = Build.Text("LanguageName", language.transform);
		options.languageImage = Build.Image("LanguageFlag", language.transform);
		// Two language flag sprites are made for languageImage to choose from.
		options.languageSprites = Build.Sprites("LanguageFlag", 2);
		MenuButton(options, "OptionsBack", options.Back, "Back", audio, AudioSourcesManager.eBack);

		Build.Label("CreditsTitle", credits.transform, TranslationKeys.MenuCredits);
		Build.Label("CreditsText", credits.transform, "CreditsText");
		MenuButton(credits, "CreditsBack", credits.Back, "Back", audio, AudioSourcesManager.eBack);

		// Galaxy selection: the galaxies are tapped on the rotor; stars, a bubble for messages, the character.
		Build.Label("GalaxiesTitle", galaxies.transform, "MenuSelectGalaxy");
		// Back links form the chain levels to galaxies to main, matching the creation order
		// described above.
		galaxies.BackPanel = main;
		galaxies.levelPopup = galaxyInfo;
		galaxies.lockedInfoPopup = galaxyLocked;
		galaxies.nextPanel = levels;
		galaxies.m_camera = space;
		galaxies.m_rotor = rotor;
		galaxies.m_logo = logo;
		galaxies.starsText = Build.Text("Stars", galaxies.transform);
		galaxies.bubbleImage = Build.Image("Bubble", galaxies.transform).gameObject;
		galaxies.bubbletext = Build.Text("BubbleText", galaxies.bubbleImage.transform);
		galaxies.characterButton = MenuButton(galaxies, "GalaxiesCharacter", () => galaxies.SwitchTo(rocket), null, audio, AudioSourcesManager.eOpenPopup2);
		galaxies.newCharacterImage = Build.Image("GalaxiesNewCharacter", galaxies.characterButton.transform).gameObject;
		MenuButton(galaxies, "GalaxiesBack", galaxies.Back, "Back", audio, AudioSourcesManager.eBack);

		galaxyInfo.modeNameText = Build.Text("GalaxyName", galaxyInfo.transform);
		galaxyInfo.modeDescriptionText = Build.Text("GalaxyDescription", galaxyInfo.transform);
		galaxyInfo.modeSprites = Build.Sprites("GalaxyMode", GameData.eMaxMode);
		MenuButton(galaxyInfo, "GalaxyInfoOK", galaxyInfo.Back, "OK", audio, AudioSourcesManager.eClose);
		Build.Label("GalaxyLockedInfo", galaxyLocked.transform, "GalaxyLocked");
		MenuButton(galaxyLocked, "GalaxyLockedOK", galaxyLocked.Back, "OK", audio, AudioSourcesManager.eClose);

		// Level view: the song, the mode (its text is the key the screen translates), a button per level, Play.
		Build.Label("LevelsTitle", levels.transform, "Levels");
		levels.BackPanel = galaxies;
		levels.m_camera = space;
		levels.m_rotor = rotor;
		levels.m_logo = logo;
		levels.textPanel = Build.UI("SongPanel", levels.transform);
		levels.textTitle = Build.Text("SongTitle", levels.textPanel.transform);
		levels.textAuthor = Build.Text("SongAuthor", levels.textPanel.transform);
		levels.SongFragmentText = Build.Text("SongFragment", levels.textPanel.transform);
		// modeImage and modeText are parallel arrays of eMaxMode entries. Each text starts as the
		// key from GetGalaxyName(i + 1), which is one-based, e.g. i = 0 passes 1.
		levels.modeImage = new GameObject[GameData.eMaxMode];
		levels.modeText = new Text[GameData.eMaxMode];
		for (int i = 0; i < GameData.eMaxMode; i++)
		{
			levels.modeImage[i] = Build.Image("Mode" + (i + 1) + "Image", levels.transform).gameObject;
			levels.modeText[i] = Build.Text("Mode" + (i + 1), levels.modeImage[i].transform, TranslationKeys.GetGalaxyName(i + 1));
		}
		var list = Build.UI("LevelButtons", levels.transform);
		for (int level = 0; level < GameData.eMaxLevel; level++)
		{
			// Each button passes its own command, copied per pass: level 0, named "Level1", sends
			// 100, and level 4 sends 104.
			int command = 100 + level;
			MenuButton(list.transform, "Level" + (level + 1), () => levels.OnExternalMethod(command), null, audio, AudioSourcesManager.eSelectLevel);
		}
		// startButton holds the button's GameObject rather than the Button component.
		levels.startButton = MenuButton(levels, "LevelsPlay", levels.OnPlay, "Play", audio, AudioSourcesManager.eStart).gameObject;
		levels.characterButton = MenuButton(levels, "LevelsCharacter", () => levels.SwitchTo(rocket), null, audio, AudioSourcesManager.eOpenPopup2);
		levels.newCharacterImage = Build.Image("LevelsNewCharacter", levels.characterButton.transform).gameObject;
		MenuButton(levels, "LevelsBack", levels.Back, "Back", audio, AudioSourcesManager.eBack);

		// Character picker: 13 portraits (each with its new and selected marks), Accept, Back.
		Build.Label("CharactersTitle", rocket.transform, TranslationKeys.MenuCharacters);
		// This picker matches the Gameplay scene's, except that portrait names are one-based and
		// the portraits sit under a "Portraits" container.
		var portraits = Build.UI("Portraits", rocket.transform);
		for (int i = 0; i < GameData.eMaxInstruments; i++)
		{
			var button = Build.Button("Character" + (i + 1), portraits.transform, null);
			var portrait = button.gameObject.AddComponent<CharacterPortraitBehaviour>();
			portrait.Button = button;
			Build.Set(portrait, "_newIndicator", Build.Image("New", button.transform).gameObject);
			Build.Set(portrait, "_selectedIndicator", Build.Image("Selected", button.transform).gameObject);
		}
		Build.Set(rocket, "_scrollbar", Build.UI("CharactersScrollbar", rocket.transform).AddComponent<Scrollbar>());
		// The Accept button is stored in the picker's private _acceptButton field and plays the
		// eAccept slot.
		Build.Set(rocket, "_acceptButton", MenuButton(rocket, "CharactersAccept", rocket.OnAccept, "Accept", audio, AudioSourcesManager.eAccept));
		MenuButton(rocket, "CharactersBack", rocket.Back, "Back", audio, AudioSourcesManager.eBack);
	}

	static T Panel<T>(string name, Transform ui, bool popup) where T : GenericPanel
	{
		// Build.Panel leaves the panel inactive; only isPopup is set here.
		var panel = Build.Panel<T>(name, ui);
		panel.isPopup = popup;
		return panel;
	}

	/// <summary>A button with its sound slot and, given a key, a translated label named after it.</summary>
	static Button MenuButton(Component parent, string name, UnityAction onClick, string labelKey, AudioSourcesManager audio, int sound)
	{
		// Build.Button adds the sound listener first, then the action is added, so a press plays
		// the slot before running the action. With a key, the label is named after the button,
		// e.g. "OptionsBack" gets "OptionsBackLabel".
		var button = Build.Button(name, parent.transform, () => audio.PlaySound(sound));
		button.onClick.AddListener(onClick);
		if (labelKey != null) Build.Label(name + "Label", button.transform, labelKey);
		return button;
	}

	/// <summary>Nick entry: the nick, 26 letter keys (each passes its capital's code), Shift, Delete, OK, Back.</summary>
	static void Keyboard(SetNickPopupScreen nick, GenericPanel next, GenericPanel emptyNick, GenericPanel sameNick, SpaceCameraScript space, GalaxyRotorScript rotor, AudioSourcesManager audio)
	{
		// The title's name comes from the panel's name, e.g. "SetNickScreenTitle" or
		// "SetNickPopupTitle".
		Build.Label(nick.name + "Title", nick.transform, "EnterNick");
		nick.nickText = Build.Text("NickText", nick.transform);
		nick.audioSourcesManager = audio;
		nick.emptyNickPopup = emptyNick;
		nick.sameNickPopup = sameNick;
		nick.nextPanel = next;
		nick.m_camera = space;
		nick.m_rotor = rotor;
		var keys = Build.UI("Keyboard", nick.transform).transform;
		nick.alphabetTexts = new Text[26];
		for (int i = 0; i < 26; i++)
		{
			// code goes from 65 for 'A' (i = 0) to 90 for 'Z' (i = 25) and is copied per pass so
			// each key keeps its own value.
			int code = 'A' + i;
			// Letter keys use Build.Button directly, so unlike MenuButton they add no sound
			// listener. Their text starts empty.
			var key = Build.Button("Key" + (char)code, keys, () => nick.AddLetter(code));
			nick.alphabetTexts[i] = Build.Text("Letter" + (char)code, key.transform);
		}
		// Shift and Delete reach the same AddLetter entry, passing -1 and 35 instead of a letter
		// code.
		Build.Label("KeyShiftLabel", Build.Button("KeyShift", keys, () => nick.AddLetter(-1)).transform, "Shift");
		Build.Label("KeyDeleteLabel", Build.Button("KeyDelete", keys, () => nick.AddLetter(35)).transform, "Delete");
		// OK is built without MenuButton, so it has no sound slot; only Back below plays one.
		Build.Label("NickOKLabel", Build.Button("NickOK", nick.transform, nick.OnAccept).transform, "OK");
		MenuButton(nick, "NickBack", nick.Back, "Back", audio, AudioSourcesManager.eBack);
	}
}
