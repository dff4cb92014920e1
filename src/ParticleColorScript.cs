/*
 * Converts a hue, saturation and brightness triple to RGB, stores it in a shared color, and copies
 * that color onto the particle system's start color in Start and every Update, so later
 * SetHSBColor or SetColor calls show up next frame; Awake must find the ParticleSystem first.
 */
using UnityEngine;

public class ParticleColorScript : MonoBehaviour {

	public GameObject particleObject;

	ParticleSystem ps;

	Color col = new Color();

	// Use this for initialization
	void Awake () {
		ps = particleObject.GetComponent<ParticleSystem>();
	}

  public void SetHSBColor(float hsbColor_h, float hsbColor_s, float hsbColor_b) {
    	float result_r = hsbColor_b;
		float result_g = hsbColor_b;
		float result_b = hsbColor_b;
		
		// Zero saturation skips the hue branches, leaving grey at brightness b.
		if(hsbColor_s != 0) {
			float max = hsbColor_b;
			float dif = hsbColor_b * hsbColor_s;
			float min = hsbColor_b - dif;
			
			// Hue 0–1 becomes degrees; 0.25 gives 90, so red = 30*dif/60+min, halfway between min
			// and max.
			float h = hsbColor_h * 360f;
			
			if(h < 60f) {
				result_r = max;
				result_g = h * dif / 60f + min;
				result_b = min;
			}
			else if(h < 120f) {
				result_r = - (h - 120) * dif / 60f + min;
				result_g = max;
				result_b = min;
			}
			else if(h < 180f) {
				result_r = min;
				result_g = max;
				result_b = (h - 120f) * dif / 60f + min;
			}
			else if(h < 240f) {
				result_r = min;
				result_g = - (h - 240f) * dif / 60f + min;
				result_b = max;
			}
			else if(h < 300f) {
				result_r = (h - 240f) * dif / 60f + min;
				result_g = min;
				result_b = max;
			}
			else if(h <= 360f) {
				result_r = max;
				result_g = min;
				result_b = - (h - 360f) * dif / 60 + min;
			}
			else {
				// Hue above 1 yields black.
				result_r = 0;
				result_g = 0;
				result_b = 0;
			}
		}
		
		SetColor (result_r, result_g, result_b);
  }


	public void SetColor(float r, float g, float b){
		col.r = r;
		col.g = g;
		col.b = b;
		// Alpha is always forced opaque.
		col.a = 1f;
	}

	void Start(){
		ps.startColor = col;
	}

	// Update is called once per frame
	void Update () {
		ps.startColor = col;
	}
}
