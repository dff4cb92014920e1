using UnityEngine;

/// <summary>
/// The logo over the galaxy selection. StartFadeIn grows it from nothing back to its full size,
/// as FadeInOutScaleScript does: the scale follows animFadeIn over animFadeInTime seconds, after
/// animFadeInDelay. Without a curve the scale grows linearly from 0 to 1.
/// </summary>
public class SuperNovaLogoScript : MonoBehaviour
{
	public AnimationCurve animFadeIn;
	public float animFadeInTime = 0.5f;
	public float animFadeInDelay = 0.0f;

	Vector3 currentScale = new Vector3();

	bool bFadingIn;

	float fCurrentTime;

	void Update()
	{
		if (bFadingIn) {

			// During the delay the logo stays at scale 0.
			float f = 0.0f;

			fCurrentTime += Time.deltaTime;

			if (fCurrentTime >= 0) {
				if (animFadeInTime <= 0 || fCurrentTime >= animFadeInTime) {
					f = Evaluate (1.0f);
					bFadingIn = false;
				} else {
					f = Evaluate (fCurrentTime / animFadeInTime);
				}
			}

			currentScale.x = f;
			currentScale.y = f;
			currentScale.z = f;

			transform.localScale = (currentScale);
		}
	}

	float Evaluate(float t)
	{
		if (animFadeIn == null)
			return Mathf.Clamp01 (t);

		return animFadeIn.Evaluate (t);
	}

	public void StartFadeIn()
	{
		bFadingIn = true;

		fCurrentTime = -animFadeInDelay;

		// The logo is hidden at once, not only from the next frame.
		transform.localScale = Vector3.zero;
	}
}
