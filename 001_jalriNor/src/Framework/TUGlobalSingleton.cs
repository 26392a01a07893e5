using UnityEngine;

/// <summary>
/// A global singleton: like TUSingleton, but the instance survives scene loads.
/// </summary>
public class TUGlobalSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Singleton
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    T created = new GameObject(typeof(T).Name).AddComponent<T>();
                    if (instance == null) instance = created;
                }
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        instance = this as T;
        DontDestroyOnLoad(gameObject);
    }
}
