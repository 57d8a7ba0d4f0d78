/*
 * Each frame turns two on-screen joysticks into car inputs: the left stick gives steering and
 * throttle, the right gives braking. A handbrake flag set by the public methods is copied to the
 * car.
 */
using UnityEngine;

public class Android_controller : MonoBehaviour
{
    private car car_script;
    private Car_input controls;

    private bool is_handbrake;
    private float steering;
    private float braking;
    private float throttling;

    public Joystick joystick_left;
    public BrakeJoystick joystick_right;

    void Awake(){
        car_script = GetComponent<car>();

    }
    void Update(){
        // Scaling by 1.42 before clamping reaches full ±1 before full deflection, e.g. 0.7 becomes
        // 0.994.
        steering = Mathf.Clamp(joystick_left.Horizontal * 1.42f, -1f, 1f);
        throttling = Mathf.Clamp(joystick_left.Vertical * 1.42f, -1f, 1f);
        // Braking isn't clamped; a full stick value of 1 gives about 0.61.
        braking = joystick_right.Vertical / 1.65f;
        

        car_script.is_handbrake = is_handbrake;
        car_script.throttling = throttling;
        car_script.steering = steering;
        car_script.braking = braking;
    }

    public void handbrake_on()
    {
        is_handbrake = true;
    }
    public void handbrake_off()
    {
        is_handbrake = false;
    }
}
