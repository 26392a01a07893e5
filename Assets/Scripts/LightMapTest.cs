using UnityEngine;
using System.Collections;
using jalriNor.Unity;

public class LightMapTest : MonoBehaviour
{
    /// <summary>
    /// Waits one second before loading the map from the pool.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        ObjectPoolProvider.Instance.CreateEx("Map/Map100");
    }

    // Update is called once per frame
    void Update()
    {
    }
}
