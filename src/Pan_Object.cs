/*
 * Each tap on the child named "Button" turns the target rotation a further 90 degrees about Y.
 * Every frame, Update eases the real rotation toward that target.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// Moving element in Pan example
/// </summary>
public class Pan_Object : MonoBehaviour
{
	private Quaternion targetRotation;

	void Awake()
	{
		targetRotation = transform.localRotation;
	}

	void OnEnable()
	{
		transform.FindChild("Button").GetComponent<TapGesture>().Tapped += tapStateChangeHandler;
	}

	void OnDisable()
	{
		transform.FindChild("Button").GetComponent<TapGesture>().Tapped -= tapStateChangeHandler;
	}

	void Update()
	{
		// Moving 10% of the remaining angle per frame means the easing speed depends on the frame
		// rate.
		transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, 0.1f);
	}

	private void tapStateChangeHandler(object sender, EventArgs e)
	{
		targetRotation = Quaternion.Euler(0, 90, 0) * targetRotation;
	}
}
