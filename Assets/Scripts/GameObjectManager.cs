/*
 * Static pass-through that creates objects by asset name and destroys them through
 * GameObjectPool's CreateEx and DestroyEx, so both calls share one pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wh.Game.pool;

public class GameObjectManager
{
    public static bool loadFromResources = true;
    public static Dictionary<string, UnityEngine.Object> LoadedObjects = new Dictionary<string, UnityEngine.Object>();

    public static UnityEngine.Object LoadGameObject(string assetName)
    {
        return GameObjectPool.Singleton.CreateEx(assetName);
    }
    public static void UnloadGameObject(GameObject go)
    {
        GameObjectPool.Singleton.DestroyEx(go);
    }
}
