/*
 * Keeps reusable instances of loaded assets, grouped by load path, while subclasses supply the
 * loading, the unloading and the setup, show and hide steps. CreateEx hands out an inactive
 * instance or grows the group by one. DestroyEx hides an instance and marks it free. The release
 * methods destroy every instance of a group and unload its asset. All state lives in one
 * path-keyed dictionary of item lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances are named "&lt;path&gt;@&lt;index&gt;"; DestroyEx and ReleasePool read the pool
/// key and slot back from that name.
/// </summary>
public abstract class AbsPool<T> : MonoBehaviour where T : UnityEngine.Object {

    protected abstract T AssetBundleLoad(string path);

    protected abstract void AssetBundleRelease(string path);

    protected abstract void PoolItemInit(T t);

    protected abstract void PoolItemActive(T t);

    protected abstract void PoolItemHide(T t);

    /// <summary>
    /// Maps a load path to its instances; an entry stays after ReleasePool empties its list, so
    /// later creations for that path number from 0 again.
    /// </summary>
    private Dictionary<string, PoolItem> poolItemDic = new Dictionary<string, PoolItem>();

    public virtual void Init()
    {
        poolItemDic.Clear();
    }

    /// <summary>
    /// Returns the first inactive instance for the path after activating it. When none is free it
    /// adds one and recurses, and the second call finds the new item. Example: with two items that
    /// are both active, InsertItemDic appends "path@2" and the recursive call returns it.
    /// </summary>
    public virtual T CreateEx(string objName)
    {
        if (poolItemDic.ContainsKey(objName))
        {
            for (int i = 0; i < poolItemDic[objName].count; i++)
            {
                Item instantiate = poolItemDic[objName].instantiate[i];
                if (instantiate.mActive == false)
                {
                    PoolItemActive(instantiate.mt);
                    instantiate.mActive = true;
                    return instantiate.mt;
                }
            }
        }
        InsertItemDic(1, objName);
        return CreateEx(objName);
    }

	/// <summary>
	/// Reads the path and list position back from the instance name, hides that item and flags it
	/// free. The object is not destroyed and is returned as given. If the path has no entry,
	/// nothing is hidden.
	/// </summary>
	public virtual T DestroyEx(T t)
    {
        string[] arr = t.name.Split('@');
        string objName = arr[0];
        int index = int.Parse(arr[1]);

        if (poolItemDic.ContainsKey(objName))
        {
            Item item = poolItemDic[objName].instantiate[index];
            PoolItemHide(item.mt);
            item.mActive = false;
        }
        return t;
    }

    /// <summary>
    /// Destroys every instance, whether active or not, and unloads each path's asset. The
    /// dictionary keys remain, each with an empty list.
    /// </summary>
    public virtual void ReleasePoolAll()
    {
        foreach (KeyValuePair<string, PoolItem> pair in poolItemDic)
        {
            foreach (Item item in pair.Value.instantiate)
            {
                Destroy(item.mt);
            }
            pair.Value.instantiate.Clear();
            AssetBundleRelease(pair.Key);
        }
    }

    /// <summary>
    /// Releases a path only when none of its instances is active; otherwise it logs an error and
    /// leaves the group untouched.
    /// </summary>
    public virtual void ReleasePool(T t)
    {
        string[] arr = t.name.Split('@');
        string objName = arr[0];

        if (poolItemDic.ContainsKey(objName))
        {
            for (int i = 0; i < poolItemDic[objName].instantiate.Count; i++)
            {
                if (poolItemDic[objName].instantiate[i].mActive)
                {
                    Debugger.LogError("has instantiate is active!");
                    return;
                }
            }
            for (int i = 0; i < poolItemDic[objName].instantiate.Count; i++)
            {
                Destroy(poolItemDic[objName].instantiate[i].mt);
            }
            poolItemDic[objName].instantiate.Clear();
            AssetBundleRelease(objName);
        }
        else
        {
            Debugger.LogError("name is not exist!");
        }
    }

    /// <summary>
    /// Loads the asset and instantiates it count times, naming each copy with the group's current
    /// size as its index. New copies are set up, hidden and stored as inactive. With the count of 1
    /// that CreateEx passes, the new copy's index equals its position in the list. The two branches
    /// differ only in whether the group list already exists or is created here and added after the
    /// loop.
    /// </summary>
    private void InsertItemDic(int count, string objName)
    {
        if (poolItemDic.ContainsKey(objName))
        {
            T t = null;
            T instantiate = null;
            for (int i = 0; i < count; i++)
            {
                t = AssetBundleLoad(objName);
                instantiate = Instantiate(t) as T;
                int index = GetIndex(objName);
                instantiate.name = string.Format("{0}@{1}", objName, index);
                PoolItemInit(instantiate);
                PoolItemHide(instantiate);
                Item item = new Item(index, instantiate, false);
                poolItemDic[objName].instantiate.Add(item);
            }
        }
        else
        {
            T t = null;
            T instantiate = null;
            PoolItem poolItem = new PoolItem();
            for (int i = 0; i < count; i++)
            {
                t = AssetBundleLoad(objName);
                instantiate = Instantiate(t) as T;
                int index = GetIndex(objName);
                instantiate.name = string.Format("{0}@{1}", objName, index);
                PoolItemInit(instantiate);
                PoolItemHide(instantiate);
                Item item = new Item(index, instantiate, false);
                poolItem.instantiate.Add(item);
            }
            poolItemDic.Add(objName, poolItem);
        }
    }

    /// <summary>
    /// Returns the group's current size, or 0 for an unknown path, and this value becomes the next
    /// instance's index.
    /// </summary>
    private int GetIndex(string objName)
    {
        int count = 0;
        if (poolItemDic.ContainsKey(objName))
        {
            count = poolItemDic[objName].count;
        }
        return count;
    }

    /// <summary>
    /// One pooled instance, with its index and whether it is currently handed out.
    /// </summary>
    class Item
    {
        public Item(int index, T t, bool active)
        {
            this.mt = t;
            this.mActive = active;
            this.mIndex = index;
        }
        public int mIndex;
        public T mt;
        public bool mActive;
    }

    /// <summary>
    /// The instance list for one path; count is its length.
    /// </summary>
    class PoolItem
    {
        public List<Item> instantiate;
        public PoolItem()
        {
            instantiate = new List<Item>();
        }
        public int count { get { return instantiate.Count; } }
    }
}
