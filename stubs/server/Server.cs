// Stands in for the animation and terrain server that recorder talks to over TCP. Started as
// `dotnet run --project stubs/server -- PORT HEIGHTS.csv`, it listens on 127.0.0.1:PORT and serves
// one connection after another. A frame (numbers ending in '|') is kept and answered; 'X' ends the
// take and writes the kept frames to animation.csv, a line a frame; "SIZE,RESOLUTIONT" is answered
// with the (RESOLUTION+1)^2 heights of HEIGHTS.csv sampled bilinearly, each followed by ',', then 'X'.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class Server
{
    public static int Main(string[] args)
    {
        if (args.Length != 2 || !int.TryParse(args[0], out int port))
        {
            Console.WriteLine("usage: dotnet run --project stubs/server -- PORT HEIGHTS.csv");
            return 1;
        }
        float[][] heights = ReadHeights(args[1]);
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port);
        Run(listener, heights);
        return 0;
    }

    /// <summary>Rows along z, columns along x, heights in metres.</summary>
    public static float[][] ReadHeights(string path)
    {
        return File.ReadAllLines(path).Where(line => line.Trim() != "")
            .Select(line => line.Split(',').Select(h => float.Parse(h, CultureInfo.InvariantCulture)).ToArray())
            .ToArray();
    }

    /// <summary>Serves one connection after another until the listener is stopped.</summary>
    public static void Run(TcpListener listener, float[][] heights)
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            Serve(client, heights);
        }
    }

    /// <summary>Serves one connection; returns when the client closes it.</summary>
    public static void Serve(TcpClient client, float[][] heights)
    {
        Console.WriteLine("connected");
        List<string> frames = new List<string>();
        StringBuilder pending = new StringBuilder();
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            byte[] buffer = new byte[16384];
            int read;
            while ((read = Read(stream, buffer)) > 0)
            {
                foreach (char c in Encoding.UTF8.GetString(buffer, 0, read))
                {
                    if (c == '|')
                    {
                        frames.Add(pending.ToString());
                        pending.Clear();
                        Write(stream, "ok");
                    }
                    else if (c == 'X')
                    {
                        File.WriteAllLines("animation.csv", frames);
                        Console.WriteLine(frames.Count + " frames written to animation.csv");
                        frames.Clear();
                        pending.Clear();
                    }
                    else if (c == 'T')
                    {
                        Console.WriteLine("terrain " + pending);
                        Write(stream, Terrain(pending.ToString(), heights));
                        pending.Clear();
                    }
                    else
                    {
                        pending.Append(c);
                    }
                }
            }
        }
        Console.WriteLine("connection closed");
    }

    static int Read(NetworkStream stream, byte[] buffer)
    {
        try
        {
            return stream.Read(buffer, 0, buffer.Length);
        }
        catch (IOException)
        {
            return 0;
        }
    }

    static void Write(NetworkStream stream, string message)
    {
        byte[] data = Encoding.UTF8.GetBytes(message);
        stream.Write(data, 0, data.Length);
    }

    /// <summary>"SIZE,RESOLUTION": the grid sampled at RESOLUTION+1 points a side, x fastest.</summary>
    static string Terrain(string request, float[][] heights)
    {
        int resolution = int.Parse(request.Split(',')[1], CultureInfo.InvariantCulture);
        StringBuilder reply = new StringBuilder();
        for (int i = 0; i <= resolution; i++)
            for (int j = 0; j <= resolution; j++)
                reply.Append(Sample(heights, (float)j / resolution, (float)i / resolution).ToString(CultureInfo.InvariantCulture)).Append(',');
        return reply.Append('X').ToString();
    }

    /// <summary>Bilinear height at (u, v), each from 0 to 1 across the grid.</summary>
    static float Sample(float[][] heights, float u, float v)
    {
        int columns = heights[0].Length;
        int rows = heights.Length;
        float x = u * (columns - 1);
        float z = v * (rows - 1);
        int x0 = Math.Max(0, Math.Min((int)x, columns - 2));
        int z0 = Math.Max(0, Math.Min((int)z, rows - 2));
        int x1 = Math.Min(x0 + 1, columns - 1);
        int z1 = Math.Min(z0 + 1, rows - 1);
        float fx = x - x0;
        float fz = z - z0;
        float near = heights[z0][x0] * (1 - fx) + heights[z0][x1] * fx;
        float far = heights[z1][x0] * (1 - fx) + heights[z1][x1] * fx;
        return near * (1 - fz) + far * fz;
    }
}
