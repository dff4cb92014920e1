/*
 * Runs the end-of-level result panel. Open grades the run from GameData's good-sound count, saves
 * the stars, unlocks the next level and any reward instrument, and notes whether a galaxy star
 * threshold was crossed. Update then plays a timed sequence driven by the shared starsOnTime
 * countdown on unscaled time. It shows pending instrument, pack and galaxy popups first. Each
 * popup freezes the sequence through isPopupShown until OnExternalMethod(2) resumes it. Then the
 * stars appear one by one, then the grade text and sound. Menu and next disable all three buttons
 * and delay their scene load by 0.7 s of real time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScorePopupScreen : GenericPanel
{   public Text infoDescriptionLine1;
	public Text infoDescriptionLine2;
	public Text levelNrText;
	public GameObject bubbleObject;

	public Button nextButton;
	public Button homeButton;
	public Button replayButton;

	public Image star1;
	public Image star2;
	public Image star3;

	/// <summary>
	/// Switched off on every Open and on again only for a perfect result.
	/// </summary>
	[SerializeField] private GameObject _perfectParticlesContainer = null;

	/// <summary>
	/// Seconds left before the next step of the Update sequence. Every step shares it and resets it
	/// to starOnDelay after firing.
	/// </summary>
	private float starsOnTime;
	private int starsOnCounter;
	private int m_nStars;
	private int m_nShowScore;

	/// <summary>
	/// -1 means nothing is pending. Otherwise it holds the index that Update will show in the
	/// matching popup.
	/// </summary>
	private int m_nShowNewInstrument;
	private int m_nShowNewPack;
	private int m_nShowNewGalaxy;

	private bool isPopupShown;
	public NewCharacterPopupScreen newCharacterInfo;
	public NewPackPopupScreen newPackInfo;
	public NewGalaxyPopupScreen newGalaxyInfo;

	public CameraForegroundScript cameraForeground;

	public AudioSourcesInGameManager audioSourcesManager;

	public Image globalScoreBg;
	public Text globalScoreText;
	public float starOnDelay = 0.5f;


	public Sprite[] planetSprite;
	public Image planetImage;

	/// <summary>
	/// Global star total as read at Open. It is raised once per newly earned star so the on-screen
	/// counter climbs during the star animation.
	/// </summary>
	private int m_nStartStars;
	/// <summary>
	/// Stars this level held before this run. It is read before SetLevelStars overwrites them, so
	/// Update can tell which stars are new.
	/// </summary>
	private int m_nCurrentStars;


	/// <summary>
	/// Static, so it persists across instances and scene loads. While set, every Open grades the
	/// run as perfect.
	/// </summary>
	private static bool _cheatMode;
    
	protected override void Awake()
	{
		base.Awake();
		
		if (cameraForeground == null)
		{
			cameraForeground = FindObjectOfType<CameraForegroundScript>();
		}
	}

	/// <summary>
	/// Editor-only toggle. In a build it returns with nothing changed.
	/// </summary>
	public void ActivateCheatMode()
	{
		if (!Application.isEditor)
		{
			return;
		}
		
		_cheatMode = !_cheatMode;
		Debug.Log($"Cheat mode {(_cheatMode ? "activated" : "deactivated")}.");
	}

	/// <summary>
	/// Editor-only shortcut. Under cheat mode Open sets m_nStars to 3, so the stores below use that
	/// value, and OnSubmit then presses the next button as if the player had.
	/// </summary>
	public void CompleteThisLevel()
	{
		if (!Application.isEditor)
		{
			return;
		}
		
		_cheatMode = true;
		Open(0.0f);

		GameData.SetLevelStars (GameData.SelectedGalaxy, GameData.SelectedLevel, m_nStars);
		GameData.UnlockLevel (GameData.SelectedGalaxy, (GameData.SelectedLevel+1));
		
		nextButton.OnSubmit(null);

		Debug.Log("Activating cheats, completing level.");
	}
	
	public override void Open(float fDelay)
	{
		base.Open (fDelay);

		// Read before this run's stars are stored, so the counter starts from the pre-run total.
		m_nStartStars = GameData.GetAllStars();
		globalScoreText.text = m_nStartStars+"/"+675;
		m_nCurrentStars = GameData.GetLevelStars (GameData.SelectedGalaxy, GameData.SelectedLevel);

		// Each galaxy has three planets, one per block of 25 levels, and five colour variants
		// cycle by level. Example: galaxy 1, level 30 gives planet 1*3+1=4 and colour 0, so sprite
		// index 20.
		int planetNr = GameData.SelectedGalaxy * 3 + GameData.SelectedLevel / 25;
		int colorNr = GameData.SelectedLevel % 5;
		planetImage.sprite = planetSprite[planetNr*5+colorNr];

		cameraForeground.gameObject.SetActive (true);

		isPopupShown = false;
		m_nShowScore = 1;
		m_nShowNewInstrument = -1;
		m_nShowNewPack = -1;
		m_nShowNewGalaxy = -1;

		infoDescriptionLine1.text = ""+GameData.m_nGoodSounds+" / "+GameData.m_nSoundsSize;
		float fPercentage = (float)GameData.m_nGoodSounds/(float)GameData.m_nSoundsSize;

		// Captured before any SetLevelStars so the threshold checks below can detect a crossing
		// caused by this run.
		int nOldStarCount = GameData.GetAllStars();
		
		_perfectParticlesContainer.SetActive(false);

		// Example: 15 of 20 gives 0.75, so two stars; 14 of 20 gives 0.7, so one star. Tutorial
		// levels can only score perfect or bad. Only a passing grade stores stars and unlocks the
		// next level.
		if (GameData.m_nGoodSounds == GameData.m_nSoundsSize || _cheatMode)
		{
			infoDescriptionLine2.text = "PERFECT!";
			
			m_nStars = 3;
			
			nextButton.gameObject.SetActive (true);
			GameData.SetLevelStars (GameData.SelectedGalaxy, GameData.SelectedLevel, m_nStars);
			GameData.UnlockLevel (GameData.SelectedGalaxy, (GameData.SelectedLevel+1));
			cameraForeground.SetStartAnimation(GameData.GetSelectedInstrument(), CameraForegroundScript.eAnimation_Perfect);
			_perfectParticlesContainer.SetActive(true);
		}
		else if (fPercentage>=0.75f && !GameData.IsLevelTutorial)
		{
			infoDescriptionLine2.text = "GOOD!";
			
			m_nStars = 2;

			nextButton.gameObject.SetActive (true);
			GameData.SetLevelStars (GameData.SelectedGalaxy, GameData.SelectedLevel, m_nStars);
			GameData.UnlockLevel (GameData.SelectedGalaxy, (GameData.SelectedLevel+1));
			cameraForeground.SetStartAnimation(GameData.GetSelectedInstrument(), CameraForegroundScript.eAnimation_Good);
		}
		else if (fPercentage>=0.5f && !GameData.IsLevelTutorial)
		{
			infoDescriptionLine2.text = "NICE!";
			
			m_nStars = 1;

			nextButton.gameObject.SetActive (true);
			GameData.SetLevelStars (GameData.SelectedGalaxy, GameData.SelectedLevel, m_nStars);
			GameData.UnlockLevel (GameData.SelectedGalaxy, (GameData.SelectedLevel+1));
			cameraForeground.SetStartAnimation(GameData.GetSelectedInstrument(), CameraForegroundScript.eAnimation_Nice);
		}
		else
		{
			infoDescriptionLine2.text = "BAD";
			
			m_nStars = 0;

			nextButton.gameObject.SetActive (false);
			cameraForeground.SetStartAnimation(GameData.GetSelectedInstrument(), CameraForegroundScript.eAnimation_Bad);
		}

		// 74 is the highest level index the code ever advances to, so next stays hidden there.
		if(GameData.SelectedLevel==74)
		{
			nextButton.gameObject.SetActive(false);
		}

		infoDescriptionLine2.gameObject.SetActive (false);
		bubbleObject.SetActive (false);
		star1.gameObject.SetActive (false);
		star2.gameObject.SetActive (false);
		star3.gameObject.SetActive (false);

		// With zero stars the -1 fails the star branch's starsOnTime > 0 test, so the grade branch
		// fires on the first frame. Otherwise the first star waits one starOnDelay.
		starsOnCounter = 0;
		if (m_nStars==0)
				starsOnTime = -1;
		else if (m_nStars==1)
				starsOnTime = starOnDelay;
		else if(m_nStars==2)
				starsOnTime = starOnDelay;
		else
				starsOnTime = starOnDelay;

		levelNrText.text = "" + (GameData.SelectedLevel+1);

		int nNewScore = GameData.GetAllStars();

		// Only the first crossing found, checked from index 1 upward, is recorded. Index 0 is
		// never checked.
		if (nOldStarCount < GameData.eStarsToUnlockGalaxy[1] && nNewScore >= GameData.eStarsToUnlockGalaxy[1])
		{
			m_nShowNewGalaxy = 1;
			newGalaxyInfo.galaxyIndex = m_nShowNewGalaxy;
		}
		else if (nOldStarCount < GameData.eStarsToUnlockGalaxy[2] && nNewScore >= GameData.eStarsToUnlockGalaxy[2])
		{
			m_nShowNewGalaxy = 2;
			newGalaxyInfo.galaxyIndex = m_nShowNewGalaxy;
		}
		else if (nOldStarCount < GameData.eStarsToUnlockGalaxy[3] && nNewScore >= GameData.eStarsToUnlockGalaxy[3])
		{
			m_nShowNewGalaxy = 3;
			newGalaxyInfo.galaxyIndex = m_nShowNewGalaxy;
		}


		// Levels 24, 49 and 74 award instruments 1 to 3, offset by 3 per galaxy; any other level
		// gives index 0. Example: galaxy 2, level 49 gives 2+6=8. The same index feeds both the
		// instrument and the pack popup.
		if (m_nStars > 0) 
		{
			int nInstrumentIndex = 0;
			if (GameData.SelectedLevel == 24)
				nInstrumentIndex += 1 + GameData.SelectedGalaxy * 3;
			else if (GameData.SelectedLevel == 49)
				nInstrumentIndex += 2 + GameData.SelectedGalaxy * 3;
			else if (GameData.SelectedLevel == 74)
				nInstrumentIndex += 3 + GameData.SelectedGalaxy * 3;

			if (!GameData.IsInstrumentUnlocked (nInstrumentIndex)) 
			{
				GameData.UnlockInstrument (nInstrumentIndex);

				m_nShowNewInstrument = nInstrumentIndex;
				newCharacterInfo.characterIndex = m_nShowNewInstrument;

				m_nShowNewPack = nInstrumentIndex;
				newPackInfo.packIndex = m_nShowNewPack;
			}
		}

		// Saves the stars, unlocks and instrument changes made above.
		GameData.WriteData ();
	}

	public void OnMenu()
	{
    	if( nextButton != null )
    	{
    		nextButton.enabled = false;
    	}
    	if (homeButton != null)
    	{
    		homeButton.enabled = false;
    	}
    	if (replayButton != null)
    	{
    		replayButton.enabled = false;
    	}
    
    	// The buttons are disabled first so further taps cannot start more delayed loads.
    	StartCoroutine(InvokeRealTimeHelper(OnMenuInternal, 0.7f));
    }
	
	/// <summary>
	/// Counts unscaled time, so the delay still elapses when Time.timeScale is 0.
	/// </summary>
	private IEnumerator InvokeRealTimeHelper(System.Action method, float delay)
	{
		float timeElapsed = 0f;
		
		while (timeElapsed < delay)
		{
			timeElapsed += Time.unscaledDeltaTime;

			yield return null;
		}
		
		method.Invoke();
	}

	void OnMenuInternal ()
	{
		// Restores normal time before the scene changes.
		Time.timeScale = 1.0f;

		// Tells the main menu which screen to open and which level to focus. After a pass it
		// points to the following level, capped at 74.
		GameData.m_nMainMenuStartScreen = 1;
		GameData.m_nForcedLevel = GameData.SelectedLevel;
		if (m_nStars > 0) {
			if (GameData.m_nForcedLevel < 74)
				GameData.m_nForcedLevel++;
		}
		LoadingSceneManager.LoadLevel (SceneNames.MainMenu);
	}

	public void OnNext()
	{
    	if( nextButton != null )
    	{
    		nextButton.enabled = false;
    	}
    	if (homeButton != null)
    	{
    		homeButton.enabled = false;
    }
    	if (replayButton != null)
    {
    		replayButton.enabled = false;
    	}

		StartCoroutine(InvokeRealTimeHelper(OnNextInternal, 0.7f));
    }

	/// <summary>
	/// Advances to the next level, capped at 74, and reloads the gameplay scene.
	/// </summary>
	public void OnNextInternal ()
	{
		Time.timeScale = 1.0f;

		if (GameData.SelectedLevel < 74)
			GameData.SelectedLevel++;

		LoadingSceneManager.LoadLevel(SceneNames.GameplayScene);
	}

	/// <summary>
	/// Sends command 10 to the back panel, restarts the intro, hides the foreground over 0.5 s and
	/// restores time. It then calls the base Back, because this class's Back goes to the menu.
	/// </summary>
	public void OnRestart()
	{
		if (BackPanel != null)
			BackPanel.OnExternalMethod (10);
		GamePlayScript.Instance.StartIntro ();
		cameraForeground.SetHide (0.5f);
		Time.timeScale = 1.0f;
		base.Back ();
	}

	/// <summary>
	/// Back from this panel goes to the main menu, with the same delay and button lock as OnMenu.
	/// </summary>
	public override void Back()
	{
		OnMenu();
	}
	
	/// <summary>
	/// The branches form a priority chain, and only one runs per frame: instrument, pack and galaxy
	/// popups, then stars, then the grade. An open popup stops every branch.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if (m_nShowNewInstrument > -1 && !isPopupShown)
		{
			starsOnTime -= Time.unscaledDeltaTime;
			if (starsOnTime <= 0.0f)
			{
				m_nShowNewInstrument = -1;
				if (audioSourcesManager != null)
					audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_StarMove_Lp);
				SwitchTo (newCharacterInfo);
				isPopupShown = true;
				starsOnTime = starOnDelay;
			}
		}
		else if (m_nShowNewInstrument == -1 && m_nShowNewPack > -1 && !isPopupShown)
		{
			starsOnTime -= Time.unscaledDeltaTime;
			if (starsOnTime <= 0.0f)
			{
				m_nShowNewPack = -1;
				if (audioSourcesManager != null)
					audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_StarMove_Lp);
				SwitchTo (newPackInfo);
				isPopupShown = true;
				starsOnTime = starOnDelay;
			}
		}
		else if (m_nShowNewInstrument == -1 && m_nShowNewPack == -1 && m_nShowNewGalaxy > -1 && !isPopupShown)
		{
			starsOnTime -= Time.unscaledDeltaTime;
			if (starsOnTime <= 0.0f) 
			{
				m_nShowNewGalaxy = -1;
				if (audioSourcesManager != null)
					audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_StarMove_Lp);
				
				SwitchTo (newGalaxyInfo);
				isPopupShown = true;
				starsOnTime = starOnDelay;
			}
		}
		else if (starsOnTime > 0 && starsOnCounter < m_nStars && !isPopupShown) 
		{
			starsOnTime -= Time.unscaledDeltaTime;
			
			if (starsOnTime <= 0.0f)
			{
				if (starsOnCounter == 0)
				{
					star1.gameObject.SetActive (m_nStars>0);
					starsOnTime = starOnDelay;
					starsOnCounter = 1;
					if (audioSourcesManager != null)
						audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_StarMove_1_Lp);

					if (m_nCurrentStars==0)
					NewGlobalStarEvent ();
				}
				else if (starsOnCounter == 1)
				{
					star2.gameObject.SetActive (m_nStars>1);
					starsOnTime = starOnDelay;
					
					starsOnCounter = 2;
					if (audioSourcesManager != null)
						audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_StarMove_2_Lp);

					if (m_nCurrentStars<=1)
						NewGlobalStarEvent ();
				}
				else if (starsOnCounter == 2)
				{
					star3.gameObject.SetActive (m_nStars>2);
					
					starsOnTime = starOnDelay;
					starsOnCounter = 3;
					if (audioSourcesManager != null)
						audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_StarMove_3_Lp);

					if (m_nCurrentStars<=2)
						NewGlobalStarEvent ();
				}
			}
		}
		else if (m_nShowScore > 0 && !isPopupShown) 
		{
			starsOnTime -= Time.unscaledDeltaTime;		
			if (starsOnTime <= 0.0f)
			{
				m_nShowScore = -1;
				infoDescriptionLine2.gameObject.SetActive (true);

				if (audioSourcesManager != null) 
				{
					if (m_nStars == 3)
						audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_Perfect);
					else if (m_nStars == 2)
						audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_Good_Lp);
					else if (m_nStars == 1)
						audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_Nice_Lp);
					else if (m_nStars == 0)
						audioSourcesManager.PlaySound (AudioSourcesInGameManager.eAudioEffect_Bad_Lp);
				}

				starsOnTime = starOnDelay;
			}
		}
	}

	/// <summary>
	/// Command 2 comes when a reward popup closes. It unfreezes the sequence, and the next step
	/// follows after half the usual delay.
	/// </summary>
	public override void OnExternalMethod (int nCommand)
	{
		base.OnExternalMethod(nCommand);
		if (nCommand == 2)
		{
			isPopupShown = false;
			starsOnTime = starOnDelay/2.0f;
		}
	}

	/// <summary>
	/// Raises the displayed total by one. It fires the counter animation only if the text has an
	/// Animator.
	/// </summary>
	void NewGlobalStarEvent ()
	{
		m_nStartStars++;
		globalScoreText.text = m_nStartStars+"/"+675;

		Animator globalScoreAnim = globalScoreText.GetComponent<Animator>();
		if (globalScoreAnim != null)
		{
			globalScoreAnim.SetTrigger ("CountTrigger");
		}
	}
}
