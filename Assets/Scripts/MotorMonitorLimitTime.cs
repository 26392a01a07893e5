/*
 * Survival monitor that reports success when its timer runs out; no failure result is produced
 * here.
 */
using UnityEngine;

public class MotorMonitorLimitTime : MotorMonitor
{
    private void TimerCheckUpdate()
    {
        // Modes other than career, such as "TIME TRAIL", always get 120 seconds; career mode uses
        // the mission requirement as the number of seconds.
        float limitTime = 120;
        if(TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            limitTime = TUSingleton<MissionParse>.Singleton.GetCurrentMissionRequirement();
        }
        this.TimerCheck(limitTime);
    }

    /// <summary>
    /// 坚持到规定时间结束，完成关卡
    /// </summary>
    public override void TimerCheck(float limitTime)
    {
        base.TimerCheck(limitTime);
        TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.GameMonitor, limitTime, false, TimeEventType.Time)
           .OnComplete(() =>
           {
               // Expiry is the win condition here, so completion reports success rather than
               // overtime.
               TUSingleton<GameControllor>.Singleton.GameOver(GameResultState.Successful);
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

        this.TimerCheckUpdate();
    }

    public override void PauseMonitor(bool pauseState)
    {
        base.PauseMonitor(pauseState);
    }
}
