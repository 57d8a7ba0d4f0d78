/*
 * The brake stick: adds nothing to Joystick, like FixedJoystick; Android_controller reads its
 * Vertical.
 */
using UnityEngine;

public class BrakeJoystick : Joystick
{

}
