/*
 * Each frame points the object's forward axis directly away from m_Camera.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour {

	public Camera m_Camera;

	void Update () {
		transform.LookAt (transform.position - (m_Camera.transform.position - transform.position), Vector3.up);
	}
}
