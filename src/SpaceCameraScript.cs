using UnityEngine;

/// <summary>
/// The main menu camera. It keeps the menu's state (start screen, galaxy selection, level view of
/// a galaxy) and drives the galaxy rotor to match: the rotor takes touches only while the galaxy
/// selection is shown. A change of state moves the camera to the view of the new state in
/// m_fMoveTime seconds of unscaled time, the 1.5 s the panels wait before they open. A view left
/// null keeps the camera where it is.
/// </summary>
public class SpaceCameraScript : MonoBehaviour
{
	private const int eState_Start = 0;
	private const int eState_SelectGalaxy = 1;
	private const int eState_Galaxy = 2;

	// Three pages of levels for each planet of 25 levels.
	private const int eLevelsPerPlanet = 25;
	private const int ePagesPerPlanet = 3;

	public GalaxyRotorScript m_rotor;

	// Where the camera stands in each state.
	public Transform m_startView;
	public Transform m_selectGalaxyView;
	public Transform m_galaxyView;

	// The start screen overlay, faded in by StartScreenOverlayFadeIn.
	public CanvasGroup m_startScreenOverlay;
	public float m_fOverlayFadeTime = 1.0f;

	public float m_fMoveTime = 1.5f;

	private int m_nState = eState_Start;

	private Vector3 m_vMoveFromPosition;
	private Quaternion m_qMoveFromRotation;
	private Transform m_moveTarget;
	private float m_fMoveTimer = -1f;

	private float m_fOverlayTarget = -1f;

	void Update()
	{
		if (m_moveTarget != null && m_fMoveTimer >= 0f)
		{
			m_fMoveTimer += Time.unscaledDeltaTime;
			float t = m_fMoveTime > 0f ? Mathf.Clamp01(m_fMoveTimer / m_fMoveTime) : 1f;
			transform.position = Vector3.Lerp(m_vMoveFromPosition, m_moveTarget.position, t);
			transform.rotation = Quaternion.Slerp(m_qMoveFromRotation, m_moveTarget.rotation, t);
			if (t >= 1f)
			{
				m_fMoveTimer = -1f;
				m_moveTarget = null;
			}
		}

		if (m_startScreenOverlay != null && m_fOverlayTarget >= 0f)
		{
			float fStep = m_fOverlayFadeTime > 0f ? Time.unscaledDeltaTime / m_fOverlayFadeTime : 1f;
			m_startScreenOverlay.alpha = Mathf.MoveTowards(m_startScreenOverlay.alpha, m_fOverlayTarget, fStep);
			if (m_startScreenOverlay.alpha == m_fOverlayTarget)
			{
				m_fOverlayTarget = -1f;
			}
		}
	}

	/// <summary>
	/// The start screen, as the menu opens on it: the camera stands at the start view at once and
	/// the rotor takes no touches.
	/// </summary>
	public void SetState_Start()
	{
		m_nState = eState_Start;
		JumpTo(m_startView);

		if (m_rotor != null)
			m_rotor.OnDisableTouch();
	}

	/// <summary>
	/// Fades the start screen overlay in from transparent, in unscaled time.
	/// </summary>
	public void StartScreenOverlayFadeIn()
	{
		if (m_startScreenOverlay == null)
			return;

		m_startScreenOverlay.gameObject.SetActive(true);
		m_startScreenOverlay.alpha = 0f;
		m_fOverlayTarget = 1f;
	}

	/// <summary>
	/// From the start screen to the galaxy selection. The caller fades the rotor in; here it is
	/// turned to the selected galaxy and takes touches.
	/// </summary>
	public void SetState_StartToSelectGalaxy()
	{
		m_nState = eState_SelectGalaxy;
		MoveTo(m_selectGalaxyView);
		FadeOverlay(0f);

		if (m_rotor != null)
		{
			m_rotor.SetGalaxyAt(GameData.SelectedGalaxy);
			m_rotor.OnEnableTouch();
		}
	}

	/// <summary>
	/// Back from the galaxy selection to the start screen. The rotor fades out, which also ends its
	/// touches.
	/// </summary>
	public void SetState_SelectGalaxyToStart()
	{
		m_nState = eState_Start;
		MoveTo(m_startView);
		FadeOverlay(1f);

		if (m_rotor != null)
			m_rotor.StartFadeOut();
	}

	/// <summary>
	/// From the galaxy selection into the selected galaxy's levels. The rotor fades out, which also
	/// ends its touches.
	/// </summary>
	public void SetState_SelectGalaxyToGalaxy1()
	{
		m_nState = eState_Galaxy;
		MoveTo(m_galaxyView);

		if (m_rotor != null)
			m_rotor.StartFadeOut();
	}

	/// <summary>
	/// Back from a galaxy's levels to the galaxy selection: the rotor stands at the selected galaxy,
	/// fades in and takes touches again.
	/// </summary>
	public void SetState_Galaxy1ToSelectGalaxy()
	{
		m_nState = eState_SelectGalaxy;
		MoveTo(m_selectGalaxyView);

		if (m_rotor != null)
		{
			m_rotor.SetGalaxyAt(GameData.SelectedGalaxy);
			m_rotor.StartFadeIn();
			m_rotor.OnEnableTouch();
		}
	}

	/// <summary>
	/// Straight to the level view of the selected galaxy, with no move, as the menu opens when it
	/// comes back from a game. A level of 0 or more becomes the selected level; -1 keeps it.
	/// </summary>
	public void RestoreSelectLevel(int nLevel)
	{
		if (nLevel >= 0)
			GameData.SelectedLevel = nLevel;

		m_nState = eState_Galaxy;
		JumpTo(m_galaxyView);

		// The start screen is skipped, so its overlay stays hidden.
		if (m_startScreenOverlay != null)
		{
			m_startScreenOverlay.alpha = 0f;
			m_fOverlayTarget = -1f;
		}

		if (m_rotor != null)
		{
			m_rotor.SetGalaxyAt(GameData.SelectedGalaxy);
			m_rotor.OnDisableTouch();
		}
	}

	/// <summary>
	/// The page that holds the selected level: three pages for each planet of 25 levels, so pages
	/// 0-2 are the first planet, 3-5 the second and 6-8 the third.
	/// </summary>
	public int GetCurrentPage()
	{
		int nLevel = GameData.SelectedLevel;
		if (nLevel < 0)
			nLevel = 0;

		int nPlanet = nLevel / eLevelsPerPlanet;
		int nPageInPlanet = (nLevel % eLevelsPerPlanet) * ePagesPerPlanet / eLevelsPerPlanet;

		return nPlanet * ePagesPerPlanet + nPageInPlanet;
	}

	private void MoveTo(Transform target)
	{
		if (target == null)
			return;

		m_vMoveFromPosition = transform.position;
		m_qMoveFromRotation = transform.rotation;
		m_moveTarget = target;
		m_fMoveTimer = 0f;
	}

	private void JumpTo(Transform target)
	{
		m_moveTarget = null;
		m_fMoveTimer = -1f;

		if (target == null)
			return;

		transform.position = target.position;
		transform.rotation = target.rotation;
	}

	private void FadeOverlay(float fTarget)
	{
		if (m_startScreenOverlay != null)
			m_fOverlayTarget = fTarget;
	}
}
