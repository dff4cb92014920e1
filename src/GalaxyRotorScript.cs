/*
 * Turns a four-galaxy carousel about its Y axis from touch input. Each galaxy sits at index × 90
 * degrees. Update eases the current angle toward the target angle, except while a finger drags,
 * when it shows the dragged angle directly. TouchManager events drive a begin, move and end cycle
 * that shares _touched, _lastDir and _lastTouchPosition. A drag rotates the rotor freely and on
 * release snaps to a galaxy; a tap without a drag raycasts through spaceCamera to pick or open a
 * galaxy. No input arrives until OnEnableTouch is called, and hiding, fading out or disabling
 * unsubscribes again.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.LocalizationSystem;
using TouchScript;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GalaxyRotorScript : MonoBehaviour
{
	public GameObject[] galaxyObjects; // Four objects with same tags as rotor's child ones
	public GameObject childObjectWithAnimator; // Rotor child could be targeted by camera for zoom effect
	public Camera spaceCamera; // Camera targeting rotor childs (from game scene)
	public AudioSourcesManager audioManager;

	/// <summary>
	/// The angle that Update applies. It can leave the 0 to 360 range after SetGalaxyTarget shifts
	/// it by a full turn, and dragging wraps it back into range.
	/// </summary>
	private float _currentAngleY;
	/// <summary>
	/// While true, Update writes _currentAngleY unchanged instead of easing it, so the rotor
	/// follows the finger.
	/// </summary>
	private bool _touched;
	private float _targetAngleY;
	private Vector3 _eulerVector;
	private Vector2 _lastTouchPosition;
	/// <summary>
	/// Degrees a drag must pass beyond the selected galaxy's angle before the release moves to the
	/// neighbouring galaxy.
	/// </summary>
	[SerializeField] [Range(0.0f, 90.0f)] private float _galaxyAngleMargin = 5.0f;
	/// <summary>
	/// Set to +1 when the last drag step raised the angle and to -1 when it lowered it. It stays 0
	/// when no drag has happened since the touch began, and TouchEndedHandler treats that as a tap.
	/// </summary>
	private float _lastDir;
	/// <summary>
	/// Guards against subscribing or unsubscribing the TouchManager handlers twice.
	/// </summary>
	private bool _enableTouch;
	private bool _isTouch;
	/// <summary>
	/// Set when the touch began over UI, so the moves and release of that touch neither rotate nor
	/// select.
	/// </summary>
	private bool _touchOnUI;
	/// <summary>
	/// Stays true until the first move passes the dead zone in TouchMovedHandler, so a small jitter
	/// at touch start does not count as a drag.
	/// </summary>
	private bool _firstTouch;
	/// <summary>
	/// Index of the galaxy in front, kept in step with _targetAngleY / 90.
	/// </summary>
	private int _selectedGalaxy;


	void Start()
	{
		// The rotor starts hidden and appears only after Show or StartFadeIn.
		Hide();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		// Unsubscribing before deactivation keeps the touch handlers from acting on a hidden
		// rotor.
		OnDisableTouch();
		gameObject.SetActive(false);
	}

	public void UpdateGalaxyNewIcon()
	{
		// Refreshes the new marker on each galaxy object that has a GalaxyObjectScript and skips
		// the others.
		for (int i = 0; i < galaxyObjects.Length; i++)
		{
			GalaxyObjectScript galaxyObj = galaxyObjects[i].GetComponent<GalaxyObjectScript>();
			if (galaxyObj != null)
				galaxyObj.UpdateNewIcon();
		}

	}

	public void StartFadeIn()
	{
		// Activated first, because an inactive object and its children run no Update.
		gameObject.SetActive(true);
		// The galaxies get 0.5 and the rotor child gets 0.4 as their fade arguments.
		for (int i = 0; i < galaxyObjects.Length; i++)
		{
			GalaxyObjectScript galaxyObj = galaxyObjects[i].GetComponent<GalaxyObjectScript>();
			if (galaxyObj != null)
				galaxyObj.StartFadeIn(0.5f);
		}

		FadeInOutRotateScript fioRotator = childObjectWithAnimator.GetComponent<FadeInOutRotateScript>();
		if (fioRotator != null)
			fioRotator.StartFadeIn(0.4f);
	}

	public void StartFadeOut()
	{
		// Input is cut before the fade so the rotor cannot be spun or tapped while it vanishes.
		OnDisableTouch();
		FadeInOutRotateScript fioRotator = childObjectWithAnimator.GetComponent<FadeInOutRotateScript>();
		if (fioRotator != null)
			fioRotator.StartFadeOut(0.0f);

		for (int i = 0; i < galaxyObjects.Length; i++)
		{
			GalaxyObjectScript galaxyObj = galaxyObjects[i].GetComponent<GalaxyObjectScript>();
			if (galaxyObj != null)
				galaxyObj.StartFadeOut(0.0f);
		}
	}

	public void StartFadeOut2()
	{
		OnDisableTouch();
	}

	/// <summary>
	/// Snaps straight to the galaxy with no easing and no sound, by making the current and target
	/// angles equal.
	/// </summary>
	public void SetGalaxyAt(int galaxyIndex)
	{
		_selectedGalaxy = galaxyIndex;
		_targetAngleY = galaxyIndex * 90.0f;
		_currentAngleY = _targetAngleY;
		_eulerVector.x = 0.0f;
		_eulerVector.y = _currentAngleY;
		_eulerVector.z = 0.0f;
		transform.eulerAngles = _eulerVector;
	}

	/// <summary>
	/// Sets the eased target and, when the gap exceeds 180 degrees, shifts _currentAngleY by a full
	/// turn so Update takes the short way. For example, at 10 degrees with galaxy 3 (270) the gap
	/// is 260, so the current angle becomes 370 and the rotor turns back 100 degrees instead of
	/// forward 260.
	/// </summary>
	public void SetGalaxyTarget(int galaxyIndex)
	{
		_selectedGalaxy = galaxyIndex;
		_targetAngleY = galaxyIndex * 90.0f;
		if (Mathf.Abs(_currentAngleY - _targetAngleY) > 180)
		{
			if (_targetAngleY < _currentAngleY)
				_currentAngleY -= 360.0f;
			else if (_targetAngleY > _currentAngleY)
				_currentAngleY += 360.0f;
		}

		if (audioManager != null)
			audioManager.PlaySound(AudioSourcesManager.eRotateGalaxy);
	}

	void Update()
	{
		if (_touched)
		{
			_eulerVector.x = 0.0f;
			_eulerVector.y = _currentAngleY;
			_eulerVector.z = 0.0f;
			transform.eulerAngles = _eulerVector;
			return;
		}

		// Exponential ease with a factor of unscaledDeltaTime × 5, so it keeps moving even when
		// Time.timeScale is zero. At 60 fps each frame closes about 8% of the remaining gap.
		_currentAngleY = Mathf.Lerp(_currentAngleY, _targetAngleY, Time.unscaledDeltaTime * 5);
		_eulerVector.x = 0.0f;
		_eulerVector.y = _currentAngleY;
		_eulerVector.z = 0.0f;
		transform.eulerAngles = _eulerVector;
	}

	public void OnEnableTouch()
	{
		// Repeated calls do nothing until OnDisableTouch runs.
		if (_enableTouch)
			return;

		if (TouchManager.Instance != null)
		{
			TouchManager.Instance.TouchesBegan += TouchBeganHandler;
			TouchManager.Instance.TouchesMoved += TouchMovedHandler;
			TouchManager.Instance.TouchesEnded += TouchEndedHandler;
		}

		_enableTouch = true;
	}

	public void OnDisableTouch()
	{
		if (!_enableTouch)
			return;

		if (TouchManager.Instance != null)
		{
			TouchManager.Instance.TouchesBegan -= TouchBeganHandler;
			TouchManager.Instance.TouchesMoved -= TouchMovedHandler;
			TouchManager.Instance.TouchesEnded -= TouchEndedHandler;
		}

		_enableTouch = false;
	}

	void OnDisable()
	{
		// Removes the handlers whenever the object is deactivated, whichever path deactivated it.
		OnDisableTouch();
	}

	#region Touch Behaviour
	/// <summary>
	/// Returns true when the EventSystem raycasters report any hit at the screen point. This relies
	/// on an EventSystem being present.
	/// </summary>
	private bool IsPointerOverUIObject(float x, float y)
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(x, y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

		return results.Count > 0;
	}

	/// <summary>
	/// Starts a drag with the first touch of the batch if it is not over UI. Resetting _lastDir
	/// here makes a release without movement count as a tap.
	/// </summary>
	private void TouchBeganHandler(object sender, TouchEventArgs e)
	{
		if (!_enableTouch)
			return;

		// Only the first touch is handled
		foreach (ITouch touch in e.Touches)
		{
			// The pointer id comes from e.Touches[0], and the position comes from the loop's
			// touch. Both refer to the same touch because the loop never goes past its first pass.
			if (EventSystem.current.IsPointerOverGameObject(e.Touches[0].Id) ||
				IsPointerOverUIObject(touch.Position.x, touch.Position.y))
			{
				// Touch is over UI
				_touchOnUI = true;
				return;
			}

			_isTouch = true;
			_touchOnUI = false;
			_firstTouch = true;
			_touched = true;
			_lastTouchPosition = touch.Position;
			_lastDir = 0.0f;
			break;
		}
	}

	/// <summary>
	/// Ends the drag and settles the selection: a tap raycasts into the scene, and a drag snaps to
	/// the nearest or neighbouring galaxy.
	/// </summary>
	private void TouchEndedHandler(object sender, TouchEventArgs e)
	{
		if (!_enableTouch)
			return;

		if (!_isTouch)
			return;

		// Only the first touch is handled
		foreach (ITouch touch in e.Touches)
		{
			if (EventSystem.current.IsPointerOverGameObject(e.Touches[0].Id) || _touchOnUI ||
				IsPointerOverUIObject(touch.Position.x, touch.Position.y))
			{
				// Touch is over UI
				_touched = false;
				return;
			}

			_touched = false;
			// No drag means a tap. A ray from spaceCamera through the touch point, up to 1000
			// units long, picks the galaxy by its collider tag.
			if (_lastDir == 0)
			{
				RaycastHit hit = new RaycastHit();
				// Touch position
				Ray ray = spaceCamera.ScreenPointToRay(touch.Position);
				if (Physics.Raycast(ray.origin, ray.direction, out hit, 1000))
				{
					int newIndex;
					// Tapping the galaxy in front passes index + 1 (1 to 4) to the current panel
					// and refreshes the new markers. Tapping any other galaxy rotates to it.
					if (hit.collider.gameObject.tag == "Galaxy_1")
					{
						newIndex = 0;
						if (_selectedGalaxy == newIndex)
						{
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+1);
							UpdateGalaxyNewIcon();
						}
						else
							SetGalaxyTarget(newIndex);
					}
					else if (hit.collider.gameObject.tag == "Galaxy_2")
					{
						newIndex = 1;
						if (_selectedGalaxy == newIndex)
						{
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+1);
							UpdateGalaxyNewIcon();
						}
						else
							SetGalaxyTarget(newIndex);
					}
					else if (hit.collider.gameObject.tag == "Galaxy_3")
					{
						newIndex = 2;
						if (_selectedGalaxy == newIndex)
						{
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+1);
							UpdateGalaxyNewIcon();
						}
						else
							SetGalaxyTarget(newIndex);
					}
					else if (hit.collider.gameObject.tag == "Galaxy_4")
					{
						newIndex = 3;
						if (_selectedGalaxy == newIndex)
						{
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+1);
							UpdateGalaxyNewIcon();
						}
						else
							SetGalaxyTarget(newIndex);
					}
					else if (hit.collider.gameObject.tag == "Galaxy_Info_1")
					{
						// An info tag passes index + 5 (5 to 8) to the current panel with a button
						// sound when its galaxy is in front. Otherwise it rotates to that galaxy.
						newIndex = 0;
						if (_selectedGalaxy == newIndex)
						{
							if (audioManager != null)
								audioManager.PlaySound(AudioSourcesManager.eButton);
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+5);
						}
						else
							SetGalaxyTarget(newIndex);
					}
					else if (hit.collider.gameObject.tag == "Galaxy_Info_2")
					{
						newIndex = 1;
						if (_selectedGalaxy == newIndex)
						{
							if (audioManager != null)
								audioManager.PlaySound(AudioSourcesManager.eButton);
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+5);
						}
						else
							SetGalaxyTarget(newIndex);
					}
					else if (hit.collider.gameObject.tag == "Galaxy_Info_3")
					{
						newIndex = 2;
						if (_selectedGalaxy == newIndex)
						{
							if (audioManager != null)
								audioManager.PlaySound(AudioSourcesManager.eButton);
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+5);
						}
						else
							SetGalaxyTarget(newIndex);
					}
					else if (hit.collider.gameObject.tag == "Galaxy_Info_4")
					{
						newIndex = 3;
						if (_selectedGalaxy == newIndex)
						{
							if (audioManager != null)
								audioManager.PlaySound(AudioSourcesManager.eButton);
							GenericPanel.CurrentPanel.OnExternalMethod(newIndex+5);
						}
						else
							SetGalaxyTarget(newIndex);
					}

				}
			}
			else
			{
				// The default is the galaxy nearest the released angle; for example, 130 degrees
				// rounds to index 1.
				int newIndex = Mathf.RoundToInt(_currentAngleY / 90.0f);
				float selectedAngle = _selectedGalaxy * 90;
				// The selected angle is taken on the same turn as the rotor, e.g. 360 for the
				// first galaxy when the rotor stands at 350.
				if (_currentAngleY - selectedAngle > 180.0f)
					selectedAngle += 360.0f;
				else if (selectedAngle - _currentAngleY > 180.0f)
					selectedAngle -= 360.0f;

				// Passing the margin in the drag direction moves one galaxy even when rounding
				// would not. For example, with galaxy 1 selected (90), a margin of 5 and a
				// lowering drag released at 80, 80 < 85 gives index 0 although 80/90 rounds to 1.
				if (_lastDir < 0)
				{

					if (_currentAngleY < selectedAngle - _galaxyAngleMargin)
						newIndex = _selectedGalaxy - 1;
				}
				else if (_lastDir > 0)
				{

					if (_currentAngleY > (selectedAngle) + _galaxyAngleMargin)
						newIndex = _selectedGalaxy + 1;
				}
				// Wraps the index across the seam. For example, at 350 with galaxy 0 selected,
				// selectedAngle becomes 360 and a lowering drag gives -1, which wraps to 3.
				// Without the margin case, RoundToInt(3.89) gives 4, which wraps to 0.
				if (newIndex < 0)
					newIndex = 3;
				else if (newIndex > 3)
					newIndex = 0;


				SetGalaxyTarget(newIndex);
			}
			break;
		}
	}

	/// <summary>
	/// Rotates the rotor with the horizontal movement of the first touch.
	/// </summary>
	private void TouchMovedHandler(object sender, TouchEventArgs e)
	{
		if (!_enableTouch)
			return;

		if (!_isTouch)
			return;

		// Only the first touch is handled
		foreach (ITouch touch in e.Touches)
		{
			if (EventSystem.current.IsPointerOverGameObject(e.Touches[0].Id) || _touchOnUI ||
				IsPointerOverUIObject(touch.Position.x, touch.Position.y))
			{
				// Touch is over UI
				break;
			}

			_touched = true;
			// Measures movement as a fraction of the screen width, so drag speed does not depend
			// on resolution.
			float xDelta = (touch.Position.x - _lastTouchPosition.x) / Screen.width;
			// Dead zone: the first move must cover at least 1.25% of the width, or the touch stays
			// a possible tap.
			if (_firstTouch && Mathf.Abs(xDelta) < 0.0125f)
				break;

			_firstTouch = false;
			// A drag across the full width turns the rotor 50 degrees. Dragging right lowers the
			// angle and dragging left raises it.
			xDelta *= 50.0f;
			if (xDelta < 0)
				_lastDir = 1.0f;
			else if (xDelta > 0)
				_lastDir = -1.0f;
			_currentAngleY -= xDelta;
			// Keeps the angle between 0 and 360 while dragging, which the seam handling on release
			// relies on.
			if (_currentAngleY < 0)
				_currentAngleY += 360.0f;
			else if (_currentAngleY >= 360.0f)
				_currentAngleY -= 360.0f;
			_lastTouchPosition = touch.Position;
			break;
		}
	}
	#endregion
}
