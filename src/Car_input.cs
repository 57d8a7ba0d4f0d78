/*
 * The vehicle's input actions, the class that Unity's Input System generates from an input-actions
 * asset, written here in its plainest form: one map, vehicle, bound to the keyboard. Throttle is W,
 * brake S, steering A (-1) and D (+1), handbrake Space.
 */
using UnityEngine.InputSystem;

public class Car_input
{
    public VehicleActions vehicle { get; } = new VehicleActions();

    public class VehicleActions
    {
        private InputActionMap map = new InputActionMap("vehicle");
        public InputAction throttle { get; }
        public InputAction brake { get; }
        public InputAction steering { get; }
        public InputAction handbrake { get; }

        public VehicleActions()
        {
            throttle = map.AddAction("throttle", binding: "<Keyboard>/w");
            brake = map.AddAction("brake", binding: "<Keyboard>/s");
            steering = map.AddAction("steering");
            steering.AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/a").With("Positive", "<Keyboard>/d");
            handbrake = map.AddAction("handbrake", binding: "<Keyboard>/space");
        }

        public void Enable()
        {
            map.Enable();
        }

        public void Disable()
        {
            map.Disable();
        }
    }
}
