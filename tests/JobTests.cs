/*
 * Checks the car, joystick, menu and ground behaviours end to end by driving the scene through the
 * static helpers of Start. Each test first calls Scene, optionally with a platform and a joystick
 * kind, and then passes Do a run of text commands: key presses, touches, frames, calls, sets and
 * gets. It compares the text that the last command returns, and Number and Numbers read that reply
 * as one number or as a flat list. The scene is static state, so every test rebuilds it before its
 * first command. Close compares such number lists to four decimals.
 */
using Xunit;
using static Start;

/// <summary>One test a job of JOBS.md, through the scene that the start builds.</summary>
public class JobTests
{
    [Fact]
    public void Job1_keyboard_drives_brakes_handbrakes_and_steers()
    {
        // Keys stay held across Do calls until released, so each assertion sees only the keys
        // pressed since the last "up".
        Scene();
        Assert.Equal("500", Do("key w down", "frame", "get FR_wheel_collider WheelCollider.motorTorque"));
        Assert.Equal("500", Do("get RL_wheel_collider WheelCollider.motorTorque"));
        // Under S the front wheels get 800 of brake and the rear 500, while the handbrake then
        // gives the rear 1000 and releasing it gives 0.
        Assert.Equal("800", Do("key w up", "key s down", "frame", "get FL_wheel_collider WheelCollider.brakeTorque"));
        Assert.Equal("500", Do("get RR_wheel_collider WheelCollider.brakeTorque"));
        Assert.Equal("1000", Do("key s up", "key space down", "frame", "get RR_wheel_collider WheelCollider.brakeTorque"));
        Assert.Equal("0", Do("key space up", "frame", "get RR_wheel_collider WheelCollider.brakeTorque"));
        Assert.Equal("30", Do("key d down", "frame", "get FR_wheel_collider WheelCollider.steerAngle"));
        Assert.Equal(30, Number("get FR_wheel_mesh Transform.eulerAngles.y"), 3);
        // The caliper turns with the 30 degree steer but sits 90 degrees further round, at 120,
        // while sharing the wheel mesh's position.
        Assert.Equal(120, Number("get FR_caliper_mesh Transform.eulerAngles.y"), 3);
        Assert.Equal(Do("get FR_wheel_mesh Transform.position"), Do("get FR_caliper_mesh Transform.position"));
    }

    [Fact]
    public void Job2_touch_sticks_drive_brake_and_handbrake()
    {
        // On android the left stick drives and steers, and the right stick brakes; the expected
        // torques and angles come from the stick offsets after the drags.
        Scene("android");
        Do("touch joystick_left down 200 200", "touch joystick_left drag 200 270", "frame");
        Assert.Equal(494.018f, Number("get FR_wheel_collider WheelCollider.motorTorque"), 2);
        Do("touch joystick_left drag 270 200", "frame");
        Assert.Equal(29.82f, Number("get FL_wheel_collider WheelCollider.steerAngle"), 3);
        Do("touch joystick_left up 270 200", "touch joystick_right down 1080 200", "touch joystick_right drag 1080 300", "frame");
        Assert.Equal(484.85f, Number("get FR_wheel_collider WheelCollider.brakeTorque"), 2);
        Assert.Equal("1000", Do("call car Android_controller.handbrake_on", "frame", "get RL_wheel_collider WheelCollider.brakeTorque"));
        // Releasing the handbrake leaves the rear wheel with the brake from the still-held right
        // stick, 303.03, not 0.
        Assert.Equal(303.03f, Number("call car Android_controller.handbrake_off", "frame", "get RL_wheel_collider WheelCollider.brakeTorque"), 2);
    }

    [Theory]
    [InlineData("FixedJoystick", "True", "0,0")]
    [InlineData("FloatingJoystick", "False", "100,100")]
    [InlineData("DynamicJoystick", "False", "100,150")]
    public void Job3_joystick_kinds_place_their_background(string kind, string shown_before_press, string after_drag)
    {
        // Only FixedJoystick shows its background before a press; all three kinds show it while
        // pressed and return to their first state on release.
        Scene("android", kind);
        Assert.Equal(shown_before_press, Do("get joystick_left_background GameObject.activeSelf"));
        Assert.Equal("True", Do("touch joystick_left down 300 300", "get joystick_left_background GameObject.activeSelf"));
        // After a 150 pixel upward drag from (300, 300) the fixed background stays at 0,0, the
        // floating one is at 100,100 and the dynamic one ends 50 higher at 100,150.
        Assert.Equal(after_drag, Do("touch joystick_left drag 300 450", "get joystick_left_background RectTransform.anchoredPosition"));
        Assert.Equal(shown_before_press, Do("touch joystick_left up 300 450", "get joystick_left_background GameObject.activeSelf"));
        Assert.Equal("0", Do("get joystick_left Joystick.Vertical"));
    }

