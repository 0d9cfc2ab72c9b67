/*
 * Steers a bike from device tilt. Each physics step reads the accelerometer's x axis, eases
 * readings past ±0.5 slightly toward ±1, sets the wheel's steer angle from it, then leans this
 * object and turns the body by fractions of that angle.
 */
using UnityEngine;

public class BikeRotation : MonoBehaviour
{
    public float rotationDegreesPerSecond = 45.0f;
    public float rotationDegreesAmount = 90.0f;
    private float totalRotation;
    private GameObject obj;
    private Vector3 rotate;

    public WheelCollider wheel;
    public Transform body;
    public int bikes;

    // Use this for initialization
    void Start()
    {

        this.rotate = gameObject.transform.localEulerAngles;
    }

    void FixedUpdate()
    {

        float tiltAroundY;

        float tiltAroundZ = Input.acceleration.x;

        // Readings between -0.5 and 0.5 pass through unchanged.
        if (tiltAroundZ < -0.5f && tiltAroundZ < 0.0f)
        {
            tiltAroundZ = Mathf.Lerp(tiltAroundZ, -1, Time.deltaTime / 6);
        }
        else if (tiltAroundZ > 0.5f)
        {
            tiltAroundZ = Mathf.Lerp(tiltAroundZ, 1, Time.deltaTime / 6);
        }


        tiltAroundY = tiltAroundZ * 2;

        // Example: tilt 0.5 gives 0.5 × 2 × 40 = 40 degrees of steer, a 16 degree lean here and -2
        // degrees of body yaw.
        wheel.steerAngle = tiltAroundY * 40;
        transform.localEulerAngles = new Vector3(0, 0, wheel.steerAngle * 0.4f);
        body.transform.localEulerAngles = new Vector3(0, -wheel.steerAngle * 0.05f, 0);
    }
}
