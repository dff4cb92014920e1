using UnityEngine;

/// <summary>
/// Moves input example ball forward
/// </summary>
public class InputExample_Ball : MonoBehaviour {

	public float Speed = 1f;

	void Update()
	{
		transform.localPosition += Vector3.forward * Speed * Time.deltaTime;
		// Each ball destroys itself once its local z passes 100, so balls don't pile up.
		if (transform.localPosition.z > 100) Destroy(gameObject);
	}
}
