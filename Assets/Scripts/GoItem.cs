/*
 * Ties a pooled GameObject's lifetime to its pool. When Unity destroys the object, its item is
 * removed from the pool's list, and once that list is empty the resource at the stored path is
 * released.
 */
using UnityEngine;
/// <summary>
/// 游戏物体对象的回收管理对应的脚本
/// </summary>
public class GoItem:MonoBehaviour
{
    private string mPath;
    private GameObjectRecycle.GoRecycleItem mGoRecycleItem;

    private AbsRecycle<GameObjectRecycle.GoRecycleItem> mAbsRecycle;

    public void Init(string path, GameObjectRecycle.GoRecycleItem recycleItem, AbsRecycle<GameObjectRecycle.GoRecycleItem> recycle)
    {
        mPath = path;
        mGoRecycleItem = recycleItem;
        mAbsRecycle = recycle;
    }

    void OnDestroy()
    {
        if (mAbsRecycle != null)
        {
            mAbsRecycle.recycleItems.Remove(mGoRecycleItem);
        }   
    
        // Runs only when this was the last item in the pool and the ResourcesManager singleton
        // reference still evaluates true.
        if (mAbsRecycle != null && mAbsRecycle.recycleItems.Count == 0 && TUGlobalSingleton<ResourcesManager>.Singleton)
        {
            TUGlobalSingleton<ResourcesManager>.Singleton.Release<GameObject>(mPath);
        }
    }
}
