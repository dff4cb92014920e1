using UnityEngine;

public class LoopRotateScript : MonoBehaviour
{
    public float anglePerSecond = 30;
    private Vector3 eulerAngle = new Vector3();

    // Use this for initialization
    void Start()
    {
        eulerAngle.x = 0;
        eulerAngle.z = 0;
        // The same per-frame step is recomputed in Update.
        eulerAngle.y = anglePerSecond * Time.unscaledDeltaTime;
    }

    // Update is called once per frame
    void Update()
    {
        // The step uses unscaled time, so the rotation keeps running while Time.timeScale is 0,
        // for example during a pause.
        eulerAngle.y = anglePerSecond * Time.unscaledDeltaTime;
        transform.Rotate (eulerAngle);
    }
}
