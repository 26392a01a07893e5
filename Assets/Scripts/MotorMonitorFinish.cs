/*
 * Career distance monitor that splits the target distance into equal stages, each with its own
 * time from the mission's per-stage table. StartMonitor subscribes the first stage's timer. Update
 * watches the bike's mileage, and each stage boundary it crosses adds that stage's time to the
 * running timer and shows a "+Ns" tip. A stage time of 0 ends the game as a success, and the timer
 * running out before that reports overtime.
 */
using UnityEngine;

public class MotorMonitorFinish : MotorMonitor
{
    /// <summary>
    /// targetKm and step hold placeholder values until StartMonitor replaces them; stepIndex counts
    /// the stages crossed, and curStepIndex is the last stage whose time has been applied.
    /// </summary>
    private float targetKm = 5;
    private float step = 1000;
    private bool isArrivedTarget = false;
    private int curStepIndex = 0;
    private int stepIndex = 0;
    private InGamePage ingamePage;
    void Update()
    {
        if (ingamePage == null)
        {
            ingamePage = TTUIPage.GetPageInstance<InGamePage>();
        }
        // Stage checks are skipped until the in-game page exists and once the ride has stopped.
        if (ingamePage == null || TUSingleton<GameControllor>.Singleton.gameState == GameState.Stop)
        {
            return;
        }

        // A stage is passed 1 m before its exact mark: with step 1000 and stepIndex 0, the advance
        // happens once mileage reaches 999.
        if (TUSingleton<MotorManager>.Singleton.userMotor.motor.mileage >= (this.stepIndex + 1) * step - 1)
        {
            this.stepIndex++;
            this.TimerCheckUpdate();
        }
    }

    private void TimerCheckUpdate()
    {
        float limitTime = TUSingleton<MissionParse>.Singleton.GetOneKilometerLimitTime(this.stepIndex);
        this.TimerCheck(limitTime);
    }

    /// <summary>
    /// 在设定的倒计时时间内完成此倒计时时间的计时
    /// limitTime为0时直接判定为成功
    /// </summary>
    public override void TimerCheck(float limitTime)
    {
        base.TimerCheck(limitTime);

        // A zero stage time is treated as reaching the target; the flag keeps the pending timer's
        // completion from also reporting overtime.
        if (Mathf.Approximately(limitTime, 0))
        {
            this.isArrivedTarget = true;
            TUSingleton<GameControllor>.Singleton.GameOver(GameResultState.Successful);
        }
        else if (this.curStepIndex != this.stepIndex)
        {
            // This branch runs only after Update has advanced stepIndex; it extends the running
            // timer rather than subscribing a second one.
            if (ingamePage != null)
            {
                ingamePage.OvertakeTip("Timetrial", string.Format("+{0}s", limitTime));
            }
            this.curStepIndex = this.stepIndex;
            TUSingleton<SmartTimer>.Singleton.AppendTime(SmartTimer.TimerName.GameMonitor, limitTime);
        }
        else
        {
            // Runs when the indices are equal, which is the case for the first stage and for
            // ContinueMonitor calls.
            TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.GameMonitor, limitTime, false, TimeEventType.Time)
            .OnComplete(() =>
            {
                if (!this.isArrivedTarget)
                {
                    TUSingleton<GameControllor>.Singleton.GameOver(GameResultState.Overtime);
                }
            })
            .Start();
        }
    }

    public override void ContinueMonitor(float appendTime)
    {
        base.ContinueMonitor(appendTime);
    }

    public override void StopMonitor()
    {
        base.StopMonitor();
        // Clearing the stage state lets a later StartMonitor begin again from stage 0.
        this.isArrivedTarget = false;
        this.stepIndex = 0;
        this.curStepIndex = 0;
    }

    public override void StartMonitor()
    {
        base.StartMonitor();
        this.targetKm = TUSingleton<MissionParse>.Singleton.GetCurrentMissionRequirement();
        int stepMilageNum = TUSingleton<MissionParse>.Singleton.GetOneKilometerLimitTimeLength();
        // The per-stage distance is the total metres divided by the number of stage times; for
        // example 5 km with 5 entries gives 1000 m, and with 3 entries gives about 1666.7 m.
        this.step = targetKm * 1000 / stepMilageNum; 
        this.isArrivedTarget = false;
        this.stepIndex = 0;
        this.curStepIndex = 0;
        this.TimerCheckUpdate();
    }

    public override void PauseMonitor(bool pauseState)
    {
        base.PauseMonitor(pauseState);
    }
}
