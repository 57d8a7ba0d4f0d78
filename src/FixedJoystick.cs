/*
 * Adds nothing to Joystick, so it behaves exactly as the base class.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedJoystick : Joystick
{
   
}
