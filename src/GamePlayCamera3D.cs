/*
 * Declares inspector-set bloom and saturation bounds, three speed values and private current
 * values, and has no methods.
 */
using UnityEngine;

public class GamePlayCamera3D : MonoBehaviour
{
	public float bloomIntensityMin = 0;
	public float bloomIntensityMax = 2;
	public float saturationMin = 0.3f;
	public float saturationMax = 1f;
	public float speedUp = 5f;
	public float speedDown = 3f;
	public float speedFastDown = 5f;
	
	float currentValueBloom;
	float currentValueStaturation;
}
