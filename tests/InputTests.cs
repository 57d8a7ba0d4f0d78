using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The stand-in's live objects are shared state: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InputTests
{
    static Joystick MakeJoystick()
    {
        Engine.Reset();
        GameObject stick = new GameObject("stick", typeof(RectTransform));
        stick.transform.position = new Vector3(200, 200, 0);
        GameObject background = new GameObject("stick_background", typeof(RectTransform));
        background.transform.parent = stick.transform;
        ((RectTransform)background.transform).sizeDelta = new Vector2(200, 200);
        GameObject handle = new GameObject("stick_handle", typeof(RectTransform));
        handle.transform.parent = background.transform;
        Joystick joystick = stick.AddComponent<FixedJoystick>();
        typeof(Joystick).GetField("background", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(joystick, background.transform);
        typeof(Joystick).GetField("handle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(joystick, handle.transform);
        Engine.RunStarts();
        return joystick;
    }

    static PointerEventData At(float x, float y)
    {
        return new PointerEventData { position = new Vector2(x, y) };
    }

    [Fact]
    public void Joystick_gives_offset_over_radius_inside_the_unit_circle_and_zero_on_release()
    {
        Joystick joystick = MakeJoystick();
        joystick.OnPointerDown(At(200, 200));
        joystick.OnDrag(At(250, 270));
        Assert.Equal(0.5f, joystick.Horizontal, 4);
        Assert.Equal(0.7f, joystick.Vertical, 4);

        joystick.OnDrag(At(500, 200));
        Assert.Equal(1f, joystick.Horizontal, 4);
        Assert.Equal(0f, joystick.Vertical, 4);

        joystick.OnPointerUp(At(500, 200));
        Assert.Equal(0f, joystick.Horizontal);
        Assert.Equal(0f, joystick.Vertical);
    }

    [Fact]
    public void Joystick_axis_options_keep_one_axis()
    {
        Joystick joystick = MakeJoystick();
        joystick.axisOptions = AxisOptions.Vertical;
        joystick.OnDrag(At(250, 270));
        Assert.Equal(0f, joystick.Horizontal);
        Assert.Equal(0.7f, joystick.Vertical, 4);
    }

    static car MakeCar()
    {
        Engine.Reset();
        GameObject car_object = new GameObject("car");
        car_object.SetActive(false);
        car car_script = car_object.AddComponent<car>();
        car_object.AddComponent<PC_controller>();
        car_object.SetActive(true);
        return car_script;
    }

    static void Update(PC_controller controller)
    {
        typeof(PC_controller).GetMethod("Update", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(controller, null);
    }

    [Fact]
    public void Car_input_gives_throttle_and_handbrake_only_while_enabled()
    {
        car car_script = MakeCar();
        PC_controller controller = car_script.GetComponent<PC_controller>();
        Input.PressKey("w");
        Input.PressKey("space");
        Update(controller);
        Assert.Equal(1f, car_script.throttling);
        Assert.True(car_script.is_handbrake);

        Input.ReleaseKey("space");
        Update(controller);
        Assert.False(car_script.is_handbrake);

        car_script.gameObject.SetActive(false);
        Update(controller);
        Assert.Equal(0f, car_script.throttling);
    }
}
