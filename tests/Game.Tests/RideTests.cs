using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using jalriNor.Cs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The ride: started from the menus or with the calls the mission page and the mode dialog make,
    /// driven with Player commands.
    /// </summary>
    public class RideTests : GameTest
    {
        private static GameGlobalData G { get { return TUGlobalSingleton<GameGlobalData>.Singleton; } }
        private static GameControllor Game { get { return TUSingleton<GameControllor>.Singleton; } }
        private static Motor Bike { get { return TUSingleton<MotorManager>.Singleton.userMotor.motor; } }
        private static MotorMonitor Monitor { get { return TUSingleton<MotorManager>.Singleton.userMotor.monitor; } }
        private static float TimeLeft { get { return TUSingleton<SmartTimer>.Singleton.SurplusTime(SmartTimer.TimerName.GameMonitor); } }

        /// <summary>
        /// Picks the mode and level as the menus do (tutorials already seen), enters the ride and
        /// waits out the loading and the countdown.
        /// </summary>
        private static void Ride(string mode, int level)
        {
            G.gameMode = mode;
            G.userMissionLevel = level;
            G.tutorialSet = G.tutorialOvertake = G.tutorialOvertakeTask = G.tutorialOvertakeAgain = true;
            G.gameWay = mode == "CAREER" && TUSingleton<MissionParse>.Singleton.GetCurrentMissionDirection() ? "TWO WAY" : "ONE WAY";
            TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Playing);
            Engine.Step(7.5f);
            Assert.Equal(GameState.Runing, Game.gameState);
        }

        /// <summary>Runs frames until the condition holds (at most the given seconds); whether it did.</summary>
        private static bool WaitFor(System.Func<bool> condition, float seconds)
        {
            for (float t = 0f; t < seconds && !condition(); t += 0.1f) Engine.Step(0.1f);
            return condition();
        }

        /// <summary>The number a label on the screen shows.</summary>
        private static float Label(string screen, string name)
        {
            return float.Parse(Regex.Match(screen, Regex.Escape(name) + " \"(?:\\[[0-9A-F]{6}\\])?([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs the time out and leaves the bit that the next step will see end.</summary>
        private static void RunOutOfTime()
        {
            TUSingleton<SmartTimer>.Singleton.AppendTime(SmartTimer.TimerName.GameMonitor, 0.2f - TimeLeft);
            Engine.Step(0.5f);
        }

        [Fact]
        public void TheFirstRideAsksForTheSteeringThenCountsDownToTheHudAndTeachesOvertaking()
        {
            Boot();
            string screen = Run("tap main_play_button\nwait 2\ntap mode_career\nwait 2\ntap career0/career_0\nwait 2\ntap start\nwait 8\nscreen");
            Assert.Contains("Set/control/ok [button]", screen);
            Assert.Equal(GameState.None, Game.gameState);

            Run("tap Set/control/button");
            Assert.Equal("Button", G.steeringType);
            Assert.Contains("  3 \"3\"", Run("tap Set/control/ok\nwait 0.3\nscreen"));
            Assert.Contains("  2 \"2\"", Run("wait 1\nscreen"));
            Assert.Contains("  1 \"1\"", Run("wait 1\nscreen"));
            screen = Run("wait 1.2\nscreen");
            Assert.DoesNotContain("[countdownpanel]", screen);
            Assert.True(G.tutorialSet);
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.Contains("ingame_speed_num \"20\"", screen);
            Assert.Contains("ingame_mission_introduce_txt \"RIDE 2 KM, EACH KM IN 45 S:[00FF00]", screen);
            Assert.Contains("ingame_mission_time_txt \"[00FF00]44.", screen);
            Assert.Contains("ingame_mode_txt \"Finish\"", screen);
            Assert.Contains("ingame_left_pic <left>", screen);
            Assert.Contains("bottom_tips <tip>", screen);

            // Over 80 the first time, the overtake tutorial stops the ride until it is tapped.
            screen = Run("press ingame_oil_panel on\nwait 9\nscreen");
            Assert.DoesNotContain("bottom_tips", screen);
            Assert.Contains("Overtake/bg [button]", screen);
            Assert.Equal(0f, Time.timeScale);
            float z = Bike.transform.position.z;
            Run("wait 1");
            Assert.Equal(z, Bike.transform.position.z);
            Run("tap Overtake/bg\nwait 1");
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.True(Bike.transform.position.z > z + 20);
            Assert.True(G.tutorialOvertake);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GasBrakeTiltHornAndNitroDriveTheBikeAndTheRoadEdgesStopIt()
        {
            Boot();
            Ride("CAREER", 0);
            // An empty road: the traffic is parked.
            TUSingleton<MissionInfoManager>.Singleton.transform.Find("Cars").gameObject.SetActive(false);
            Run("press ingame_oil_panel on\nwait 3");
            Assert.True(Label(Run("screen"), "ingame_speed_num") > 35);

            Run("tilt 0.3\nwait 0.5\ntilt 0");
            Assert.True(Bike.transform.position.x > 1f);
            Run("tilt -0.3\nwait 1\ntilt 0\nwait 1");
            Assert.True(Bike.transform.position.x < 0f);

            Run("press ingame_oil_panel off\npress brake_buttons on\nwait 2\npress brake_buttons off");
            Assert.Equal(20, Bike.GetSpeed());

            Light headLight = Bike.transform.Find("Chetou/HeadLight").GetComponent<Light>();
            Run("press ingame_speaker_icon on\nwait 0.2");
            Assert.True(Bike.isWhistle && headLight.enabled);
            Run("press ingame_speaker_icon off\nwait 0.2");
            Assert.False(headLight.enabled);

            // The nitro gauge fills with the distance ridden (1000 m); a full one boosts for 5 s.
            Run("press ingame_oil_panel on\nwait 10");
            Assert.Contains("ingame_speedup <speedup " + Mathf.RoundToInt(Bike.nitrogenGrandTotalMileage / 10f) + "%>", Run("screen"));
            Bike.nitrogenGrandTotalMileage = Motor.NITROGEN_MAX - 1f;
            Assert.Contains("ingame_speedup/jiasutishi <jiasutishi>", Run("wait 0.1\nscreen"));
            Run("tap ingame_speedup\nwait 4.5");
            Assert.True(Bike.isNitrogen);
            Assert.True(Bike.GetSpeed() > Bike.speedMax);
            Run("wait 1");
            Assert.False(Bike.isNitrogen);
            Assert.DoesNotContain("jiasutishi", Run("screen"));

            // Touching an edge above 80 is a crash: mask, respawn off the edge, a blinking second.
            Run("tilt 1\nwait 1");
            Assert.True(Bike.isCrash);
            Assert.Equal(GameState.Waitting, Game.gameState);
            string screen = Run("screen");
            Assert.Contains("[transferpanel]", screen);
            Assert.Contains("[CameraBroken]", screen);
            Run("tilt 0\nwait 2");
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.True(Bike.transform.position.x < 4f);
            bool[] blink = Enumerable.Range(0, 5).Select(i => { Run("wait 0.2"); return Bike.motorFront.gameObject.activeSelf; }).ToArray();
            Assert.Contains(false, blink);
            Assert.True(blink[4]);

            // Below 80 the edge only scrapes: sparks, gas cut.
            Run("press ingame_oil_panel off\npress brake_buttons on\nwait 1\npress brake_buttons off\ntilt 1\nwait 2");
            Assert.False(Bike.isCrash);
            Assert.True(Bike.transform.position.x > 6f && Bike.GetSpeed() <= 21);
            Assert.NotNull(Bike.transform.Find("Spark(Clone)"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TrafficRunsAlongTheStreamedRoadOvertakesPayAndHittingACarCrashes()
        {
            Boot();
            Ride("CAREER", 0);
            Transform maps = TUSingleton<MissionInfoManager>.Singleton.transform.Find("Maps");
            Car[] cars = Object.FindObjectsOfType<Car>();
            Assert.True(cars.Length >= 12);
            Assert.All(cars, c => Assert.InRange(c.transform.position.z, 0f, 650f));

            // Passing a car above 80 counts; each one in a streak adds more time, up to the cap.
            Run("press ingame_oil_panel on");
            Assert.True(WaitFor(() => Monitor.overtakeNum == 2, 30f));
            string screen = Run("screen");
            Assert.Contains("Tips/bubble/icon <Timetrial>", screen);
            Assert.Contains(Monitor.continueOvertakeNum == 2 ? "Tips/bubble/text \"+1.5s\"" : "Tips/bubble/text \"+1.0s\"", screen);
            Assert.Contains("ingame_surpass_it \"COMBO x" + Monitor.continueOvertakeNum + "\"", screen);
            Assert.Equal(10f, Game.overtakeCash);
            Assert.Equal(2, Singleton<GameContext>.Instance.overtake_car);

            // The road streams on: three sections, the one left behind recycled with its traffic.
            Assert.True(WaitFor(() => Bike.transform.position.z > 450f, 20f));
            Transform[] sections = maps.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Assert.Equal(3, sections.Length);
            Assert.True(sections.Min(t => t.position.z) >= 200f);
            Assert.All(Object.FindObjectsOfType<Car>(), c => Assert.True(c.transform.position.z >= 190f));

            // Riding into a car above 80 crashes; the rider comes back at the crash point, blinking.
            Assert.True(WaitFor(() => Game.gameState == GameState.Runing && Bike.GetSpeed() > 90, 15f));
            Car car = Object.FindObjectsOfType<Car>().First();
            car.transform.position = Bike.transform.position + new Vector3(0f, 0f, 15f);
            int dies = Singleton<GameContext>.Instance.die_times;
            Assert.True(WaitFor(() => Bike.isCrash, 1f));
            Assert.False(car.gameObject.activeSelf);
            Assert.Equal(dies + 1, Singleton<GameContext>.Instance.die_times);
            Assert.Contains("[transferpanel]", Run("screen"));
            Vector3 crashPoint = Bike.transform.position;
            Run("wait 2.2");
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.True(Vector3.Distance(crashPoint, Bike.transform.position) < 5f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PoliceChaseAndEndlessEndAtTheFirstCrashAndTimeTrialWhenTheTimeIsUp()
        {
            Boot();
            Ride("POLICE CHASE", 0);
            Car police = Object.FindObjectsOfType<Car>().Single(c => c.name == "Police(Clone)");
            Assert.True(police.isPoliceCar);
            Run("press ingame_oil_panel on\nwait 3");
            Assert.Contains(police.GetComponents<AudioSource>(), a => a.isPlaying);
            Assert.True(Mathf.Abs(police.transform.position.x - Bike.transform.position.x) < 1.69f - 0.5f);
            police.transform.position = Bike.transform.position + new Vector3(0f, 0f, 4f);
            Assert.True(WaitFor(() => Bike.isCrash, 1f));
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 4f));
            Assert.Equal(GameResultState.Successful, Game.gameResultState);
            Assert.Equal(1, Singleton<GameContext>.Instance.police_chase_times);
            Assert.Contains("jiesuan_score_txt \"RACE TIME: ", Run("screen"));

            Ride("ENDLESS", 0);
            Assert.Contains("ingame_mission_score_txt \"", Run("press ingame_oil_panel on\nwait 2\nscreen"));
            Assert.True(WaitFor(() => Bike.GetSpeed() > 85, 12f));
            Car car = Object.FindObjectsOfType<Car>().First();
            car.transform.position = Bike.transform.position + new Vector3(0f, 0f, 10f);
            Assert.True(WaitFor(() => Bike.isCrash, 1f));
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 4f));
            Assert.Equal(GameResultState.Successful, Game.gameResultState);
            Assert.Equal(1, Singleton<GameContext>.Instance.endless_times);

            Ride("TIME TRAIL", 0);
            Assert.Contains("ingame_mission_time_txt \"[00FF00]11", Run("screen"));
            RunOutOfTime();
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 2f));
            Assert.Equal(GameResultState.Successful, Game.gameResultState);
            Assert.Equal(1, Singleton<GameContext>.Instance.time_trial_times);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
