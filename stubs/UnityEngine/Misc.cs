// Stands in for Unity: logging, the legacy Input axes, the application and quality settings, time,
// the inspector's attributes and Camera as a type. One keyboard is kept here; the start presses and
// releases its keys through Input.PressKey and Input.ReleaseKey.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Input
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        /// <summary>Keys by their names: w a s d up down left right space.</summary>
        public static void PressKey(string key)
        {
            if (pressed.Add(key))
                InputSystem.InputAction.KeyChanged(key);
        }

        public static void ReleaseKey(string key)
        {
            if (pressed.Remove(key))
                InputSystem.InputAction.KeyChanged(key);
        }

        static float Axis(string negative, string negative_arrow, string positive, string positive_arrow)
        {
            float value = 0;
            if (pressed.Contains(positive) || pressed.Contains(positive_arrow)) value += 1;
            if (pressed.Contains(negative) || pressed.Contains(negative_arrow)) value -= 1;
            return value;
        }

        /// <summary>Vertical is W/S and the up/down arrows, Horizontal A/D and left/right; no smoothing.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Vertical") return Axis("s", "down", "w", "up");
            if (axisName == "Horizontal") return Axis("a", "left", "d", "right");
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Calls OnApplicationQuit on every behaviour and ends the program.</summary>
        public static void Quit()
        {
            Engine.QuitAll();
            Environment.Exit(0);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Time
    {
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class Camera : Behaviour
    {
    }
}