    [Fact]
    public void Job4_joystick_player_speeds_up_along_z()
    {
        Scene();
        // Five frames at the default 0.02 s step reach a speed of 1 along z, and the position 0.06
        // matches moves at 0.2, 0.4, 0.6, 0.8 and 1 m/s, each for one step.
        Do("touch variable_joystick down 640 200", "touch variable_joystick drag 640 300", "frame 5");
        Assert.Equal(new[] { 0, 0, 1f }, Numbers("get player Rigidbody.velocity"), new Close());
        Assert.Equal(new[] { 0, 0, 0.06f }, Numbers("get player Transform.position"), new Close());
    }

    [Fact]
    public void Job5_one_driven_wheel()
    {
        Scene();
        Assert.Equal("500", Do("key w down", "frame", "get drive_wheel WheelCollider.motorTorque"));
        Assert.Equal("-500", Do("key w up", "key s down", "frame", "get drive_wheel WheelCollider.motorTorque"));
        Assert.Equal("500", Do("get drive_wheel WheelCollider.brakeTorque"));
        Assert.Equal("-30", Do("key s up", "key a down", "frame", "get drive_wheel WheelCollider.steerAngle"));
        // A steer of -30 reads back as 330 because eulerAngles are wrapped into [0, 360).
        Assert.Equal(330, Number("get drive_wheel_mesh Transform.eulerAngles.y"), 3);
    }

    [Fact]
    public void Job6_speedometer()
    {
        Scene();
        // The text is the speed along z in km/h: 10 m/s times 3.6 is 36, and -5 m/s gives -18, so
        // reversing keeps its sign.
        Assert.Equal("36KM/H", Do("set car_collider Rigidbody.velocity 0,0,10", "frame", "get speed_text TMP_Text.text"));
        Assert.Equal("-18KM/H", Do("set car_collider Rigidbody.velocity 0,0,-5", "frame", "get speed_text TMP_Text.text"));
    }

    static string Canvases()
    {
        // Builds one letter per canvas, in the order of the array below, from the first character
        // of "True" or "False".
        string states = "";
        foreach (string canvas in new[] { "pause_menu", "overlay", "wheel", "chassis", "connection", "terrain" })
            states += Do("get " + canvas + "_canvas GameObject.activeSelf")[0];
        return states;
    }

    [Fact]
    public void Job7_menu_screens()
    {
        Scene();
        Assert.Equal("TFFFFF", Canvases());
        Do("call menu Pause_menu.to_wheel_menu");
        Assert.Equal("FFTFFF", Canvases());
        Do("call menu Pause_menu.to_chassis_menu");
        Assert.Equal("FFFTFF", Canvases());
        Do("call menu Pause_menu.to_connection_menu");
        // The connection and terrain menus keep the wheel canvas shown beside their own, so two
        // letters are T.
        Assert.Equal("FFTFTF", Canvases());
        Do("call menu Pause_menu.to_terrain_menu");
        Assert.Equal("FFTFFT", Canvases());
        // Drive hides the menus, shows the overlay and puts the car, moved to 5,5,5 here, back at
        // 0,1,0.
        Do("call menu Pause_menu.to_pause_menu", "set car_collider Transform.position 5,5,5", "call menu Pause_menu.drive");
        Assert.Equal("FTFFFF", Canvases());
        Assert.Equal("0,1,0", Do("get car_collider Transform.position"));
    }

    [Fact]
    public void Job8_wheel_and_drivetrain_setup()
    {
        Scene();
        // Sizes go in as millimetres: FR's 350 sets FL's radius to 0.35 m as well, and RR's 400
        // scales the RL mesh to 0.8, which is twice that radius.
        Do("call car car.change_FR_radius 350", "call car car.change_RR_radius 400");
        Assert.Equal("0.35", Do("get FL_wheel_collider WheelCollider.radius"));
        Assert.Equal("1,0.8,0.8", Do("get RL_wheel_mesh Transform.localScale"));
        Assert.Equal("2", Do("call car car.change_sideway_stifness 2", "get RR_wheel_collider WheelCollider.sidewaysFriction.stiffness"));
        Assert.Equal("0.15", Do("call car car.change_suspension_travel_RR 150", "get RL_wheel_collider WheelCollider.suspensionDistance"));
        Assert.Equal("35000", Do("call car car.change_spring_FR 35000", "get FL_wheel_collider WheelCollider.suspensionSpring.spring"));
        Assert.Equal("0", Do("get RR_wheel_collider WheelCollider.suspensionSpring.spring"));
        Do("call car car.change_brake_force_FR 1200", "call car car.change_handbrake_force 2000", "call car car.change_steering_angle 40", "call car car.change_engine_torque 300");
        // Pressing all the keys at once lets one frame show the brake, handbrake, steering and
        // engine values set just before.
        Do("key w down", "key s down", "key space down", "key d down", "frame");
        Assert.Equal("1200", Do("get FR_wheel_collider WheelCollider.brakeTorque"));
        Assert.Equal("2000", Do("get RR_wheel_collider WheelCollider.brakeTorque"));
        Assert.Equal("40", Do("get FR_wheel_collider WheelCollider.steerAngle"));
        Assert.Equal("300", Do("get RL_wheel_collider WheelCollider.motorTorque"));
        // With transmission 1 the front wheel gets no motor torque.
        Assert.Equal("0", Do("call car car.change_transmission 1", "frame", "get FR_wheel_collider WheelCollider.motorTorque"));
        Assert.Equal("1200", Do("call car car.change_Weight 1200", "get car_collider Rigidbody.mass"));
    }

