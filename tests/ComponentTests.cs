/*
 * Tests the game's small components one at a time on objects built in a fresh test game. Each test
 * begins with TestGame.Fresh, moves simulated time with Host.Run or Host.Frame, then checks
 * transforms, renderers, particle systems or UI text. Add and Off let a test fill serialized
 * fields before the component wakes, Near compares vectors by distance, and FittedSprite supplies
 * a camera-sized scene for the screen-fitted sprites. Several tests set Time.timeScale to zero to
 * show that a component keeps moving in unscaled time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The small components: effects, motion, particles, screen-fitted sprites, paths, UI bits.</summary>
public class ComponentTests
{
	/// <summary>Adds the component and fills its fields (name, value pairs) as the inspector does.</summary>
	internal static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		// Fields are read in pairs, a name at each even index and its value after it, so an odd
		// count throws on fields[i + 1].
		var c = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) Build.Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	/// <summary>An object made inactive, so that its components wake with their fields filled.</summary>
	internal static GameObject Off(string name, params Type[] components)
	{
		var go = Build.Obj(name, null, components);
		// Unity runs Awake only once an inactive object is activated, so the caller can fill
		// fields with Add before the component wakes.
		go.SetActive(false);
		return go;
	}

	internal static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		// Passes when the distance between the vectors is under the tolerance, 0.001 by default;
		// the message prints both vectors component by component.
		Assert.True((expected - actual).magnitude < tolerance, $"expected {expected.x},{expected.y},{expected.z} got {actual.x},{actual.y},{actual.z}");
	}

	/// <summary>A sprite of 1 x 1 world units with the component; the main camera sees 17.78 x 10 units.</summary>
	static T FittedSprite<T>(string name) where T : Component
	{
		// A camera is created only when none exists, so several fitted sprites in one test share
		// the same view.
		if (Camera.main == null) Build.MainCamera("Main Camera", new Vector3(0, 0, -10));
		var sr = Build.Comp<SpriteRenderer>(name, null);
		sr.sprite = Build.Sprite(name);
		// The sprite is given a 100 x 100 pixel texture.
		sr.sprite.texture = new Texture2D(100, 100);
		return sr.gameObject.AddComponent<T>();
	}

	[Fact]
	public void FadeInOutScaleFollowsItsCurvesAfterTheDelayAndStops()
	{
		TestGame.Fresh();
		// Both curves run from 0 to 1 over one second.
		var fade = Add<FadeInOutScaleScript>(Build.Obj("Logo", null), "animFadeIn", Build.Curve(0, 1), "animFadeOut", Build.Curve(0, 1), "animFadeInTime", 1f, "animFadeOutTime", 1f);
		var t = fade.transform;
		// During the 0.5 s delay the scale stays zero; at 1.0 s the fade-in is half done, so the
		// scale is about 0.5.
		fade.StartFadeIn(0.5f);
		Host.Run(0.4f);
		Assert.Equal(Vector3.zero, t.localScale);
		Host.Run(0.6f);
		Assert.InRange(t.localScale.x, 0.45f, 0.55f);
		// At 1.6 s the fade-in has ended at scale one.
		Host.Run(0.6f);
		Assert.Equal(Vector3.one, t.localScale);
		// The scale set here survives the next frame, which shows the fade has stopped writing to
		// the transform.
		fade.SetScale(0.3f);
		Host.Run(0.1f);
		Assert.Equal(0.3f, t.localScale.y);
		// The fade-out uses the same 0-to-1 curve, yet the test expects it to hold one through its
		// 0.2 s delay, pass 0.5 halfway and end at zero.
		fade.StartFadeOut(0.2f);
		Host.Run(0.1f);
		Assert.Equal(Vector3.one, t.localScale);
		Host.Run(0.6f);
		Assert.InRange(t.localScale.x, 0.45f, 0.55f);
		Host.Run(0.6f);
		Assert.Equal(Vector3.zero, t.localScale);
	}

	[Fact]
	public void FadeInOutRotateHoldsTheFirstValueThroughTheDelayThenFollowsItsCurveAndStops()
	{
		TestGame.Fresh();
		var fade = Add<FadeInOutRotateScript>(Build.Obj("Galaxy", null), "animFadeIn", Build.Curve(10, 90), "animFadeOut", Build.Curve(90, 30), "animFadeInTime", 1f, "animFadeOutTime", 1f);
		var t = fade.transform;
		// The rotation holds the curve's first value, 10 degrees, through the delay, passes about
		// 50 at the curve's middle and ends at 90.
		fade.StartFadeIn(0.5f);
		Host.Run(0.4f);
		Assert.InRange(t.localEulerAngles.y, 9.9f, 10.1f);
		Host.Run(0.6f);
		Assert.InRange(t.localEulerAngles.y, 46f, 54f);
		Host.Run(0.6f);
		Assert.InRange(t.localEulerAngles.y, 89.9f, 90.1f);
		// A manual angle that holds after the fade ends shows the component no longer writes to
		// the rotation.
		t.localEulerAngles = new Vector3(0, 5, 0);
		Host.Run(0.1f);
		Assert.InRange(t.localEulerAngles.y, 4.9f, 5.1f);
		// With no delay, the fade-out from 90 to 30 reaches about 60 after half a second and ends
		// at 30; x stays 0, so only y turns.
		fade.StartFadeOut(0);
		Host.Run(0.5f);
		Assert.InRange(t.localEulerAngles.y, 57f, 63f);
		Host.Run(0.6f);
		Assert.InRange(t.localEulerAngles.y, 29.9f, 30.1f);
		Assert.Equal(0f, t.localEulerAngles.x);
	}

	[Fact]
	public void LoopRotationsTurnByDegreesPerSecondEvenWhilePaused()
	{
		TestGame.Fresh();
		// LoopRotateScript has no fields set, so the expected 30 degrees per second about y comes
		// from its defaults.
		var y = Add<LoopRotateScript>(Build.Obj("Y", null));
		var x = Add<LoopRotateXYZScript>(Build.Obj("X", null), "anglePerSecondX", 20f);
		var z = Add<LoopRotateXYZScript>(Build.Obj("Z", null), "anglePerSecondZ", 45f);
		// Time is stopped, so the one-second turns prove the rotations run on unscaled time.
		Time.timeScale = 0;
		Host.Run(1);
		Near(new Vector3(0, 30, 0), y.transform.eulerAngles, 0.05f);
		Near(new Vector3(20, 0, 0), x.transform.eulerAngles, 0.05f);
		Near(new Vector3(0, 0, 45), z.transform.eulerAngles, 0.05f);
	}

	[Fact]
	public void MoveAndRepeatMovesThenSnapsBackToItsStart()
	{
		TestGame.Fresh();
		var go = Build.Obj("Comet", null);
		go.transform.position = new Vector3(3, 1, 0);
		// At speed 2 along x the comet reaches x = 4 after 0.5 s; at 1 s it snaps back to x = 3
		// and then moves on for 0.1 s, to about 3.2.
		Add<MoveAndRepeat>(go, "resetAfterSeconds", 1f, "speed", 2f, "moveVector", Vector3.right);
		Host.Run(0.5f);
		Near(new Vector3(4, 1, 0), go.transform.position);
		Host.Run(0.6f);
		// The range allows for the frame step around the reset.
		Assert.InRange(go.transform.position.x, 3.1f, 3.25f);
		Assert.Equal(1f, go.transform.position.y);
	}

	[Fact]
	public void CameraFacingBillboardPointsItsForwardAwayFromTheCamera()
	{
		TestGame.Fresh();
		var cam = Build.MainCamera("Main Camera", new Vector3(0, 0, -10));
		var board = Add<CameraFacingBillboard>(Build.Obj("Board", null), "m_Camera", cam);
		board.transform.position = new Vector3(2, 1, 0);
		Host.Frame();
		// The board at (2, 1, 0) faces along the camera-to-board direction, away from the camera
		// at (0, 0, -10).
		Near((board.transform.position - cam.transform.position).normalized, board.transform.forward);
	}

	[Fact]
	public void TwitchMotionStaysInItsBoxAroundTheStartAndHoldsAnAxisWithNoRange()
	{
		TestGame.Fresh();
		// A fixed seed makes the random twitches the same on every run.
		UnityEngine.Random.InitState(7);
		var start = new Vector3(1, 2, 3);
		var go = Build.Obj("Character", null);
		go.transform.position = start;
		go.AddComponent<TwitchMotionController>();
		Time.timeScale = 0;
		// Twenty one-second steps with time stopped: each position must keep x and stay within ±1
		// on y and ±2 on z of the start.
		for (int i = 0; i < 20; i++)
		{
			Host.Run(1);
			var d = go.transform.position - start;
			Assert.Equal(0f, d.x);
			Assert.InRange(d.y, -1f, 1f);
			Assert.InRange(d.z, -2f, 2f);
		}
		// The character must still have moved at least once, with the game paused.
		Assert.NotEqual(start, go.transform.position);
	}

	[Fact]
	public void IntervalParticleIsGreenForAGoodIntervalRedAndScaledForAMiss()
	{
		TestGame.Fresh();
		var ps = Build.Obj("IntervalParticle", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		var particle = Add<IntervalParticleBehaviour>(ps.gameObject, "_particleSystem", ps);
		// With no argument the particle is green, at size 1 and playing; an argument of 0.5 makes
		// it red at size 0.5.
		particle.InitializeParticle();
		Assert.Equal(Color.green, ps.startColor);
		Assert.Equal(1f, ps.startSize);
		Assert.True(ps.isPlaying);
		particle.InitializeParticle(0.5f);
		Assert.Equal(Color.red, ps.startColor);
		Assert.Equal(0.5f, ps.startSize);
	}

	[Fact]
	public void ParticleColorTurnsHsbIntoTheSystemsStartColour()
	{
		TestGame.Fresh();
		// Built inactive so that particleObject is set before the component wakes.
		var go = Off("Particles", typeof(ParticleSystem));
		var colour = Add<ParticleColorScript>(go, "particleObject", go);
		go.SetActive(true);
		// Hue 0.5 at full saturation and brightness is cyan.
		colour.SetHSBColor(0.5f, 1, 1);
		Host.Frame();
		Assert.Equal(Color.cyan, go.GetComponent<ParticleSystem>().startColor);
		// With zero saturation the hue has no effect, so brightness 0.5 gives a mid grey.
		colour.SetHSBColor(0.3f, 0, 0.5f);
		Host.Frame();
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), go.GetComponent<ParticleSystem>().startColor);
	}

	/// <summary>
	/// Both particle components are held to the same rule.
	/// </summary>
	[Theory]
	[InlineData(typeof(NotesParticle))]
	[InlineData(typeof(TonesParticleManager))]
	public void ToneParticlesTakeTheTonesMaterialAndIgnoreTonesOutOfRange(Type type)
	{
		TestGame.Fresh();
		var go = Build.Obj("Note", null);
		var main = Build.Comp<ParticleSystemRenderer>("Main", go.transform);
		var back = Build.Comp<ParticleSystemRenderer>("Background", go.transform);
		var materials = new[] { new Material { name = "Tone0" }, new Material { name = "Tone1" } };
		var notes = go.AddComponent(type);
		Build.Set(notes, "_notesMaterials", materials);
		Build.Set(notes, "_mainParticleSystem", main);
		Build.Set(notes, "_backgorundParticleSystem", back);
		// Only indexes 0 and 1 have materials, so tone 1 is applied while 2 and -1 leave Tone1 on
		// both renderers.
		foreach (var tone in new[] { 1, 2, -1 })
			type.GetMethod("Initialize").Invoke(notes, new object[] { tone });
		Assert.Same(materials[1], main.material);
		Assert.Same(materials[1], back.material);
	}

	[Fact]
	public void UnTimeScaledParticleSystemSimulatesInUnscaledTime()
	{
		TestGame.Fresh();
		var ps = Build.Obj("Stars", null, typeof(ParticleSystem), typeof(UnTimeScaledParticleSystem)).GetComponent<ParticleSystem>();
		// The particle time advances by half a second while the game is paused.
		Time.timeScale = 0;
		Host.Run(0.5f);
		Assert.InRange(ps.time, 0.49f, 0.51f);
	}

	[Fact]
	public void ParticleUIPutsTheRendererOnTheUISortingLayer()
	{
		TestGame.Fresh();
		var go = Build.Obj("Sparks", null, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(ParticleUIScript));
		Host.Frame();
		Assert.Equal("UI", go.GetComponent<Renderer>().sortingLayerName);
	}

	[Fact]
	public void ScreenFittedSpritesSizeToTheCameraView()
	{
		TestGame.Fresh();
		// The view is 1280 x 720 pixels at 72 pixels per world unit, so it shows 17.78 x 10 units.
		var background = FittedSprite<ScaledObjectScript>("Background");
		var tone = FittedSprite<ToneObjectScript>("Tone");
		var grid = FittedSprite<GridObjectScript>("Grid");
		Host.Frame();
		tone.Init(2, 0.1f);
		grid.SetTransform(1, 2, 0.25f, 1, 0, 0);
		// The background stretches over the whole view.
		Near(new Vector3(1280 / 72f, 10, 1), background.transform.localScale);
		// The tone becomes a square of 128 px per side, 128 / 72 units, placed at (2, 0, -8).
		Near(new Vector3(128 / 72f, 128 / 72f, 1), tone.transform.localScale);
		Near(new Vector3(2, 0, -8), tone.transform.position);
		// A grid width of 0.25 is a quarter of the screen, 320 px, at full view height, placed at
		// the given (1, 2).
		Near(new Vector3(320 / 72f, 10, 1), grid.transform.localScale);
		Near(new Vector3(1, 2, 0), grid.transform.position);
	}

	/// <summary>
	/// Outside the interval version the alpha stays 1; in it, each row gives the alpha window
	/// expected for a grid mode after the given time.
	/// </summary>
	[Theory]
	[InlineData(false, 2, 1f, 1f, 1f)]
	[InlineData(true, 2, 0.1f, 0.2f, 0.2f)]
	[InlineData(true, 1, 0.5f, 0f, 0f)]
	[InlineData(true, 1, 2f, 0.02f, 0.09f)]
	[InlineData(true, 0, 0.04f, 0.1f, 0.1f)]
	[InlineData(true, 0, 1f, 0.01f, 0.09f)]
	public void GridAlphaFollowsTheGridModeInTheIntervalVersionOnly(bool interval, int mode, float seconds, float min, float max)
	{
		TestGame.Fresh();
		GameData.m_bIntervalVersion = interval;
		GameData.m_nGridMode = mode;
		var grid = FittedSprite<GridObjectScript>("Grid");
		grid.SetTransform(0, 0, 0.25f, 1, 0, 0);
		Host.Run(seconds);
		Assert.InRange(grid.GetComponent<SpriteRenderer>().color.a, min, max);
	}

	[Fact]
	public void PathCollectsItsChainClampsNodeAndTAndGivesPositionsBetweenNodes()
	{
		TestGame.Fresh();
		var nodes = new PathElementScript[3];
		var positions = new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 10, 0) };
		// Nodes are made from last to first, so each next node exists when the one before it is
		// linked to it.
		for (int i = 2; i >= 0; i--)
		{
			nodes[i] = Build.Comp<PathElementScript>("Node" + i, null);
			nodes[i].transform.position = positions[i];
			if (i < 2) nodes[i].next = nodes[i + 1];
		}
		var path = Add<PathScript>(Build.Obj("Path", null), "firstPathNode", nodes[0], "maxValue", 1f);
		Host.Frame();
		// The chain from the first node is three long, and every node is deactivated once it is
		// collected.
		Assert.Equal(3, path.GetSize());
		Assert.All(nodes, n => Assert.False(n.gameObject.activeSelf));
		// Node -1 clamps to 0, and a quarter of the way from (0, 0, 0) to (10, 0, 0) is x = 2.5.
		path.SetCurrentNode(-1);
		path.SetT(0.25f);
		Assert.Equal(0, path.GetCurrentNode());
		Near(new Vector3(2.5f, 0, 0), path.GetCurrentPosition());
		// T clamps to maxValue, 1, and to 0 below.
		path.AddT(5);
		Assert.Equal(1f, path.GetCurrentT());
		path.SetT(-1);
		Assert.Equal(0f, path.GetCurrentT());
		// Halfway along the second segment, from (10, 0, 0) to (10, 10, 0), is (10, 5, 0).
		path.SetCurrentNode(1);
		path.AddT(0.5f);
		Near(new Vector3(10, 5, 0), path.GetCurrentPosition());
		// Node 9 clamps to the last node, 2, whose position is the node's own whatever t is.
		path.SetCurrentNode(9);
		path.SetT(0.5f);
		Assert.Equal(2, path.GetCurrentNode());
		Near(positions[2], path.GetCurrentPosition());
	}

	[Fact]
	public void SpriteCyclerCyclesItsSpritesEveryFrameTimeWhileEnabled()
	{
		TestGame.Fresh();
		var go = Build.UI("Spinner", null);
		// Built inactive so that _stateSprites is filled before the component is enabled.
		go.SetActive(false);
		var image = go.AddComponent<Image>();
		var sprites = Build.Sprites("Frame", 3);
		Add<SpriteCyclerBehaviour>(go, "_stateSprites", sprites);
		// Enabling shows the first sprite; each step of 0.52 s moves one frame on.
		go.SetActive(true);
		Assert.Same(sprites[0], image.sprite);
		Host.Run(0.52f);
		Assert.Same(sprites[1], image.sprite);
		Host.Run(0.52f);
		Assert.Same(sprites[2], image.sprite);
		// While disabled the sprite stays put, and enabling again starts over at the first sprite.
		go.SetActive(false);
		Host.Run(2);
		Assert.Same(sprites[2], image.sprite);
		go.SetActive(true);
		Assert.Same(sprites[0], image.sprite);
	}

	[Fact]
	public void SwitchToggleSwapsItsImagesOnEachClick()
	{
		TestGame.Fresh();
		var go = Build.UI("SoundSwitch", null);
		var on = Build.Image("On", go.transform).gameObject;
		var off = Build.Image("Off", go.transform).gameObject;
		Add<SwitchToggleBehaviour>(go, "_firstToggleImage", on, "_secondToggleImage", off);
		Host.Frame();
		// The first image starts shown, and each click swaps which of the two is active.
		Assert.True(on.activeSelf && !off.activeSelf);
		TestGame.Run("click SoundSwitch");
		Assert.True(!on.activeSelf && off.activeSelf);
		TestGame.Run("click SoundSwitch");
		Assert.True(on.activeSelf && !off.activeSelf);
	}

	[Fact]
	public void PlanetChoiceCharacterIconShowsTheUnlockedCharactersIcon()
	{
		TestGame.Fresh();
		var renderer = Build.Comp<MeshRenderer>("CharacterIcon", null);
		var icon = Add<PlanetChoiceCharacterIconScript>(renderer.gameObject, "_iconMeshRenderer", renderer);
		var unlocked = Build.Sprites("Character", 13);
		// Thirteen unlocked and thirteen locked sprites are passed in.
		icon.Initialize(unlocked, Build.Sprites("Locked", 13));
		icon.SetIcon(3);
		// Character 3 uses the texture of unlocked sprite 3.
		Assert.Same(unlocked[3].texture, renderer.material.mainTexture);
	}

	[Fact]
	public void FpsWritesItsCounterOncePerInterval()
	{
		TestGame.Fresh();
		var text = Build.Text("FPS", null);
		text.gameObject.AddComponent<FPS>();
		// Nothing is written during the first second; by 1.1 s the test host's 50 frames per
		// second appear.
		Host.Run(0.9f);
		Assert.Equal("", text.text);
		Host.Run(0.2f);
		Assert.Equal("FPS: 50", text.text);
		// The static format string carries the current, minimum and maximum counts.
		Assert.StartsWith("(Curr:50 Min:50 Max:50) FPS", FPS.format);
		text.text = "";
		// The text is cleared and half a second is not a full interval, so nothing new is written.
		Host.Run(0.5f);
		Assert.Equal("", text.text);
		// Frames with the game paused count at their real rate.
		Time.timeScale = 0;
		Host.Run(0.1f);
		Time.timeScale = 1;
		Host.Run(0.6f);
		Assert.Equal("FPS: 50", text.text);
	}
}
