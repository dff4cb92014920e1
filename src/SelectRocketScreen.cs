/*
 * Lets the player pick a character (instrument) from portrait buttons. Characters not yet unlocked
 * show locked sprites, and unlocked ones not yet used show a new badge. A choice stays a preview
 * until OnAccept writes it to GameData and sends command 15 to the back panel so it refreshes its
 * icon. Opening pauses gameplay when a GamePlayScript exists and Back resumes it, so the screen
 * can sit on top of a running game.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectRocketScreen : GenericPanel
{
    /// <summary>
    /// Awake sets this to the instance that woke most recently.
    /// </summary>
    public static SelectRocketScreen Instance;

    #region Unity editor fields
    [SerializeField] private Button _acceptButton;
    [SerializeField] private Scrollbar _scrollbar;
    #endregion

    #region Unity properties
    private CharacterPortraitBehaviour[] _characterPortraitBehaviours;
    #endregion

    private CameraForegroundScript _cameraForeground;

    /// <summary>
    /// The character currently previewed; it reaches GameData only through OnAccept.
    /// </summary>
    private int _selectedCharacterIndex;
    /// <summary>
    /// The last highlighted portrait, so OnSelect can clear its indicator when another is picked.
    /// </summary>
    private int _previouslySelectedCharacter;

    private AudioSourcesManager _audioSourcesInMainMenuManager;
    private AudioSourcesInGameManager _audioSourcesInGameManager;


    private CameraForegroundScript CameraForeground
    {
        // Resolved on first use and then cached: first the stored field, then
        // CameraForegroundScript.Instance, then a scene search.
        get { return _cameraForeground ?? (_cameraForeground = CameraForegroundScript.Instance ?? FindObjectOfType<CameraForegroundScript>()); }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;

        // Passing true includes inactive children, so hidden portraits still get listeners.
        // Portrait order in the hierarchy sets each character index.
        _characterPortraitBehaviours = GetComponentsInChildren<CharacterPortraitBehaviour>(true);
        for (var i = 0; i < _characterPortraitBehaviours.Length; i++)
        {
            // Copies i for each pass because a C# for loop shares one i across iterations; without
            // the copy every lambda would see the final value.
            var characterIndex = i;
            _characterPortraitBehaviours[i].Button.onClick.AddListener(() => OnSelect(characterIndex));
        }

        _audioSourcesInMainMenuManager = FindObjectOfType<AudioSourcesManager>();
        _audioSourcesInGameManager = FindObjectOfType<AudioSourcesInGameManager>();
    }

    #region Class methods
    public override void Open(float openDelay)
    {
        base.Open(openDelay);

        _selectedCharacterIndex = GameData.GetSelectedInstrument();
        _previouslySelectedCharacter = _selectedCharacterIndex;
        // Accept is shown only when the current character is unlocked.
        _acceptButton.gameObject.SetActive(CharacterAvailable(_selectedCharacterIndex));
        CameraForeground.gameObject.SetActive(true);
        CameraForeground.SetStartAnimation(_selectedCharacterIndex, CameraForegroundScript.eAnimation_Idle);

        if (SingletonMonoBehaviour<GamePlayScript>.IsInstantiated)
            SingletonMonoBehaviour<GamePlayScript>.Instance.PauseGameplay();

        UpdateView();

        // The scrollbar is set back to value 1 on every open.
        _scrollbar.value = 1f;
    }

    private void UpdateView()
    {
        for (var i = 0; i < _characterPortraitBehaviours.Length; i++)
        {
            _characterPortraitBehaviours[i].SetPortraitImage(CharacterAvailable(i) ? MainMenuScreen.CharacterSprites[i] : MainMenuScreen.CharacterLockedSprites[i]);
            _characterPortraitBehaviours[i].SetNewIndicatorState(GameData.IsInstrumentUnlocked(i) && !GameData.IsUsedInstrument(i));
            _characterPortraitBehaviours[i].SetSelectedIndicatorState(_selectedCharacterIndex == i);
        }
    }

    public void OnSelect(int characterIndex)
    {
        // The in-game audio manager takes priority over the main-menu one; when neither was found,
        // no sound plays.
        if (_audioSourcesInGameManager != null) 
            _audioSourcesInGameManager.PlaySound(AudioNames.VoiceChoode);
        else if (_audioSourcesInMainMenuManager != null) 
            _audioSourcesInMainMenuManager.PlaySound(AudioNames.RocketRotorSound01);

        _selectedCharacterIndex = characterIndex;
        UpdateView();
        CameraForeground.SetStartAnimation(_selectedCharacterIndex, CameraForegroundScript.eAnimation_Idle);
        _characterPortraitBehaviours[characterIndex].SetSelectedIndicatorState(true);
        if (_previouslySelectedCharacter != characterIndex)
            _characterPortraitBehaviours[_previouslySelectedCharacter].SetSelectedIndicatorState(false);

        // Accept is hidden for a locked pick, so a locked character can be previewed but not
        // confirmed.
        _acceptButton.gameObject.SetActive(CharacterAvailable(characterIndex));

        _previouslySelectedCharacter = characterIndex;
    }

    public void OnAccept()
    {
        // Writes to GameData only when the choice differs from the stored instrument.
        if (GameData.GetSelectedInstrument() != _selectedCharacterIndex)
        {
            GameData.SelectInstrument(_selectedCharacterIndex);
        }

        // Command 15 tells the back panel the character may have changed; it is sent before Back
        // closes this panel.
        BackPanel.OnExternalMethod(15);
        Back();
    }

    public override void Back()
    {
        if (SingletonMonoBehaviour<GamePlayScript>.IsInstantiated)
            SingletonMonoBehaviour<GamePlayScript>.Instance.ResumeGameplay();

        // Hides the foreground character over 0.5 before the base panel handles the return.
        CameraForeground.SetHide(.5f);

        base.Back();
    }

    private bool CharacterAvailable(int characterIndex)
    {
        return GameData.IsInstrumentUnlocked(characterIndex);
    }
    #endregion
}
