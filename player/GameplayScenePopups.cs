/*
 * Builds the Gameplay scene's score popup with its three unlock popups, the character picker and
 * the tutorial view. Each helper is called once from Create in GameplayScene.cs and receives
 * objects made there. Popups start inactive through Build.Panel and are flagged with isPopup.
 * Private fields of the screens and the tutorial components are filled by name through Build.Set.
 * The popups and the picker hang on the canvas, while the tutorial view hangs on the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Gameplay scene's score popup with its unlock popups, the character picker and the tutorial view.</summary>
public static partial class GameplayScene
{
	static ScorePopupScreen ScorePopup(Transform canvas, CameraForegroundScript foreground, AudioSourcesInGameManager sounds)
	{
		var score = Build.Panel<ScorePopupScreen>("ScorePopup", canvas);
		var t = score.transform;
		score.isPopup = true;
		score.cameraForeground = foreground;
		score.audioSourcesManager = sounds;
		score.levelNrText = Build.Text("LevelNr", t);
		score.infoDescriptionLine1 = Build.Text("Result", t);
		score.infoDescriptionLine2 = Build.Text("Verdict", t);
		score.globalScoreBg = Build.Image("GlobalScoreBg", t);
		score.globalScoreText = Build.Text("GlobalScore", t);
		// An Animator with no controller is added so the score text carries the component the
		// popup expects.
		score.globalScoreText.gameObject.AddComponent<Animator>();
		// The score popup gets 60 planet sprites, against 12 for the HUD.
		score.planetSprite = Build.Sprites("Planet", 60);
		score.planetImage = Build.Image("Planet", t);
		score.bubbleObject = Build.Image("Bubble", t).gameObject;
		score.star1 = Build.Image("Star1", t);
		score.star2 = Build.Image("Star2", t);
		score.star3 = Build.Image("Star3", t);
		// This field receives the GameObject carrying the ParticleSystem, not the component
		// itself.
		Build.Set(score, "_perfectParticlesContainer", Build.Obj("PerfectParticles", t, typeof(ParticleSystem)));
		score.nextButton = Build.Button("Next", t, score.OnNext, "Next");
		score.homeButton = Build.Button("Home", t, score.OnMenu, "Home");
		score.replayButton = Build.Button("Replay", t, score.OnRestart, "Replay");

		// Only the character popup gets a title label; the pack and galaxy popups pass null, so
		// UnlockPopup skips theirs.
		var character = UnlockPopup<NewCharacterPopupScreen>("NewCharacterPopup", canvas, "MenuCharacterUnlocked");
		// Icon counts differ: character icons number one fewer than eMaxInstruments, pack icons
		// eMaxInstruments, and galaxy icons eMaxMode.
		character.characterIcons = Icons("CharacterIcon", character.transform, GameData.eMaxInstruments - 1);
		var pack = UnlockPopup<NewPackPopupScreen>("NewPackPopup", canvas, null);
		pack.packIcons = Icons("PackIcon", pack.transform, GameData.eMaxInstruments);
		var galaxy = UnlockPopup<NewGalaxyPopupScreen>("NewGalaxyPopup", canvas, null);
		galaxy.galaxyIcons = Icons("GalaxyIcon", galaxy.transform, GameData.eMaxMode);
		score.newCharacterInfo = character;
		score.newPackInfo = pack;
		score.newGalaxyInfo = galaxy;
		return score;
	}

	/// <summary>
	/// The GenericPanel constraint provides isPopup and Back. The OK button closes the popup
	/// through Back.
	/// </summary>
	static T UnlockPopup<T>(string name, Transform canvas, string titleKey) where T : GenericPanel
	{
		var popup = Build.Panel<T>(name, canvas);
		popup.isPopup = true;
		if (titleKey != null) Build.Label("Title", popup.transform, titleKey);
		Build.Button("OK", popup.transform, popup.Back, "OK");
		return popup;
	}

	static GameObject[] Icons(string name, Transform parent, int count)
	{
		var icons = new GameObject[count];
		// Names are zero-based, e.g. "PackIcon0" up to "PackIcon" + (count - 1). A count of zero
		// gives an empty array.
		for (int i = 0; i < count; i++) icons[i] = Build.Image(name + i, parent).gameObject;
		return icons;
	}

	static SelectRocketScreen SelectRocket(Transform canvas)
	{
		var picker = Build.Panel<SelectRocketScreen>("SelectRocket", canvas);
		var t = picker.transform;
		picker.isPopup = true;
		Build.Label("Title", t, "MenuCharacters");
		for (int i = 0; i < GameData.eMaxInstruments; i++)
		{
			// A null onClick means Build.Button adds no listener. The button is handed to
			// CharacterPortraitBehaviour through portrait.Button.
			var button = Build.Button("Character" + i, t, null);
			var portrait = button.gameObject.AddComponent<CharacterPortraitBehaviour>();
			portrait.Button = button;
			Build.Set(portrait, "_newIndicator", Build.Image("New", button.transform).gameObject);
			Build.Set(portrait, "_selectedIndicator", Build.Image("Selected", button.transform).gameObject);
		}
		Build.Set(picker, "_scrollbar", Build.UI("Scroll", t).AddComponent<Scrollbar>());
		Build.Set(picker, "_acceptButton", Build.Button("Accept", t, picker.OnAccept, "Accept"));
		Build.Button("Close", t, picker.Back, "Back");
		return picker;
	}

	/// <summary>The tutorial view, inside the HUD (so the player's show lists its hint and popup).</summary>
	static void TutorialView(Transform parent, IntervalParticleBehaviour interval, GameObject[] particles)
	{
		var view = Build.Comp<TutorialViewManager>("TutorialView", parent);
		var t = view.transform;

		var popup = Build.UI("TutorialPopup", t).AddComponent<TutorialInfoPopupBehaviour>();
		Build.Set(popup, "_tutorialTextField", Build.Text("TutorialText", popup.transform));
		Build.Set(popup, "_confirmButton", Build.Button("Confirm", popup.transform, null, "Confirm"));
		// The tutorial popup is deactivated only after its text and button are created and
		// assigned.
		popup.gameObject.SetActive(false);

		var hint = Build.Comp<TutorialHintBehaviour>("TutorialHint", t);
		var container = Build.UI("Hint", hint.transform);
		Build.Set(hint, "_hintText", Build.Text("HintText", container.transform));
		Build.Set(hint, "_hintAnimatorController", container.AddComponent<Animator>());
		Build.Set(hint, "_hintContainer", container);
		// The hint container is a separate child that starts hidden, while the TutorialHint object
		// itself stays active.
		container.SetActive(false);

		var panels = Build.Comp<TutorialPanelsManager>("TutorialPanels", t);
		// Field names are built from the side. For "Left" they are "_leftTutorialPanel",
		// "_leftTutorialPanelImage", "_leftTutorialPanelTapTapHandImage" and
		// "_leftTutorialPanelMarker"; a side with no matching field throws MissingFieldException.
		foreach (var side in new[] { "Left", "Center", "Right" })
		{
			var panel = Build.Image(side + "Panel", panels.transform);
			// The center panel is 150 wide and the side panels 400, all as tall as Screen.height
			// at build time.
			panel.rectTransform.sizeDelta = new Vector2(side == "Center" ? 150 : 400, Screen.height);
			var hand = Build.Image(side + "Hand", panel.transform);
			hand.rectTransform.sizeDelta = new Vector2(80, 80);
			var marker = Build.Image(side + "Marker", panel.transform);
			Build.Set(panels, "_" + side.ToLowerInvariant() + "TutorialPanel", panel.rectTransform);
			Build.Set(panels, "_" + side.ToLowerInvariant() + "TutorialPanelImage", panel);
			Build.Set(panels, "_" + side.ToLowerInvariant() + "TutorialPanelTapTapHandImage", hand);
			Build.Set(panels, "_" + side.ToLowerInvariant() + "TutorialPanelMarker", marker.gameObject);
			panel.gameObject.SetActive(false);
		}
		Build.Set(panels, "_tapTapHand", Build.Image("TapTapHand", panels.transform).gameObject);

		// The label's initial text is its translation key, which TranslateTextBehaviour
		// translates.
		var firstTap = Build.Label("FirstTapView", t, "TutorialInfoTapAnywhere").gameObject;
		firstTap.SetActive(false);

		Build.Set(view, "_tutorialInfoPopup", popup);
		Build.Set(view, "_tutorialHint", hint);
		Build.Set(view, "_tutorialPanelsManager", panels);
		Build.Set(view, "_firstTapView", firstTap);
		Build.Set(view, "_intervalParticlePrefab", interval);
		// This is the same particle array whose entries fill GamePlayScript's prefab fields.
		Build.Set(view, "_particlesPrefabs", particles);
	}
}
