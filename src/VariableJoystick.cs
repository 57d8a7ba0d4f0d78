using UnityEngine;
using UnityEngine.EventSystems;

public enum AxisOptions { Both, Horizontal, Vertical }
/// <summary>
/// Same members as AxisOptions, kept as its own type for the brake control.
/// </summary>
public enum AxisOptionsBrake { Both, Horizontal, Vertical }

public enum JoystickType { Fixed, Floating, Dynamic }

/// <summary>
/// The stick of JoystickPlayerExample: adds nothing to Joystick.
/// </summary>
public class VariableJoystick : Joystick
{

}
