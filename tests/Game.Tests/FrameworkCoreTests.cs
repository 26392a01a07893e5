using System;
using System.IO;
using System.Linq;
using UnityEngine;
using wh.Utility;
using Xunit;

namespace Game.Tests
{
    public class FrameworkCoreTests : IDisposable
    {
        private readonly string oldRoot = Resources.Root;

        public FrameworkCoreTests() { Engine.Reset(); }

        public void Dispose()
        {
            if (Resources.Root != oldRoot) Directory.Delete(Resources.Root, true);
            Resources.Root = oldRoot;
            Engine.Reset();
        }

        /// <summary>
        /// Looked up on each access, so after a level load it yields the new scene timer.
        /// </summary>
        private static SmartTimer Timer { get { return TUSingleton<SmartTimer>.Singleton; } }

        [Fact]
        public void TimerTicksEachIntervalThenCompletesOnce()
        {
            int ticks = 0, done = 0;
            Timer.SubscribePool(SmartTimer.TimerName.MotoRevive, 1, false, TimeEventType.Time)
                .SetIntervalTime(0.2f, null).OnUpdate(() => ticks++).OnComplete(() => done++).Start();
            // Ticks at 0.2, 0.4, 0.6 and 0.8 make 4 by 0.9 seconds; by 1.4 seconds the tick at 1.0
            // and a single completion are added, and no more ticks follow.
            Engine.Step(0.9f);
            Assert.Equal((4, 0), (ticks, done));
            Engine.Step(0.5f);
            Assert.Equal((5, 1), (ticks, done));
        }

        [Fact]
        public void AppendedAndPausedTimeDelaysCompletion()
        {
            bool done = false;
            Timer.SubscribePool(SmartTimer.TimerName.GameMonitor, 1, false, TimeEventType.Time).OnComplete(() => done = true).Start();
            // Appending 1 to 1 gives 2 seconds. After 0.5 run and 2 paused, about 1.5 are left, so
            // 1.4 more leaves 0.1, and the next 0.2 completes it.
            Timer.AppendTime(SmartTimer.TimerName.GameMonitor, 1);
            Engine.Step(0.5f);
            Timer.Pause(SmartTimer.TimerName.GameMonitor, true);
            Engine.Step(2f);
            Assert.InRange(Timer.SurplusTime(SmartTimer.TimerName.GameMonitor), 1.45f, 1.55f);
            Timer.Pause(SmartTimer.TimerName.GameMonitor, false);
            Engine.Step(1.4f);
            Assert.False(done);
            Engine.Step(0.2f);
            Assert.True(done);
        }

        [Fact]
        public void IgnoreTimeScaleTimerRunsWhileTheGameIsPaused()
        {
            bool scaled = false, unscaled = false;
            Timer.SubscribePool(SmartTimer.TimerName.GameMonitor, 1, false, TimeEventType.Time).OnComplete(() => scaled = true).Start();
            Timer.SubscribePool(SmartTimer.TimerName.ContinuePage, 1, false, TimeEventType.IngoreTimeScale).OnComplete(() => unscaled = true).Start();
            // At timeScale 0 only the IngoreTimeScale timer uses the 1.2 real seconds.
            Time.timeScale = 0;
            Engine.Step(1.2f);
            Assert.True(unscaled);
            Assert.False(scaled);
        }

        [Fact]
        public void ResetFromATickStopsCompletionAndKeepsTimeLeft()
        {
            // The combo rule: success on a tick stops the monitor before the loss can fire.
            bool failed = false;
            Timer.SubscribePool(SmartTimer.TimerName.GameMonitor, 2, false, TimeEventType.Time)
                .OnUpdate(() => { if (Time.time >= 1) Timer.Reset(SmartTimer.TimerName.GameMonitor); })
                .OnComplete(() => failed = true).Start();
            Engine.Step(3f);
            Assert.False(failed);
            Assert.InRange(Timer.SurplusTime(SmartTimer.TimerName.GameMonitor), 0.9f, 1.05f);
        }

        [Fact]
        public void ResubscribingFromOnCompleteStartsTheNextCountdown()
        {
            // The flash sale moves on to the next offer from its timer's OnComplete.
            int rounds = 0;
            // next is declared first so the lambda can call itself; each completion resubscribes
            // the same name, giving two completions within 2.2 seconds.
            Action next = null;
            next = () => Timer.SubscribePool(SmartTimer.TimerName.FlashSale, 1, false, TimeEventType.IngoreTimeScale)
                .OnComplete(() => { rounds++; next(); }).Start();
            next();
            Engine.Step(2.2f);
            Assert.Equal(2, rounds);
        }

        [Fact]
        public void PoolReusesAReturnedCopyAndGivesNullForAMissingAsset()
        {
            // The temporary root holds a Car/Jeep asset with a body entry, which the test expects
            // as a child of each copy.
            Resources.Root = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(Resources.Root, "Car"));
            File.WriteAllText(Path.Combine(Resources.Root, "Car/Jeep.json"), "{ \"body\": {} }");
            ObjectPoolProvider pool = ObjectPoolProvider.Instance;
            Transform cars = new GameObject("Cars").transform;

            GameObject car = pool.CreateEx("Car/Jeep", cars);
            // DestroyEx only deactivates: the copy and its child live on, and the next CreateEx
            // for that path returns the same object, active again.
            pool.DestroyEx(car);
            Assert.True(car && !car.activeSelf && car.transform.FindChild("body") != null);
            Assert.Same(car, pool.CreateEx("Car/Jeep", cars));
            Assert.True(car.activeInHierarchy);
            Assert.Null(pool.CreateEx("Car/NoSuchCar"));

            // A copy that went with its scene is not handed out again.
            pool.DestroyEx(car);
            // Loading a level and running a frame destroys the pooled copy with its scene, so
            // CreateEx builds a new one.
            Application.LoadLevel("Next");
            Engine.Frame();
            GameObject fresh = pool.CreateEx("Car/Jeep");
            Assert.True(fresh && fresh != car);
        }

        [Fact]
        public void GlobalSingletonIsMadeOnceAndOutlivesTheLevelItLoads()
        {
            bool loaded = false;
            ResourcesManager manager = TUGlobalSingleton<ResourcesManager>.Singleton;
            SmartTimer sceneTimer = Timer;
            ResourceAsyncOperation op = ResourcesManager.Singleton.LoadLevel("Playing", () => loaded = true, true, false);
            Engine.Step(0.5f);
            Assert.True(loaded);
            Assert.Equal(100f, op.Prograss);
            // The manager is still the only instance. The scene timer died with the old level, so
            // it tests false as a UnityEngine.Object, and Timer now makes a new one.
            Assert.True(manager && manager == ResourcesManager.Singleton);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ResourcesManager>());
            Assert.False(sceneTimer);
            Assert.True(Timer && Timer != sceneTimer);
        }

        [Fact]
        public void FlagHelpersSetOneBitIdempotentlyAndPicksAreDistinct()
        {
            // Setting bit 2 on 1 gives 1 | 4 = 5, and setting it again leaves 5.
            int mask = MathUtility.SetFlagValue(MathUtility.SetFlagValue(1, 2), 2);
            Assert.Equal(5, mask);
            Assert.Equal(new[] { 1, 0, 1 }, new[] { mask.GetFlagValue(0), mask.GetFlagValue(1), MathUtility.GetFlagValue(mask, 2) });
            // The four picks from 0 to 4 must all be distinct and in range.
            var picks = MathUtility.GetUnrepeatIntValue(5, 4);
            Assert.Equal(4, picks.Distinct().Count(i => i >= 0 && i < 5));
        }
    }
}
