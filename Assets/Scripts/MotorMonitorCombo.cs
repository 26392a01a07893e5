/*
 * Career monitor that succeeds once the consecutive-overtake counter reaches the mission's target
 * before the first stage's time limit runs out, and reports overtime otherwise.
 */
using UnityEngine;

public class MotorMonitorCombo : MotorMonitor
{
    public int targetOvertakeNum;
    private void TimerCheckUpdate()
    {
        // Only stage 0 of the mission's per-stage time table is used, so the whole mission runs
        // under one limit.
        float limitTime = TUSingleton<MissionParse>.Singleton.GetOneKilometerLimitTime(0);
        this.TimerCheck(limitTime);
    }

    /// <summary>
    /// 在规定时间内完成目标超车数量，完成关卡
    /// </summary>
    public override void TimerCheck(float limitTime)
    {
        base.TimerCheck(limitTime);
        TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.GameMonitor, limitTime, false, TimeEventType.Time)
            .OnUpdate(() =>
            {
                // Checked on every timer update, so success can come before the limit expires;
                // StopMonitor resets the timer before the result is reported.
                if (continueOvertakeNum >= targetOvertakeNum)
                {
                    this.StopMonitor();
                    TUSingleton<GameControllor>.Singleton.GameOver(GameResultState.Successful);
                }
            })
            .OnComplete(() =>
            {
                // Reached only when the timer runs out without the target having been met.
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
        // The requirement is rounded up, so a requirement of 7.2 means 8 consecutive overtakes.
        this.targetOvertakeNum = Mathf.CeilToInt(TUSingleton<MissionParse>.Singleton.GetCurrentMissionRequirement());

        this.TimerCheckUpdate();
    }

    public override void PauseMonitor(bool pauseState)
    {
        base.PauseMonitor(pauseState);
    }
}
