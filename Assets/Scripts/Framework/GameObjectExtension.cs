using UnityEngine;
using wh.Utility;

/// <summary>
/// MonoUtility's AddButton as an extension that files without wh.Utility reach.
/// </summary>
public static class GameObjectExtension
{
    public static UIButton AddButton(this GameObject go)
    {
        return MonoUtility.AddButton(go);
    }
}
