using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefab pool. CreateEx hands out a pooled copy of the prefab at a Resources path (a fresh one
/// when none is free); DestroyEx deactivates a copy and keeps it for the next CreateEx of its path.
/// A copy destroyed with its scene is dropped. The preload lists name what the next scene warms up.
/// </summary>
public class ObjectPoolProvider : jalriNor.Unity.SingletonScript<ObjectPoolProvider>
{
    public List<string> preloadGameobjects = new List<string>();
    public List<string> preloadUIs = new List<string>();
    public List<string> preloadTextures = new List<string>();
    public List<string> preloadAudios = new List<string>();

    private Dictionary<string, List<GameObject>> free = new Dictionary<string, List<GameObject>>();
    private Dictionary<GameObject, string> paths = new Dictionary<GameObject, string>();

    public GameObject CreateEx(string path)
    {
        return CreateEx(path, null);
    }

    /// <summary>
    /// An active copy of the prefab at path under parent, or null when there is no such prefab.
    /// </summary>
    public GameObject CreateEx(string path, Transform parent)
    {
        List<GameObject> list;
        if (free.TryGetValue(path, out list))
        {
            while (list.Count > 0)
            {
                GameObject go = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (!go)
                {
                    paths.Remove(go);
                    continue;
                }
                go.transform.SetParent(parent, false);
                go.SetActive(true);
                return go;
            }
        }
        GameObject prefab = TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<GameObject>(path);
        if (prefab == null)
            return null;
        GameObject created = Instantiate(prefab, parent);
        paths[created] = path;
        return created;
    }

    public void DestroyEx(GameObject go)
    {
        go.SetActive(false);
        string path;
        if (paths.TryGetValue(go, out path))
        {
            List<GameObject> list;
            if (!free.TryGetValue(path, out list))
                free[path] = list = new List<GameObject>();
            if (!list.Contains(go))
                list.Add(go);
        }
    }
}
