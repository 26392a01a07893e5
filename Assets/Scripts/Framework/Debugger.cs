using UnityEngine;

/// <summary>
/// The game's log: messages and errors go to the Unity console.
/// </summary>
public static class Debugger
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
