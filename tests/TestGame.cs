using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.LocalizationSystem;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as Unity scripts do: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the game for each test: empty engine, a new player folder, statics as at launch.</summary>
public static class TestGame
{
	public static readonly List<string> Output = new List<string>();

	/// <summary>Everything as at a fresh launch, with no scene loaded.</summary>
	public static void Fresh()
	{
		Host.Reset();
		Output.Clear();
		Host.Output = Output.Add;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "eartraining-test-" + Guid.NewGuid().ToString("N"));
		Application.isEditor = false;
		ResetStatics(typeof(GameData));
		ResetStatics(typeof(GenericPanel));
		ResetStatics(typeof(LanguagePack));
		LocalizationManager.IsInitialized = false;
		LocalizationManager.Localizations = null;
		Build.Set(typeof(LocalizationManager), "LanguageChanged", null);
	}

	static readonly Dictionary<System.Reflection.FieldInfo, object> s_initial = new Dictionary<System.Reflection.FieldInfo, object>();

	static TestGame()
	{
		// Taken before any test runs game code: the statics as a new process has them.
		foreach (var type in new[] { typeof(GameData), typeof(GenericPanel), typeof(LanguagePack) })
			foreach (var f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) s_initial[f] = f.GetValue(null);
	}

	/// <summary>Puts the type's statics back as a new process has them.</summary>
	public static void ResetStatics(Type type)
	{
		foreach (var pair in s_initial)
		{
			if (pair.Key.DeclaringType != type) continue;
			object v = pair.Value;
			if (v is Array) v = ((Array)v).Clone();
			else if (v is System.Collections.IList) v = Activator.CreateInstance(v.GetType(), v);
			pair.Key.SetValue(null, v);
		}
	}

	/// <summary>Starts the player at the Splash scene and runs the commands.</summary>
	public static void Start(params string[] commands)
	{
		Fresh();
		Player.Start();
		Run(commands);
	}

	public static void Run(params string[] commands)
	{
		foreach (var c in commands) Player.Execute(c);
	}

	/// <summary>Splash, loading, and the main menu in.</summary>
	public static void ToMainMenu() { Start("wait 5"); }

	public static T Find<T>(string name) where T : Component
	{
		foreach (var c in UnityEngine.Object.FindObjectsOfType<T>())
			if (c.name == name) return c;
		return null;
	}

	public static bool Printed(string line) { return Output.Contains(line); }
}