    [Fact]
    public void Job9_chassis_geometry()
    {
        Scene();
        // Wheelbase 3000 puts the axles at z ±1.5; the front track 1600 gives the front wheels x
        // ±0.8 and the rear track 1400 gives the rear wheels x ±0.7.
        Do("call car car.Change_wheelbase 3000", "call car car.Change_front_track 1600", "call car car.Change_rear_track 1400");
        Assert.Equal("0.8,0,1.5", Do("get FR_wheel_collider Transform.localPosition"));
        Assert.Equal("-0.7,0,-1.5", Do("get RL_wheel_collider Transform.localPosition"));
        Do("call car car.Change_CG_height 600", "call car car.Change_ground_clearance 200", "call car car.Change_weight_distribution 40");
        Assert.Equal(new[] { 1, 0.8f, 3 }, Numbers("get car_collider BoxCollider.size"), new Close());
        Assert.Equal(new[] { 0, 0.25f, 0 }, Numbers("get car_collider BoxCollider.center"), new Close());
        Assert.Equal(new[] { 0, 0.25f, 0.3f }, Numbers("get car_collider Rigidbody.centerOfMass"), new Close());
        // The body mesh mirrors the collider box in both size and centre.
        Assert.Equal(Do("get car_collider BoxCollider.size"), Do("get body_mesh Transform.localScale"));
        Assert.Equal(Do("get car_collider BoxCollider.center"), Do("get body_mesh Transform.localPosition"));
    }

    [Fact]
    public void Job10_reset_puts_the_car_on_the_floor()
    {
        Scene();
        Do("set car_collider Rigidbody.velocity 3,0,4", "frame", "set car_collider Transform.eulerAngles 0,90,0");
        // Drive zeroes the velocity and the rotation set above and lifts the car to y = 1.2 for a
        // CG height of 700.
        Do("call car car.Change_CG_height 700", "call menu Pause_menu.drive");
        Assert.Equal("0,0,0", Do("get car_collider Rigidbody.velocity"));
        Assert.Equal(new[] { 0, 1.2f, 0 }, Numbers("get car_collider Transform.position"), new Close());
        Assert.Equal("0,0,0", Do("get car_collider Transform.eulerAngles"));
    }

    [Fact]
    public void Job11_ground_mesh()
    {
        Scene();
        Do("call ground mesh_generator.get_resolution 4", "call ground mesh_generator.get_size 20", "set car_collider Transform.position 0,9,0");
        Do("call ground mesh_generator.back_button_update");
        // Resolution 4 gives (4 + 1)^2 = 25 vertices and 4 × 4 squares of two triangles, each
        // three indices: 96.
        Assert.Equal("25", Do("get ground MeshFilter.mesh.vertices.Length"));
        Assert.Equal("96", Do("get ground MeshCollider.sharedMesh.triangles.Length"));
        // Numbers flattens the 25 vertices to 75 floats, so index 0 is the first vertex's x and
        // index 74 the last vertex's z.
        float[] vertices = Numbers("get ground MeshFilter.mesh.vertices");
        // Times 1000 these edges are -10 and 10, half of the size 20 on either side.
        Assert.Equal(-10, vertices[0] * 1000, 3);
        Assert.Equal(10, vertices[74] * 1000, 3);
        Assert.Equal("0,1,0", Do("get car_collider Transform.position"));
    }
}

/// <summary>Numbers equal to 4 decimals.</summary>
public class Close : System.Collections.Generic.IEqualityComparer<float>
{
    /// <summary>
    /// The tolerance is absolute, 1e-4, so it suits values near the sizes these tests use.
    /// </summary>
    public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-4; }
    /// <summary>
    /// One hash for every value keeps numbers within the tolerance from being told apart by their
    /// hash codes.
    /// </summary>
    public int GetHashCode(float value) { return 0; }
}
