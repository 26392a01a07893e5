using UnityEngine;

/// <summary>
/// The device tier, from the device's memory. A low phone (1 GB or less) skips effects, preloads,
/// releases and the garage scene and gets the plain bike and car prefabs; a high phone (2 GB or
/// more) also static-batches the map sections.
/// </summary>
public class AndroidManager : jalriNor.Cs.Singleton<AndroidManager>
{
    public bool IsLowPhone()
    {
        return SystemInfo.systemMemorySize <= 1024;
    }

    public bool IsHighPhone()
    {
        return SystemInfo.systemMemorySize >= 2048;
    }
}
