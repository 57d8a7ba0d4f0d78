/*
 * Each frame, drives one wheel collider from the legacy Vertical and Horizontal axes. Motor torque
 * and steer angle are applied only when this wheel is flagged for them. The collider's world pose
 * is then copied onto the visible wheel mesh.
 */
using UnityEngine;

public class Drive : MonoBehaviour
{
    
    public WheelCollider WC;
    public bool is_steering;
    public bool is_driving;
    public float torque = 500;
    public float maxSteeringAngle = 30;
    public GameObject wheel_mesh;

    void Start()
    {
        WC = GetComponent<WheelCollider>();
    }

    void Update()
    {
        float accel = Input.GetAxis ("Vertical");
        float steer = Input.GetAxis ("Horizontal");
        Go (accel, steer);
    }

    void Go(float accel, float steer)
    {
		// Squaring the magnitude while keeping its sign softens small inputs, e.g. -0.5 with
		// torque 500 gives -125.
		accel = Mathf.Sign(accel) * Mathf.Pow(Mathf.Abs(accel), 2f) * torque;
        steer = Mathf.Clamp(steer, -1, 1) * maxSteeringAngle;

        if (is_driving)
        {
		WC.motorTorque = accel;
        }

		
        if (is_steering)
        {
        WC.steerAngle = steer;
        }

        // Uses the shaped value even when is_driving is false. With torque 500, the axis must be
        // below about -0.45 to pass -100.
        if (accel < -100)
        {
            WC.brakeTorque = 500;
        }
        else
        {
            WC.brakeTorque = 0;
        }

        Quaternion quat;
        Vector3 position;
        WC.GetWorldPose(out position, out quat);
        wheel_mesh.transform.position = position;
        wheel_mesh.transform.rotation = quat;
    }
}
