/*
 * Options panel that loads the available languages and the current volumes on Open and writes
 * slider changes straight into GameData. It cycles the language on each button press and saves
 * game data when it closes.
 */
using System;
using Assets.Scripts.Extensions;
using Assets.Scripts.LocalizationSystem;

using UnityEngine;
using UnityEngine.UI;

public class OptionsScreen : GenericPanel
{
	public Image languageImage;
	public Text languageText;

	public Slider musicVolume;
	public Slider soundVolume;

	public Sprite[] languageSprites;
	public String[] languageNames;

	private int m_nCurrentLanguage;

	public override void Open(float fDelay)
	{
		base.Open(fDelay);

		languageNames = LocalizationManager.GetAvailableLanguages();
		m_nCurrentLanguage = languageNames.IndexOf(GameData.CurrentLanguageName);
		SetupLanguageChangeButton(m_nCurrentLanguage);

		// The volumes persist only through the WriteData call in Back.
		musicVolume.value = GameData.m_fMusicVolume;
		soundVolume.value = GameData.m_fSoundVolume;
	}

	public void OnMusicSliderChange()
	{
		GameData.m_fMusicVolume = musicVolume.value;
	}

	public void OnSoundSliderChange()
	{
		GameData.m_fSoundVolume = soundVolume.value;
	}

	public void OnEditLanguage()
	{
		++m_nCurrentLanguage;
		// Wraps past the last language; with three languages, index 2 becomes 0.
		m_nCurrentLanguage %= languageNames.Length;
		SetupLanguageChangeButton(m_nCurrentLanguage);
		// The new language is passed to LocalizationManager at once rather than on close.
		LocalizationManager.ChangeLanguage(languageNames[m_nCurrentLanguage], true);
	}

	private void SetupLanguageChangeButton(int languageIndex)
	{
		languageText.text = languageNames[languageIndex];
	}

	public override void Back()
	{
		base.Back();

		GameData.WriteData();
	}
}
