using System;
using UnityEngine;

/// <summary>
/// The MainMenu scene: the main camera with SpaceCameraScript and its three views, MenuRoot, the menu music and
/// sound slots, the galaxy rotor with its four tapable galaxies, the logo, the character foreground and the menu
/// panels (MainMenuScenePanels.cs).
/// Galaxy i (0-3) stands on the rotor so that the rotor turned to i * 90 degrees brings it to the front, at the
/// middle of the screen (640, 360) seen from the galaxy selection view; its info marker is at (748, 468). The
/// galaxies on either side are at about (856, 378) and (424, 378).
/// </summary>
public static partial class MainMenuScene
{
	/// <summary>The clips of AudioSourcesManager's 17 slots, in its order; AudioNames names four of them.</summary>
	static readonly string[] SoundNames =
	{
		"MenuMusic", "OpenPopup1", "OpenPopup2", "Click1", "Click2", "Back", "Close", "Start", "ButtonClickSuccess",
		"Button", "SelectGalaxy", "SelectLevel", "ButtonClickFail", "DDStoneTapSuccess", "KeyboardDel", "StartFadeIn",
		"RocketRotorSound01",
	};

	const float GalaxyDistance = 3f;

	public static void Create()
	{
		var camera = Build.MainCamera("Main Camera", new Vector3(0, 6, -10));
		var space = camera.gameObject.AddComponent<SpaceCameraScript>();
		space.m_startView = Build.Obj("StartView", null).transform;
		space.m_startView.position = new Vector3(0, 6, -10);
		space.m_selectGalaxyView = Build.Obj("SelectGalaxyView", null).transform;
		space.m_selectGalaxyView.position = new Vector3(0, 0, -10);
		space.m_galaxyView = Build.Obj("GalaxyView", null).transform;
		space.m_galaxyView.position = new Vector3(0, -6, -10);

		var audio = AudioManager();
		var rotor = Rotor(camera, audio);
		space.m_rotor = rotor;

		var logo = Build.Comp<SuperNovaLogoScript>("SuperNovaLogo", null);
		logo.transform.position = new Vector3(0, 3.5f, 0);
		logo.gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("SuperNovaLogo");
		logo.animFadeIn = Build.Curve(0, 1);
		logo.animFadeInDelay = 1f;

		Foreground(camera);

		var canvas = Build.Canvas("MenuCanvas", camera);
		var overlay = Build.UI("StartScreenOverlay", canvas.transform).AddComponent<CanvasGroup>();
		Build.Image("GameTitle", overlay.transform);
		overlay.gameObject.SetActive(false);
		space.m_startScreenOverlay = overlay;

		var root = Build.Comp<MenuRoot>("MenuRoot", null);
		root.m_camera = space;
		var stars = Build.Obj("StarsParticles", root.transform).AddComponent<ParticleSystem>();
		var nebula = Build.Obj("NebulaParticles", root.transform).AddComponent<ParticleSystem>();
		Build.Set(root, "_sceneParticleSystems", new[] { stars, nebula });

		Panels(canvas.transform, root, space, rotor, logo, audio);
	}

	/// <summary>The menu music (plays on awake, follows the music volume) and a prefab for each sound slot.</summary>
	static AudioSourcesManager AudioManager()
	{
		var go = Build.Obj("AudioSourcesManager", null);
		var music = go.AddComponent<AudioSource>();
		music.clip = AudioClip.Create(SoundNames[0], 120f);
		music.loop = true;
		var manager = go.AddComponent<AudioSourcesManager>();
		manager.soundObjects = Array.ConvertAll(SoundNames, Build.SoundPrefab);
		return manager;
	}

