/*
 * Places and sizes a galaxy icon by where it sits around a parent. Each Update takes the angle
 * between straight down and the icon's offset from the parent on the XZ plane. Two curves turn
 * that angle into height and size. Size and the dust particle are then multiplied by a fade
 * factor. Meshes show GameData's unlocked and used flags.
 */
using UnityEngine;

public class GalaxyObjectScript : MonoBehaviour
{
	public GameObject parentObject;

	public AnimationCurve curveAltitude;
	public float scaleAltitude;
	
	public AnimationCurve curveScale;
	public float scaleScale;
	
	public AnimationCurve animFadeInOut;
	public float animFadeInTime;
	public float animFadeOutTime;

	public int galaxyIndex;

	public GameObject meshOn;
	public GameObject meshOff;
	public GameObject meshNew;

	public GameObject glowParticle;

	public ParticleSystem particle1;
	float particle1StartSize;
	Color particle1StartColor;

	int nActionInOut;
	float fCurrentTimeInOut;
	float fMaxTimeInOut;
	
	public float maxScale = 1f;


	Vector2 vecParent = new Vector2();
	Vector2 vecMe = new Vector2();
	Vector2 vecDown = new Vector2(0, -1);

	Vector3 vecInitScale = new Vector3();

	float m_fInitPosY;

	Vector3 vecTmp = new Vector3();

	bool m_bUnlocked;


	void Start()
	{
		// The parent's position is cached once, mapping world XZ into a Vector2; later parent
		// movement is not seen.
		vecParent.x = parentObject.transform.position.x;
		vecParent.y = parentObject.transform.position.z;

		vecInitScale = transform.localScale;
		transform.localScale = Vector2.zero;

		m_fInitPosY = transform.localPosition.y;

		m_bUnlocked = GameData.IsGalaxyUnlocked (galaxyIndex);
		UpdateNewIcon ();

		glowParticle.SetActive (false);

		// The authored particle size and colour are kept so Update can scale them by the fade
		// factor.
		particle1StartSize = particle1.startSize;
		particle1.startSize = 0;
		particle1StartColor = particle1.startColor;

		particle1.Stop ();
		particle1.Play ();
	}

	public void UpdateNewIcon()
	{
		m_bUnlocked = GameData.IsGalaxyUnlocked (galaxyIndex);


		if (m_bUnlocked) {

			meshOn.SetActive (true);
			meshOff.SetActive (false);

			// The "new" mesh shows only for a galaxy that is unlocked but not yet used.
			if (GameData.IsGalaxyUsed (galaxyIndex)) {
				meshNew.SetActive (false);
			} else {
				meshNew.SetActive (true);
			}
		
		} else {

			meshOn.SetActive (false);
			meshOff.SetActive (true);

			meshNew.SetActive (false);
		}

	}


	public void StartFadeIn(float fDelay)
	{
		nActionInOut = 1;

		fMaxTimeInOut = animFadeInTime;

		fCurrentTimeInOut = -fDelay;

		UpdateNewIcon ();
	}

	public void StartFadeOut(float fDelay)
	{
		nActionInOut = -1;
		
		fMaxTimeInOut = animFadeOutTime;
		
		fCurrentTimeInOut = -fDelay;

		UpdateNewIcon ();
	}


	float UpdateFadeInOut()
	{
		if (nActionInOut == 1) {
			float fScale = 0;
			
			fCurrentTimeInOut += Time.deltaTime;
			
			if (fCurrentTimeInOut >= 0) {

				if( fCurrentTimeInOut >= fMaxTimeInOut )
				{
					// After the fade-in ends, the action is not cleared, so every later frame
					// keeps returning maxScale.
					return maxScale;
				}

				fScale = animFadeInOut.Evaluate (fCurrentTimeInOut / fMaxTimeInOut);

			}

			return fScale * maxScale;
		}
		else if (nActionInOut == -1) {
			float fScale = maxScale;
			
			fCurrentTimeInOut += Time.deltaTime;
			
			if (fCurrentTimeInOut >= 0) {

				if( fCurrentTimeInOut >= fMaxTimeInOut )
				{
					// Likewise, a finished fade-out keeps returning 0, leaving the icon hidden.
					return 0;
				}
				
				fScale = animFadeInOut.Evaluate (1 - (fCurrentTimeInOut / fMaxTimeInOut)) * maxScale;
				
			}
			
			// Like fade-in, the curve is multiplied by maxScale.
			return fScale;
		}

		// With no fade ever started, the factor is 1, not maxScale.
		return 1;
	}

	void Update()
	{
		vecMe.x = transform.position.x - vecParent.x;
		vecMe.y = transform.position.z - vecParent.y;

		// Vector2.Angle gives 0 to 180, so ff stays in 0 to 0.5. Example: an icon straight "below"
		// the parent gives 0, and one straight opposite gives 0.5. Left and right sides give the
		// same value.
		float angle = Vector2.Angle (vecDown, vecMe);

		float ff = angle * (1 / 360f);

		float fAlt = curveAltitude.Evaluate (ff);
		if (fAlt < 0)
			fAlt = 0;

		// Example: a curve value of 1 raises the icon by 0.5*scaleAltitude, and a value of 0 or
		// less lowers it by the same amount.
		fAlt -= 0.5f;

		vecTmp.x = transform.localPosition.x;
		vecTmp.y = m_fInitPosY + (fAlt * scaleAltitude);
		vecTmp.z = transform.localPosition.z;

		transform.localPosition = vecTmp;


		float fScale = curveScale.Evaluate (ff);
		fScale *= scaleScale;
		// The scale factor becomes 1 + curve*scaleScale, so a curve value of 0 keeps the initial
		// scale.
		fScale ++;

		vecTmp = vecInitScale * fScale;

		//scale in out
		float f = UpdateFadeInOut ();
		vecTmp *= f;

		transform.localScale = (vecTmp);

		//dust particle
		particle1.startSize = particle1StartSize * f;
		// Multiplying a Color by f scales all four channels, alpha included, so the dust fades
		// with the icon.
		particle1.startColor = particle1StartColor * f;
	}
}
