/*
 * Checks the rules the recorder jobs rest on: joystick clamping and axis locking, input ignored on
 * a disabled car, brake and handbrake torque, the choice of driven axles, text that does not
 * parse, and the fallback floor height. Each test builds a fresh scene, some with the "android"
 * argument used by the touch tests, then drives it with key, touch and frame commands and reads
 * values back as text.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static Start;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Joystick_input_stays_inside_the_unit_circle_and_the_handle_follows_it()
    {
        Scene("android");
        Do("touch joystick_left down 200 200", "touch joystick_left drag 500 200");
        // The 300-pixel drag is cut back to the unit circle, giving Horizontal 1 and a handle at
        // 100,0.
        Assert.Equal("1", Do("get joystick_left Joystick.Horizontal"));
        Assert.Equal("100,0", Do("get joystick_left_handle RectTransform.anchoredPosition"));
        // Releasing the touch returns the handle to the centre.
        Assert.Equal("0,0", Do("touch joystick_left up 500 200", "get joystick_left_handle RectTransform.anchoredPosition"));
    }

    [Fact]
    public void Joystick_axis_options_keep_one_axis()
    {
        Scene("android");
        Do("set joystick_left Joystick.axisOptions Vertical", "touch joystick_left down 250 270");
        // With only the vertical axis kept, the horizontal offset of the touch reads as 0.
        Assert.Equal("0", Do("get joystick_left Joystick.Horizontal"));
        Assert.Equal(0.7f, Number("get joystick_left Joystick.Vertical"), 4);
    }

    [Fact]
    public void Car_input_is_not_read_while_the_vehicle_map_is_disabled()
    {
        Scene();
        Do("key w down");
        GameObject car_object = Engine.Find("car");
        car_object.SetActive(false);
        PC_controller controller = car_object.GetComponent<PC_controller>();
        // An inactive object's Update is not called by the engine, so it is invoked through
        // reflection to show that the held w key is still ignored.
        typeof(PC_controller).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, null);
        Assert.Equal("0", Do("get car car.throttling"));
    }

    [Fact]
    public void Brake_input_at_or_below_0_2_gives_no_brake_torque()
    {
        Scene("android");
        // The right stick's Vertical over 1.65 is the brake input: 0.32 gives 0.194, 0.34 gives 0.206.
        Do("touch joystick_right down 1080 200", "touch joystick_right drag 1080 232", "frame");
        Assert.Equal("0", Do("get FR_wheel_collider WheelCollider.brakeTorque"));
        // 0.34 / 1.65 = 0.20606, and times the 800 front brake force that gives 164.85.
        Assert.Equal(164.85f, Number("touch joystick_right drag 1080 234", "frame", "get FR_wheel_collider WheelCollider.brakeTorque"), 2);
    }

    [Fact]
    public void Handbrake_overwrites_the_rear_brake_torque()
    {
        Scene();
        Do("key s down", "key space down", "frame");
        // The handbrake's 1000 replaces the rear torque, while the front keeps the 800 from the s
        // key.
        Assert.Equal("1000", Do("get RR_wheel_collider WheelCollider.brakeTorque"));
        Assert.Equal("800", Do("get FR_wheel_collider WheelCollider.brakeTorque"));
    }

    [Theory]
    [InlineData("0", "True", "True")]
    [InlineData("1", "False", "True")]
    [InlineData("2", "True", "False")]
    public void Transmission_picks_the_driven_axles(string choice, string fwd, string rwd)
    {
        Scene();
        // Choice 0 drives both axles, 1 only the rear and 2 only the front.
        Do("call car car.change_transmission " + choice);
        Assert.Equal(fwd, Do("get car car.FWD"));
        Assert.Equal(rwd, Do("get car car.RWD"));
    }

    [Fact]
    public void Text_that_is_not_a_number_changes_nothing()
    {
        Scene();
        Do("call car car.change_FR_radius 35o", "call car car.change_brake_force_FR x", "call car car.Change_wheelbase 2.9m");
        // The radius, brake force and wheel position keep their defaults after input with stray
        // letters.
        Assert.Equal("0.35", Do("get FR_wheel_collider WheelCollider.radius"));
        Assert.Equal("800", Do("get car car.maxBrake_FR"));
        Assert.Equal("0.75,0,1.3", Do("get FR_wheel_collider Transform.localPosition"));
        Do("call ground mesh_generator.get_resolution four", "call ground mesh_generator.back_button_update");
        Assert.Equal("36", Do("get ground MeshFilter.mesh.vertices.Length"));
    }

    [Fact]
    public void Floor_is_2_when_the_ray_hits_nothing_named_ground()
    {
        Scene();
        // With the ground renamed, the ray finds nothing called ground, so the floor is 2 and the
        // car is placed one unit above it, at 3.
        Assert.Equal("3", Do("set ground GameObject.name floor", "call car car.reset_position", "get car_collider Transform.position.y"));
        Engine.Find("floor").SetActive(false);
        // The result is the same when the floor object is turned off entirely.
        Assert.Equal("3", Do("set car_collider Transform.position 0,0,0", "call car car.reset_position", "get car_collider Transform.position.y"));
    }
}
