/*
 * Plays whole rides and checks the game's live state and the screen text after each scripted step.
 * Each test calls Boot first and then starts a ride, either through menu taps or through Ride.
 * Ride writes the mode, the level and the tutorial flags into the global data, enters the playing
 * scene and steps past the countdown. The static properties read the game's singletons afresh on
 * each use, so they always point at the objects of the current ride. WaitFor, Label and
 * RunOutOfTime wrap the engine stepping that most checks need, and several tests ride again in
 * sequence, relying on counters and balances kept from the earlier ride.
 */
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
        /// <summary>
        /// Read on every access rather than cached, so after a scene change or a second Ride the
        /// test sees whatever instance the singleton holds at that moment.
        /// </summary>
        private static GameGlobalData G { get { return TUGlobalSingleton<GameGlobalData>.Singleton; } }
        private static GameControllor Game { get { return TUSingleton<GameControllor>.Singleton; } }
        /// <summary>
        /// Bike and Monitor both go through the user motor of MotorManager, so they only make sense
        /// once a ride scene has been entered.
        /// </summary>
        private static Motor Bike { get { return TUSingleton<MotorManager>.Singleton.userMotor.motor; } }
        private static MotorMonitor Monitor { get { return TUSingleton<MotorManager>.Singleton.userMotor.monitor; } }
        /// <summary>
        /// The seconds left on the GameMonitor timer, the mission clock that time-outs, continues
        /// and pauses are checked against.
        /// </summary>
        private static float TimeLeft { get { return TUSingleton<SmartTimer>.Singleton.SurplusTime(SmartTimer.TimerName.GameMonitor); } }

        /// <summary>
        /// Picks the mode and level as the menus do (tutorials already seen), enters the ride and
        /// waits out the loading and the countdown.
        /// </summary>
        private static void Ride(string mode, int level)
        {
            // The level must be in place before the direction is asked for below, since the
            // direction is looked up for the current mission.
            G.gameMode = mode;
            G.userMissionLevel = level;
            // All four tutorial flags are set so that no tutorial pauses the ride; a test that
            // wants one clears its flag after Ride returns.
            G.tutorialSet = G.tutorialOvertake = G.tutorialOvertakeTask = G.tutorialOvertakeAgain = true;
            // Only a career mission whose direction query returns true rides "TWO WAY"; every
            // other mode and mission rides "ONE WAY".
            G.gameWay = mode == "CAREER" && TUSingleton<MissionParse>.Singleton.GetCurrentMissionDirection() ? "TWO WAY" : "ONE WAY";
            TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Playing);
            // Seven and a half seconds cover loading and the countdown; the assert stops the test
            // at once if the ride did not start.
            Engine.Step(7.5f);
            Assert.Equal(GameState.Runing, Game.gameState);
        }

        /// <summary>Runs frames until the condition holds (at most the given seconds); whether it did.</summary>
        private static bool WaitFor(System.Func<bool> condition, float seconds)
        {
            // The condition is checked before each 0.1 s step, so a condition that already holds
            // costs no frame, and zero seconds runs no step at all.
            for (float t = 0f; t < seconds && !condition(); t += 0.1f) Engine.Step(0.1f);
            // Evaluated once more after the loop, so a condition that became true on the last step
            // still counts as met.
            return condition();
        }

        /// <summary>The number a label on the screen shows.</summary>
        private static float Label(string screen, string name)
        {
            // Matches the name, a space and a quote, then an optional six-hex-digit colour tag in
            // brackets, and captures the digits and dots. For example, a label shown as
            // "[00FF00]37.5" yields 37.5. With no match the captured group is empty and
            // float.Parse throws.
            return float.Parse(Regex.Match(screen, Regex.Escape(name) + " \"(?:\\[[0-9A-F]{6}\\])?([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs the time out and leaves the bit that the next step will see end.</summary>
        private static void RunOutOfTime()
        {
            // Appends the difference that leaves 0.2 s on the clock. For example, with 30 s left
            // it appends -29.8. A ride must be running, or TimeLeft has nothing to measure.
            TUSingleton<SmartTimer>.Singleton.AppendTime(SmartTimer.TimerName.GameMonitor, 0.2f - TimeLeft);
            // Half a second is longer than the 0.2 s left, so the timer expires inside this step.
            Engine.Step(0.5f);
        }

        [Fact]
        public void TheFirstRideAsksForTheSteeringThenCountsDownToTheHudAndTeachesOvertaking()
        {
            Boot();
            // The menu path sets none of the tutorial flags that Ride sets, so the steering prompt
            // comes up and the game state is still None.
            string screen = Run("tap main_play_button\nwait 2\ntap mode_career\nwait 2\ntap career0/career_0\nwait 2\ntap start\nwait 8\nscreen");
            Assert.Contains("Set/control/ok [button]", screen);
            Assert.Equal(GameState.None, Game.gameState);

            // The steering choice reaches the global data before the prompt is confirmed.
            Run("tap Set/control/button");
            Assert.Equal("Button", G.steeringType);
            // The countdown digits change a second apart; the extra 0.3 s lets the first one
            // appear.
            Assert.Contains("  3 \"3\"", Run("tap Set/control/ok\nwait 0.3\nscreen"));
            Assert.Contains("  2 \"2\"", Run("wait 1\nscreen"));
            Assert.Contains("  1 \"1\"", Run("wait 1\nscreen"));
            screen = Run("wait 1.2\nscreen");
            Assert.DoesNotContain("[countdownpanel]", screen);
            Assert.True(G.tutorialSet);
            Assert.Equal(GameState.Runing, Game.gameState);
            // The ride opens at a speed of 20, and part of the first kilometre's 45 s is already
            // spent by the time the screen is read.
            Assert.Contains("ingame_speed_num \"20\"", screen);
            Assert.Contains("ingame_mission_introduce_txt \"RIDE 2 KM, EACH KM IN 45 S:[00FF00]", screen);
            Assert.Contains("ingame_mission_time_txt \"[00FF00]44.", screen);
            Assert.Contains("ingame_mode_txt \"Finish\"", screen);
            Assert.Contains("ingame_left_pic <left>", screen);
            Assert.Contains("bottom_tips <tip>", screen);

            // Over 80 the first time, the overtake tutorial stops the ride until it is tapped.
            screen = Run("press ingame_oil_panel on\nwait 9\nscreen");
            // Nine seconds of gas is enough to pass 80, which hides the tips and raises the
            // overtake tutorial.
            Assert.DoesNotContain("bottom_tips", screen);
            Assert.Contains("Overtake/bg [button]", screen);
            // With the time scale at zero, the engine steps advance no game time, so the bike's z
            // must stay put for the whole second.
            Assert.Equal(0f, Time.timeScale);
            float z = Bike.transform.position.z;
            Run("wait 1");
            Assert.Equal(z, Bike.transform.position.z);
            Run("tap Overtake/bg\nwait 1");
            Assert.Equal(GameState.Runing, Game.gameState);
            // Gaining more than 20 units in one second shows that the ride resumed at the speed it
            // had reached.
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
            // Three seconds of gas on the empty road gives room to steer to either side.
            Run("press ingame_oil_panel on\nwait 3");
            Assert.True(Label(Run("screen"), "ingame_speed_num") > 35);

            Run("tilt 0.3\nwait 0.5\ntilt 0");
            Assert.True(Bike.transform.position.x > 1f);
            // The left tilt is held twice as long as the right one, and the second straight second
            // lets the bike cross back past the centre line.
            Run("tilt -0.3\nwait 1\ntilt 0\nwait 1");
            Assert.True(Bike.transform.position.x < 0f);

            // Braking for two seconds reaches exactly 20 and no lower, the same speed the ride
            // starts at.
            Run("press ingame_oil_panel off\npress brake_buttons on\nwait 2\npress brake_buttons off");
            Assert.Equal(20, Bike.GetSpeed());

            Light headLight = Bike.transform.Find("Chetou/HeadLight").GetComponent<Light>();
            Run("press ingame_speaker_icon on\nwait 0.2");
            // The horn sets the whistle flag and lights the headlight; releasing it puts the light
            // out again.
            Assert.True(Bike.isWhistle && headLight.enabled);
            Run("press ingame_speaker_icon off\nwait 0.2");
            Assert.False(headLight.enabled);

            // The nitro gauge fills with the distance ridden (1000 m); a full one boosts for 5 s.
            Run("press ingame_oil_panel on\nwait 10");
            // The percentage shown is the ridden distance divided by 10 and rounded, so a 430 m
            // total reads "43%" and a full 1000 m reads "100%".
            Assert.Contains("ingame_speedup <speedup " + Mathf.RoundToInt(Bike.nitrogenGrandTotalMileage / 10f) + "%>", Run("screen"));
            // Setting the total one below the maximum lets the next frame fill the gauge, after
            // which the boost hint appears.
            Bike.nitrogenGrandTotalMileage = Motor.NITROGEN_MAX - 1f;
            Assert.Contains("ingame_speedup/jiasutishi <jiasutishi>", Run("wait 0.1\nscreen"));
            // At 4.5 s into a boost that lasts 5 s, the nitro flag is still set and the speed is
            // above the normal maximum.
            Run("tap ingame_speedup\nwait 4.5");
            Assert.True(Bike.isNitrogen);
            Assert.True(Bike.GetSpeed() > Bike.speedMax);
            // The speed lines turn by about 50 degrees a second.
            Transform lines = Object.FindObjectsOfType<Transform>().First(t => t.name.Contains("CameraNitrogen"));
            // A dot product above 0.999 means the two rotations differ by less than about 5
            // degrees, so this only checks that a single frame turns the lines a small amount.
            Quaternion turn = lines.rotation;
            Engine.Frame();
            Assert.True(Quaternion.Dot(turn, lines.rotation) > 0.999f);
            Run("wait 1");
            Assert.False(Bike.isNitrogen);
            Assert.DoesNotContain("jiasutishi", Run("screen"));

            // Touching an edge above 80 is a crash: mask, respawn off the edge, a blinking second.
            Run("tilt 1\nwait 1");
            // The bike was still at boost speed when the full tilt reached the edge, so it crashes
            // and the game waits for the respawn.
            Assert.True(Bike.isCrash);
            Assert.Equal(GameState.Waitting, Game.gameState);
            string screen = Run("screen");
            Assert.Contains("[transferpanel]", screen);
            Assert.Contains("[CameraBroken]", screen);
            Run("tilt 0\nwait 2");
            Assert.Equal(GameState.Runing, Game.gameState);
            // An x below 4 shows that the respawn put the bike back off the edge it hit.
            Assert.True(Bike.transform.position.x < 4f);
            // Five samples taken 0.2 s apart: at least one with the front hidden shows the
            // blinking, and a visible last sample shows the blinking has ended.
            bool[] blink = Enumerable.Range(0, 5).Select(i => { Run("wait 0.2"); return Bike.motorFront.gameObject.activeSelf; }).ToArray();
            Assert.Contains(false, blink);
            Assert.True(blink[4]);

            // Below 80 the edge only scrapes: sparks, gas cut.
            Run("press ingame_oil_panel off\npress brake_buttons on\nwait 1\npress brake_buttons off\ntilt 1\nwait 2");
            Assert.False(Bike.isCrash);
            // The bike sits against the right edge with the gas cut, at no more than one above the
            // braking floor of 20.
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
            // At least 12 cars are placed between z 0 and 650 before anything has streamed.
            Assert.True(cars.Length >= 12);
            Assert.All(cars, c => Assert.InRange(c.transform.position.z, 0f, 650f));

            // Passing a car above 80 counts; each one in a streak adds more time, up to the cap.
            Run("press ingame_oil_panel on");
            // Up to thirty seconds are allowed for two overtakes on live traffic.
            Assert.True(WaitFor(() => Monitor.overtakeNum == 2, 30f));
            string screen = Run("screen");
            Assert.Contains("Tips/bubble/icon <Timetrial>", screen);
            // The time bonus depends on the streak: two overtakes in a row add 1.5 s, otherwise
            // the bubble shows 1.0 s.
            Assert.Contains(Monitor.continueOvertakeNum == 2 ? "Tips/bubble/text \"+1.5s\"" : "Tips/bubble/text \"+1.0s\"", screen);
            Assert.Contains("ingame_surpass_it \"COMBO x" + Monitor.continueOvertakeNum + "\"", screen);
            // Two overtakes pay 10 cash in all and are counted in the game context.
            Assert.Equal(10f, Game.overtakeCash);
            Assert.Equal(2, Singleton<GameContext>.Instance.overtake_car);

            // A car boxed in on both sides when its lane-change time comes keeps its lane.
            Car[] three = Object.FindObjectsOfType<Car>().Where(c => !c.isPoliceCar).Take(3).ToArray();
            // Places one car 2.5 units to each side of the first car along its right axis, filling
            // both neighbouring lanes.
            three[1].transform.position = three[0].transform.position + three[0].transform.right * 2.5f;
            three[2].transform.position = three[0].transform.position - three[0].transform.right * 2.5f;
            three[0].landChangeDir = 1;
            // The private lane-change method takes no arguments, hence the null. GetMethod returns
            // null for a missing name, and Invoke on that throws.
            typeof(Car).GetMethod("LandChangeDirection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(three[0], null);
            // A direction reset to 0 means that the boxed-in car stays in its lane.
            Assert.Equal(0, three[0].landChangeDir);

            // The road streams on: three sections, the one left behind recycled with its traffic.
            Assert.True(WaitFor(() => Bike.transform.position.z > 450f, 20f));
            // Only the active children of Maps count; recycled sections remain in the hierarchy
            // but are deactivated.
            Transform[] sections = maps.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Assert.Equal(3, sections.Length);
            Assert.True(sections.Min(t => t.position.z) >= 200f);
            // The 190 bound sits 10 below the nearest section's 200, so any car still left on the
            // recycled stretch fails the check.
            Assert.All(Object.FindObjectsOfType<Car>(), c => Assert.True(c.transform.position.z >= 190f));

            // Riding into a car above 80 crashes; the rider comes back at the crash point, blinking.
            Assert.True(WaitFor(() => Game.gameState == GameState.Runing && Bike.GetSpeed() > 90, 15f));
            // A running ride above 90 ensures that the collision happens above the crash speed of
            // 80.
            Car car = Object.FindObjectsOfType<Car>().First();
            // A car put 15 units ahead in the bike's own lane is hit within a second.
            car.transform.position = Bike.transform.position + new Vector3(0f, 0f, 15f);
            int dies = Singleton<GameContext>.Instance.die_times;
            Assert.True(WaitFor(() => Bike.isCrash, 1f));
            // The car that was hit is deactivated, and the death counter rises by exactly one.
            Assert.False(car.gameObject.activeSelf);
            Assert.Equal(dies + 1, Singleton<GameContext>.Instance.die_times);
            Assert.Contains("[transferpanel]", Run("screen"));
            Vector3 crashPoint = Bike.transform.position;
            Run("wait 2.2");
            Assert.Equal(GameState.Runing, Game.gameState);
            // After 2.2 s the rider is running again within 5 units of where it crashed, not sent
            // back along the road.
            Assert.True(Vector3.Distance(crashPoint, Bike.transform.position) < 5f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PoliceChaseAndEndlessEndAtTheFirstCrashAndTimeTrialWhenTheTimeIsUp()
        {
            Boot();
            Ride("POLICE CHASE", 0);
            // Single throws unless there is exactly one police car on the road.
            Car police = Object.FindObjectsOfType<Car>().Single(c => c.name == "Police(Clone)");
            Assert.True(police.isPoliceCar);
            Run("press ingame_oil_panel on\nwait 3");
            Assert.Contains(police.GetComponents<AudioSource>(), a => a.isPlaying);
            // The police car has moved into the bike's line, less than 1.19 units away across the
            // road.
            Assert.True(Mathf.Abs(police.transform.position.x - Bike.transform.position.x) < 1.69f - 0.5f);
            // Four units ahead, the police car is hit at once, and in this mode the crash ends the
            // ride as a success.
            police.transform.position = Bike.transform.position + new Vector3(0f, 0f, 4f);
            Assert.True(WaitFor(() => Bike.isCrash, 1f));
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 4f));
            Assert.Equal(GameResultState.Successful, Game.gameResultState);
            Assert.Equal(1, Singleton<GameContext>.Instance.police_chase_times);
            // The police chase settlement reports the race time.
            Assert.Contains("jiesuan_score_txt \"RACE TIME: ", Run("screen"));

            Ride("ENDLESS", 0);
            // Endless mode shows a score label where the career shows mission time.
            Assert.Contains("ingame_mission_score_txt \"", Run("press ingame_oil_panel on\nwait 2\nscreen"));
            Assert.True(WaitFor(() => Bike.GetSpeed() > 85, 12f));
            Car car = Object.FindObjectsOfType<Car>().First();
            // As in the chase, the first crash settles the ride, and it counts as a success.
            car.transform.position = Bike.transform.position + new Vector3(0f, 0f, 10f);
            Assert.True(WaitFor(() => Bike.isCrash, 1f));
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 4f));
            Assert.Equal(GameResultState.Successful, Game.gameResultState);
            Assert.Equal(1, Singleton<GameContext>.Instance.endless_times);

            Ride("TIME TRAIL", 0);
            // Time trial starts the clock at eleven-something seconds.
            Assert.Contains("ingame_mission_time_txt \"[00FF00]11", Run("screen"));
            Run("press ingame_oil_panel on\nwait 5");
            // Running out of time is how a time trial ends, and the result is still Successful.
            RunOutOfTime();
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 2f));
            Assert.Equal(GameResultState.Successful, Game.gameResultState);
            Assert.Equal(1, Singleton<GameContext>.Instance.time_trial_times);

            // Three stars pay 4 gold; five coins double them in gold.
            int coins = G.userCoin, cash = G.userCash;
            // The shown reward doubles to 8 when the double button is tapped.
            Assert.Contains("jiesuan_cash_num \"8\"", Run("wait 8\ntap jiesuan_double\nwait 1\nscreen"));
            // Net coins are 5 lower for the doubling and 4 higher for the reward, while cash is
            // untouched.
            Assert.Equal(coins - 5 + 4, G.userCoin);
            Assert.Equal(cash, G.userCash);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EachCareerMissionTypeIsWonByItsGoalAndLostWhenItsTimeRunsOut()
        {
            Boot();
            // Levels 1 to 5 are Finish (2 km), Overtake (10), xKM (1.5 km), Combo (4) and Bonus (60 s).
            System.Action[] goals =
            {
                () => Bike.mileage = 1995f,
                () => Monitor.overtakeNum = 10,
                () => Bike.mileage = 1500f,
                () => Monitor.continueOvertakeNum = 4,
                () => RunOutOfTime(),
            };
            // Each goal action sets just past what its level checks. A mileage of 1995 lets the
            // next frames reach 2 km, and Bonus is won by outlasting its timer.
            for (int level = 0; level < goals.Length; level++)
            {
                Ride("CAREER", level);
                // The array index is the mission level, so the expected type is picked by the same
                // index as the goal.
                Assert.Equal(new[] { "Finish", "Overtake", "xKM", "Combo", "Bonus" }[level], TUSingleton<MissionParse>.Singleton.GetCurrentMissionType());
                Run("press ingame_oil_panel on\nwait 1");
                goals[level]();
                // The level number goes into the failure message, so a failing level shows which
                // one it was.
                Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 3f), "level " + level);
                Assert.Equal(GameResultState.Successful, Game.gameResultState);
                // Winning raises the highest open level to one past the level just won.
                Assert.Equal(level + 1, G.userMissionLevelMax);
                // Level 4 is Bonus, which has no losing ride to test.
                if (level == 4) break;

                // The level is ridden again and left to time out without any goal set, so it ends
                // Overtime.
                Ride("CAREER", level);
                RunOutOfTime();
                Assert.Equal(GameResultState.Overtime, Game.gameResultState);
                // Declining the continue settles the lost ride with no cash, and the highest level
                // stays where the earlier win put it.
                Run("tap continue_no");
                Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 3f));
                Assert.Equal(0f, Game.totalCash);
                Assert.Equal(level + 1, G.userMissionLevelMax);
            }

            // The Bonus ride cannot be lost: a crash costs time only, and overtakes pay cash.
            Ride("CAREER", 4);
            // On the Bonus ride, gas is held until the first overtake.
            Run("press ingame_oil_panel on");
            Assert.True(WaitFor(() => Monitor.overtakeNum == 1, 30f));
            Assert.Contains("Tips/bubble/icon <Bonus>", Run("screen"));
            // An overtake in Bonus pays 1 into bonus cash instead of adding time.
            Assert.Equal(1f, Game.bonusCash);
            Assert.True(WaitFor(() => Game.gameState == GameState.Runing && Bike.GetSpeed() > 85, 10f));
            // A car set 10 units ahead above 85 forces a crash.
            Object.FindObjectsOfType<Car>().First().transform.position = Bike.transform.position + new Vector3(0f, 0f, 10f);
            Assert.True(WaitFor(() => Bike.isCrash, 1f));
            Run("wait 3");
            // After three seconds the ride is running again, because a Bonus crash does not end
            // it.
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RunningOutOfTimeOffersTwoContinuesForCoinsThenSettles()
        {
            Boot();
            // Level index 1 is an Overtake mission, which the ride does not finish on its own
            // within the second of gas.
            Ride("CAREER", 1);
            Run("press ingame_oil_panel on\nwait 1");
            RunOutOfTime();
            string screen = Run("screen");
            Assert.Contains("[continuepanel]", screen);
            // The first continue is priced at 1 and adds 15 s, and the panel pauses the game.
            Assert.Contains("continue_icon_txt \"1\"", screen);
            Assert.Contains("continue_coin_number \"+15s\"", screen);
            Assert.Equal(GameState.Pause, Game.gameState);

            Run("tap continue_yes\nwait 0.5");
            // Paying for the continue leaves 9 coins and counts one relife.
            Assert.Equal(9, G.userCoin);
            Assert.Equal(1, Game.relifeCount);
            Assert.Equal(GameState.Runing, Game.gameState);
            // The 15 s are added to a clock that had just reached zero, and 0.5 s then runs, so
            // between 14 and 15 remain.
            Assert.InRange(TimeLeft, 14f, 15f);
            Assert.DoesNotContain("[continuepanel]", Run("screen"));

            RunOutOfTime();
            // The second continue is priced at 3, which takes the coins from 9 to 6.
            Assert.Contains("continue_icon_txt \"3\"", Run("screen"));
            Run("tap continue_yes\nwait 0.5");
            Assert.Equal(6, G.userCoin);
            Assert.Equal(2, Game.relifeCount);

            // After two continues the next time out settles at once.
            RunOutOfTime();
            // After two relifes, no continue page is offered, and the time-out goes straight to
            // settlement.
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 2f));
            Assert.False(TTUIPage.GetPageInstance<ContinuePage>().isActive());
            Assert.Contains("jiesuan_failed \"FAILED\"", Run("wait 1\nscreen"));
            // A failed ride leaves the highest open level at 0.
            Assert.Equal(0, G.userMissionLevelMax);
            Assert.Contains("jiesuan_upgrade_button [button]", Run("wait 3\nscreen"));
            // The upgrade button appears three seconds after the failure, together with the
            // failed-upgrade tutorial.
            Assert.True(TTUIPage.GetPageInstance<TutorialPage>().failedUpgradeActive);
            Run("tap jiesuan_upgrade_button\nwait 6");
            Assert.NotNull(TTUIPage.GetPageInstance<UpgradePage>());
            // Following the tutorial opens the upgrade page and marks the failed tutorial as seen.
            Assert.True(G.tutorialFailed);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PauseStopsTheRideSetsTheControlsAndContinuesAfterACountdownRestartsOrGoesHome()
        {
            Boot();
            Ride("CAREER", 0);
            TUSingleton<MissionInfoManager>.Singleton.transform.Find("Cars").gameObject.SetActive(false);
            // With the traffic off, a second of gas is ridden, then Escape opens the pause page.
            Run("press ingame_oil_panel on\nwait 1\nkey Escape\nwait 0.5");
            string screen = Run("screen");
            Assert.Contains("[pausepanel]", screen);
            Assert.Contains("modename_txt \"PAUSE\"", screen);
            // The current steering option is shown highlighted with its button disabled.
            Assert.Contains("pause_steering/pause_choose_bg/pause_choose_button1 <yellow> [button off]", screen);
            Assert.Equal(0f, Time.timeScale);
            // Both the bike's z and the mission clock must stay frozen while the time scale is
            // zero.
            float z = Bike.transform.position.z, left = TimeLeft;
            Run("wait 1");
            Assert.Equal(z, Bike.transform.position.z);
            Assert.Equal(left, TimeLeft);

            // The three taps set button steering, automatic throttle and sound off, and each is
            // checked on the global data.
            Run("tap pause_steering/pause_choose_bg/pause_choose_button2\ntap pause_throttle/pause_choose_bg/pause_choose_button1\ntap pause_music/pause_choose_bg/pause_choose_button2");
            Assert.Equal("Button", G.steeringType);
            Assert.Equal("Auto", G.throttleType);
            Assert.False(G.isAudioOn);

            // Back closes the pause page; the ride goes on after a countdown, with the new controls.
            screen = Run("key Escape\nwait 0.5\nscreen");
            // Closing the pause page starts a countdown, and the state stays Pause until the
            // countdown ends.
            Assert.DoesNotContain("[pausepanel]", screen);
            Assert.Contains("[countdownpanel]", screen);
            Assert.Equal(GameState.Pause, Game.gameState);
            screen = Run("wait 3\nscreen");
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.Contains("ingame_left_pic <left>", screen);
            // Automatic throttle hides the gas button and keeps the gas pressed.
            Assert.DoesNotContain("ingame_oil_panel", screen);
            Assert.True(Bike.isGasPress);
            Run("press ingame_left_pic on\nwait 0.5\npress ingame_left_pic off");
            // Holding the new left button for half a second moves the bike left of -0.5.
            Assert.True(Bike.transform.position.x < -0.5f);

            // Restarting reloads the same level, so after the wait the bike is back on the centre
            // line at x 0.
            Run("tap ingame_pause\nwait 0.5\ntap pause_restart_button\nwait 8");
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.Equal(0f, Bike.transform.position.x);
            Run("tap ingame_pause\nwait 0.5\ntap pause_home_button\nwait 6");
            // Going home loads the Main scene and its main page.
            Assert.Equal("Main", Application.loadedLevelName);
            Assert.NotNull(TTUIPage.GetPageInstance<MainPage>());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AWonMissionIsSettledWithScoreStarsCashLevelUpAndRateAndOpensTheNextLevel()
        {
            Boot();
            Ride("CAREER", 0);
            Run("press ingame_oil_panel on\nwait 2");
            Bike.mileage = 1995f;
            Assert.True(WaitFor(() => TTUIPage.GetPageInstance<SettlementPage>() != null, 3f));
            string screen = Run("wait 8\nscreen");
            // The cash figure shown is the total rounded up, so 12.3 would be shown as 13.
            int cash = Mathf.CeilToInt(Game.totalCash);
            // The total score is the sum of the time-left, high-speed and overtake scores.
            Assert.Equal(Game.timeLeftScore + Game.highSpeedScore + Game.overtakeScore, Game.totalScore);
            Assert.Contains("jiesuan_score/jiesuan_score_num \"" + Game.totalScore + "\"", screen);
            Assert.Contains("jiesuan_time/jiesuan_score_txt \"LEFT TIME: ", screen);
            Assert.Contains("jiesuan_stars/star3 <icon_starb2>", screen);
            Assert.Contains("jiesuan_newrecord <newrecord>", screen);
            Assert.Contains("jiesuan_cash_num \"" + cash + "\"", screen);
            Assert.Contains("jiesuan_next_button [button]", screen);
            // The win's cash is added to the 1000 the player holds in this test.
            Assert.Equal(1000 + cash, G.userCash);
            Assert.Equal(1, G.userMissionLevelMax);

            // The level-up dialog pays its bonus, then shows what the new level unlocks; the rate page follows.
            Assert.Contains("tipTitle_txt \"YOU HAVE REACHED LEVEL 2!\"", screen);
            // The level-up dialog pays 1 gold and the bonus cash that UserInfoParse gives, and
            // both arrive when OK is tapped.
            Assert.Contains("shengji/gold_txt \"1\"", screen);
            int bonus = TUSingleton<UserInfoParse>.Singleton.BonusCash;
            Assert.Contains("shengji/cash_txt \"" + bonus + "\"", screen);
            screen = Run("tap tanchuang_ok\nscreen");
            Assert.Equal(1000 + cash + bonus, G.userCash);
            Assert.Equal(11, G.userCoin);
            // The second OK shows the new level's unlock; the third dialog step closes it and
            // leaves the rate page.
            Assert.Contains("tanchuang/mode/icon <police1.jpg>", screen);
            screen = Run("tap tanchuang_ok\nscreen");
            Assert.DoesNotContain("[tanchuang]", screen);
            Assert.Contains("rate/rate_button [button]", screen);
            Assert.DoesNotContain("[ratepanel]", Run("tap rate_top/back\nscreen"));

            // Five coins double the cash.
            Assert.Contains("jiesuan_cash_num \"" + 2 * cash + "\"", Run("tap jiesuan_double\nwait 1\nscreen"));
            // Doubling costs 5 coins, taking them from 11 to 6, and adds the rounded cash a second
            // time.
            Assert.Equal(6, G.userCoin);
            Assert.Equal(1000 + 2 * cash + bonus, G.userCash);

            // Replay rides the same level again; a level already won pays a tenth.
            Run("tap jiesuan_replay_button\nwait 7.5");
            // Replay keeps the level index at 0 and starts the same mission again.
            Assert.Equal(0, G.userMissionLevel);
            Assert.Equal(GameState.Runing, Game.gameState);
            Bike.mileage = 1995f;
            Assert.True(WaitFor(() => Game.gameState == GameState.Stop, 3f));
            // A level already won pays a tenth of the sum of the five cash parts, compared to 3
            // decimal places.
            Assert.Equal((Game.tatolDisCash + Game.highSpeedCash + Game.overtakeCash + Game.oppositeDirectionCash + Game.missionCash) * 0.1f, Game.totalCash, 3);
            // The replay pays cash but does not raise the highest level again.
            Assert.Equal(1, G.userMissionLevelMax);
            int replayCash = Mathf.CeilToInt(Game.totalCash);
            Run("wait 7");

            // Next goes back to the career page, where level 2 is open now; it all stays saved.
            screen = Run("tap jiesuan_next_button\nwait 6\ntap tongyong_top/back\nwait 1\nscreen");
            // Back from the settlement's next page lands on the career panel, where level 2 is now
            // shown as special.
            Assert.Contains("[careerpanel]", screen);
            Assert.Contains("career_1/career_bg <careerspecial>", screen);
            Assert.Empty(Engine.Exceptions);
            // Restart reloads what was saved: both rides' cash, the highest level and a best score
            // for level 0.
            Restart();
            Assert.Equal(1000 + 2 * cash + bonus + replayCash, G.userCash);
            Assert.Equal(1, G.userMissionLevelMax);
            Assert.True(TUSingleton<MissionParse>.Singleton.GetMissionBestScore(0) > 0);
        }

        [Fact]
        public void ATargetCarAndLevelFourTeachTheirTutorialsOnceAndACaughtTargetPays()
        {
            Boot();
            // Level 2's second section holds a target car: 12 s to catch it once within 120 m.
            Ride("CAREER", 1);
            // Only this tutorial flag is cleared, so the target-car tutorial is the one that
            // shows.
            G.tutorialOvertakeTask = false;
            foreach (Car other in Object.FindObjectsOfType<Car>().Where(c => !c.isTargetCar))
                ObjectPoolProvider.Instance.DestroyEx(other.gameObject);
            // Every car except the target goes back to the pool, so nothing else can be overtaken
            // or hit.
            TutorialPage tutorial = TTUIPage.GetPageInstance<TutorialPage>();
            Run("press ingame_oil_panel on");
            // The tutorial pauses the game with its page, the caption "OVERTAKE IT !" and the
            // target's sedan icon.
            Assert.True(WaitFor(() => tutorial.overtaketaskActive, 20f));
            string screen = Run("wait 0.5\nscreen");
            Assert.Contains("OvertakeTask/bg [button]", screen);
            Assert.Contains("ingame_mission/ingame_surpass_it \"OVERTAKE IT !\"", screen);
            Assert.Contains("ingame_mission/ingame_mission_car <car_sedan>", screen);
            Assert.Equal(0f, Time.timeScale);
            Run("tap OvertakeTask/bg");
            // Tapping the tutorial marks it as seen, and the target must then be caught within
            // twelve seconds.
            Assert.True(G.tutorialOvertakeTask);
            // Catching the target pays exactly 100, and the caption and bubble change to show it.
            Assert.True(WaitFor(() => Game.catchCarCash == 100f, 12f));
            screen = Run("screen");
            Assert.Contains("ingame_mission/ingame_surpass_it \"SUCCESS !\"", screen);
            Assert.Contains("Tips/bubble/text \"+100\"", screen);

            Ride("CAREER", 3);
            // On level index 3, clearing this flag makes the overtake-again tutorial appear.
            G.tutorialOvertakeAgain = false;
            tutorial = TTUIPage.GetPageInstance<TutorialPage>();
            Run("press ingame_oil_panel on");
            Assert.True(WaitFor(() => tutorial.overtakeAgainActive, 12f));
            // Unlike the target tutorial checked above, this one sets the game state to Pause, and
            // tapping it returns the ride to Runing.
            Assert.Equal(GameState.Pause, Game.gameState);
            Run("tap OvertakeAgain/bg\nwait 0.5");
            Assert.Equal(GameState.Runing, Game.gameState);
            Assert.True(G.tutorialOvertakeAgain);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
