/*
 * Shows the countdown page and chooses what runs when it finishes. At game start that is
 * MotorManager monitoring, the in-game page and the Runing state, plus a pause and the tutorial
 * page if the tutorial is not set; after a pause it is unpausing.
 */
using UnityEngine;

public class CountDownManager : TUSingleton<CountDownManager>
{
    TutorialPage tutorialPage;
    public override void Awake()
    {
        base.Awake();
        // Cached once and later used without a null check, so the tutorial page must exist when
        // this Awake runs.
        tutorialPage=TTUIPage.GetPageInstance<TutorialPage>();
    }
    public void GameStartPlay()
    {
        CountDownPage countDown=TTUIPage.ShowPage<CountDownPage>();
        countDown.Play(GameStartPlayOnFinished);
    }
    public void PausePlay()
    {
        CountDownPage countDown=TTUIPage.ShowPage<CountDownPage>();
        countDown.Play(PauseOnFinished);
    }
    void GameStartPlayOnFinished()
    {
        TUSingleton<MotorManager>.Singleton.MonitorStart();
        TTUIPage.ShowPage<InGamePage>();
        TUSingleton<GameControllor>.Singleton.gameState = GameState.Runing;
        if(!TUGlobalSingleton<GameGlobalData>.Singleton.tutorialSet)
        {
            TUSingleton<GameControllor>.Singleton.GamePause(true);
            tutorialPage.setActive=true;
        }
    }
    void PauseOnFinished()
    {
        TUSingleton<GameControllor>.Singleton.GamePause(false);
    }
}
