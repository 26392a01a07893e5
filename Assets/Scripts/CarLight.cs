/*
 * Blinks the child "Plane" of a lamp, toggling it every 0.4 s. OnEnable turns it on and restarts
 * the timer, so each activation starts lit; without a Plane child it does nothing.
 */
using UnityEngine;

// 用于方向灯闪烁
public class CarLight : BaseBehaviour
{
    float curTime;
    float delayTime=0.4f;
    GameObject lightPlane;
    
    void Start()
    {
        Transform tsf=transformCached.FindChild("Plane");
        if(tsf!=null)
        {
            lightPlane=tsf.gameObject;
        }
    }
    void OnEnable()
    {
        if(lightPlane==null)return;
        lightPlane.SetActiveRecursively(true);
        curTime=Time.time;
    }
    void Update()
    {
        if(lightPlane==null)return;
        
        if(Time.time>curTime+delayTime)
        {
            lightPlane.SetActiveRecursively(!lightPlane.active);
            curTime=Time.time;
        }
    }
    
}
