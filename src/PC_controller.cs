/*
 * Each frame, reads throttle, brake and steering from the Car_input vehicle actions and copies
 * them into the car component. A handbrake flag goes with them. The flag turns true on the
 * handbrake action's performed event and stays true until its canceled event.
 */
using UnityEngine;


public class PC_controller : MonoBehaviour
{
    private car car_script;
    private Car_input controls;

    private bool is_handbrake;
    private float steering;
    private float braking;
    private float throttling;

    void Awake(){
        // Define controls object.
        car_script = GetComponent<car>();
        // Must be built here, since OnEnable runs after Awake and enables the vehicle map on this
        // object.
        controls = new Car_input();
        controls.vehicle.handbrake.performed += context => handbrake_on();
        controls.vehicle.handbrake.canceled += context => handbrake_off();
    }
    void handbrake_on()
    {
        is_handbrake = true;
    }
    void handbrake_off()
    {
        is_handbrake = false;
    }
    private void OnEnable(){
        // Turn on controls.
        controls.vehicle.Enable();

    }
    private void OnDisable(){
        // Turn off controls.
        controls.vehicle.Disable();
    }
    void Update(){
        // Reading only works while the vehicle map is enabled, that is, between OnEnable and
        // OnDisable.
        throttling = controls.vehicle.throttle.ReadValue<float>();
        braking = controls.vehicle.brake.ReadValue<float>();
        steering = controls.vehicle.steering.ReadValue<float>();

        car_script.is_handbrake = is_handbrake;
        car_script.throttling = throttling;
        car_script.steering = steering;
        car_script.braking = braking;
    }
}
