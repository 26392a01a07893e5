using UnityEngine;

/// <summary>
/// A scene singleton: Singleton finds the live instance or creates it on first use. The instance
/// goes with its scene.
/// </summary>
public class TUSingleton<T> : MonoBehaviour where T : MonoBehaviour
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
    }
}
