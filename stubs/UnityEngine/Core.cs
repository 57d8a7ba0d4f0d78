// Stands in for Unity: game objects, components, transforms and the player loop. It keeps the live
// objects and calls their magic methods in Unity's order: Awake and OnEnable when an object first
// becomes active, Start before the first frame, then FixedUpdate, the Rigidbody step and Update each
// frame, on active objects only. Engine is the stand-in's own handle for the start (example/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Object carries name, instance ids, Destroy and Instantiate. This stub's is empty, so
    /// none of those exist here.
    /// </summary>
    public class Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    /// <summary>
    /// Unity's Behaviour has an enabled switch that stops calls such as Update. This stub has none,
    /// so every behaviour on an active object gets them.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A RectTransform among the types takes the place of the Transform, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
                Engine.Enable(behaviour);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component[] GetComponents() { return components.ToArray(); }

        public void SetActive(bool value)
        {
            List<GameObject> subtree = Engine.objects.Where(o => o.transform.IsChildOf(transform)).ToList();
            List<GameObject> was_active = subtree.Where(o => o.activeInHierarchy).ToList();
            activeSelf = value;
            foreach (GameObject o in subtree)
            {
                if (o.activeInHierarchy == was_active.Contains(o))
                    continue;
                foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (o.activeInHierarchy)
                        Engine.Enable(behaviour);
                    else
                        Engine.Call(behaviour, "OnDisable");
                }
            }
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field here, so assigning it keeps localPosition and the world position moves
        /// with the new parent. Unity's parent setter keeps the world position instead.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parent == null ? point : parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(target.position - position, worldUp);
        }

        public bool IsChildOf(Transform ancestor)
        {
            return this == ancestor || (parent != null && parent.IsChildOf(ancestor));
        }
    }

    /// <summary>A screen-space rect: anchoredPosition is its offset from the parent's centre.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>Finds a live object by name, inactive ones too.</summary>
        public static GameObject Find(string name) { return objects.FirstOrDefault(o => o.name == name); }

        /// <summary>Drops every object and releases every key, for a new scene.</summary>
        public static void Reset()
        {
            objects.Clear();
            Input.pressed.Clear();
            InputSystem.InputAction.all.Clear();
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            return objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            Call(behaviour, "OnEnable");
        }

        /// <summary>Calls Start on each active behaviour that hasn't started yet.</summary>
        public static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        }

        /// <summary>One frame of the player loop, with one fixed step of Time.fixedDeltaTime.</summary>
        public static void Frame()
        {
            RunStarts();
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
                Call(behaviour, "FixedUpdate");
            foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToList())
            {
                Rigidbody body = o.GetComponent<Rigidbody>();
                if (body != null)
                    o.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
                Call(behaviour, "Update");
        }

        internal static void QuitAll()
        {
            foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                Call(behaviour, "OnApplicationQuit");
        }

        /// <summary>Calls a magic method, private or protected, found by name; an exception is printed, as Unity's console would.</summary>
        internal static void Call(MonoBehaviour behaviour, string method)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (info == null)
                    continue;
                try
                {
                    info.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                }
                return;
            }
        }
    }
}
