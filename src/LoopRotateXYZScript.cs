/*
 * Spins the object every frame by a per-axis rate in degrees per second, multiplied by unscaled
 * frame time so it keeps turning while Time.timeScale is 0; for example, 90 on Y at 60 fps turns
 * 1.5 degrees per frame.
 */
using UnityEngine;

public class LoopRotateXYZScript : MonoBehaviour
{
    public float anglePerSecondX;
    public float anglePerSecondY;
    public float anglePerSecondZ;
    private Vector3 eulerAngle = new Vector3();
    
    // Use this for initialization
    void Start()
    {
        eulerAngle.x = 0;
        eulerAngle.z = 0;
        eulerAngle.y = 0;
    }
    
    // Update is called once per frame
    void Update()
    {
        eulerAngle.x = anglePerSecondX * Time.unscaledDeltaTime;
        eulerAngle.y = anglePerSecondY * Time.unscaledDeltaTime;
        eulerAngle.z = anglePerSecondZ * Time.unscaledDeltaTime;
        transform.Rotate (eulerAngle);
    }
}
