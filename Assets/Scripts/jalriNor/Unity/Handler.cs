using System.Collections;
using UnityEngine;

namespace jalriNor.Unity
{
    /// <summary>
    /// Runs coroutines for objects that are not components (the UI states).
    /// </summary>
    public class Handler : SingletonScript<Handler>
    {
        public Coroutine StartCoroutineCustom(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }
    }
}
