/*
 * Switches which UI canvases are visible as the player moves between driving, the pause menu and
 * the wheel, chassis, connection and terrain setup screens. Most methods set every canvas's active
 * state explicitly, so their result doesn't depend on the screen that was open before. The driving
 * method resets the car through its car component as it leaves the menu.
 */
using UnityEngine;

public class Pause_menu : MonoBehaviour
{
    public GameObject pause_menu_canvas;
    public GameObject overlay_canvas;
    public GameObject wheel_canvas;
    public GameObject chassis_canvas;
    public GameObject connection_canvas;
    public GameObject terrain_canvas;
    public GameObject car;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Touches only the overlay and pause canvases, so any setup canvas still open stays visible.
    /// This gives a clean driving screen only when called from the pause menu.
    /// </summary>
    public void drive()
    {
        overlay_canvas.SetActive(true);
        car.GetComponent<car>().reset_position();
        pause_menu_canvas.SetActive(false);
    }
    public void to_pause_menu()
    {
        pause_menu_canvas.SetActive(true);
        overlay_canvas.SetActive(false);
        wheel_canvas.SetActive(false);
        chassis_canvas.SetActive(false);
        connection_canvas.SetActive(false);
        terrain_canvas.SetActive(false);
    }
    public void to_chassis_menu()
    {
        pause_menu_canvas.SetActive(false);
        overlay_canvas.SetActive(false);
        wheel_canvas.SetActive(false);
        chassis_canvas.SetActive(true);
        connection_canvas.SetActive(false);
        terrain_canvas.SetActive(false);
    }
    public void to_wheel_menu()
    {
        pause_menu_canvas.SetActive(false);
        overlay_canvas.SetActive(false);
        wheel_canvas.SetActive(true);
        chassis_canvas.SetActive(false);
        connection_canvas.SetActive(false);
        terrain_canvas.SetActive(false);
    }
    /// <summary>
    /// The wheel canvas stays active along with the connection canvas, so both show together.
    /// </summary>
    public void to_connection_menu()
    {
        pause_menu_canvas.SetActive(false);
        overlay_canvas.SetActive(false);
        wheel_canvas.SetActive(true);
        chassis_canvas.SetActive(false);
        connection_canvas.SetActive(true);
        terrain_canvas.SetActive(false);
    }
    /// <summary>
    /// As with connections, the wheel canvas stays shown beside the terrain canvas.
    /// </summary>
    public void to_terrain_menu()
    {
        pause_menu_canvas.SetActive(false);
        overlay_canvas.SetActive(false);
        wheel_canvas.SetActive(true);
        chassis_canvas.SetActive(false);
        connection_canvas.SetActive(false);
        terrain_canvas.SetActive(true);
    }
}
