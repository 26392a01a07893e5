using UnityEngine;

namespace jalriNor.Unity
{
    /// <summary>
    /// A component singleton: Instance finds the live one or makes it on a new object, which
    /// survives scene loads.
    /// </summary>
    public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
