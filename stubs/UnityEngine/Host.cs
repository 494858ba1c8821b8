// Stand-in for the Unity engine, not Unity itself: the input, time, log and text that the host sets or shows.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class GUIText : Component
{
    public string text;
}

public static class Input
{
    public static readonly Dictionary<string, float> virtualInputs = new Dictionary<string, float>();

    public static float GetAxis(string axisName)
    {
        // Unknown axis gives 0 here; Unity throws.
        return virtualInputs.GetValueOrDefault(axisName);
    }

    public static bool GetButton(string buttonName)
    {
        return GetAxis(buttonName) != 0;
    }
}

public static class Time
{
    public static float deltaTime;
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }
}
