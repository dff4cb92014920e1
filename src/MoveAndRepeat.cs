using UnityEngine;

public class MoveAndRepeat : MonoBehaviour {

	public float resetAfterSeconds;
	public float speed;

	public Vector3 moveVector;

	Vector3 startPos;

	float timer;

	// Use this for initialization
	void Start () {
		startPos = transform.position;
		timer = resetAfterSeconds;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(moveVector * speed * Time.deltaTime);
		timer -= Time.deltaTime;

		// Snaps back after resetAfterSeconds; a zero or negative value resets it every frame.
		if(timer < 0){
			transform.position = startPos;
			timer = resetAfterSeconds;
		}

	}
}
