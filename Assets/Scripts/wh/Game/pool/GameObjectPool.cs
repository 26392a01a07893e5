/*
 * Supplies the base pool's hooks for GameObjects: loading and releasing go through
 * ResourcesManager by path, and copies are parented to one pool object that persists across scene
 * loads and are shown or hidden by activating them.
 */
using UnityEngine;

namespace wh.Game.pool
{
    /// <summary>
    /// The GameObject pool over ResourcesManager: one instance that survives scene loads, and the
    /// pooled copies kept under it.
    /// </summary>
    public class GameObjectPool : AbsPool<GameObject>
    {
        private static GameObjectPool singleton;

        public static GameObjectPool Singleton
        {
            get
            {
                // Unity's null check also catches a destroyed pool object, so a new one is made.
                if (singleton == null)
                {
                    GameObject go = new GameObject(typeof(GameObjectPool).Name);
                    DontDestroyOnLoad(go);
                    singleton = go.AddComponent<GameObjectPool>();
                }
                return singleton;
            }
        }

        protected override GameObject AssetBundleLoad(string path)
        {
            return TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<GameObject>(path);
        }

        protected override void AssetBundleRelease(string path)
        {
            TUGlobalSingleton<ResourcesManager>.Singleton.Release<GameObject>(path);
        }

        protected override void PoolItemInit(GameObject t)
        {
            // Parenting under the pool keeps each copy alive with it when scenes change.
            t.transform.parent = transform;
        }

        protected override void PoolItemActive(GameObject t)
        {
            t.SetActive(true);
        }

        protected override void PoolItemHide(GameObject t)
        {
            t.SetActive(false);
        }
    }
}
