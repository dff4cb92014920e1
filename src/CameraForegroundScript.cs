/*
 * Shows one character animation in front of the camera and hides it after a delay.
 * SetStartAnimation destroys the previous character and spawns the unlocked or locked prefab for
 * the index at its matching slot. It then fires the named Animator trigger. SetHide arms a
 * countdown that Update runs in unscaled time. When the countdown ends, Update destroys the
 * character and deactivates this object. Awake publishes the component through the static
 * Instance.
 */
using UnityEngine;

public class CameraForegroundScript : MonoBehaviour {

	public static CameraForegroundScript Instance;

	public static string eAnimation_Perfect = "Action_Perfect";
	public static string eAnimation_Nice = "Action_Nice";
	public static string eAnimation_Good = "Action_Good";
	public static string eAnimation_Bad = "Action_Bad";
	public static string eAnimation_Pause = "Action_Neutral";
	public static string eAnimation_Idle = "Action_Neutral";

	public GameObject[] animCharacterObjects;
	public GameObject[] _charactersLockedAnimations;
	public Transform[] transformCharacterObjects;
	public Transform[] _lockedCharactersSlots;

	private GameObject _animCharacterObject;
	private float m_fTimeToHide = 0f;
	
	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// -1 means no hide is pending.
		m_fTimeToHide = -1f;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_fTimeToHide > 0f) {
			m_fTimeToHide -= Time.unscaledDeltaTime;
			if (m_fTimeToHide <= 0f) {
				if (_animCharacterObject != null)
				{
					Destroy(_animCharacterObject);
					_animCharacterObject = null;
				}
				m_fTimeToHide = -1f;
				// Deactivating stops Update, so no countdown runs until the object is active
				// again.
				gameObject.SetActive(false);
			}
		}
	}

	public void SetStartAnimation(int nCharacterIndex, string sAnimation) {
		if (_animCharacterObject != null) {
			Destroy(_animCharacterObject);
		}

		// Only the unlocked prefab array is checked, so the locked and slot arrays must be at
		// least as long.
		if (nCharacterIndex >= animCharacterObjects.Length) {
			return;
		}

		if (GameData.IsInstrumentUnlocked(nCharacterIndex))
		{
			InstantiateCharacterAnimation(animCharacterObjects[nCharacterIndex], transformCharacterObjects[nCharacterIndex], sAnimation);
		}
		else
		{
			InstantiateCharacterAnimation(_charactersLockedAnimations[nCharacterIndex], _lockedCharactersSlots[nCharacterIndex], sAnimation);
		}
	}

	private void InstantiateCharacterAnimation(GameObject characterAnimationPrefab, Transform characterSlotTransform, string animationName)
	{
		_animCharacterObject = (GameObject)Instantiate(characterAnimationPrefab);
		if (_animCharacterObject != null) {
			// Parenting under this object means that deactivating it also hides the character.
			_animCharacterObject.transform.parent = transform;
			_animCharacterObject.transform.position = characterSlotTransform.position;
			_animCharacterObject.transform.rotation = characterSlotTransform.rotation;
			_animCharacterObject.transform.localScale = characterSlotTransform.localScale;

			_animCharacterObject.AddComponent<TwitchMotionController>();

			Animator animator = _animCharacterObject.GetComponent<Animator>();
			if (animator != null) {
				animator.SetTrigger (animationName);
			}
		}
	}

	public void SetHide(float fTime) {
		// A value of zero or less arms nothing, because Update counts down only positive values.
		m_fTimeToHide = fTime;
	}
}
