using UnityEngine;

public class ParticleUIScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		ParticleSystem ps =  this.GetComponent<ParticleSystem>();
		// Both lookups return this object's renderer, and the "UI" layer orders particles against
		// other sorted sprites.
		ps.GetComponent<Renderer>().sortingLayerName = "UI";
		this.GetComponent<Renderer>().sortingLayerName = "UI";
	}

	// Update is called once per frame
	void Update () {
	
	}
}
