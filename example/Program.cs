// The start: plays Unity's part for the scripts of src/. It builds the scene, then reads one command
// a line and turns it into what the engine would deliver: frames, keys, touches, the UI's calls and
// the inspector's edits (see README). At end of input it quits as the player window closing would.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    /// <summary>
    /// Returns 1 when the arguments name no usable joystick class, after printing the reason; in
    /// that case no command is read. Otherwise it returns 0 once input runs out.
    /// </summary>
    public static int Main(string[] args)
    {
        try
        {
            Scene.Build(args);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine(e.Message);
            return 1;
        }
        string line;
        // ReadLine gives null only at end of input, so an empty line is still passed on, and
        // Execute ignores it.
        while ((line = Console.ReadLine()) != null)
        {
            string output = Commands.Execute(line);
            if (output != null)
                Console.WriteLine(output);
        }
        Application.Quit();
        return 0;
    }
}

public static class Commands
{
    /// <summary>
    /// The only key names the key command accepts. They are handed to Input as typed, e.g. "key
    /// space down".
    /// </summary>
    static readonly string[] keys = { "w", "a", "s", "d", "up", "down", "left", "right", "space" };
    /// <summary>
    /// Member pairs DeclaredOnly with a walk over the base types, so each class is looked at once.
    /// The walk is needed because a private field declared in a base class is not returned when the
    /// derived type is asked.
    /// </summary>
    const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Runs one command line; returns what it prints, or null.</summary>
    public static string Execute(string line)
    {
        // Repeated spaces are dropped here, so "frame   3" runs three frames.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return null;
        try
        {
            switch (words[0])
            {
                case "frame":
                    // With no number, one frame runs. A zero or negative count runs none. Text
                    // that is not an integer reaches the catch below as an ArgumentException from
                    // Parse.
                    int count = words.Length > 1 ? (int)Parse(words[1], typeof(int)) : 1;
                    for (int i = 0; i < count; i++)
                        Engine.Frame();
                    return null;
                case "key":
                    if (words.Length < 3 || !keys.Contains(words[1]) || (words[2] != "down" && words[2] != "up"))
                        return "usage: key KEY down|up, KEY one of " + string.Join(" ", keys);
                    if (words[2] == "down")
                        Input.PressKey(words[1]);
                    else
                        Input.ReleaseKey(words[1]);
                    return null;
                case "touch":
                    return words.Length < 5 ? "usage: touch OBJECT down|drag|up X Y" : Touch(Find(words[1]), words[2], words[3], words[4]);
                case "call":
                case "set":
                case "get":
                    // These commands split the raw line again into at most four parts, so the
                    // value keeps its inner spaces: "set car GameObject.name my car" gives the
                    // value "my car".
                    string[] parts = line.Trim().Split(' ', 4);
                    if (parts.Length < 3 || !parts[2].Contains('.'))
                        return "usage: " + words[0] + " OBJECT Component.member" + (words[0] == "get" ? "" : " [VALUE]");
                    string value = parts.Length > 3 ? parts[3] : "";
                    // get walks every segment after the component, e.g. "get car_collider
                    // Transform.position" reads the Transform's position. call and set use only
                    // the segment right after the component.
                    string[] path = parts[2].Split('.');
                    // The name "GameObject" selects the object itself instead of a component.
                    object target = Component(Find(parts[1]), path[0]);
                    if (words[0] == "call")
                        return Call(target, path[1], value);
                    if (words[0] == "set")
                    {
                        Set(target, path[1], value);
                        return null;
                    }
                    foreach (string name in path.Skip(1))
                        target = Get(target, name);
                    return Format(target);
                default:
                    return "unknown command " + words[0];
            }
        }
        catch (TargetInvocationException e)
        {
            // Call, Get and Set run the script's code through reflection, which wraps whatever it
            // throws. The inner exception is reported, so the message reads like the script's own
            // error.
            return e.InnerException.GetType().Name + ": " + e.InnerException.Message;
        }
        catch (Exception e)
        {
            // ArgumentExceptions raised in this class carry a ready message (usage, unknown object
            // or value), so only those are printed without the type name.
            return e is ArgumentException ? e.Message : e.GetType().Name + ": " + e.Message;
        }
    }

    /// <summary>
    /// Engine.Find also matches inactive objects, e.g. the hidden canvases. The first object with
    /// the name wins.
    /// </summary>
    static GameObject Find(string name)
    {
        return Engine.Find(name) ?? throw new ArgumentException("unknown object " + name);
    }

    /// <summary>
    /// True when the type or any base class has that simple name, so "Joystick" finds a
    /// FixedJoystick and "Transform" finds a RectTransform.
    /// </summary>
    static bool Named(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
            if (type.Name == name)
                return true;
        return false;
    }

