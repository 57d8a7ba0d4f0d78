/*
 * Records the motion of a wheeled body frame by frame and exchanges data with a TCP server. While
 * recording is on, Update samples the world pose of four wheel colliders, the body and four
 * calipers into parallel arrays, one slot per rendered frame, until the count set by
 * change_frame_amount is reached. connect opens the TcpClient that send_animation and
 * get_terrain_data both use. send_animation streams every stored frame as comma-separated text and
 * waits for a reply after each one; get_terrain_data asks for a height grid and passes the parsed
 * floats to mesh_generator on the ground object. Both network methods do nothing until connect has
 * succeeded.
 */
using System.Net.Sockets;
using System;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;


public class recorder : MonoBehaviour
{
    // this overides the screen settings
    public int targetFPS = 60;
    

    // Connection settings
    NetworkStream stream;
    TcpClient client;
    /// <summary>
    /// Only connect reads IP and port, so changes made through get_hostname and get_port take
    /// effect on the next connect.
    /// </summary>
    string IP = "";
    int port = 8888;

    // Recording parameters
    public int frames = 600;
    /// <summary>
    /// These are parallel per-frame buffers: the 600 here is replaced in Awake by frames. All
    /// fourteen must keep the same length, because record and string_frame_data index every one of
    /// them with the same frame number.
    /// </summary>
    Vector3[] Body_collider_pos = new Vector3[600]; 
    Vector3[] Body_collider_rot = new Vector3[600];
    Vector3[] FR_wheel_collider_pos = new Vector3[600]; 
    Vector3[] FR_wheel_collider_rot = new Vector3[600];
    Vector3[] FL_wheel_collider_pos = new Vector3[600]; 
    Vector3[] FL_wheel_collider_rot = new Vector3[600];
    Vector3[] RR_wheel_collider_pos = new Vector3[600]; 
    Vector3[] RR_wheel_collider_rot = new Vector3[600];
    Vector3[] RL_wheel_collider_pos = new Vector3[600]; 
    Vector3[] RL_wheel_collider_rot = new Vector3[600];
    Vector3[] FR_caliper_rot = new Vector3[600];
    Vector3[] FL_caliper_rot = new Vector3[600];
    Vector3[] RR_caliper_rot = new Vector3[600];
    Vector3[] RL_caliper_rot = new Vector3[600];

    // Wheels
    public GameObject car_collider;
    public WheelCollider FR_wheel_collider;
    public WheelCollider FL_wheel_collider;
    public WheelCollider RR_wheel_collider;
    public WheelCollider RL_wheel_collider;
    public GameObject FR_caliper;
    public GameObject FL_caliper;
    public GameObject RR_caliper;
    public GameObject RL_caliper;

    // Ground 
    public GameObject ground;

    public Text record_button_text;
    public Text connection_text;
    /// <summary>
    /// Holds the index of the next slot to fill, which stays in 0..frames-1 between calls.
    /// </summary>
    private int frame_count;
    private bool is_recording;
    private bool is_connected;
    
