/*
 * Virtual logging methods; Func2 calls Func1 first, so an override of Func1 also runs inside
 * Func2.
 */
using UnityEngine;

public class TestBase : MonoBehaviour {

    public virtual void Func1()
    {
        Debug.Log("Func1 base!");
    }

    public virtual void Func2()
    {
        Func1();
        Debug.Log("Func2 base!");
    }
}