    /// <summary>
    /// Of several matching components, the first one attached is returned.
    /// </summary>
    static object Component(GameObject found, string name)
    {
        if (name == "GameObject")
            return found;
        return found.GetComponents().FirstOrDefault(c => Named(c.GetType(), name))
            ?? throw new ArgumentException(found.name + " has no component " + name);
    }

    /// <summary>
    /// Every component of the object that handles the phase gets the same event data, in attach
    /// order. The result is null once at least one of them handled it.
    /// </summary>
    static string Touch(GameObject found, string phase, string x, string y)
    {
        PointerEventData data = new PointerEventData { position = new Vector2((float)Parse(x, typeof(float)), (float)Parse(y, typeof(float))) };
        bool handled = false;
        foreach (Component component in found.GetComponents())
        {
            if (phase == "down" && component is IPointerDownHandler down)
                down.OnPointerDown(data);
            else if (phase == "drag" && component is IDragHandler drag)
                drag.OnDrag(data);
            else if (phase == "up" && component is IPointerUpHandler up)
                up.OnPointerUp(data);
            else
                continue;
            handled = true;
        }
        return handled ? null : found.name + " has no pointer handler for " + phase;
    }

    /// <summary>A button, input field, dropdown or slider: the public method, ARG converted to its parameter's type.</summary>
    static string Call(object target, string name, string value)
    {
        // Looks through public instance methods, inherited ones included, for the first with this
        // name and at most one parameter. A parameterless method ignores the value.
        MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1)
            ?? throw new ArgumentException(target.GetType().Name + " has no method " + name);
        ParameterInfo[] parameters = method.GetParameters();
        object[] arguments = parameters.Length == 0 ? null : new[] { Parse(value, parameters[0].ParameterType) };
        method.Invoke(target, arguments);
        return null;
    }

    /// <summary>
    /// Checks fields before properties at each level, nearest class first, so a member redeclared
    /// in a subclass hides the base one.
    /// </summary>
    static MemberInfo Member(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            MemberInfo member = (MemberInfo)type.GetField(name, members) ?? type.GetProperty(name, members);
            if (member != null)
                return member;
        }
        return null;
    }

    static object Get(object target, string name)
    {
        // A null reached midway through a get path, e.g. an unwired field, reports "unknown
        // member" for the next name instead of throwing a NullReferenceException.
        MemberInfo member = target == null ? null : Member(target.GetType(), name);
        if (member is FieldInfo field)
            return field.GetValue(target);
        if (member is PropertyInfo property)
            return property.GetValue(target);
        throw new ArgumentException("unknown member " + name);
    }

    /// <summary>The inspector: a field or property, public or serialized.</summary>
    static void Set(object target, string name, string value)
    {
        // A property without a setter is refused like an unknown member. A field is set whatever
        // its access.
        MemberInfo member = Member(target.GetType(), name);
        if (member is FieldInfo field)
            field.SetValue(target, Parse(value, field.FieldType));
        else if (member is PropertyInfo property && property.CanWrite)
            property.SetValue(target, Parse(value, property.PropertyType));
        else
            throw new ArgumentException("unknown member " + name);
    }

    static float[] Floats(string text, int count)
    {
        // Each number goes through Parse, which trims it, so "1, 2 ,3" gives three floats. An
        // empty part fails.
        float[] values = text.Split(',').Select(v => (float)Parse(v, typeof(float))).ToArray();
        if (values.Length != count)
            throw new ArgumentException("expected " + count + " numbers separated by commas: " + text);
        return values;
    }

    static object Parse(string text, Type type)
    {
        // Strings are returned untouched, leading and trailing spaces included.
        if (type == typeof(string))
            return text;
        if (type == typeof(Vector3))
        {
            float[] v = Floats(text, 3);
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(Vector2))
        {
            float[] v = Floats(text, 2);
            return new Vector2(v[0], v[1]);
        }
        try
        {
            // Enum names match case-insensitively, e.g. "horizontal" for AxisOptions.Horizontal.
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            // The invariant culture makes "0.5" parse the same on every machine.
            return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException)
        {
            // Turns each listed conversion failure into an ArgumentException, so Execute prints
            // just this message.
            throw new ArgumentException("unknown value " + text + " for " + type.Name);
        }
    }

    static string Format(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            case Array items:
                // Arrays print as space-separated items, each formatted by these same rules.
                return string.Join(" ", items.Cast<object>().Select(Format));
            case Vector2 v:
                // Vectors and quaternions print their components joined by commas, the form Parse
                // reads back: a Vector3 of 1, 2.5 and 0 prints "1,2.5,0".
                return Format(new[] { v.x, v.y }).Replace(' ', ',');
            case Vector3 v:
                return Format(new[] { v.x, v.y, v.z }).Replace(' ', ',');
            case Quaternion q:
                return Format(new[] { q.x, q.y, q.z, q.w }).Replace(' ', ',');
            case IFormattable formattable:
                // Floats and other numbers print in the invariant culture, so decimals use a
                // point.
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            default:
                return value.ToString();
        }
    }
}
