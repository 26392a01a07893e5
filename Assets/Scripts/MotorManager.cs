/*
 * Creates the player's bike, attaches a Motor, a mission-specific monitor and a camera follower to
 * it, and then forwards lifecycle calls and control input to those components. MotorCreate fills
 * userMotor and must run first; every forwarding method checks its target with Unity's truthiness
 * test and does nothing while that target is unset or destroyed. Monitor subclasses defined
 * elsewhere reach the same userMotor through the singleton to read the bike's mileage.
 */
using System;
using UnityEngine;
using wh;
using wh.Utility;

[TAG_MECANIM_MONO]
public class MotorManager : TUSingleton<MotorManager>
{
    /// <summary>
    /// Shared state for the local player's bike, filled by MotorCreate and read by monitor classes
    /// through the singleton.
    /// </summary>
    public UserMotor userMotor = new UserMotor();
    
    public class UserMotor
    {
        public GameObject obj;
        public Motor motor;
        public CameraMove camMove;
        public MotorMonitor monitor;
    }

    public class OtherUserMotor
    {
        public GameObject obj;
        public Motor motor;
        private MotorMonitor motroMonitor;
    }

    public void MotorCreate()
    {
        // An existing bike object is reused, so only the first call creates one from the object
        // pool.
        if (!userMotor.obj)
        {
            // Low-end phones always get the generic "Motor/Motor" prefab, while other phones load
            // "Motor/" followed by the selected bike's id.
            if (AndroidManager.Instance.IsLowPhone())
            {
                this.userMotor.obj =
ObjectPoolProvider.Instance.CreateEx(string.Format("{0}/{1}", "Motor", "Motor"));
            }
            else
            {
                this.userMotor.obj =
                 ObjectPoolProvider.Instance.CreateEx(string.Format("{0}/{1}", "Motor", TUSingleton<MotorParse>.Singleton.curMotor.id));
            }
        }

        // The Motor, the monitor and the CameraMove are attached on every call, even when the bike
        // object was reused.
        userMotor.motor = MonoUtility.AddComponent<Motor>(userMotor.obj);
        MonitorAdd(userMotor.obj);
        this.userMotor.camMove = MonoUtility.AddComponent<CameraMove>(Camera.main.gameObject);
    }

    /// <summary>
    /// Selects the monitor subclass from the game mode and, in career mode, from the current
    /// mission type, and stores it in userMotor.monitor.
    /// </summary>
    void MonitorAdd(GameObject obj)
    {
        // GetComponent<MotorMonitor> also matches subclasses, so a monitor left over from an
        // earlier ride is found and switched off before the new one is chosen.
        var onMotorMonitor = obj.GetComponent<MotorMonitor>();
        if (onMotorMonitor)
        {
            onMotorMonitor.enabled = false;
        }

        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            switch (TUSingleton<MissionParse>.Singleton.GetCurrentMissionType())
            {
                case "Finish": userMotor.monitor = MonoUtility.AddComponent<MotorMonitorFinish>(obj); break;
                case "Overtake": userMotor.monitor = MonoUtility.AddComponent<MotorMonitorOvertake>(obj); break;
                case "xKM": userMotor.monitor = MonoUtility.AddComponent<MotorMonitorxKM>(obj); break;
                case "Combo": userMotor.monitor = MonoUtility.AddComponent<MotorMonitorCombo>(obj); break;
                case "Bonus": userMotor.monitor = MonoUtility.AddComponent<MotorMonitorLimitTime>(obj); break;
                // An unmatched mission type leaves userMotor.monitor as it was, and the final step
                // re-enables that earlier monitor.
                default: break;
            }
        }else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
        {
            userMotor.monitor = MonoUtility.AddComponent<MotorMonitorLimitTime>(obj);
        }
        else
        {
            userMotor.monitor = MonoUtility.AddComponent<MotorMonitor>(obj);
        }

        // The chosen monitor is switched on explicitly because the first step may have disabled a
        // component of the same type.
        userMotor.monitor.enabled = true;
    }

    public void MonitorStart()
    {
        if (userMotor.monitor)
        {
            userMotor.monitor.StartMonitor();
        }
    }

    public void MonitorStop()
    {
        if (userMotor.monitor)
        {
            userMotor.monitor.StopMonitor();
        }
    }

    public void MonitorPause(bool state)
    {
        if (userMotor.monitor)
        {
            userMotor.monitor.PauseMonitor(state);
        }
    }
    
    /// <summary>
    /// A reset is a fresh start of the Motor, not a separate reset routine.
    /// </summary>
    public void MotorReset()
    {
        if (userMotor.motor)
        {
            userMotor.motor.MotorStart();
        }
    }

    public void MotorStop()
    {
        if (userMotor.motor)
        {
            userMotor.motor.MotorStop();
        }
    }

    public void MotorPause(bool state)
    {
        if (userMotor.motor)
        {
            userMotor.motor.MotorPause(state);
        }
    }

    /// <summary>
    /// The input methods only set flags that the Motor reads; a flag stays set until the matching
    /// call passes false.
    /// </summary>
    public void WhistlePress(bool isPress)
    {
        if (userMotor.motor)
            userMotor.motor.isWhistle = isPress;
    }

    /// <summary>
    /// Unlike the held buttons, nitro is a single call per press with no release.
    /// </summary>
    public void SpeedUpPress()
    {
        if (userMotor.motor)
            userMotor.motor.Nitrogen();
    }

    public void GasPress(bool isPress)
    {
        if (userMotor.motor)
            userMotor.motor.isGasPress = isPress;
    }


    public void BrakePress(bool isPress)
    {
        if (userMotor.motor)
            userMotor.motor.isBrakePress = isPress;
    }


    public void RightPress(bool isPress)
    {
        if (userMotor.motor)
            userMotor.motor.isRotateRight = isPress;
    }

    public void LeftPress(bool isPress)
    {
        if (userMotor.motor)
            userMotor.motor.isRotateLeft = isPress;
    }
}

/// <summary>
/// Base mission monitor that owns the shared GameMonitor timer and the overtake counters;
/// subclasses add their win and lose rules by overriding TimerCheck.
/// </summary>
public class MotorMonitor : MonoBehaviour,IMotorMonitor
{
    /// <summary>
    /// These counters are public and are incremented outside this class; StartMonitor zeroes them,
    /// and the Overtake and Combo monitors compare them to their targets.
    /// </summary>
    public int overtakeNum = 0;
    public int continueOvertakeNum = 0;

    public virtual void StartMonitor()
    {
        overtakeNum = 0;
        continueOvertakeNum = 0;
        TUSingleton<SmartTimer>.Singleton.Reset(SmartTimer.TimerName.GameMonitor);
    }

    public virtual void PauseMonitor(bool state)
    {
        TUSingleton<SmartTimer>.Singleton.Pause(SmartTimer.TimerName.GameMonitor, state);
    }

    /// <summary>
    /// Continuing sends the extra time through TimerCheck, so in a subclass it subscribes a new
    /// timer segment of that length.
    /// </summary>
    public virtual void ContinueMonitor(float appendTime)
    {
        this.TimerCheck(appendTime);
    }

    public virtual void StopMonitor()
    {
        TUSingleton<SmartTimer>.Singleton.Reset(SmartTimer.TimerName.GameMonitor);
    }

    /// <summary>
    /// Empty hook; each subclass subscribes its own timer events here.
    /// </summary>
    public virtual void TimerCheck(float limitTime)
    {
    }
}
