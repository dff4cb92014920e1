/*
 * Scales the object uniformly by a curve after a delay. A start call sets the mode, the duration
 * and a negative timer equal to the delay. Each Update then writes the scale. During the delay the
 * scale is held at 0 for fade-in and 1 for fade-out. Fade-out reads its curve backwards.
 */
using UnityEngine;

public class FadeInOutScaleScript : MonoBehaviour
{
	public AnimationCurve animFadeIn;
	public AnimationCurve animFadeOut;
	public float animFadeInTime;
	public float animFadeOutTime;

	Vector3 currentScale = new Vector3();

	int nAction;

	float fCurrentTime;
	float fMaxTime;
	
	void Start()
	{
	}
	
	void Update()
	{
		if (nAction == 1) {

			// Reset each frame so that during the delay the object stays at zero scale.
			currentScale.x = 0;
			currentScale.y = 0;
			currentScale.z = 0;

			fCurrentTime += Time.deltaTime;

			if (fCurrentTime >= 0) {
				float f = animFadeIn.Evaluate (fCurrentTime / fMaxTime);

				currentScale.x = f;
				currentScale.y = f;
				currentScale.z = f;

				if (fCurrentTime >= fMaxTime) {
					nAction = 0;
				}
			}

			transform.localScale = (currentScale);

		} else if (nAction == -1) {

			currentScale.x = 1;
			currentScale.y = 1;
			currentScale.z = 1;
			
			fCurrentTime += Time.deltaTime;

			if (fCurrentTime >= 0) {
				// Example: a duration of 2 and a time of 0.5 samples the curve at 0.75, so it is
				// read from 1 down to 0.
				float f = animFadeOut.Evaluate (1 - (fCurrentTime / fMaxTime));

				currentScale.x = f;
				currentScale.y = f;
				currentScale.z = f;

				if (fCurrentTime >= fMaxTime) {
					nAction = 0;
				}
			}

			transform.localScale = (currentScale);
		}
	}


	public void StartFadeIn(float fDelay)
	{
		nAction = 1;

		fMaxTime = animFadeInTime;

		fCurrentTime = -fDelay;
	}

	public void StartFadeOut(float fDelay)
	{
		nAction = -1;

		fMaxTime = animFadeOutTime;

		fCurrentTime = -fDelay;
	}

	/// <summary>
	/// This does not stop a running fade, so the next Update overwrites the scale.
	/// </summary>
	public void SetScale(float f)
	{
		currentScale.x = f;
		currentScale.y = f;
		currentScale.z = f;
		
		transform.localScale = (currentScale);
	}
}
