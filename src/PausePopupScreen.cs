/*
 * Pause popup that opens after HudCanvasScript has set the time scale to 0, so all its timing runs
 * on unscaled time. Open pauses gameplay, plays the pause animation on the camera foreground for
 * the selected instrument, shows the song's number and name, and reveals a bubble 0.2 s later.
 * Back restores the time scale, interactivity and gameplay. The two menu handlers lock the
 * buttons, record in GameData which menu screen and level to restore, and load the main menu after
 * one real second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PausePopupScreen : GenericPanel
{
    public Button homeButton;
	public Button resumeButton;
	public Button replayButton;

    public Image bubble;
    public CameraForegroundScript cameraForeground;

    private float m_fTimeToShowBubble = -1;
    [SerializeField] private Text _songNameText;
    [SerializeField] private Text _songNumberText;

    protected override void Awake()
    {
        base.Awake();

        // Falls back to a scene search when the reference is not assigned in the inspector.
        if (cameraForeground == null)
            cameraForeground = FindObjectOfType<CameraForegroundScript>();

    }

    public override void Open(float fDelay)
	{
		base.Open(fDelay);

        bubble.gameObject.SetActive(false);

        SingletonMonoBehaviour<GamePlayScript>.Instance.PauseGameplay();

		m_fTimeToShowBubble = 0;

		cameraForeground.gameObject.SetActive(true);

		cameraForeground.SetStartAnimation(GameData.GetSelectedInstrument(), CameraForegroundScript.eAnimation_Pause);

        var songData = GameData.CurrentSongData;
        // SongIndex counts from 0, so index 0 shows "1.".
        _songNumberText.text = (songData.SongIndex + 1) + ".";
        _songNameText.text = songData.SongName;
	}

	public override void Back()
	{
		base.Back();

		Time.timeScale = 1;
		GameData.m_bInteractiveGamePlay = true;
		SingletonMonoBehaviour<GamePlayScript>.Instance.ResumeGameplay();

		cameraForeground.SetHide(0.5f);
	}

	public void OnMenu()
	{
		// Disabling the buttons keeps further clicks from firing during the one-second wait.
		if (homeButton != null)
		{
			homeButton.enabled = false;
		}
		if (resumeButton != null)
		{
			resumeButton.enabled = false;
		}
		if (replayButton != null)
		{
			replayButton.enabled = false;
		}

		// MenuRoot reads 1 as a request to reopen level select at m_nForcedLevel.
		GameData.m_nMainMenuStartScreen = 1;
		GameData.m_nForcedLevel = GameData.SelectedLevel;

		StartCoroutine(InvokeRealTimeHelper(OnMenuInternal, 1f));
	}

    /// <summary>
    /// Counts unscaled time because the time scale is 0 while paused, which would stall a scaled
    /// wait.
    /// </summary>
    private IEnumerator InvokeRealTimeHelper(System.Action method, float delay)
    {
        float timeElapsed = 0;
        while (timeElapsed < delay)
        {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        method.Invoke();
    }

    private void OnMenuInternal()
	{
		// Restored before loading so the next scene does not start frozen.
		Time.timeScale = 1;

		LoadingSceneManager.LoadLevel(SceneNames.MainMenu);
	}

	public void OnMenu2()
	{
		if (homeButton != null)
		{
		    homeButton.enabled = false;
		}
		if (resumeButton != null)
		{
		    resumeButton.enabled = false;
		}
		if (replayButton != null)
		{
		    replayButton.enabled = false;
		}

		// 0 sends MenuRoot to the main panel instead of level select.
		GameData.m_nMainMenuStartScreen = 0;
		GameData.m_nForcedLevel = GameData.SelectedLevel;

		StartCoroutine(InvokeRealTimeHelper(OnMenuInternal, 1f));
    }

	protected override void Update()
	{
		base.Update();

        // A negative value means no bubble is pending.
        if (!(m_fTimeToShowBubble >= 0)) return;

        m_fTimeToShowBubble += Time.unscaledDeltaTime;
        if (!(m_fTimeToShowBubble > 0.2f)) return;

        m_fTimeToShowBubble = -1;
        bubble.gameObject.SetActive(true);
    }
}
