/*
 * Drives the recorder through text commands on a freshly built scene and checks the countdown,
 * recorded poses, connecting, sending a take, loading terrain and quitting. Each test gets its own
 * loopback listener. Against it, a background task runs the server loop, a hand-written reply or a
 * child process, while the test thread sends commands and reads back the printed text. Several
 * tests check that bad input, a dropped connection or a non-English locale leaves state intact.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Start;

/// <summary>Jobs 12 to 16 and their rules, with the server stand-in on a free loopback port.</summary>
public class RecorderTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port; the constructor reads it back so that each test
    /// connects to its own listener.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly float[][] heights = Server.ReadHeights("heights.csv");
    readonly int port;

    public RecorderTests()
    {
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Dispose()
    {
        listener.Stop();
    }

    void RunServer()
    {
        // The server loop runs in the background and is not awaited, so the test thread stays free
        // to send commands that talk to it.
        Task.Run(() => Server.Run(listener, heights));
    }

    string Connect(int to)
    {
        return Do("call recorder recorder.get_hostname 127.0.0.1", "call recorder recorder.get_port " + to, "call recorder recorder.connect", "get connection_text Text.text");
    }

    static void RecordThreeFrames()
    {
        // The velocity is set after recording starts. At 10 per second the body's z advances 0.2
        // each recorded frame, giving 0.2, 0.4 and 0.6.
        Do("call recorder recorder.change_frame_amount 3", "call recorder recorder.start_recording", "set car_collider Rigidbody.velocity 0,0,10");
    }

    [Fact]
    public void Job12_record_a_take()
    {
        Scene();
        RecordThreeFrames();
        // The button counts down the frames left: 3 and 2, then REC once the third frame is
        // stored.
        Assert.Equal("3", Do("frame", "get record_button_text Text.text"));
        Assert.Equal("2", Do("frame", "get record_button_text Text.text"));
        Assert.Equal("REC", Do("frame", "get record_button_text Text.text"));
        // Positions are flattened three numbers per frame, so z sits at indexes 2, 5 and 8.
        Assert.Equal(new[] { 0, 1, 0.2f, 0, 1, 0.4f, 0, 1, 0.6f }, Numbers("get recorder recorder.Body_collider_pos"), new Close());
        Assert.Equal(new[] { 0.75f, 1, 1.5f }, Numbers("get recorder recorder.FR_wheel_collider_pos").Take(3), new Close());
        Assert.Equal(new[] { 0, 90f, 0 }, Numbers("get recorder recorder.RL_caliper_rot").Take(3), new Close());
        Do("call recorder recorder.change_frame_rate 30");
        Assert.Equal(30, UnityEngine.Application.targetFrameRate);
    }

    [Fact]
    public void Job13_connect_to_the_server()
    {
        RunServer();
        Scene();
        Assert.Equal("Connected to 127.0.0.1", Connect(port));
    }

    [Fact]
    public void Job14_send_the_take()
    {
        // Deleting the file first makes the polling loop below wait for this run's file rather
        // than an old one.
        File.Delete("animation.csv");
        RunServer();
        Scene();
        RecordThreeFrames();
        Do("frame 3");
        Connect(port);
        Do("call recorder recorder.send_animation");
        // Waits at most 100 times 50 ms, about five seconds, for the server to write the file.
        for (int i = 0; i < 100 && !File.Exists("animation.csv"); i++)
            Thread.Sleep(50);
        string[][] frames = File.ReadAllLines("animation.csv").Select(line => line.Split(',')).ToArray();
        Assert.Equal(3, frames.Length);
        Assert.All(frames, frame => Assert.Equal(42, frame.Length));
        // Column 26 of each line carries the body's z, matching the recorder's own 0.2, 0.4 and
        // 0.6.
        Assert.Equal(new[] { 0.2f, 0.4f, 0.6f }, frames.Select(frame => float.Parse(frame[26])), new Close());
    }

    [Fact]
    public void Job15_terrain_from_the_server()
    {
        RunServer();
        Scene();
        Connect(port);
        Do("call ground mesh_generator.get_resolution 4", "call recorder recorder.get_terrain_data");
        float[] vertices = Numbers("get ground MeshFilter.mesh.vertices");
        // i * 3 + 1 picks the y of vertex i from the flattened x,y,z list, so this reads the
        // heights of vertices 10 to 14.
        Assert.Equal(new[] { 0, 1, 2, 1, 0f }, Enumerable.Range(10, 5).Select(i => vertices[i * 3 + 1]), new Close());
        // The car rests one unit above the ground under it: vertex 12 has height 2, so y is 3.
        Assert.Equal("0,3,0", Do("get car_collider Transform.position"));
    }

    [Fact]
    public void Job16_quit_closes_the_connection_and_ends_the_program()
    {
        // The accept runs inside the task so it does not block the test. The task ends only once
        // Serve returns for that one client.
        Task serving = Task.Run(() => Server.Serve(listener.AcceptTcpClient(), heights));
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using Process program = Process.Start(start);
        // After quit, a trailing "get car car.FWD" would print True if the program were still
        // reading commands.
        program.StandardInput.Write("call recorder recorder.get_hostname 127.0.0.1\ncall recorder recorder.get_port " + port
            + "\ncall recorder recorder.connect\ncall recorder recorder.quit\nget car car.FWD\n");
        string output = program.StandardOutput.ReadToEnd();
        Assert.True(program.WaitForExit(10000));
        Assert.Equal(0, program.ExitCode);
        Assert.Contains("Quit", output);
        // No True in the output shows the program stopped before running the line after quit.
        Assert.DoesNotContain("True", output);
        Assert.True(serving.Wait(10000));
    }

    [Fact]
    public void Countdown_ends_in_REC_and_the_next_take_rewinds_to_frame_0()
    {
        Scene();
        RecordThreeFrames();
        // Four frames is one more than the take, so the extra frame stores nothing.
        Do("frame 4");
        Assert.Equal("REC", Do("get record_button_text Text.text"));
        Assert.Equal(0.6f, Numbers("get recorder recorder.Body_collider_pos")[8], 4);
        // Two frames after the take the body is at z 1.0. The new take writes that into frame 0,
        // while frame 1 still holds 0.4 from the earlier take.
        Do("call recorder recorder.start_recording", "frame");
        Assert.Equal("3", Do("get record_button_text Text.text"));
        Assert.Equal(new[] { 0, 1, 1f, 0, 1, 0.4f }, Numbers("get recorder recorder.Body_collider_pos").Take(6), new Close());
    }

    [Fact]
    public void Frame_amount_ignores_text_that_is_not_a_number()
    {
        Scene();
        // Text that does not parse leaves the frame count at 600 and the position array sized to
        // match.
        Assert.Equal("600", Do("call recorder recorder.change_frame_amount three", "get recorder recorder.frames"));
        Assert.Equal("600", Do("get recorder recorder.Body_collider_pos.Length"));
    }

    [Fact]
    public void Terrain_reply_split_across_reads_is_joined()
    {
        string reply = string.Concat(Enumerable.Range(0, 25).Select(i => (i == 12 ? "1.5" : "0") + ",")) + "X";
        // The + 2 cuts between "1." and "5", so the number 1.5 itself is split across the two
        // writes.
        int cut = reply.IndexOf("1.5") + 2;
        Task.Run(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            NetworkStream stream = client.GetStream();
            // Reads the terrain request before replying; its content is not checked.
            stream.Read(new byte[64], 0, 64);
            foreach (string piece in new[] { reply.Substring(0, cut), reply.Substring(cut) })
            {
                stream.Write(Encoding.UTF8.GetBytes(piece));
                // The pause lets each piece arrive in its own read.
                Thread.Sleep(100);
            }
        });
        Scene();
        Connect(port);
        Do("call ground mesh_generator.get_resolution 4", "call recorder recorder.get_terrain_data");
        Assert.Equal(1.5f, Numbers("get ground MeshFilter.mesh.vertices")[12 * 3 + 1]);
        // Height 1.5 under the car puts it at 2.5, one unit above.
        Assert.Equal("0,2.5,0", Do("get car_collider Transform.position"));
    }

    [Fact]
    public void Terrain_request_ends_with_the_ground_unchanged_when_the_server_closes_before_X()
    {
        Task.Run(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            client.GetStream().Read(new byte[64], 0, 64);
            // Sends two values without the closing X, then the using block closes the connection.
            client.GetStream().Write(Encoding.UTF8.GetBytes("0,1,"));
        });
        Scene();
        Connect(port);
        Do("call ground mesh_generator.get_resolution 4");
        // Runs the request on a task with a ten-second limit, so a read loop that never ends fails
        // the test instead of hanging it.
        Assert.True(Task.Run(() => Do("call recorder recorder.get_terrain_data")).Wait(10000));
        // The 36 vertices of the unchanged ground show that the partial reply was not applied.
        Assert.Equal("36", Do("get ground MeshFilter.mesh.vertices.Length"));
    }

    [Fact]
    public void Numbers_on_the_wire_keep_the_point_in_a_comma_locale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as the decimal mark, and the previous culture is restored
        // in finally.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            File.Delete("animation.csv");
            RunServer();
            Scene();
            Connect(port);
            Do("call recorder recorder.change_frame_amount 1", "call recorder recorder.start_recording", "frame", "call recorder recorder.send_animation");
            Do("call ground mesh_generator.get_resolution 4", "call recorder recorder.get_terrain_data");
            // 42 fields on the single line show that no number was written with a decimal comma.
            Assert.Equal(42, File.ReadAllLines("animation.csv").Single().Split(',').Length);
            Assert.Equal(0.5f, Numbers("get ground MeshFilter.mesh.vertices")[6 * 3 + 1]);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Frame_amount_set_in_the_inspector_sizes_the_take()
    {
        Scene();
        recorder wired = Engine.Find("recorder").GetComponent<recorder>();
        GameObject inspected = new GameObject("inspected");
        // The object stays inactive while the fields are copied and frames is set to 601, so the
        // component is first enabled with that value already in place, as if set in the inspector.
        inspected.SetActive(false);
        recorder copy = inspected.AddComponent<recorder>();
        foreach (FieldInfo field in typeof(recorder).GetFields())
            field.SetValue(copy, field.GetValue(wired));
        copy.frames = 601;
        inspected.SetActive(true);
        copy.start_recording();
        Do("frame 601");
        // REC after 601 frames shows that the take took its size from the field rather than the
        // default 600.
        Assert.Equal("REC", copy.record_button_text.text);
    }

    [Fact]
    public void Connect_fails_when_nothing_listens()
    {
        // With the listener stopped, the connect attempt finds nothing on the port.
        listener.Stop();
        Scene();
        Assert.Equal("connection failed", Connect(port));
    }
}
