/*
 * Drives the in-game HUD panel: it keeps a static Instance and shows the metronome and planet
 * sprites chosen from GameData. It also shows the character sprite that MainMenuScreen publishes
 * as a static array. Other code steers it through OnExternalMethod command numbers, which fill or
 * clear the song info texts, update the score counter and slider, open the score popup, or refresh
 * the strip of recent melody tones. Every command is ignored unless this panel is the
 * CurrentPanel. Back freezes time and opens the pause popup, while the two repeat handlers restart
 * gameplay and reset the counter, info texts and tones.
 */
using System;
using Assets.Scripts.LocalizationSystem;

using UnityEngine;
using UnityEngine.UI;

public class HudCanvasScript : GenericPanel
{
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened HUD.
	/// </summary>
	public static HudCanvasScript Instance;
	public Button metronomeButton;
	public Text statsText;
	public Text InfoDescriptionSong;
	public Text InfoDescriptionFragment;
	public Text InfoDescriptionAuthor;
	public Slider statsSlider;
	public Image characterImage;
    [SerializeField] private SelectRocketScreen _selectRocketScreen;

    public GenericPanel pausePopup;
	public GenericPanel scorePopup;

	public Sprite[] planetSprite;
	public Image progressBarPlanetImage;

	public Sprite[] metronomeSprite;
	public Image metronomeImage;
	public Sprite[] toneSprites;
	public Image[] melodyTones;

	public MusicalScoreManager MusicalScoreManager;

	protected override void Awake()
	{
		Instance = this;

		base.Awake();
	}

	void Start()
	{
		statsSlider.value = 0;
		metronomeImage.sprite = metronomeSprite[GameData.m_nMetronomeType];

		// Each galaxy owns three consecutive planet sprites, and every 25 levels step to the next
		// one; galaxy 1, level 30 gives 1*3 + 30/25 = 4.
		int nPlanet = GameData.SelectedGalaxy * 3 + GameData.SelectedLevel / 25;
		progressBarPlanetImage.sprite = planetSprite[nPlanet];

		UpdateCharacterImage();
		ClearTones();

		// Re-reads the character sprite whenever the rocket selection screen closes, since the
		// selected instrument may have changed there.
		_selectRocketScreen.PanelClosed += OnSelectRocketScreenPanelClosed;
	}

	private void OnSelectRocketScreenPanelClosed()
	{
		UpdateCharacterImage();
	}

	private void UpdateCharacterImage()
	{
		int selectedInstrument = GameData.GetSelectedInstrument();

		// Guards against MainMenuScreen's Awake not having run yet (null array) and against an
		// instrument index past the end of the array; in either case the old sprite stays.
		bool charImagesDefined = MainMenuScreen.CharacterSprites != null && MainMenuScreen.CharacterSprites.Length - 1 >=
								 selectedInstrument;

		if (charImagesDefined)
			characterImage.sprite = MainMenuScreen.CharacterSprites[selectedInstrument];
	}

	public override void Back()
	{
		// A time scale of 0 freezes scaled-time gameplay; PausePopupScreen sets it back to 1 when
		// it closes.
		Time.timeScale = 0;

		GameData.m_bInteractiveGamePlay = false;
		SetDelay(0);
		SwitchTo(pausePopup);
	}

	public void OnRepeat()
	{
		SingletonMonoBehaviour<GamePlayScript>.Instance.StartIntro();
		statsText.text = "" + 0 + " / " + GameData.m_nSoundsSize;

		// Command 2 clears the three song info texts.
		OnExternalMethod(2);
		statsSlider.value = 0;
		ClearTones();
	}

	public void OnRepeatOnlyUser()
	{
		SingletonMonoBehaviour<GamePlayScript>.Instance.StartReady();
		statsText.text = "" + 0 + " / " + GameData.m_nSoundsSize;

		OnExternalMethod(2);
		statsSlider.value = 0;
		ClearTones();
	}

