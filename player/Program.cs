/*
 * Drives the game from text commands instead of a real device: Main registers the scene builders,
 * loads the Splash scene, then runs one command per line from standard input until input ends or a
 * quit is requested. Execute splits each line into words and hands it to a handler, mostly wrapped
 * in Host.Frame calls. Click and Slide act on scene objects found by name. Tap and Drag feed
 * pointer positions to TouchManager across several frames. Show writes out the visible panels'
 * texts and controls.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TouchScript;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays Unity's part. It registers a builder for each scene, loads the Splash scene as the game does,
/// then reads commands, one a line, from standard input (see README).
/// </summary>
public static class Player
{
	public static void Main(string[] args)
	{
		Start();
		string line;
		// The loop ends when input runs out or once a command has requested the quit; Shutdown
		// below runs in both cases.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			Execute(line);
		Host.Shutdown();
	}

	/// <summary>Registers the scene builders and loads the first scene.</summary>
	public static void Start()
	{
		Host.Scenes[SceneNames.SplashScene] = StartScenes.Splash;
		Host.Scenes[SceneNames.LoadingScene] = StartScenes.Loading;
		Host.Scenes[SceneNames.MainMenu] = MainMenuScene.Create;
		Host.Scenes[SceneNames.GameplayScene] = GameplayScene.Create;
		Host.LoadScene(SceneNames.SplashScene, false);
	}

	/// <summary>Runs one command; false once the game has quit.</summary>
	public static bool Execute(string line)
	{
		// A null separator list splits on any whitespace, and dropping empty entries keeps runs of
		// spaces from making empty words, so a blank line gives no words.
		var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped without touching the host.
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		try
		{
			switch (words[0])
			{
				case "click": Host.Frame(() => Click(words[1])); break;
				case "slide": Host.Frame(() => Slide(words[1], Number(words[2]))); break;
				case "tap": Tap(Number(words[1]), Number(words[2])); break;
				case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
				// Key names are matched ignoring case, so "escape" and "Escape" both work; an
				// unknown name throws ArgumentException, which is reported as a bad argument.
				case "key": Host.Frame(() => Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true))); break;
				case "wait": Host.Run(Number(words[1])); break;
				case "show": Host.Output(Show()); break;
				case "quit": Host.Shutdown(); break;
				default: Host.Output("unknown command: " + words[0]); break;
			}
		}
		catch (IndexOutOfRangeException) { Host.Output("missing argument: " + line); }
		catch (FormatException) { Host.Output("bad number: " + line); }
		catch (ArgumentException) { Host.Output("bad argument: " + line); }
		// False tells the caller to stop, whether the quit came from this command or an earlier
		// one.
		return !Host.QuitRequested;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same on every locale; text that is not a number
	/// throws FormatException.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Presses the active control of that name; a disabled or inactive one ignores the press.</summary>
	static void Click(string name)
	{
		// FindObjectsOfType returns only active objects, so an inactive object is reported as
		// missing; when several share the name, the first one returned wins.
		var target = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name);
		if (target == null) { Host.Output("nothing active named " + name); return; }
		var data = new PointerEventData(EventSystem.current);
		// Only click handlers on the object itself are called, not those on its children.
		foreach (var handler in target.GetComponents<IPointerClickHandler>())
			if (((Behaviour)handler).enabled) handler.OnPointerClick(data);
	}

	static void Slide(string name, float value)
	{
		var slider = Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == name);
		if (slider == null) { Host.Output("no active slider named " + name); return; }
		// A slider that is not interactable keeps its value, and nothing is reported.
		if (slider.IsInteractable()) slider.value = value;
	}

	static void Tap(float x, float y)
	{
		var p = new Vector2(x, y);
		// Press and release come in separate frames at the same point, so the release lands over
		// the object the press hit.
		Host.Frame(() => { Input.PressMouse(0, p); TouchManager.Instance.BeginTouch(0, p); });
		Host.Frame(() => TouchManager.Instance.EndTouch(0, p));
	}

	static void Drag(float x1, float y1, float x2, float y2)
	{
		const int steps = 5;
		Host.Frame(() => { Input.PressMouse(0, new Vector2(x1, y1)); TouchManager.Instance.BeginTouch(0, new Vector2(x1, y1)); });
		for (int i = 1; i <= steps; i++)
		{
			// Each step moves a fifth of the way: from (0,0) to (100,50), step 1 gives (20,10) and
			// step 5 gives (100,50). A drag therefore takes seven frames: down, five moves, up.
			var p = new Vector2(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
			// p is declared inside the loop, so each lambda captures its own point.
			Host.Frame(() => TouchManager.Instance.MoveTouch(0, p));
		}
		Host.Frame(() => TouchManager.Instance.EndTouch(0, new Vector2(x2, y2)));
	}

	/// <summary>The active panels with their texts and button names, and the current panel.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		foreach (var panel in Object.FindObjectsOfType<GenericPanel>())
		{
			sb.AppendLine("panel " + panel.name);
			foreach (var text in panel.GetComponentsInChildren<Text>())
				if (text.text != "" && text.GetComponentInParent<GenericPanel>() == panel)
					sb.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
			var buttons = panel.GetComponentsInChildren<Selectable>()
				.Where(b => (b is Button || b is Toggle || b is Slider) && b.GetComponentInParent<GenericPanel>() == panel)
				.Select(b => b is Slider ? b.name + "=" + ((Slider)b).value.ToString("0.##", CultureInfo.InvariantCulture) : b is Toggle && ((Toggle)b).isOn ? b.name + "(on)" : b.name);
			var list = string.Join(" ", buttons);
			// A panel with no buttons, toggles or sliders gets no buttons line.
			if (list != "") sb.AppendLine("  buttons: " + list);
		}
		// The last line has no trailing newline.
		sb.Append("current panel: " + (GenericPanel.CurrentPanel != null ? GenericPanel.CurrentPanel.name : "none"));
		return sb.ToString();
	}
}
