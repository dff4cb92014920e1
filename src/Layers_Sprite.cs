/*
 * Gives the attached renderer's material a new random color from a fixed palette each time the
 * TapGesture on the same object fires. The handler is attached while enabled and detached while
 * disabled.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

/// <summary>
/// Changes color when tapped
/// </summary>
public class Layers_Sprite : MonoBehaviour
{
	private static Color[] COLORS = new Color[] { Color.yellow, Color.red, Color.magenta, Color.green, Color.cyan, Color.blue };

	void OnEnable()
	{
		GetComponent<TapGesture>().Tapped += tappedHandler;
	}

	void OnDisable()
	{
		GetComponent<TapGesture>().Tapped -= tappedHandler;
	}

	private void changeColor()
	{
		var c = COLORS[UnityEngine.Random.Range(0, COLORS.Length)];
		// Draws again until the pick differs from the current color, so every tap visibly changes
		// it. If the current color is not in the palette, the first pick is kept.
		while (c == GetComponent<Renderer>().material.color)
		{
			c = COLORS[UnityEngine.Random.Range(0, COLORS.Length)];
		}
		GetComponent<Renderer>().material.color = c;
	}

	private void tappedHandler(object sender, EventArgs eventArgs)
	{
		changeColor();
	}
}
