using System;
using System.Globalization;
using System.Linq;
using Xunit;

// The stand-in's live objects are shared state: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The scene that the start builds, and its commands.</summary>
public static class Start
{
    public static void Scene(params string[] args)
    {
        global::Scene.Build(args);
    }

    /// <summary>Runs command lines; returns what the last one prints.</summary>
    public static string Do(params string[] lines)
    {
        return lines.Select(Commands.Execute).ToArray().Last();
    }

    public static float Number(params string[] lines)
    {
        return float.Parse(Do(lines), CultureInfo.InvariantCulture);
    }

    public static float[] Numbers(params string[] lines)
    {
        return Do(lines).Split(',', ' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
    }
}
