/*
 * While enabled, listens for TouchManager's TouchesBegan event and instantiates Prefab once for
 * every touch in the event. Each copy is placed at that touch's screen point, pushed 10 units in
 * front of the main camera.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Layers;

/// <summary>
/// Spawns balls in template layer
/// </summary>
public class InputExample : MonoBehaviour
{
	public GameObject Prefab;

	void OnEnable()
	{
		if (TouchManager.Instance != null) TouchManager.Instance.TouchesBegan += touchBeganHandler;
	}

	void OnDisable()
	{
		if (TouchManager.Instance != null) TouchManager.Instance.TouchesBegan -= touchBeganHandler;
	}

	private void spawnPrefabAt (Vector2 position)
	{
		var obj = GameObject.Instantiate (Prefab);
		// The z of 10 is the distance from the camera at which ScreenToWorldPoint places the
		// point.
		obj.transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (position.x, position.y, 10));
	}

	private void touchBeganHandler (object sender, TouchEventArgs e)
	{
		foreach (var touch in e.Touches)
		{
			spawnPrefabAt (touch.Position);
		}
	}
}
