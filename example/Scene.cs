// The start's scene, as the Unity scene holds it: the objects, their components and the inspector's
// wiring (see DESIGN.md). It is built inactive, wired, then switched on, so every Awake sees wired
// fields; Start runs before the first command.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene from scratch each time Build runs. Engine.Reset first drops whatever an earlier
/// build left.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Every object made for the scene, in creation order. The last step of Build switches them on
    /// in this order.
    /// </summary>
    static readonly List<GameObject> built = new List<GameObject>();

    /// <summary>
    /// Each object is made inactive before any component goes on it. The stub's AddComponent
    /// therefore runs no Awake or OnEnable until Build activates the object with its fields wired.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool rect = false)
    {
        // With rect set, the object gets a RectTransform in place of its Transform, which Stick
        // needs for sizeDelta and anchoredPosition.
        GameObject made = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        made.SetActive(false);
        if (parent != null)
            made.transform.parent = parent.transform;
        built.Add(made);
        return made;
    }

    static WheelCollider Wheel(string name, GameObject parent, float x, float z)
    {
        WheelCollider wheel = Make(name, parent).AddComponent<WheelCollider>();
        wheel.radius = 0.35f;
        // Positions are local to car_collider: FR sits at x 0.75, z 1.3 and RL at x -0.75, z -1.3.
        wheel.transform.localPosition = new Vector3(x, 0, z);
        return wheel;
    }

    /// <summary>A joystick at (x, y) with a 200 x 200 background centred on it and a handle inside.</summary>
    static Joystick Stick(string name, Type type, float x, float y)
    {
        GameObject stick = Make(name, null, true);
        stick.transform.position = new Vector3(x, y, 0);
        GameObject background = Make(name + "_background", stick, true);
        ((RectTransform)background.transform).sizeDelta = new Vector2(200, 200);
        GameObject handle = Make(name + "_handle", background, true);
        ((RectTransform)handle.transform).sizeDelta = new Vector2(100, 100);
        // Added while the object is inactive, so Joystick.Start, which reads handle, runs only
        // after the two fields below are set.
        Joystick joystick = (Joystick)stick.AddComponent(type);
        // The inspector also sets [SerializeField] fields that aren't public.
        BindingFlags serialized = BindingFlags.Instance | BindingFlags.NonPublic;
        // The fields are looked up on Joystick itself because the private handle field would not
        // be found through a subclass's type.
        typeof(Joystick).GetField("background", serialized).SetValue(joystick, background.transform);
        typeof(Joystick).GetField("handle", serialized).SetValue(joystick, handle.transform);
        return joystick;
    }

    /// <summary>args: [android [JOYSTICK_CLASS]]; the class of joystick_left defaults to FixedJoystick.</summary>
    public static void Build(string[] args)
    {
        // Only the exact word "android" as the first argument selects the touch controller.
        bool android = args.Length > 0 && args[0] == "android";
        string left_class = args.Length > 1 ? args[1] : "FixedJoystick";
        // Looked up by full name in the assembly that defines Joystick.
        Type left_type = typeof(Joystick).Assembly.GetType(left_class);
        // Rejects a type that exists but is not a Joystick, e.g. "car".
        if (left_type == null || !typeof(Joystick).IsAssignableFrom(left_type))
            throw new ArgumentException("unknown joystick class " + left_class);
        // Reset clears the engine's objects and keys, and built is emptied with it, so objects of
        // an earlier build are neither found nor switched on.
        Engine.Reset();
        built.Clear();

        // The controller comes before car on the object, so each frame car drives with this frame's input.
        GameObject car_object = Make("car");
        if (android)
            car_object.AddComponent<Android_controller>();
        else
            car_object.AddComponent<PC_controller>();
        car car_script = car_object.AddComponent<car>();
        GameObject car_collider = Make("car_collider");
        // The collider carries the Rigidbody, so the frame step moves car_collider and, through
        // the parent link, the wheel colliders and body_mesh under it.
        car_collider.AddComponent<Rigidbody>().mass = 1500;
        car_collider.AddComponent<BoxCollider>();
        car_script.car_collider = car_collider;
        car_script.FR_wheel_collider = Wheel("FR_wheel_collider", car_collider, 0.75f, 1.3f);
        car_script.FL_wheel_collider = Wheel("FL_wheel_collider", car_collider, -0.75f, 1.3f);
        car_script.RR_wheel_collider = Wheel("RR_wheel_collider", car_collider, 0.75f, -1.3f);
        car_script.RL_wheel_collider = Wheel("RL_wheel_collider", car_collider, -0.75f, -1.3f);
        car_script.body_mesh = Make("body_mesh", car_collider);
        // The wheel and caliper meshes have no parent, so their positions are only what the
        // scripts give them.
        car_script.FR_wheel_mesh = Make("FR_wheel_mesh");
        car_script.FL_wheel_mesh = Make("FL_wheel_mesh");
        car_script.RR_wheel_mesh = Make("RR_wheel_mesh");
        car_script.RL_wheel_mesh = Make("RL_wheel_mesh");
        car_script.FR_caliper_mesh = Make("FR_caliper_mesh");
        car_script.FL_caliper_mesh = Make("FL_caliper_mesh");
        car_script.RR_caliper_mesh = Make("RR_caliper_mesh");
        car_script.RL_caliper_mesh = Make("RL_caliper_mesh");
        car_script.caliper_target = Make("caliper_target");
        car_script.FWD = true;
        car_script.RWD = true;

        // The three sticks sit on one row at y 200, at x 200, 1080 and 640.
        Joystick joystick_left = Stick("joystick_left", left_type, 200, 200);
        Joystick joystick_right = Stick("joystick_right", typeof(BrakeJoystick), 1080, 200);
        Joystick variable_joystick = Stick("variable_joystick", typeof(VariableJoystick), 640, 200);
        // In the PC build the sticks exist and take touches, but the controller is not given them.
        if (android)
        {
            Android_controller controller = car_object.GetComponent<Android_controller>();
            controller.joystick_left = joystick_left;
            // The cast holds because joystick_right was made with BrakeJoystick.
            controller.joystick_right = (BrakeJoystick)joystick_right;
        }

        GameObject ground = Make("ground");
        ground.transform.localScale = new Vector3(1000, 1, 1000);
        ground.AddComponent<MeshFilter>();
        ground.AddComponent<MeshCollider>();
        ground.AddComponent<mesh_generator>().car = car_object;

        Pause_menu menu = Make("menu").AddComponent<Pause_menu>();
        menu.pause_menu_canvas = Make("pause_menu_canvas");
        menu.overlay_canvas = Make("overlay_canvas");
        menu.wheel_canvas = Make("wheel_canvas");
        menu.chassis_canvas = Make("chassis_canvas");
        menu.connection_canvas = Make("connection_canvas");
        menu.terrain_canvas = Make("terrain_canvas");
        menu.car = car_object;

        // recorder is given the same collider, wheel colliders and caliper meshes that car is
        // wired to.
        recorder recorder_script = Make("recorder").AddComponent<recorder>();
        recorder_script.car_collider = car_collider;
        recorder_script.FR_wheel_collider = car_script.FR_wheel_collider;
        recorder_script.FL_wheel_collider = car_script.FL_wheel_collider;
        recorder_script.RR_wheel_collider = car_script.RR_wheel_collider;
        recorder_script.RL_wheel_collider = car_script.RL_wheel_collider;
        recorder_script.FR_caliper = car_script.FR_caliper_mesh;
        recorder_script.FL_caliper = car_script.FL_caliper_mesh;
        recorder_script.RR_caliper = car_script.RR_caliper_mesh;
        recorder_script.RL_caliper = car_script.RL_caliper_mesh;
        recorder_script.ground = ground;
        recorder_script.record_button_text = Make("record_button_text").AddComponent<Text>();
        recorder_script.connection_text = Make("connection_text").AddComponent<Text>();

        GameObject speed_text = Make("speed_text");
        speed_updater speed = speed_text.AddComponent<speed_updater>();
        speed.text = speed_text.AddComponent<TMP_Text>();
        speed.car = car_collider;

        GameObject player = Make("player");
        JoystickPlayerExample example = player.AddComponent<JoystickPlayerExample>();
        example.speed = 10;
        example.variableJoystick = (VariableJoystick)variable_joystick;
        // The player has its own Rigidbody, so the frame step moves it apart from the car.
        example.rb = player.AddComponent<Rigidbody>();

        GameObject drive_wheel = Make("drive_wheel");
        Drive drive = drive_wheel.AddComponent<Drive>();
        drive.WC = drive_wheel.AddComponent<WheelCollider>();
        drive.WC.radius = 0.35f;
        drive.is_driving = true;
        drive.is_steering = true;
        drive.wheel_mesh = Make("drive_wheel_mesh");

        // These five canvases stay inactive. pause_menu_canvas is not in the list, so it is
        // switched on with the rest.
        List<GameObject> hidden = new List<GameObject> { menu.overlay_canvas, menu.wheel_canvas, menu.chassis_canvas, menu.connection_canvas, menu.terrain_canvas };
        // Parents come before children in built, so a child wakes when its own turn comes. Each
        // behaviour gets Awake and OnEnable once, here, after all the wiring above.
        foreach (GameObject made in built)
            made.SetActive(!hidden.Contains(made));
        // Start then runs for every behaviour now active, before Main reads the first command.
        Engine.RunStarts();
    }
}
