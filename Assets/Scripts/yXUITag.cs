using UnityEngine;

/// <summary>
/// 专门用来指定不能编辑的对象.
/// </summary>
public class yXUITag : MonoBehaviour
{

    /// <summary>
    /// 是否可以被编辑.
    /// </summary>
    public bool editable = true;
}
