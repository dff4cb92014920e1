/*
 * Drives the level-select panel. Whenever it opens or another panel sends it a numbered command,
 * it fills in the song title, author and fragment, marks the selected galaxy mode and adds a
 * numeral from the camera's current page to each mode label. Mode labels are rebuilt from keys
 * cached in Awake, so they are translated again on every language change. Choosing a level only
 * records it and shows the start button. OnPlay then waits 0.85 seconds of unscaled time before
 * loading the gameplay scene, and m_fTimeAfterStart blocks Back during that wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using Assets.Scripts.LocalizationSystem;

public class SelectLevelScreen : GenericPanel {
    public GenericPanel levelPopup;
    public GameObject textPanel;

    public Text textTitle;
    public Text textAuthor;

    public Text SongFragmentText;

    public GameObject newCharacterImage;

    public GameObject[] modeImage;
    public Text[] modeText;
    public GameObject startButton;
    public SpaceCameraScript m_camera;
    public GalaxyRotorScript m_rotor;
    public SuperNovaLogoScript m_logo;
    public Button characterButton;
    
    /// <summary>
    /// Holds -1 while idle and 0 once OnPlay has begun; Back returns early whenever it is 0 or
    /// more.
    /// </summary>
    private float m_fTimeAfterStart;

    private string[] _modeDescriptionTexts;

    protected override void Awake()
    {
        base.Awake();
        // Keeps the texts modeText held when the panel was built, used as translation keys;
        // ShowSelectedModeIndicator overwrites modeText, so without this copy the keys would be
        // lost after the first refresh.
        _modeDescriptionTexts = new string[modeText.Length];
        for (var i = 0; i < modeText.Length; i++)
        {
            _modeDescriptionTexts[i] = modeText[i].text;
        }

        // Subscribed here and removed in OnDestroy, so a destroyed panel is not called after a
        // language switch.
        LocalizationManager.LanguageChanged += OnLanguageChanged;
    }


    void OnDestroy()
    {
        LocalizationManager.LanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged()
    {
        ShowSelectedModeIndicator();
    }


    void ChangeCharacterIcon()
    {
        // The sprite is picked by the selected instrument index, and the new badge shows while
        // that instrument counts as unused.
        characterButton.image.sprite = MainMenuScreen.CharacterSprites[GameData.GetSelectedInstrument()];

        newCharacterImage.SetActive(GameData.IsUnusedInstrument());
    }


    public override void Open(float fDelay) {

        base.Open(fDelay);

        textPanel.SetActive(true);

        var songData = GameData.CurrentSongData;

        textAuthor.text = songData.AuthorName;
        textTitle.text = songData.SongName;
        SongFragmentText.text = songData.SongFragment;

        // A null or empty author or fragment hides its text object instead of leaving a blank
        // line.
        textAuthor.gameObject.SetActive(!string.IsNullOrEmpty(songData.AuthorName));
        SongFragmentText.gameObject.SetActive(!string.IsNullOrEmpty(songData.SongFragment));

        ShowSelectedModeIndicator();    

        startButton.SetActive(false);

        ChangeCharacterIcon();

        // Reset on every open so Back works again after the panel is reopened.
        m_fTimeAfterStart = -1f;
    }

    private void ShowSelectedModeIndicator()
    {
        var page = m_camera.GetCurrentPage();

        var planetNumeral = "";

        // Pages 0 to 2 give " I", 3 to 5 give " II", and 6 and up give " III"; for example, page 4
        // yields " II". The leading space separates the numeral from the translated text.
        if (page < 3)
            planetNumeral = " I";
        else if (page >= 3 && page <= 5)
            planetNumeral = " II";
        else if (page > 5)
            planetNumeral = " III";

        for (int i = 0; i < modeImage.Length; i++)
        {
            // Only the image whose index equals GameData.SelectedGalaxy is active. modeText is
            // read with the same index, so it must be at least as long as modeImage.
            modeImage[i].SetActive(GameData.SelectedGalaxy == i);
            modeText[i].text = _modeDescriptionTexts[i].Translate() + planetNumeral;
        }
    }

    /// <summary>
    /// Command 1 restores the camera's level view, 10 refreshes the song texts, 9 hides the text
    /// panel, 15 refreshes the character icon (SelectRocketScreen.OnAccept sends it), 20 starts
    /// play, and any value of 100 or more selects level nCommand minus 100.
    /// </summary>
    public override void OnExternalMethod(int nCommand)
    {
        if (nCommand == 1) {
            m_camera.RestoreSelectLevel(-1);
            ShowSelectedModeIndicator();
        } else if (nCommand == 10) {
            textPanel.SetActive(true);

            var songData = GameData.CurrentSongData;

            textAuthor.text = songData.AuthorName;
            textTitle.text = songData.SongName;
            SongFragmentText.text = songData.SongFragment;

            textAuthor.gameObject.SetActive(!string.IsNullOrEmpty(songData.AuthorName));
            SongFragmentText.gameObject.SetActive(!string.IsNullOrEmpty(songData.SongFragment));

            ShowSelectedModeIndicator();
        } else if (nCommand == 9) {
            textPanel.SetActive(false);
            ShowSelectedModeIndicator();
        }
        else if (nCommand == 15)
        {
            ChangeCharacterIcon();
        }
        else if (nCommand == 20) { OnPlay(); }      // call from code
        else if (nCommand >= 100) {             // press button for play
            // Subtracting 100 maps the button command to a level index; for example, 100 selects
            // level 0 and 103 selects level 3.
            SelectLevel(nCommand - 100);

            textPanel.SetActive(true);

            var songData = GameData.CurrentSongData;

            textAuthor.text = songData.AuthorName;
            textTitle.text = songData.SongName;
            SongFragmentText.text = songData.SongFragment;

            textAuthor.gameObject.SetActive(!string.IsNullOrEmpty(songData.AuthorName));
            SongFragmentText.gameObject.SetActive(!string.IsNullOrEmpty(songData.SongFragment));

            ShowSelectedModeIndicator();
        }
    }

    public void SelectLevel(int nLevel) {
        GameData.SelectedLevel = nLevel;
        startButton.SetActive(true);
    }

    public void OnPlayInternal() {
        m_fTimeAfterStart = -1f;
        LoadingSceneManager.LoadLevel(SceneNames.GameplayScene);
    }

    public void OnPlay() {
        // Set before the coroutine starts, so Back stays blocked for the whole 0.85 second wait.
        m_fTimeAfterStart = 0f;

        StartCoroutine(InvokeRealTimeHelper(OnPlayInternal, .85f));
    }

    /// <summary>
    /// Adds Time.unscaledDeltaTime each frame, so the delay still runs out when Time.timeScale is
    /// 0. method runs once, on the first frame the total reaches delay.
    /// </summary>
    private IEnumerator InvokeRealTimeHelper(Action method, float delay)
    {
        var timeElapsed = 0.0f;
        while (timeElapsed < delay)
        {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        method();
    }


    public override void Back() {
        if (m_fTimeAfterStart >= 0f)
            return;

        // Returns the camera to galaxy selection and fades the logo in before this panel closes.
        m_camera.SetState_Galaxy1ToSelectGalaxy();
        m_logo.StartFadeIn();
        Close();
        // A popup reopens nothing; a full panel reopens its back panel after a 1.5 second delay.
        if (!isPopup)
            BackPanel.Open(1.5f);

        // The back panel becomes current, and if it has no back link of its own it is pointed back
        // here so a later Back can return.
        CurrentPanel = BackPanel;
        if (CurrentPanel.BackPanel == null)
            CurrentPanel.BackPanel = this;
    }
}
