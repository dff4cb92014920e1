/*
 * Main menu panel that publishes its character sprite arrays as statics in Awake so other screens
 * can read them. On Open it shows the current profile's nick and instrument icon, then saves game
 * data. NextScreen starts the galaxy camera transition only when a profile exists; otherwise it
 * opens the nick panel. Back quits the application.
 */
using Assets.Scripts.LocalizationSystem;

using UnityEngine;
using UnityEngine.UI;

public class MainMenuScreen : GenericPanel
{
	public SpaceCameraScript m_camera;
	public GalaxyRotorScript m_rotor;
    public Text nickText;
    public Button instrumentButton;
    public GameObject newCharacterImage;
    public Sprite[] characterIcons;
    public Sprite[] _characterLockedIcons;
    public GenericPanel nickPanel;

    public static Sprite[] CharacterSprites;
    public static Sprite[] CharacterLockedSprites;

    protected override void Awake()
    {
        base.Awake();
        // HudCanvasScript reads CharacterSprites, which stays null until this Awake runs.
        CharacterSprites = characterIcons;
        CharacterLockedSprites = _characterLockedIcons;
    }

    public override void Open(float fDelay)
	{
		base.Open(fDelay);

		OnExternalMethod(1);

		GameData.WriteData();
	}

	public void NextScreen(GenericPanel p)
	{
		if (GameData.GetCurrentProfile() != null)
		{
			m_camera.SetState_StartToSelectGalaxy();
			m_rotor.StartFadeIn();
			SwitchTo(p, 1.5f);
		}
		else
		{
			SwitchTo(nickPanel, 0f);
		}
	}

	public override void Back()
	{
		Exit();
	}

	public void Exit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Hides the instrument button when there is no profile; otherwise it shows the selected
	/// instrument's icon and the new-character marker.
	/// </summary>
	private void ChangeCharacterIcon()
    {
        if (GameData.GetCurrentProfile() != null)
        {
            instrumentButton.gameObject.SetActive(true);
            instrumentButton.image.sprite = characterIcons[GameData.GetSelectedInstrument()];
            newCharacterImage.SetActive(GameData.IsUnusedInstrument());
        }
        else
        {
            instrumentButton.gameObject.SetActive(false);
        }
    }

	public override void OnExternalMethod(int nCommand)
	{
		if (nCommand == 1)
        {
            nickText.text = GameData.GetCurrentProfileNick();
            ChangeCharacterIcon();
        }
        else if (nCommand == 15)
        {
            ChangeCharacterIcon();
        }
	}
}
