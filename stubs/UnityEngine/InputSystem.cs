// Stands in for Unity's Input System package: an action map whose actions are bound to keys of the
// one keyboard (Input.PressKey). An enabled action reads the value of its bound keys, fires performed
// when a key press gives it a value and canceled when a release brings it back to 0.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();

        /// <summary>The map's name is only the asset's label here.</summary>
        public InputActionMap(string name)
        {
        }

        public InputAction AddAction(string name, string binding = null)
        {
            InputAction action = new InputAction();
            if (binding != null)
                action.bindings.Add((binding, 1f));
            actions.Add(action);
            return action;
        }

        public void Enable()
        {
            foreach (InputAction action in actions)
                action.enabled = true;
        }

        public void Disable()
        {
            foreach (InputAction action in actions)
                action.enabled = false;
        }
    }

    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();

        internal bool enabled;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;
        /// <summary>Key paths such as "&lt;Keyboard&gt;/w", each with the value it gives while held.</summary>
        internal readonly List<(string path, float value)> bindings = new List<(string path, float value)>();

        internal InputAction()
        {
            all.Add(this);
        }

        public struct CallbackContext
        {
        }

        /// <summary>Binds a composite: "1DAxis" with a Negative (-1) and a Positive (+1) part.</summary>
        public struct CompositeSyntax
        {
            internal InputAction action;

            public CompositeSyntax With(string name, string binding)
            {
                action.bindings.Add((binding, name == "Negative" ? -1f : 1f));
                return this;
            }
        }

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            return new CompositeSyntax { action = this };
        }

        float Value(Func<string, bool> held)
        {
            return bindings.Where(b => held(b.path.Substring(b.path.IndexOf('/') + 1))).Sum(b => b.value);
        }

        /// <summary>0 while the action is disabled.</summary>
        public T ReadValue<T>() where T : struct
        {
            float value = enabled ? Value(Input.pressed.Contains) : 0;
            return (T)(object)value;
        }

        internal static void KeyChanged(string key)
        {
            foreach (InputAction action in all.Where(a => a.enabled).ToList())
            {
                if (!action.bindings.Any(b => b.path.EndsWith("/" + key)))
                    continue;
                float before = action.Value(k => k == key ? !Input.pressed.Contains(key) : Input.pressed.Contains(k));
                float now = action.Value(Input.pressed.Contains);
                if (now != 0 && now != before)
                    action.performed?.Invoke(new CallbackContext());
                else if (now == 0 && before != 0)
                    action.canceled?.Invoke(new CallbackContext());
            }
        }
    }
}
