/*
 * Career monitor that succeeds when the bike's mileage reaches the mission's distance within the
 * first stage's time limit, and reports overtime otherwise.
 */
using UnityEngine;

public class MotorMonitorxKM : MotorMonitor
{
    private float targetDistance;
    private void TimerCheckUpdate()
    {
        float limitTime = TUSingleton<MissionParse>.Singleton.GetOneKilometerLimitTime(0);
        this.TimerCheck(limitTime);
    }

    /// <summary>
    /// 在规定时间内完成目标距离，完成关卡
    /// </summary>
    public override void TimerCheck(float limitTime)
    {
        base.TimerCheck(limitTime);
        TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.GameMonitor, limitTime, false, TimeEventType.Time)
            .OnUpdate(() =>
            {
                // The motor is null-checked because this callback reads the bike through the
                // MotorManager singleton on every timer update.
                if (TUSingleton<MotorManager>.Singleton.userMotor.motor != null &&
                TUSingleton<MotorManager>.Singleton.userMotor.motor.mileage >= (targetDistance - 1))
                {
                    this.StopMonitor();
                    TUSingleton<GameControllor>.Singleton.GameOver(GameResultState.Successful);
                }
            })
            .OnComplete(() =>
            {
                TUSingleton<GameControllor>.Singleton.GameOver(GameResultState.Overtime);
            })
            .Start();
    }

    public override void ContinueMonitor(float appendTime)
    {
        base.ContinueMonitor(appendTime);
    }

    public override void StopMonitor()
    {
        base.StopMonitor();
    }

    public override void StartMonitor()
    {
        base.StartMonitor();

        // The mission requirement is taken in kilometres and stored here in metres.
        this.targetDistance = TUSingleton<MissionParse>.Singleton.GetCurrentMissionRequirement() * 1000;

        this.TimerCheckUpdate();
    }

    public override void PauseMonitor(bool pauseState)
    {
        base.PauseMonitor(pauseState);
    }
}
