using UnityEngine;

/// <summary>
/// A global singleton: like TUSingleton, but the instance survives scene loads.
/// </summary>
public class TUGlobalSingleton<T> : TUSingleton<T> where T : MonoBehaviour
{
    public override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }
}
