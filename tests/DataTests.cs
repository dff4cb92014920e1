/*
 * Checks the data the game ships with: each mode's level list and its melodies, and the
 * translation files. Melodies are prepared through GamePlayScript's private PrepareTrack and
 * TransposeTo25Tones, called by reflection on a bare component, then checked for size, range and
 * step. The language tests set the LANG environment variable or write files into the localization
 * folder, then start LocalizationManager and read the pick and the translations it gives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.LocalizationSystem;
using UnityEngine;
using Xunit;

/// <summary>The shipped data: level lists with their melodies, and the translations.</summary>
public class DataTests
{
	[Fact]
	public void EveryLevelOfEveryModeHasANamedMelodyWithinTheLimits()
	{
		TestGame.Fresh();
		GameData.LoadSongsData();
		var game = Build.Comp<GamePlayScript>("GamePlay", null);
		var flags = BindingFlags.Instance | BindingFlags.NonPublic;
		// Both methods are private, so they are invoked by reflection.
		var prepareTrack = typeof(GamePlayScript).GetMethod("PrepareTrack", flags);
		var transpose = typeof(GamePlayScript).GetMethod("TransposeTo25Tones", flags);
		// There must be one song list per mode, each eMaxLevel long.
		Assert.Equal(GameData.eMaxMode, GameData.SongsData.Length);
		for (int mode = 0; mode < GameData.eMaxMode; mode++)
		{
			Assert.Equal(GameData.eMaxLevel, GameData.SongsData[mode].Length);
			for (int level = 0; level < GameData.eMaxLevel; level++)
			{
				var song = GameData.SongsData[mode][level];
				// Modes are shown counting from 1 in the failure message.
				var where = "mode " + (mode + 1) + " level " + level + " (" + song.FileName + ")";
				Assert.False(string.IsNullOrEmpty(song.SongName), where);
				Assert.False(string.IsNullOrEmpty(song.FileName), where);
				GameData.SelectedGalaxy = mode;
				GameData.SelectedLevel = level;
				// The rhythm modes also read the beat from the melody's first notes.
				Build.Set(game, "m_bVersionWithTempo", mode % 2 == 1);
				prepareTrack.Invoke(game, null);
				// The transposition must report 1, and the resulting melody must fit 25 tones: at
				// most 24 semitones from lowest to highest.
				Assert.True(1 == (int)transpose.Invoke(game, null), where);
				var notes = ((List<SoundItemData>)Build.Get(game, "m_CurrentMelody")).Select(n => n.m_nSoundIndex).ToList();
				Assert.True(notes.Count >= 2, where);
				Assert.True(notes.Max() - notes.Min() <= 24, where);
				// No step between neighbouring notes may reach nrOfTresholds.
				for (int i = 1; i < notes.Count; i++)
					Assert.True(Math.Abs(notes[i] - notes[i - 1]) < GameData.nrOfTresholds, where);
			}
		}
	}

	/// <summary>
	/// Rows: a saved Polski beats an English system; a Polish system gives Polski; a British one
	/// English; a saved language with no translation falls back to English.
	/// </summary>
	[Theory]
	[InlineData("Polski", "en_US.UTF-8", "Polski", "Opcje")]
	[InlineData(null, "pl_PL.UTF-8", "Polski", "Opcje")]
	[InlineData(null, "en_GB.UTF-8", "English", "Options")]
	[InlineData("Deutsch", "en_US.UTF-8", "English", "Options")]
	public void StartPicksTheSavedLanguageElseTheSystemOneElseEnglish(string saved, string system, string picked, string options)
	{
		// LANG is process-wide, so the old value is put back in the finally block.
		var lang = Environment.GetEnvironmentVariable("LANG");
		try
		{
			Environment.SetEnvironmentVariable("LANG", system);
			TestGame.Fresh();
			if (saved != null)
			{
				GameData.Init();
				GameData.CurrentLanguageName = saved;
				GameData.WriteData();
			}
			// The second Fresh keeps the first one's data folder, so the saved language is there
			// at start-up.
			var folder = Application.persistentDataPath;
			TestGame.Fresh();
			Application.persistentDataPath = folder;
			Player.Start();
			// Five seconds let start-up finish before the checks.
			TestGame.Run("wait 5");
			Assert.True(LocalizationManager.IsInitialized);
			Assert.Equal(picked, GameData.CurrentLanguageName);
			Assert.Equal(options, LocalizationManager.GetTranslation("MenuOptions"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", lang);
		}
	}

	[Fact]
	public void TranslationsComeFromTheShippedFilesAndSwitchWithTheLanguage()
	{
		TestGame.Fresh();
		GameData.CurrentLanguageName = "English";
		var english = LocalizationParameters.LocalizationFolderPath + "English.txt";
		Directory.CreateDirectory(LocalizationParameters.LocalizationFolderPath);
		// The edited English file is overwritten on Initialize by the shipped text, as the
		// assertion comparing it to the resource shows.
		File.WriteAllText(english, "LanguageName=English\nMenuOptions=Edited\n");
		// A further file with a blank line, an equals sign in a value and a key given twice.
		File.WriteAllText(LocalizationParameters.LocalizationFolderPath + "Extra.txt", "LanguageName=Extra\n\nMenuCredits=1 + 1 = 2\nMenuOptions=A\nMenuOptions=B\n");
		LocalizationManager.Initialize();
		Assert.Equal(Resources.Load<TextAsset>("Localization/English").text, File.ReadAllText(english));
		// The extra file joins the shipped languages.
		Assert.Equal(new[] { "English", "Extra", "Polski" }, LocalizationManager.GetAvailableLanguages().OrderBy(l => l));
		// Only the first equals sign splits key from value, and when a key is given twice the
		// later value wins.
		Assert.Equal("1 + 1 = 2", LocalizationManager.Localizations["Extra"]["MenuCredits"]);
		Assert.Equal("B", LocalizationManager.Localizations["Extra"]["MenuOptions"]);

		Assert.Equal("Options", LocalizationManager.GetTranslation("MenuOptions"));
		// An unknown key comes back trimmed of its spaces.
		Assert.Equal("NoSuchKey", LocalizationManager.GetTranslation(" NoSuchKey "));
		LocalizationManager.Localizations["English"]["TwoLines"] = "One/nTwo";
		// A literal "/n" in a value becomes a newline in the formatted translation.
		Assert.Equal("One" + Environment.NewLine + "Two", LocalizationManager.GetFormatedTranslation("TwoLines"));

		int changes = 0;
		LocalizationManager.LanguageChanged += () => changes++;
		// A change to a known language returns true, raises LanguageChanged once and stores the
		// name in GameData.
		Assert.True(LocalizationManager.ChangeLanguage("Polski"));
		Assert.Equal(1, changes);
		Assert.Equal("Polski", GameData.CurrentLanguageName);
		Assert.Equal("Opcje", LocalizationManager.GetTranslation("MenuOptions"));
		// An unknown language returns false and leaves the event count, the stored name and the
		// translations as they were.
		Assert.False(LocalizationManager.ChangeLanguage("Klingon"));
		Assert.Equal(1, changes);
		Assert.Equal("Polski", GameData.CurrentLanguageName);
		Assert.Equal("Opcje", LocalizationManager.GetTranslation("MenuOptions"));
	}
}
