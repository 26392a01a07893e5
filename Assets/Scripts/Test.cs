/*
 * Pauses the game by setting the time scale to zero one second after Awake, and sets it back to 1
 * when keypad Enter is pressed.
 */
using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour
{
void Awake()
{

    StartCoroutine(Test1());
}
IEnumerator Start()
{
    // This wait counts scaled time, so it stalls while the time scale is zero and only continues
    // after Enter.
    yield return new WaitForSeconds(3f);
    UnityEngine.Debug.Log("开启协程!");
}

IEnumerator Test1()
{

    yield return new WaitForSeconds(1f);
    Time.timeScale = 0f;
    UnityEngine.Debug.Log("游戏暂停!");
}

// Update is called once per frame
void Update()
{
    if (Input.GetKeyDown(KeyCode.KeypadEnter))
    {
        UnityEngine.Debug.Log("继续游戏!");
        Time.timeScale = 1f;
    }
}
}
