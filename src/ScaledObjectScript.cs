using UnityEngine;

public class ScaledObjectScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Stretches the sprite non-uniformly to fill the main orthographic camera view. With size
        // 5 at 1920x1080, the view is 10 by 17.78 units.
        var sr = GetComponent<SpriteRenderer>();
 
        var height = Camera.main.orthographicSize * 2f;
        var width = height / Screen.height * Screen.width;

        transform.localScale = new Vector3(width / sr.sprite.bounds.size.x,
                                           height / sr.sprite.bounds.size.y,
                                           1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
