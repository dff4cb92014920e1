/*
 * Sinks the button while its PressGesture is held and raises it again on release. The y position
 * recorded in Awake is the rest height, and both handlers set x and z to 0.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// Button element in Pan example
/// </summary>
public class Pan_Button : MonoBehaviour
{
	private float startY;

	void Awake()
	{
		startY = transform.localPosition.y;
	}

	void OnEnable()
	{
		GetComponent<PressGesture>().Pressed += pressedHandler;
		GetComponent<ReleaseGesture>().Released += releasedHandler;
	}

	void OnDisable()
	{
		GetComponent<PressGesture>().Pressed -= pressedHandler;
		GetComponent<ReleaseGesture>().Released -= releasedHandler;
	}

	private void releasedHandler(object sender, EventArgs e)
	{
		transform.localPosition = new Vector3(0, startY, 0);
	}

	private void pressedHandler(object sender, EventArgs e)
	{
		// Lowers the button by 90% of its own y scale, measured from the rest height.
		transform.localPosition = new Vector3(0, startY - transform.localScale.y * 0.9f, 0);
	}
}
