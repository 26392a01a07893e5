using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets by their Resources path and keeps them until released, and loads levels.
/// </summary>
public class ResourcesManager : TUGlobalSingleton<ResourcesManager>
{
    private Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// The asset at path, or null when there is none.
    /// </summary>
    public T LoadImmediate<T>(string path) where T : UnityEngine.Object
    {
        UnityEngine.Object asset;
        if (!loaded.TryGetValue(path, out asset) || !asset)
        {
            asset = Resources.Load<T>(path);
            if (asset)
                loaded[path] = asset;
        }
        return asset as T;
    }

    public void Release<T>(string path) where T : UnityEngine.Object
    {
        UnityEngine.Object asset;
        if (loaded.TryGetValue(path, out asset))
        {
            loaded.Remove(path);
            Resources.UnloadAsset(asset);
        }
    }

    /// <summary>
    /// Releases every loaded asset; the returned operation is done once unused assets are unloaded.
    /// </summary>
    public AsyncOperation ReleaseAll()
    {
        foreach (UnityEngine.Object asset in loaded.Values)
            Resources.UnloadAsset(asset);
        loaded.Clear();
        return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Loads the level in the background and calls onLoaded once it is up. This build has one way
    /// to load a level (asynchronously, from the player's scenes), so the two flags change nothing.
    /// </summary>
    public ResourceAsyncOperation LoadLevel(string levelName, Action onLoaded, bool isAsync, bool isBundle)
    {
        ResourceAsyncOperation operation = new ResourceAsyncOperation(Application.LoadLevelAsync(levelName));
        StartCoroutine(WaitLevel(operation.operation, onLoaded));
        return operation;
    }

    IEnumerator WaitLevel(AsyncOperation operation, Action onLoaded)
    {
        yield return operation;
        if (onLoaded != null)
            onLoaded();
    }
}

/// <summary>
/// A level load under way; Prograss is its progress in percent (0 to 100).
/// </summary>
public class ResourceAsyncOperation
{
    internal AsyncOperation operation;

    public ResourceAsyncOperation(AsyncOperation operation)
    {
        this.operation = operation;
    }

    public float Prograss
    {
        get { return operation.progress * 100; }
    }
}
