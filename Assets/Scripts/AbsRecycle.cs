using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recycle list for the asset at path: GetRecycleItem hands out a released item again, or loads a
/// new copy and has the subclass wrap it (NewRecycleItem). An item goes back with its own Release.
/// </summary>
public abstract class AbsRecycle<TItem> : MonoBehaviour where TItem : AbsRecycleItem
{
    public Transform parent;
    public string path;
    public List<TItem> recycleItems = new List<TItem>();

    public abstract TItem NewRecycleItem(Object newObj);

    public TItem GetRecycleItem()
    {
        TItem item = recycleItems.Find(i => !i.IsUsing());
        if (item == null)
        {
            item = NewRecycleItem(Instantiate(TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Object>(path)));
            recycleItems.Add(item);
        }
        item.Retain();
        return item;
    }
}

/// <summary>
/// One recycled object: Retain takes it into use, Release gives it back.
/// </summary>
[System.Serializable]
public abstract class AbsRecycleItem
{
    public abstract void Retain();

    public abstract void Release();

    public abstract bool IsUsing();
}
