/*
 * Career monitor that succeeds once the total overtake count reaches the mission target within the
 * first stage's time limit; otherwise it reports overtime.
 */
using UnityEngine;

public class MotorMonitorOvertake : MotorMonitor
{
    public int targetOvertakeNum;
    private void TimerCheckUpdate()
    {
        float limitTime = TUSingleton<MissionParse>.Singleton.GetOneKilometerLimitTime(0);
        this.TimerCheck(limitTime);
    }

    /// <summary>
    /// 在规定时间内完成目标超车数量，完成关卡
    /// </summary>
    public override void TimerCheck(float limitTime)
    {
        base.TimerCheck(limitTime);
        TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.GameMonitor, limitTime, false,TimeEventType.Time)
            .OnUpdate(() =>
            {
                // Uses the running total overtakeNum, not the consecutive count that the Combo
                // monitor checks.
                if(overtakeNum >= targetOvertakeNum)
                {
                    // The timer is reset before success is reported, and the check repeats on
                    // every timer update.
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
        // The requirement is rounded up, so 4.5 means 5 overtakes.
        this.targetOvertakeNum = Mathf.CeilToInt(TUSingleton<MissionParse>.Singleton.GetCurrentMissionRequirement());

        this.TimerCheckUpdate();
    }

    public override void PauseMonitor(bool pauseState)
    {
        base.PauseMonitor(pauseState);
    }
}
