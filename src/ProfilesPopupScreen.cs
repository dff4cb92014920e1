/*
 * Lists profiles as toggle rows and keeps the chosen row in m_nCurrentIndex, with -1 for none.
 * Actions and OnExternalMethod only change that index and set m_bNeedRefresh. Update then rewrites
 * the toggles with bEvent false, so SelectToggle ignores the resulting changes, and enables the
 * buttons from the profile count. Command 1 rebuilds the rows from GameData; command 2 selects the
 * last profile and schedules a scroll to the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfilesPopupScreen : GenericPanel
{
    public GenericPanel newProfilePopup;
	public RectTransform content;

	public Toggle[] profilesToggle;
	public Text[] profilesNick;

	public Button selectButton;
	public Button removeButton;
	public Button addButton;

	public Scrollbar scrollBar;

	private int m_nCurrentIndex = -1;

	private bool m_bNeedRefresh = true;

	/// <summary>
	/// Negative when idle; setting it to 0 starts the short delay before scrolling.
	/// </summary>
	private float m_fTimeToBottom = -1;

	private bool bEvent = true;

	public override void Open(float fDelay)
	{
		base.Open(fDelay);

		m_nCurrentIndex = -1;
		if (GameData.GetCurrentProfile() != null)
		{
			m_nCurrentIndex = GameData.GetCurrentProfileIndex();
		}
		OnExternalMethod(1);

		m_fTimeToBottom = -1;
	}

	public void OnSelectProfile()
	{
		string szNick = string.Empty;

		for (int i = 0; i < profilesToggle.Length; i++)
		{
			if (profilesToggle[i].isOn)
			{
				szNick = profilesNick[i].text;
				break;
			}
		}

		if (!string.IsNullOrEmpty(szNick))
		{
			GameData.SelectProfile(szNick);
			OnExternalMethod(1);

			// When this popup was opened from another panel, picking a profile resets the selected
			// galaxy and level to 0, refreshes that panel and closes this one.
			if((BackPanel)!=null)
			{
				GameData.SelectedGalaxy = 0;
				GameData.SelectedLevel = 0;
				
				BackPanel.OnExternalMethod(1);
				Back();
			}
		}
	}

	public void SelectToggle(int nIndex)
	{
		if (bEvent)
		{
			m_nCurrentIndex = nIndex;
			m_bNeedRefresh = true;
			m_fTimeToBottom = -1;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (m_fTimeToBottom >= 0 && scrollBar.isActiveAndEnabled)
		{
			m_fTimeToBottom += Time.unscaledDeltaTime;

			// Waits 0.03 s of real time, counted only while the scroll bar is active, before
			// setting its value to 0.
			if (m_fTimeToBottom >= 0.03f)
			{
				scrollBar.value = 0;
				m_fTimeToBottom = -1;
			}
		}

		if (m_bNeedRefresh)
		{
			bEvent = false;
			for (int i = 0; i < profilesToggle.Length; i++)
			{
				profilesToggle[i].isOn = false;
			}

			if (m_nCurrentIndex >= 0 && m_nCurrentIndex < GameData.GetProfilesCount())
			{
				profilesToggle[m_nCurrentIndex].isOn = true;
			}
			bEvent = true;
		}

		m_bNeedRefresh = false;

		// The add button is enabled below 20 profiles, while OnExternalMethod shows it below 30.
		addButton.enabled = GameData.GetProfilesCount() < 20;
		removeButton.enabled = m_nCurrentIndex >= 0 && GameData.GetProfilesCount() > 0;
		selectButton.enabled = m_nCurrentIndex >= 0 && GameData.GetProfilesCount() > 0;
	}

	public void OnRemoveProfile()
	{
		int nCurrentIndex = -1;
		string szNick = string.Empty;

		for (int i = 0; i < profilesToggle.Length; i++)
		{
			if (profilesToggle[i].isOn)
			{
				szNick = profilesNick[i].text;
				nCurrentIndex = i;
				break;
			}
		}

		if(szNick.Length>0)
		{
			GameData.RemoveProfile(szNick);

			// Keeps the selection on a valid row after removal: removing row 2 of 3 selects row 1,
			// and removing the only profile leaves -1.
			if(nCurrentIndex >= GameData.GetProfilesCount())
			{
				nCurrentIndex = GameData.GetProfilesCount() - 1;
			}

			m_nCurrentIndex = nCurrentIndex;

			OnExternalMethod(1);
		}
	}

	public void OnAddProfile()
	{
        SetDelay(0);
		SwitchTo(newProfilePopup);
    }

	public override void OnExternalMethod(int nCommand)
	{
		if (nCommand == 1)
		{
			int n = 0;
			for (int i = 0; i < GameData.GetProfilesCount(); i++)
			{
				profilesToggle[n].gameObject.SetActive(true);
				profilesNick[n].text = GameData.GetProfile(i).m_szNick;
				n++;
			}
			for (int i = n; i < profilesToggle.Length; i++)
			{
				profilesToggle[i].gameObject.SetActive(false);
			}

			// Each row takes 100 units of content height.
			content.sizeDelta = new Vector2(content.sizeDelta.x, GameData.GetProfilesCount() * 100);

			m_bNeedRefresh = true;

			if (BackPanel)
			{
				BackPanel.OnExternalMethod(1);
			}

			addButton.gameObject.SetActive(GameData.GetProfilesCount() < 30);
		}
		else if (nCommand == 2)
		{
			// Selects the newest profile, the last one in GameData's list.
			m_nCurrentIndex = GameData.GetProfilesCount() - 1;
			m_bNeedRefresh = true;
			m_fTimeToBottom = 0;

			addButton.gameObject.SetActive(GameData.GetProfilesCount() < 30);
		}
	}
}