	public void OnMetronome()
	{
		SingletonMonoBehaviour<GamePlayScript>.Instance.ChangeMetronome();
		metronomeImage.sprite = metronomeSprite[GameData.m_nMetronomeType];
	}

	private void ClearTones()
	{
		MusicalScoreManager.gameObject.SetActive(false);
		for (int i = 0; i < melodyTones.Length; i++)
		{
			melodyTones[i].enabled = false;
		}
	}

	private void UpdateTones()
	{
		MusicalScoreManager.ShowMusicalScore();

		// Shows the most recent tones, ending with the one before the current index. With 4 slots
		// and current index 7, slots 0..3 show tones 3..6; with current index 2, only slots 0 and
		// 1 are filled; with 0, none are.
		int nUpper = SingletonMonoBehaviour<GamePlayScript>.Instance.GetCurrentToneIndex() - 1;
		int nLower = Mathf.Max(nUpper - melodyTones.Length + 1, 0);
		int nGroup = 0;
		for (int i = nLower; i <= nUpper; i++)
		{
			SoundItemData soundItemData = SingletonMonoBehaviour<GamePlayScript>.Instance.GetMelodyTone(i);
			if (!soundItemData.m_bApproved)
			{
				// A tone that is not approved gets the sprite at index 25 instead of the sprite
				// for its own sound index.
				melodyTones[nGroup].sprite = toneSprites[25];
			}
			else
			{
				melodyTones[nGroup].sprite = toneSprites[soundItemData.m_nSoundIndex];
			}
			melodyTones[nGroup].enabled = true;
			nGroup++;
		}
		// Hides the slots left over when fewer tones exist than slots.
		for (; nGroup < melodyTones.Length; nGroup++)
		{
			melodyTones[nGroup].enabled = false;
		}
	}

	public override void OnExternalMethod(int nCommand)
	{
		// Commands that reach this panel while another panel is current are dropped.
		if (CurrentPanel != this)
		{
			return;
		}

		if (nCommand == 1)
		{
			SongData pSongData = GameData.CurrentSongData;

			InfoDescriptionSong.text = pSongData.SongName;
			InfoDescriptionFragment.text = pSongData.SongFragment;
			InfoDescriptionAuthor.text = pSongData.AuthorName;

			// An empty author or fragment line is hidden rather than shown blank.
			InfoDescriptionAuthor.gameObject.SetActive(!String.IsNullOrEmpty(pSongData.AuthorName));
			InfoDescriptionFragment.gameObject.SetActive(!String.IsNullOrEmpty(pSongData.SongFragment));
		}
		else if (nCommand == 2)
		{
			InfoDescriptionSong.text = "";
			InfoDescriptionFragment.text = "";
			InfoDescriptionAuthor.text = "";
		}
		else if (nCommand == 3)
		{
			InfoDescriptionSong.text = "GameplayNowYou".Translate();
			InfoDescriptionFragment.text = "";
			InfoDescriptionAuthor.text = "";
		}
		else if (nCommand == 4)
		{
			InfoDescriptionSong.text = "";
			InfoDescriptionFragment.text = "";
			InfoDescriptionAuthor.text = "";
		}
		else if (nCommand == 5)
		{
			GameData.m_bInteractiveGamePlay = false;
			SetDelay(0);
			SwitchTo(scorePopup);
		}
		else if (nCommand == 10)
		{
			statsText.text = "" + GameData.m_nGoodSounds + " / " + GameData.m_nSoundsSize;
			// The slider holds progress as a fraction; sound 5 of 20 gives 0.25.
			statsSlider.value = ((float)GameData.m_nCurrentSound) / ((float)GameData.m_nSoundsSize);
		}
		else if (nCommand == 19)
		{
			MusicalScoreManager.ShowMusicalScore();
		}
		else if (nCommand == 20)
		{
			UpdateTones();
		}
	}
}
