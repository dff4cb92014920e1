/*
 * Sizes and places a sprite from the main orthographic camera's view size.
 */
using UnityEngine;

public class ToneObjectScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	   
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(float fPosX, float fScale) {
		var v = GetComponent<SpriteRenderer>();

		// With orthographicSize 5 on a 1920x1080 screen, the height is 10 and the width is about
		// 17.78. An fScale of 0.1 then gives a square about 1.78 units wide.
		var fHeight = Camera.main.orthographicSize * 2.0f;
		var fWidth = fHeight / Screen.height * Screen.width;

		// The height is set equal to the width, so the sprite is square and based on the screen
		// width.
		fHeight = fWidth;

		fWidth = fWidth * fScale;
		fHeight = fHeight * fScale;

		transform.localScale = new Vector3(fWidth / v.sprite.bounds.size.x, fHeight / v.sprite.bounds.size.y, 1f);
		transform.position = new Vector3(fPosX, 0.0f, -8f);
	}
}
