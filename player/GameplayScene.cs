/*
 * Builds the Gameplay scene's objects in code: a main camera, particle and sound prefabs, the
 * gameplay, cheats and audio managers, a character foreground, and a HUD canvas with its popups
 * and tutorial view. Create is the single entry point. It first makes the shared objects (camera,
 * effect prefabs, sound manager, foreground) and then passes them to the helpers here and in
 * GameplayScenePopups.cs, which build the UI and wire it up. Fields are filled by name through
 * Build.Set, so a field renamed in a target class fails only when Create runs, with a
 * MissingFieldException.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Gameplay scene: the camera, GamePlayScript with its effects, the audio managers and instrument tones, the HUD
/// with its pause, score, unlock and character popups, the tutorial view and the editor's cheats display.
/// </summary>
public static partial class GameplayScene
{
	public static void Create()
	{
		var camera = Build.MainCamera("Main Camera", new Vector3(0, 0, -10));
		// Tones are registered first. RegisterInstrumentTones returns early once the first tone
		// can be loaded, so a second call to Create does not register them again.
		RegisterInstrumentTones();

		// The order of this array matters: indexes 0 to 5 fill the six particle prefab fields
		// below, and the whole array is also handed to the tutorial view.
		var particles = new[]
		{
			Effect("TouchParticle"), Effect("GoodParticle"), Effect("BadParticle"), Effect("MetronomeParticle"),
			Effect("TempoGoodParticle"), Effect("TempoBadParticle")
		};
		// The interval effect is an ordinary effect prefab with IntervalParticleBehaviour added;
		// its own ParticleSystem is put into the behaviour's private _particleSystem field.
		var interval = Effect("IntervalParticle").AddComponent<IntervalParticleBehaviour>();
		Build.Set(interval, "_particleSystem", interval.GetComponent<ParticleSystem>());

		var gameplay = Build.Comp<GamePlayScript>("GamePlay", null);
		gameplay.GameplayCamera = camera;
		Build.Set(gameplay, "_touchParticlePrefab", particles[0]);
		Build.Set(gameplay, "_genericGoodParticlePrefab", particles[1]);
		Build.Set(gameplay, "_genericBadParticlePrefab", particles[2]);
		Build.Set(gameplay, "_metronomeParticlePrefab", particles[3]);
		Build.Set(gameplay, "_tempoGoodParticlePrefab", particles[4]);
		Build.Set(gameplay, "_tempoBadParticlePrefab", particles[5]);
		Build.Set(gameplay, "_intervalParticleBehaviourPrefab", interval);

		// The scene's debug setting: the cheats also run with a profile from the menu.
		var cheats = Build.Comp<CheatsDisplayManager>("Cheats", null);
		Build.Set(cheats, "_allowCheatsFromMainMenu", true);

		var sounds = Build.Comp<AudioSourcesInGameManager>("AudioSourcesInGameManager", null);
		string[] slots = { "Music", "ButtonPause", "ButtonRepeat1", "ButtonRepeat2", "ButtonDefault", "Perfect", "Good", "Nice",
			"Bad", "Bang", "Bang2", "Bang3", "Home", "Resume", "NewItem", "NowYou" };
		// Array.ConvertAll makes one sound prefab per slot name, each playing a placeholder clip
		// with that name. The position of a name in slots is the index of its prefab in
		// soundObjects, e.g. "Perfect" is index 5.
		sounds.soundObjects = Array.ConvertAll(slots, Build.SoundPrefab);

		var audio = Build.Comp<GameplayAudioManager>("GameplayAudioManager", null);
		// The gameplay audio manager and the score popup below share this single
		// AudioSourcesManager instance.
		Build.Set(audio, "_audioSourcesManager", sounds);
		Build.Set(audio, "_metronomeSoundPrefab", Build.SoundPrefab("Metronome"));
		Build.Set(audio, "_badMetronomeSoundPrefab", Build.SoundPrefab("BadMetronome"));

		// One foreground object is shared by the pause and score popups.
		var foreground = CameraForeground();

		var canvas = Build.Canvas("HudCanvas", camera);
		((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		// The HUD is built before the popups because the tutorial view is parented under it and
		// the pause popup and the Character button refer to it. The popups themselves sit directly
		// on the canvas.
		var hud = Hud(canvas.transform);
		TutorialView(hud.transform, interval, particles);
		// The pause popup receives the HUD so that its Replay button can call hud.OnRepeat.
		hud.pausePopup = PausePopup(canvas.transform, hud, foreground);
		var score = ScorePopup(canvas.transform, foreground, sounds);
		hud.scorePopup = score;
		// The editor's debug buttons.
		if (Application.isEditor)
		{
			// Listeners are bound to methods of this score popup instance, and the buttons are
			// added only when running in the editor.
			Build.Button("Cheat", hud.transform, score.ActivateCheatMode);
			Build.Button("Complete", hud.transform, score.CompleteThisLevel);
		}
		var picker = SelectRocket(canvas.transform);
		Build.Set(hud, "_selectRocketScreen", picker);
		// The lambda captures hud, picker and gameplay. A press switches the HUD to the picker and
		// then notifies GamePlayScript, in that order. Only the button's Image is kept, as
		// hud.characterImage.
		hud.characterImage = Build.Button("Character", hud.transform, () =>
		{
			hud.SwitchTo(picker);
			gameplay.CharacterSelectionOpened(picker);
		}).image;
	}

	/// <summary>The 13 instruments' 25 tones, Resources assets Instruments/i/Tone_i_n (n from 1), made once.</summary>
	static void RegisterInstrumentTones()
	{
		// The guard checks only the first path, Instruments/0/Tone_0_1, so registration is all or
		// nothing per process.
		if (Resources.Load("Instruments/0/Tone_0_1") != null) return;
		// n runs from 1 to 25 inclusive, giving eMaxInstruments × 25 registrations. For example, i
		// = 2 and n = 5 registers "Instruments/2/Tone_2_5" with a prefab named "Tone_2_5".
		for (int i = 0; i < GameData.eMaxInstruments; i++)
			for (int n = 1; n <= 25; n++)
				Resources.Register("Instruments/" + i + "/Tone_" + i + "_" + n, Build.SoundPrefab("Tone_" + i + "_" + n));
	}

	static GameObject Effect(string name)
	{
		// Effects are prefabs, not scene objects, so they exist only as templates until
		// instantiated.
		return Build.Prefab(name, typeof(DynamicParticleMarker), typeof(ParticleSystem));
	}

	static CameraForegroundScript CameraForeground()
	{
		var foreground = Build.Comp<CameraForegroundScript>("CameraForeground", null);
		// Three parallel arrays of eMaxInstruments entries; index i refers to the same character
		// in each.
		int count = GameData.eMaxInstruments;
		foreground.animCharacterObjects = new GameObject[count];
		foreground._charactersLockedAnimations = new GameObject[count];
		foreground.transformCharacterObjects = new Transform[count];
		for (int i = 0; i < count; i++)
		{
			foreground.animCharacterObjects[i] = Build.Prefab("CharacterAnimation_" + i, typeof(Animator));
			foreground._charactersLockedAnimations[i] = Build.Prefab("LockedCharacterAnimation_" + i, typeof(Animator));
			foreground.transformCharacterObjects[i] = Build.Obj("CharacterSlot_" + i, foreground.transform).transform;
		}
		// The locked slots reuse the very same array as the character slots, so locked and
		// unlocked character i share one transform.
		foreground._lockedCharactersSlots = foreground.transformCharacterObjects;
		return foreground;
	}

	static HudCanvasScript Hud(Transform canvas)
	{
		// The HUD is the only panel here created active at load; every other panel uses
		// Build.Panel's default of inactive.
		var hud = Build.Panel<HudCanvasScript>("Hud", canvas, true);
		var t = hud.transform;
		hud.statsText = Build.Text("Stats", t);
		hud.InfoDescriptionSong = Build.Text("SongName", t);
		hud.InfoDescriptionFragment = Build.Text("SongFragment", t);
		hud.InfoDescriptionAuthor = Build.Text("SongAuthor", t);
		hud.statsSlider = Build.Slider("Progress", t);
		// The progress slider only displays progress, so it is made non-interactable.
		hud.statsSlider.interactable = false;
		// These counts fix the array lengths the HUD indexes into: 12 planet, 3 metronome and 26
		// tone sprites.
		hud.planetSprite = Build.Sprites("Planet", 12);
		hud.progressBarPlanetImage = Build.Image("ProgressPlanet", t);
		hud.metronomeSprite = Build.Sprites("Metronome", 3);
		hud.toneSprites = Build.Sprites("Tone", 26);
		hud.melodyTones = new Image[8];
		for (int i = 0; i < hud.melodyTones.Length; i++) hud.melodyTones[i] = Build.Image("MelodyTone" + i, t);

		var score = Build.Comp<MusicalScoreManager>("MusicalScore", t);
		Build.Set(score, "_notesContainer", (RectTransform)Build.UI("Notes", score.transform).transform);
		// The note template becomes an asset through Host.MakeAsset. The cast to RectTransform
		// holds because Build.UI always adds one.
		Build.Set(score, "_notePrefab", (RectTransform)Host.MakeAsset(Build.UI("Note", null)).transform);
		hud.MusicalScoreManager = score;

		Build.Button("Pause", t, hud.Back);
		hud.metronomeButton = Build.Button("Metronome", t, hud.OnMetronome);
		hud.metronomeImage = hud.metronomeButton.image;
		Build.Button("Repeat", t, hud.OnRepeat);
		Build.Button("RepeatUser", t, hud.OnRepeatOnlyUser);
		return hud;
	}

	static PausePopupScreen PausePopup(Transform canvas, HudCanvasScript hud, CameraForegroundScript foreground)
	{
		var pause = Build.Panel<PausePopupScreen>("PausePopup", canvas);
		var t = pause.transform;
		pause.isPopup = true;
		pause.cameraForeground = foreground;
		Build.Label("Title", t, "GameplayPause");
		Build.Set(pause, "_songNumberText", Build.Text("SongNumber", t));
		Build.Set(pause, "_songNameText", Build.Text("SongName", t));
		pause.bubble = Build.Image("Bubble", t);
		pause.resumeButton = Build.Button("Resume", t, pause.Back, "Resume");
		Build.Button("Levels", t, pause.OnMenu, "Levels");
		pause.homeButton = Build.Button("Home", t, pause.OnMenu2, "Home");
		// Replay first closes the pause popup with Back and then restarts through hud.OnRepeat.
		pause.replayButton = Build.Button("Replay", t, () =>
		{
			pause.Back();
			hud.OnRepeat();
		}, "Replay");
		return pause;
	}
}