    void Awake()
    {
        // Unity ignores targetFrameRate while vSync is on, so vSync is switched off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = targetFPS;
        // The arrays take the frame count set in the inspector.
        change_frame_amount(frames.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        
        // One sample is taken per rendered frame, so the frame rate sets the sample rate. For
        // example, frames = 600 at 60 FPS gives a take of about 10 seconds, if that rate is
        // reached.
        if (is_recording == true)
        {
            record();
        }

        
    }

    void record()
    {
        Quaternion rot;
        Vector3 pos;
        
        // GetWorldPose gives the world pose the collider computes for its wheel. The rotation is
        // stored as Euler angles in degrees.
        FR_wheel_collider.GetWorldPose( out pos, out rot );
        FR_wheel_collider_pos[frame_count] = pos;
        FR_wheel_collider_rot[frame_count] = rot.eulerAngles;
        FR_caliper_rot[frame_count] = FR_caliper.transform.eulerAngles;

        FL_wheel_collider.GetWorldPose( out pos, out rot );
        FL_wheel_collider_pos[frame_count] = pos;
        FL_wheel_collider_rot[frame_count] = rot.eulerAngles;
        FL_caliper_rot[frame_count] = FL_caliper.transform.eulerAngles;

        // RL is sampled before RR here; string_frame_data writes RR first, and that output order
        // is the one that counts.
        RL_wheel_collider.GetWorldPose( out pos, out rot );
        RL_wheel_collider_pos[frame_count] = pos;
        RL_wheel_collider_rot[frame_count] = rot.eulerAngles;
        RL_caliper_rot[frame_count] = RL_caliper.transform.eulerAngles;

        RR_wheel_collider.GetWorldPose( out pos, out rot );
        RR_wheel_collider_pos[frame_count] = pos;
        RR_wheel_collider_rot[frame_count] = rot.eulerAngles;
        RR_caliper_rot[frame_count] = RR_caliper.transform.eulerAngles;

        Body_collider_pos[frame_count] = car_collider.transform.position;
        Body_collider_rot[frame_count] = car_collider.transform.eulerAngles;
        
        

        // The button shows the frames still to go: with frames = 600 it reads 600 at the first
        // sample and 1 at the last.
        record_button_text.text = (frames - frame_count).ToString();
        frame_count ++;
        // After the last slot is filled, recording stops and the index returns to 0, so the next
        // take starts again at slot 0.
        if (frame_count >= frames) 
        {
            frame_count = 0;
            is_recording = false;
            record_button_text.text = "REC";
        }
    }

    /// <summary>
    /// The arrays are reallocated to the new length, so any recorded take is discarded and a take in
    /// progress restarts from frame 0. Input that is not a number above zero leaves both the count
    /// and the data unchanged.
    /// </summary>
    public void change_frame_amount(string text)
    {
        if (int.TryParse(text, out int i) && i > 0)
        {
            frames = i;
            frame_count = 0;
            FR_wheel_collider_pos = new Vector3[frames]; 
            FR_wheel_collider_rot = new Vector3[frames];
            FL_wheel_collider_pos = new Vector3[frames]; 
            FL_wheel_collider_rot = new Vector3[frames];
            RR_wheel_collider_pos = new Vector3[frames]; 
            RR_wheel_collider_rot = new Vector3[frames];
            RL_wheel_collider_pos = new Vector3[frames]; 
            RL_wheel_collider_rot = new Vector3[frames];
            Body_collider_pos = new Vector3[frames]; 
            Body_collider_rot = new Vector3[frames];
            FR_caliper_rot = new Vector3[frames];
            FL_caliper_rot = new Vector3[frames];
            RR_caliper_rot = new Vector3[frames];
            RL_caliper_rot = new Vector3[frames];
        }
    }

    
    /// <summary>
    /// Builds the text for one frame: 14 vectors of 3 values each, 42 numbers in all. The order is
    /// FR, FL, RR, RL wheels (position then rotation), body position and rotation, then the FR, FL,
    /// RR and RL caliper rotations. The numbers are joined by commas and the record ends with '|'.
    /// frame must be below frames.
    /// </summary>
    string string_frame_data (int frame)
    {
        // InvariantCulture writes decimals with '.', so a locale that uses a decimal comma cannot
        // clash with the ',' separator.
        string message = (
        FR_wheel_collider_pos[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        FR_wheel_collider_pos[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        FR_wheel_collider_pos[frame].z.ToString(CultureInfo.InvariantCulture) + "," + 
        FR_wheel_collider_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        FR_wheel_collider_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        FR_wheel_collider_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        FL_wheel_collider_pos[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        FL_wheel_collider_pos[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        FL_wheel_collider_pos[frame].z.ToString(CultureInfo.InvariantCulture) + "," + 
        FL_wheel_collider_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        FL_wheel_collider_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        FL_wheel_collider_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        RR_wheel_collider_pos[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        RR_wheel_collider_pos[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        RR_wheel_collider_pos[frame].z.ToString(CultureInfo.InvariantCulture) + "," + 
        RR_wheel_collider_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        RR_wheel_collider_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        RR_wheel_collider_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        RL_wheel_collider_pos[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        RL_wheel_collider_pos[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        RL_wheel_collider_pos[frame].z.ToString(CultureInfo.InvariantCulture) + "," + 
        RL_wheel_collider_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        RL_wheel_collider_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        RL_wheel_collider_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        Body_collider_pos[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        Body_collider_pos[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        Body_collider_pos[frame].z.ToString(CultureInfo.InvariantCulture) + "," + 
        Body_collider_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        Body_collider_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        Body_collider_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        FR_caliper_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        FR_caliper_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        FR_caliper_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        FL_caliper_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        FL_caliper_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        FL_caliper_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        RR_caliper_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        RR_caliper_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        RR_caliper_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "," +

        RL_caliper_rot[frame].x.ToString(CultureInfo.InvariantCulture) + "," + 
        RL_caliper_rot[frame].y.ToString(CultureInfo.InvariantCulture) + "," + 
        RL_caliper_rot[frame].z.ToString(CultureInfo.InvariantCulture) + "|"
        );
        
        return message;
    }

    public void send_animation()
    {
        
        if ( is_connected == true)
        {
            string responseData = String.Empty;

            try 
            {
                Byte[] data;
                // All frames slots are sent whether or not a take has finished. Slots not written
                // since the arrays were allocated hold zero vectors, and the others keep the last
                // values written to them.
                for (int i = 0; i < frames; i++)
                {
                    String message = string_frame_data(i);

                    data = System.Text.Encoding.UTF8.GetBytes(message);
                    
                    // send the message to unity server.
                    stream = client.GetStream();
                    stream.Write(data, 0, data.Length);

                    
                    responseData = String.Empty;
                    
                    data = new Byte[256];
                    // Read blocks until the server answers, so only one frame is in flight at a
                    // time. The reply, at most 256 bytes, is kept only in responseData.
                    int bytes = stream.Read(data, 0, data.Length);
                    responseData = System.Text.Encoding.UTF8.GetString(data, 0, bytes);

                    // get response from unity server 
                }
                
                // message asking for data on surface.
                String send_message = "X";
                // A lone "X" after the last frame ends the transfer; no reply is read for it.
                data = System.Text.Encoding.UTF8.GetBytes(send_message);
                
                stream = client.GetStream();
                stream.Write(data, 0, data.Length);
            }
            catch (NullReferenceException Error)
            {
                Debug.Log("failed to send data");
                Debug.Log(Error);
            }
             
            
        }
    }

    public void get_terrain_data()
    {
        Debug.Log("get terrain");

        if ( is_connected == true)
        {
            String responseData = String.Empty; 
            
            Byte[] data;
            String String_Data = String.Empty;

            try {
                // get infomation about mesh 
                int resolution = ground.GetComponent<mesh_generator>().resolution;
                float size = ground.GetComponent<mesh_generator>().size;
                // For size 10.5 and resolution 100 the request is "10.5,100T", with 'T' closing
                // it.
                String message = size.ToString(CultureInfo.InvariantCulture) + "," + resolution.ToString() + "T";

                Debug.Log(message);
                
                data = System.Text.Encoding.UTF8.GetBytes(message);
                
                // send the message to unity server.
                stream = client.GetStream();
                stream.Write(data, 0, data.Length);

                

                // recieve a sequance of packets
                String_Data = "";
                responseData = String.Empty;

                bool recieving_data = true;
                int data_index = 0;
                // Allocates one float per grid vertex: resolution 100 gives 101 × 101 = 10201
                // values.
                float[] mesh_data = new float[(int)Mathf.Pow(resolution+1, 2)];
                // The reply may arrive split across any number of reads. The parse state
                // (String_Data, data_index) therefore lives outside the loop, so a number cut
                // between two reads is joined. Reading stops at an 'X'. If the server closes the
                // connection first, the ground is left unchanged; if it neither closes nor sends an
                // 'X', Read blocks here.
                while (recieving_data == true)
                {
                    data = new Byte[16384];
                    int bytes = stream.Read(data, 0, data.Length);
                    if (bytes == 0)
                    {
                        return;
                    }
                    responseData = System.Text.Encoding.UTF8.GetString(data, 0, bytes);
                    for (int j = 0; j < responseData.Length; j++)
                    {   
                        char this_char = responseData[j];
                        if (this_char != 'X')
                        {
                            // A number is stored only when a comma follows it, so "1.5,2,X" stores
                            // two values and any text between the last comma and 'X' is not
                            // stored. A field that fails to parse leaves 0 in its slot but still
                            // advances data_index, so the values after it keep their grid
                            // positions. Values beyond the array length are counted but dropped.
                            if (this_char == ',')
                            {
                                //Setting the number between two {} seprator to main data aaray
                                if (data_index < mesh_data.Length && float.TryParse(String_Data, NumberStyles.Float, CultureInfo.InvariantCulture, out float val))
                                {
                                    mesh_data[data_index] = val;
                                }
                                data_index ++;
                                
                                //Cleaning the read string [new loop]
                                String_Data = "";
                            }
                            else
                            {
                                String_Data += this_char;
                            }
                        }
                        else
                        {
                            recieving_data = false;
                        }
                    }
                }
                // Slots the server did not fill stay 0 in the mesh update.
                ground.GetComponent<mesh_generator>().update_mesh(mesh_data);
                
                
            }
            catch (NullReferenceException Error)
            {
                Debug.Log("failed to send data");
                Debug.Log(Error);
            }
        }
    }

    /// <summary>
    /// Each close has its own try block, so a stream that was never opened (no transfer done) does
    /// not stop the client from being closed.
    /// </summary>
    void OnApplicationQuit()
    {
        try
        {
            stream.Close();
        }
        catch (NullReferenceException Error)
        {
            Debug.Log(Error);
        }
        try 
        {
            client.Close();
        }
        catch (NullReferenceException Error)
        {
            Debug.Log(Error);
        }
        
    }

    public void start_recording ()
    {
        // Calling this during a take restarts it at slot 0, and the older values are overwritten
        // as new samples arrive.
        frame_count = 0;
        is_recording = true;
    }

    public void connect()
    {
        Debug.Log("connect");
        try 
        {
            // This constructor resolves the host and connects before it returns, so the frame
            // waits for it. A failure throws SocketException and is_connected stays false.
            client = new TcpClient( IP, port);
            
            connection_text.text = "Connected to " + IP;
            is_connected = true;
        }
        catch (SocketException Error)
        {
            connection_text.text = "connection failed";
            Debug.Log(Error);
        }
    }

    public void get_hostname(string text)
    {
        IP = text;
    }

    public void get_port(string text)
    {
        int i;
        // Text that is not an integer keeps the previous port, which starts at 8888.
        if (int.TryParse(text, out i))
        {   
            port = i;
        }
    }

    public void change_frame_rate(string text)
    {
        // Text that is not an integer is ignored. A valid value applies at once, which also
        // changes the recording sample rate.
        if (int.TryParse(text, out int i))
        {   
            targetFPS = i;
            Application.targetFrameRate = targetFPS;
        }
    }

    public void quit()
    {
        Debug.Log("Quit");
        Application.Quit();
    }

}
