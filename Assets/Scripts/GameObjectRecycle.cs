/*
 * Wraps pooled GameObjects as recycle items. Each new instance is parented under the pool and
 * tagged with a GoItem that points back to this pool. It is shown when retained and hidden when
 * released.
 */
using UnityEngine;
using System;

/// <summary>
/// 游戏物体的回收管理
/// </summary>
public class GameObjectRecycle : AbsRecycle<GameObjectRecycle.GoRecycleItem>
{
    // ReSharper disable once InconsistentNaming
    public bool isGlobal;
    /// <summary>
    /// Receives a freshly created object, which must be a GameObject or the cast throws.
    /// </summary>
    public override GoRecycleItem NewRecycleItem(UnityEngine.Object newObj)
    {
        GoRecycleItem goRecycleItem = new GoRecycleItem();
        goRecycleItem.go = (GameObject)newObj;
        goRecycleItem.go.transform.parent = parent;

        // Reuses a GoItem already on the object so it never gets a second one; Init rebinds it to
        // this pool and item.
        GoItem goItem = goRecycleItem.go.GetComponent<GoItem>();
        if (goItem == null)
        {
            goItem = goRecycleItem.go.AddComponent<GoItem>();
        }
        goItem.Init(path, goRecycleItem, this);
        return goRecycleItem;
    }

    /// <summary>
    /// 自定义的冲回收内存
    /// </summary>
    [Serializable]
    public class GoRecycleItem : AbsRecycleItem
    {
        public GameObject go;
        public bool isUsing;

        public override void Retain()
        {
            // 显示GameObject
            if (go != null)
            {
                go.SetActiveRecursively(true);
            }
            isUsing = true;
        }

        /// <summary>
        /// Hiding rather than destroying keeps the instance in the pool for a later Retain.
        /// </summary>
        public override void Release()
        {
            // 隐藏GameObject
            if (go != null)
            {
                go.SetActiveRecursively(false);
            }
            isUsing = false;
        }

        public override bool IsUsing()
        {
            return isUsing;
        }
    }
}