	/// <summary>
	/// The rotor at the origin; its child spins the galaxies in and out. Galaxy i sits at a quarter turn i back,
	/// facing the camera when in front; front ones are lower and larger (altitude and scale curves over the angle).
	/// </summary>
	static GalaxyRotorScript Rotor(Camera camera, AudioSourcesManager audio)
	{
		var rotor = Build.Comp<GalaxyRotorScript>("GalaxyRotor", null);
		rotor.spaceCamera = camera;
		rotor.audioManager = audio;
		var spin = Build.Obj("GalaxyRotorSpin", rotor.transform);
		var fade = spin.AddComponent<FadeInOutRotateScript>();
		fade.animFadeIn = Build.Curve(-90, 0);
		fade.animFadeOut = Build.Curve(0, 90);
		fade.animFadeInTime = 1f;
		fade.animFadeOutTime = 0.5f;
		rotor.childObjectWithAnimator = spin;

		rotor.galaxyObjects = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			var turn = Quaternion.Euler(0, -90 * i, 0);
			var go = Build.Obj("Galaxy" + (i + 1), spin.transform);
			go.tag = "Galaxy_" + (i + 1);
			go.transform.localPosition = turn * new Vector3(0, 0, -GalaxyDistance);
			go.transform.localRotation = turn;
			go.AddComponent<SphereCollider>().radius = 1f;
			var galaxy = go.AddComponent<GalaxyObjectScript>();
			galaxy.galaxyIndex = i;
			galaxy.parentObject = rotor.gameObject;
			galaxy.curveAltitude = Build.Curve(0.5f, 1.5f);
			galaxy.scaleAltitude = 1f;
			galaxy.curveScale = Build.Curve(0, -1);
			galaxy.scaleScale = 1f;
			galaxy.animFadeInOut = Build.Curve(0, 1);
			galaxy.animFadeInTime = 1f;
			galaxy.animFadeOutTime = 0.5f;
			galaxy.meshOn = Mesh("MeshOn", go.transform);
			galaxy.meshOff = Mesh("MeshOff", go.transform);
			galaxy.meshNew = Mesh("MeshNew", go.transform);
			galaxy.glowParticle = Build.Obj("Glow", go.transform, typeof(ParticleSystem));
			galaxy.particle1 = Build.Obj("Dust", go.transform).AddComponent<ParticleSystem>();
			rotor.galaxyObjects[i] = go;

			var info = Build.Obj("Galaxy" + (i + 1) + "Info", go.transform);
			info.tag = "Galaxy_Info_" + (i + 1);
			info.transform.localPosition = new Vector3(1.5f, 1.5f, 0);
			info.AddComponent<SphereCollider>().radius = 0.5f;
			Mesh("InfoMesh", info.transform);
		}
		return rotor;
	}

	static GameObject Mesh(string name, Transform parent)
	{
		var go = Build.Obj(name, parent);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>In front of the camera: a slot per character (and per locked one) and their placeholder prefabs.</summary>
	static void Foreground(Camera camera)
	{
		var foreground = Build.Comp<CameraForegroundScript>("CameraForeground", camera.transform);
		foreground.transform.localPosition = new Vector3(0, 0, 5);
		int n = GameData.eMaxInstruments;
		foreground.animCharacterObjects = new GameObject[n];
		foreground._charactersLockedAnimations = new GameObject[n];
		foreground.transformCharacterObjects = new Transform[n];
		foreground._lockedCharactersSlots = new Transform[n];
		for (int i = 0; i < n; i++)
		{
			foreground.animCharacterObjects[i] = Build.Prefab("CharacterAnimation" + (i + 1), typeof(Animator), typeof(SpriteRenderer));
			foreground._charactersLockedAnimations[i] = Build.Prefab("LockedCharacterAnimation" + (i + 1), typeof(Animator), typeof(SpriteRenderer));
			foreground.transformCharacterObjects[i] = Build.Obj("Slot" + (i + 1), foreground.transform).transform;
			foreground.transformCharacterObjects[i].localPosition = new Vector3(0, -1.5f, 0);
			foreground._lockedCharactersSlots[i] = Build.Obj("LockedSlot" + (i + 1), foreground.transform).transform;
			foreground._lockedCharactersSlots[i].localPosition = new Vector3(0, -1.5f, 0);
		}
	}
}
