using UnityEngine;

public class PathElementScript : MonoBehaviour {

	public Transform tangent_prev;
	public Transform tangent_next;

	public PathElementScript next;

	Vector3 tmpVec = new Vector3 ();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Drawings the gizmos.
	/// </summary>
	void OnDrawGizmos(){
	
	}

	/// <summary>
	/// Gets the point at time.
	/// </summary>
	/// <returns>The point at time.</returns>
	/// <param name="t">T.</param>
	public Vector3 GetPointAtTime(float t){
		// The last element in a chain returns its own position for any t.
		if (next == null) {
			return this.transform.position;
		}
		// After clamping, 0 gives this point and 1 gives next's, so 0.25 lies a quarter of the
		// way.
		t = Mathf.Clamp01 (t);
		tmpVec = this.transform.position + (next.transform.position - this.transform.position) * t;
		return tmpVec;
	}
}
