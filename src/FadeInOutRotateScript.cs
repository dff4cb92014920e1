/*
 * Plays a delayed fade-in or fade-out as a local Y rotation. A start call picks the duration and
 * sets the timer to minus the delay. Update then advances the timer, writes the curve value as the
 * Y angle and stops once the timer reaches the duration.
 */
using UnityEngine;

public class FadeInOutRotateScript : MonoBehaviour
{
	public AnimationCurve animFadeIn;
	public AnimationCurve animFadeOut;
	public float animFadeInTime;
	public float animFadeOutTime;

	int nAction;

	float fCurrentTime;
	float fMaxTime;

	Vector3 currentRotate = new Vector3();

	void Start()
	{
		// X and Z stay 0, so any X or Z rotation the object had is overwritten while a fade runs.
		currentRotate.x = 0;
		currentRotate.z = 0;
	}
	
	void Update()
	{
		if (nAction == 1) {
			fCurrentTime += Time.deltaTime;

			if (fCurrentTime >= 0) {
				float f = animFadeIn.Evaluate (fCurrentTime / fMaxTime);

				currentRotate.y = f;

				if (fCurrentTime >= fMaxTime) {
					// The final frame's value has already been applied before the fade stops, and
					// the angle then stays there.
					nAction = 0;
				}
			} else {
				float f = animFadeIn.Evaluate (0);
				currentRotate.y = f;
			}

			transform.localEulerAngles = (currentRotate);

		} else if (nAction == -1) {
			fCurrentTime += Time.deltaTime;

			if (fCurrentTime >= 0) {
				float f = animFadeOut.Evaluate (fCurrentTime / fMaxTime);

				currentRotate.y = f;

				if (fCurrentTime >= fMaxTime) {
					nAction = 0;
				}
			} else {
				float f = animFadeOut.Evaluate (0);
				currentRotate.y = f;
			}

			transform.localEulerAngles = (currentRotate);
		}
	}


	public void StartFadeIn(float fDelay)
	{
		nAction = 1;

		fMaxTime = animFadeInTime;

		// Example: a delay of 0.5 starts the timer at -0.5, so the curve is held at its start
		// value for 0.5 s.
		fCurrentTime = -fDelay;
	}

	public void StartFadeOut(float fDelay)
	{
		nAction = -1;

		fMaxTime = animFadeOutTime;

		fCurrentTime = -fDelay;
	}

}
