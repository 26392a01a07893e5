/*
 * Runs single game components on their own: pooling of loaded objects and particle effects,
 * coroutine UI transitions, the event bus, a delayed map load, lamp flares, sky scrolling, wheels,
 * cameras and a test bike. For each test PartsTests resets the engine and points Resources.Root at
 * a fresh temporary folder, and Write puts the JSON assets the test needs there. Dispose deletes
 * the folder and restores the old root. PartsDataTests builds on GameTest's fresh database
 * instead, for achievements and the lighting picked from the shipped mission data.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using jalriNor.Excel;
using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Action;
using jalriNor.Legion.Routers.Common;
using jalriNor.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The parts no screen reaches, each run as its caller would, over assets the test writes.
    /// </summary>
    public class PartsTests : System.IDisposable
    {
        /// <summary>
        /// Captured by the field initializer, before the constructor swaps the root, so that
        /// Dispose can put it back.
        /// </summary>
        private readonly string oldRoot = Resources.Root;

        public PartsTests()
        {
            Engine.Reset();
            // A new temporary folder for each test, so assets written by one test are not seen by
            // another.
            Resources.Root = Directory.CreateTempSubdirectory().FullName;
        }

        public void Dispose()
        {
            Directory.Delete(Resources.Root, true);
            Resources.Root = oldRoot;
            Engine.Reset();
        }

        /// <summary>
        /// The path is relative to the current Resources.Root. Parent folders are created first,
        /// and an existing file is overwritten.
        /// </summary>
        internal static void Write(string path, string text)
        {
            path = Path.Combine(Resources.Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        [Fact]
        public void GameObjectManagerHandsBackAPooledCopyOfAPathInAFolder()
        {
            // Loading by a path with a folder hands out an active copy.
            Write("Effects/spark.json", "{}");
            GameObject spark = (GameObject)GameObjectManager.LoadGameObject("Effects/spark");
            Assert.True(spark.activeInHierarchy);

            // Unloading deactivates the copy and pools it, so the next load gets the same object
            // back. A load while it is out makes a new one.
            GameObjectManager.UnloadGameObject(spark);
            Assert.False(spark.activeSelf);
            Assert.Same(spark, GameObjectManager.LoadGameObject("Effects/spark"));
            Assert.NotSame(spark, GameObjectManager.LoadGameObject("Effects/spark"));

            // Pooled copies outlive the scene they were taken out in.
            Application.LoadLevel("Next");
            // After the level load and a frame, Unity's bool conversion shows the pooled copy
            // still exists.
            Engine.Frame();
            Assert.True(spark);
        }

        [Fact]
        public void GameObjectRecycleReusesAReleasedItemAndFreesTheAssetWithTheLastCopy()
        {
            Write("Effects/spark.json", "{}");
            // The recycler parents its items under its own transform and loads them from
            // Effects/spark.
            GameObjectRecycle recycle = new GameObject("recycle").AddComponent<GameObjectRecycle>();
            recycle.parent = recycle.transform;
            recycle.path = "Effects/spark";
            ResourcesManager resources = TUGlobalSingleton<ResourcesManager>.Singleton;
            // Loaded once here to compare with a load after the last copy has gone.
            Object asset = resources.LoadImmediate<Object>("Effects/spark");

            // A fresh item is in use, active and parented. Once released it goes inactive and is
            // handed out again.
            GameObjectRecycle.GoRecycleItem item = recycle.GetRecycleItem();
            Assert.True(item.IsUsing() && item.go.activeInHierarchy && item.go.transform.parent == recycle.transform);
            item.Release();
            Assert.False(item.go.activeSelf);
            Assert.Same(item, recycle.GetRecycleItem());

            // Destroying the item's object drops it from recycleItems on the next frame. With no
            // copy left the asset is freed, so loading again returns a different object.
            Object.Destroy(item.go);
            Engine.Frame();
            Assert.Empty(recycle.recycleItems);
            Assert.NotSame(asset, resources.LoadImmediate<Object>("Effects/spark"));
        }

        private class FadeState : AbsCoroutineUIState
        {
            /// <summary>
            /// Each transition appends its name here, between the start and finish callbacks it
            /// receives.
            /// </summary>
            public List<string> steps = new List<string>();

            /// <summary>
            /// Records the step, then waits one second, so a transition spans several frames.
            /// </summary>
            private IEnumerator Fade(string name)
            {
                steps.Add(name);
                yield return new WaitForSeconds(1);
            }

            public override IEnumerator PushIn(IUIState state, params object[] messages) { return Fade("push in"); }
            public override IEnumerator PushOut(IUIState state, params object[] messages) { return Fade("push out"); }
            public override IEnumerator PopIn(IUIState state, params object[] messages) { return Fade("pop in"); }
            public override IEnumerator PopOut(IUIState state, params object[] messages) { return Fade("pop out"); }
        }

        [Fact]
        public void ACoroutineUIStateRunsItsTransitionOverFramesBetweenStartAndFinish()
        {
            FadeState menu = new FadeState(), shop = new FadeState();
            System.Action start = () => shop.steps.Add("start"), finish = () => shop.steps.Add("finish");
            // Callers hold states as IUIState: on the subclass type these arguments pick its enumerator PushIn.
            IUIState state = shop;
            // start runs at once, then the transition's step. The state stays unavailable, with
            // menu as LastState, until the one-second wait ends.
            state.PushIn(menu, start, finish);
            Assert.Equal(new[] { "start", "push in" }, shop.steps);
            Assert.False(shop.IsAvailable);
            Assert.Same(menu, shop.LastState);

            // 1.1 s covers the one-second wait, so finish has run and the state is available
            // again.
            Engine.Step(1.1f);
            Assert.Equal("finish", shop.steps[2]);
            Assert.True(shop.IsAvailable);

            // Going back out leaves LastState alone.
            state.PopOut(null, start, finish);
            // PopOut with a null state runs the same start, step, finish order.
            Engine.Step(1.1f);
            Assert.Equal(new[] { "start", "pop out", "finish" }, shop.steps.GetRange(3, 3));
            Assert.Same(menu, shop.LastState);
        }

        [Fact]
        public void EventProviderActionsRegisterPostAndUnregisterOnItsBus()
        {
            // got.Add serves as an Action<string> listener, so only strings posted on the bus
            // reach it.
            var got = new List<string>();
            System.Action<string> listener = got.Add;
            EventProvider events = EventProvider.Instance;
            ((IAction_Void_1)events.GetAction(EventProvider.ACTION_EVENT_REGISTER)).Act<string>(listener);
            ((IAction_Void_1)events.GetAction(EventProvider.ACTION_EVENT_POST)).Act<string>("crash");
            // An int post reaches no string listener, and once the listener is unregistered
            // "again" is not received either, so got holds only "crash".
            events.Post(1);
            ((IAction_Void_1)events.GetAction(EventProvider.ACTION_EVENT_UNREGISTER)).Act<string>(listener);
            events.Post("again");
            Assert.Equal(new[] { "crash" }, got);
        }

        [Fact]
        public void GameEffectManagerPlaysAParticleEffectAndPoolsItAfterItsTime()
        {
            // The game names no effect type; a value names its prefab by its number.
            Write("Particles/0.json", "{ \"smoke\": { \"ParticleSystem\": { \"loop\": false } } }");
            // The third argument makes the smoke loop, although the asset says loop false. The
            // effect is placed at the given point.
            GameEffectManager effects = TUSingleton<GameEffectManager>.Singleton;
            effects.PlayWorldEffect((EffectType)0, new Vector3(1, 2, 3), true);
            GameObject effect = GameObject.Find("0(Clone)");
            ParticleSystem smoke = effect.GetComponentInChildren<ParticleSystem>();
            Assert.True(smoke.isPlaying && smoke.loop);
            Assert.Equal(new Vector3(1, 2, 3), effect.transform.position);

            // The effect is still active at 4.9 s and inactive by 5.1 s, back in the pool, so a
            // manual play returns the same object.
            Engine.Step(4.9f);
            Assert.True(effect.activeSelf);
            Engine.Step(0.2f);
            Assert.False(effect.activeSelf);
            Assert.Same(effect, effects.PlayWorldEffectManual((EffectType)0, Vector3.zero));
        }

        [Fact]
        public void LightMapTestLoadsTheMapAfterASecond()
        {
            // Map/Map100 appears only after a second: absent at 0.9 s, present at 1.1 s.
            Write("Map/Map100.json", "{}");
            new GameObject("test").AddComponent<LightMapTest>();
            Engine.Step(0.9f);
            Assert.Null(GameObject.Find("Map100(Clone)"));
            Engine.Step(0.2f);
            Assert.NotNull(GameObject.Find("Map100(Clone)"));
        }

        [Fact]
        public void LampFlaresFadeWithTheCameraYawTheRearOneTheOtherWayRound()
        {
            // Only the camera's yaw changes from here on.
            Transform cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform;
            var front = new GameObject("chedeng_qian").AddComponent<LensFlare>();
            var rear = new GameObject("chedeng_hou").AddComponent<LensFlare>();
            wh.Utility.MonoUtility.AddComponent<LensFlareManager>(front.gameObject);
            // The rear lamp's manager is reversed and the front one is not.
            wh.Utility.MonoUtility.AddComponent<LensFlareManager>(rear.gameObject).isReversed = true;

            float[] frontSeen = new float[4], rearSeen = new float[4];
            // Yaws of 30, 75, 180 and 285 give front brightness 0, 0.5, 1 and 0.5. The rear reads
            // the other way: 1, 0.5, 0 and 0.5.
            float[] yaws = { 30, 75, 180, 285 };
            for (int i = 0; i < yaws.Length; i++)
            {
                cam.eulerAngles = new Vector3(0, yaws[i], 0);
                Engine.Frame();
                frontSeen[i] = front.brightness;
                rearSeen[i] = rear.brightness;
            }
            Assert.Equal(new[] { 0f, 0.5f, 1f, 0.5f }, frontSeen);
            Assert.Equal(new[] { 1f, 0.5f, 0f, 0.5f }, rearSeen);

            // At 61 degrees the rear is near full and the front near zero.
            cam.eulerAngles = new Vector3(0, 61, 0);
            Engine.Frame();
            Assert.True(rear.brightness > 0.9f && front.brightness < 0.1f);
        }

        [Fact]
        public void SkyScrollsItsTextureSideways()
        {
            GameObject clouds = new GameObject("clouds");
            clouds.AddComponent<MeshRenderer>();
            // With t at 2, ten seconds move the texture offset 0.06 in x, which is 0.006 a second.
            clouds.AddComponent<sky>().t = 2;
            Engine.Step(10f);
            Assert.Equal(0.06f, clouds.renderer.material.mainTextureOffset.x, 3);
        }

        [Fact]
        public void AWheelSitsOnTheGroundBelowItsColliderAndHangsWhenAirborne()
        {
            // A 10 × 1 × 10 box at the origin lies under the wheel collider at 1.2 m. The wheel
            // mesh sits at y 1 while touching it, and at 0.9 once the ground has dropped 5 m.
            GameObject ground = new GameObject("ground");
            ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
            WheelCollider wheel = new GameObject("wheel collider").AddComponent<WheelCollider>();
            wheel.transform.position = new Vector3(0, 1.2f, 0);
            FollowCollider mesh = new GameObject("wheel").AddComponent<FollowCollider>();
            mesh.collider = wheel;

            Engine.Frame();
            Assert.Equal(1f, mesh.transform.position.y, 3);
            ground.transform.position = new Vector3(0, -5, 0);
            Engine.Frame();
            Assert.Equal(0.9f, mesh.transform.position.y, 3);
        }

        [Fact]
        public void CarCamAroundCirclesTheCarAtFiveMetres()
        {
            // After 10 s the camera is 1.25 m up and 5 m out from the car at (10, 0, 10). Each
            // further second turns its yaw back 30 degrees, wrapped into 0 to 360.
            Transform car = new GameObject("car").transform;
            car.position = new Vector3(10, 0, 10);
            CarCamAround cam = new GameObject("cam").AddComponent<CarCamAround>();
            cam.target = car;
            Engine.Step(10f);
            Vector3 away = cam.transform.position - car.position;
            Assert.Equal(1.25f, away.y, 2);
            Assert.Equal(5f, new Vector2(away.x, away.z).magnitude, 1);
            float yaw = cam.transform.eulerAngles.y;
            Engine.Step(1f);
            Assert.Equal((yaw - 30f + 360f) % 360f, cam.transform.eulerAngles.y, 0);
            // Following the camera's forward down to y 0 lands on the car's position, so the
            // camera aims at the car's base.
            Assert.Equal(new Vector3(10, 0, 10), cam.transform.position + cam.transform.forward * (cam.transform.position.y / -cam.transform.forward.y));
        }

        [Fact]
        public void MotorTestSteersBothWheelsWithinFiveDegreesAndDrivesThem()
        {
            var front = new GameObject("front").AddComponent<WheelCollider>();
            var back = new GameObject("back").AddComponent<WheelCollider>();
            MotorTest bike = new GameObject("bike").AddComponent<MotorTest>();
            bike.frontWheelCollider = front;
            bike.backWheelCollider = back;
            // Holding A steers left. After one 0.02 s step the front angle is between 0 and -5;
            // after another second both wheels sit at -5 and the back wheel's torque is 10.
            Input.SetKey(KeyCode.A, true);
            Engine.Step(0.02f);
            Assert.True(front.steerAngle < 0 && front.steerAngle > -5);
            Engine.Step(1f);
            Input.SetKey(KeyCode.A, false);
            Assert.Equal(-5f, front.steerAngle);
            Assert.Equal(-5f, back.steerAngle);
            Assert.Equal(10f, back.motorTorque);
        }
    }

    /// <summary>
    /// The parts that read the game's data, on a fresh database.
    /// </summary>
    public class PartsDataTests : GameTest
    {
        [Fact]
        public void AchievementActionsMonitorAGroupUntilStopped()
        {
            // The provider works on the shared database model. Its actions are fetched by name and
            // called with group "1".
            AchivementProvider achievements = new AchivementProvider(RouterDefault.ModelIns);
            ((IAction_Void_0)achievements.GetAction(AchivementProvider.ACTION_START_MONITOR_ACHIEVEMENT)).Act("1");
            // play_time 600 while group 1 is monitored completes its first achievement.
            // quest_complete 4, set after stopping, leaves the second incomplete.
            GameContext.Instance.play_time = 600;
            ((IAction_Void_0)achievements.GetAction(AchivementProvider.ACTION_STOP_MONITOR_ACHIEVEMENT)).Act("1");
            GameContext.Instance.quest_complete = 4;

            var group = (List<AchievementInfo>)((IAction_Result_0)achievements.GetAction(AchivementProvider.ACTION_GET_ACHIEVEMENT_INFO)).ActWithResult("1");
            Assert.True(group[0].isComplete);
            Assert.False(group[1].isComplete);

            // After Restart the database is read again, and the group's two achievements are
            // expected at positions 2 and 3 of the whole table with the same states.
            Restart();
            List<AchievementInfo> saved = RouterDefault.ModelIns.SelectAll<AchievementInfo>();
            Assert.True(saved[2].isComplete);
            Assert.False(saved[3].isComplete);
        }

        [Fact]
        public void AClearNightMissionGetsTheNightLight()
        {
            // Career level 3 of the shipped data is "Sun_0" at night.
            GameGlobalData.Singleton.gameMode = "CAREER";
            GameGlobalData.Singleton.userMissionLevel = 2;
            // userMissionLevel 2 selects career level 3. The light expected there is white scaled
            // to 0.35.
            Assert.Equal(Color.white * 0.35f, TimeOfDayControllor.Singleton.GetLightColor());
        }

        [Fact]
        public void AMapSectionTakesItsLightmapSlotAndTheTimeOfDayTint()
        {
            // This test writes its own asset, so it swaps Resources.Root for a temporary folder
            // and restores it in finally.
            string oldRoot = Resources.Root;
            Resources.Root = Directory.CreateTempSubdirectory().FullName;
            try
            {
                PartsTests.Write("LightmapTexture/Playing-1.png", "");
                // Two empty slots, so that lightmapIndex 1 exists.
                LightmapSettings.lightmaps = new[] { new LightmapData(), new LightmapData() };
                // Career level 4 of the shipped data rains: its light is 0.7 grey.
                GameGlobalData.Singleton.gameMode = "CAREER";
                GameGlobalData.Singleton.userMissionLevel = 3;
                GameObject section = new GameObject("Map1");
                // The chained assignment gives the road's renderer a new material and keeps it in
                // road for the colour check. The road is then moved under the section.
                Material road = new GameObject("road").AddComponent<MeshRenderer>().sharedMaterial = new Material();
                GameObject.Find("road").transform.parent = section.transform;
                PrefabLightmapData data = section.AddComponent<PrefabLightmapData>();
                data.lightmapIndex = 1;

                // After one frame the section has tinted its child's material to 0.7 grey. Add
                // fills slot 1's far lightmap with the texture named Playing-1, and Delete empties
                // it.
                Engine.Frame();
                Assert.Equal(Color.white * 0.7f, road.GetColor("_Color"));
                data.Add();
                Assert.Equal("Playing-1", LightmapSettings.lightmaps[1].lightmapFar.name);
                data.Delete();
                Assert.Null(LightmapSettings.lightmaps[1].lightmapFar);
            }
            finally
            {
                Directory.Delete(Resources.Root, true);
                Resources.Root = oldRoot;
            }
        }
    }
}
