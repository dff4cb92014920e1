/*
 * Runs the galaxy selection menu, with numeric commands routed through OnExternalMethod. Commands
 * 1 to 4 select a galaxy, 5 to 8 open that galaxy's level popup, and 15 refreshes the character
 * icon. Picking an unlocked galaxy stores it in GameData, sets the tempo and interval flags, moves
 * the camera and switches to nextPanel after 1.5 s. A locked galaxy shows a bubble message that
 * Update hides after 2 s of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectGalaxyScreen : GenericPanel
{	
	public GenericPanel levelPopup;
	
	public GenericPanel lockedInfoPopup;
	
	public GenericPanel nextPanel;

	public GameObject newCharacterImage;

	public GameObject bubbleImage;
	public Text bubbletext;
	/// <summary>
	/// Seconds left before the bubble hides; 0 means it is already hidden.
	/// </summary>
	private float m_fInfoTime;

	public SpaceCameraScript m_camera;

	public GalaxyRotorScript m_rotor;
	
	public SuperNovaLogoScript m_logo;
	
	public Button characterButton;

	public Text starsText;
	
	public override void Open (float fDelay)
	{
		base.Open (fDelay);

		starsText.text = GameData.GetAllStars()+"/"+675;

		bubbleImage.SetActive (false);
		m_fInfoTime = 0;

		ChangeCharacterIcon ();
	}

	public void SetBubbleInfo (string str)
	{
		bubbleImage.SetActive (true);
		bubbletext.text = str;

		m_fInfoTime = 2.0f;
	}

	void ChangeCharacterIcon ()
	{
		int nCharacterIndex = GameData.GetSelectedInstrument ();
		// Indexes MainMenuScreen's static sprite array by the selected instrument. The badge shows
		// while GameData reports an unused instrument.
		characterButton.image.sprite = MainMenuScreen.CharacterSprites [nCharacterIndex];         

        newCharacterImage.SetActive(GameData.IsUnusedInstrument());
    }
	
	protected override void Update()
	{
		base.Update ();

		if (m_fInfoTime > 0) 
		{
			m_fInfoTime -= Time.unscaledDeltaTime;
			if (m_fInfoTime <= 0) 
			{
				bubbleImage.SetActive (false);				
				m_fInfoTime = 0;
			}
		}
	}
	
	public override void OnExternalMethod (int nCommand)
	{
		if (nCommand == 1)
		{
			SelectGalaxy_1();
		}
		else if(nCommand == 2)
		{
			SelectGalaxy_2();
		}
		else if(nCommand == 3)
		{
			SelectGalaxy_3();
		}
		else if(nCommand == 4)
		{
			SelectGalaxy_4();
		}
		else if(nCommand == 5)
		{
			SelectGalaxyInfo(0);
		}
		else if(nCommand == 6)
		{
			SelectGalaxyInfo(1);
		}
		else if(nCommand == 7)
		{
			SelectGalaxyInfo(2);
		}
		else if(nCommand == 8)
		{
			SelectGalaxyInfo(3);
		}
		else if(nCommand == 15)
		{
			ChangeCharacterIcon();
		}
	}

	public void SelectGalaxy_1()
	{
		if( GameData.IsGalaxyUnlocked(0))
		{			 
			GameData.UseGalaxy (0);
			GameData.SelectedGalaxy = 0;
			m_camera.SetState_SelectGalaxyToGalaxy1 ();
			SwitchTo (nextPanel, 1.5f);

			// Galaxy index sets the mode flags: 0 neither, 1 tempo, 2 interval, 3 both.
			GameData.m_bTempoVersion = false;
			GameData.m_bIntervalVersion = false;
		}
		else
		{
			SetBubbleInfo("This galaxy is locked!");
		}
	}

	public void SelectGalaxy_2()
	{
		if( GameData.IsGalaxyUnlocked(1))
		{
			GameData.UseGalaxy (1);
			GameData.SelectedGalaxy = 1;
			m_camera.SetState_SelectGalaxyToGalaxy1 ();
			SwitchTo (nextPanel, 1.5f);

			GameData.m_bTempoVersion = true;
			GameData.m_bIntervalVersion = false;
		}
		else
		{
			SetBubbleInfo("This galaxy is locked!");
		}
	}

	public void SelectGalaxy_3()
	{
		if( GameData.IsGalaxyUnlocked(2))
		{
			GameData.UseGalaxy (2);
			GameData.SelectedGalaxy = 2;
			m_camera.SetState_SelectGalaxyToGalaxy1 ();
			SwitchTo (nextPanel, 1.5f);

			GameData.m_bTempoVersion = false;
			GameData.m_bIntervalVersion = true;
		}
		else
		{
			SetBubbleInfo("This galaxy is locked!");
		}
	}

	public void SelectGalaxy_4()
	{
		if( GameData.IsGalaxyUnlocked(3))
		{
			GameData.UseGalaxy (3);
			GameData.SelectedGalaxy = 3;
			m_camera.SetState_SelectGalaxyToGalaxy1 ();
			SwitchTo (nextPanel, 1.5f);

			GameData.m_bTempoVersion = true;
			GameData.m_bIntervalVersion = true;
		}
		else
		{
			SetBubbleInfo("This galaxy is locked!");
		}
	}


	/// <summary>
	/// Opens the level popup immediately and does not check whether the galaxy is unlocked.
	/// </summary>
	public void SelectGalaxyInfo(int nGalaxy)
	{
		GameData.SelectedGalaxy  = nGalaxy;
		SetDelay(0.0f);
		SwitchTo(levelPopup);
	}
	
	/// <summary>
	/// Reverses the camera and closes this panel. The back panel opens after 1.5 s unless this
	/// panel is a popup. The back panel becomes current and links back here if it has no back
	/// panel.
	/// </summary>
	public override void Back()
	{		
		m_camera.SetState_SelectGalaxyToStart();
		Close();

		if (!isPopup)
			BackPanel.Open(1.5f);
		
		CurrentPanel = BackPanel;
		if( CurrentPanel.BackPanel == null)
		{
			CurrentPanel.BackPanel = this;
		}
	}
}
