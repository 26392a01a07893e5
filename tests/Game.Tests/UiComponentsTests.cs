/*
 * Drives NGUI components on bare GameObjects through simulated frames, taps, screen sizes and
 * resource files, and checks the values they write. Each test starts from Engine.Reset in the
 * constructor, and the Button and Tap helpers build and click collider-backed buttons. Tests that
 * change shared static state, such as Screen size, Resources.Root or the NGUIClick gates, set it
 * up first and restore or reset it after the test.
 */
using System.Collections.Generic;
using System.IO;
using jalriNor.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The UI components on NGUI, put on objects and driven by frames and taps.</summary>
    public class UiComponentsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins with a reset engine.
        /// </summary>
        public UiComponentsTests() { Engine.Reset(); }

        /// <summary>
        /// Builds a button with a BoxCollider and a UIButton; SetParent with false keeps its local
        /// transform, and a null parent leaves it at the root.
        /// </summary>
        private static GameObject Button(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<BoxCollider>();
            go.AddComponent<UIButton>();
            return go;
        }

        /// <summary>
        /// Release runs only if Press returned true, so the result is true only when both steps
        /// succeed.
        /// </summary>
        private static bool Tap(GameObject go) { return UICamera.Press(go) && UICamera.Release(); }

        /// <summary>A button with an NGUIClick, with the shared click gates open.</summary>
        private static NGUIClick Clickable()
        {
            // The click gates are static and so shared by every NGUIClick; zeroing the last click
            // time and enabling them lets the first tap count once the test has stepped past the
            // throttle window.
            NGUIClick.sLastTime = 0f;
            NGUIClick.sIsEnable = true;
            return Button("ok", null).AddComponent<NGUIClick>();
        }

        [Fact]
        public void TweenProgressFillsTheSpriteOnUnscaledTimeAndFinishesOnce()
        {
            var go = new GameObject("exp1");
            UISprite sprite = go.AddComponent<UISprite>();
            var tween = go.AddComponent<TweenProgress>();
            tween.from = 0f; tween.to = 1f; tween.duration = 1f;
            int finished = 0;
            EventDelegate.Set(tween.onFinished, () => finished++);
            // With timeScale at zero, the fill can advance only if the tween runs on unscaled
            // time.
            Time.timeScale = 0f;

            Engine.Step(0.5f);
            Assert.InRange(sprite.fillAmount, 0.45f, 0.55f);
            // Stepping past the one-second duration must clamp the fill at exactly 1, fire
            // onFinished a single time and disable the tween.
            Engine.Step(1f);
            Assert.Equal(1f, sprite.fillAmount);
            Assert.Equal(1, finished);
            Assert.False(tween.enabled);
        }

        [Fact]
        public void TweenAlphasCrossfadesItsTwoSpriteListsBackAndForth()
        {
            var go = new GameObject("blink");
            // The object is kept inactive while the sprite lists are assigned, so the tween's
            // startup runs only after activation, with both lists in place.
            go.SetActive(false);
            var tween = go.AddComponent<TweenAlphas>();
            UISprite a = new GameObject("a").AddComponent<UISprite>(), b = new GameObject("b").AddComponent<UISprite>();
            tween.from = 1f; tween.to = 0f; tween.duration = 5f;
            tween.alpha1 = new List<UISprite> { a };
            tween.alpha2 = new List<UISprite> { b };
            go.SetActive(true);

            // The two lists move in opposite directions, so a near 0 pairs with b near 1, and the
            // pair swaps on the next step; the tween stays enabled rather than finishing.
            Engine.Step(0.9f);
            Assert.InRange(a.alpha, 0f, 0.05f);
            Assert.InRange(b.alpha, 0.95f, 1f);
            Engine.Step(0.9f);
            Assert.InRange(a.alpha, 0.95f, 1f);
            Assert.InRange(b.alpha, 0f, 0.05f);
            Assert.True(tween.enabled);
        }

        [Fact]
        public void TweenAnchorMovesTheAnchorOffset()
        {
            var go = new GameObject("career");
            UIAnchor anchor = go.AddComponent<UIAnchor>();
            var tween = go.AddComponent<TweenAnchor>();
            tween.to = new Vector2(-2f, 0.5f); tween.duration = 0.5f;

            // One second exceeds the 0.5 s duration, so the offset must land exactly on the
            // target.
            Engine.Step(1f);
            Assert.Equal(new Vector2(-2f, 0.5f), anchor.relativeOffset);
        }

        [Fact]
        public void TweenCameraPositionPlacesTheCameraInColliderSizesNegated()
        {
            var go = new GameObject("uicam");
            go.transform.localPosition = new Vector3(0f, 0f, -10f);
            var tween = go.AddComponent<TweenCameraPosition>();
            // The collider must already be on the object once TweenCameraPosition is added,
            // because the test only fetches it and never adds it.
            go.GetComponent<BoxCollider>().size = new Vector3(800f, 480f, 1f);
            tween.to = new Vector3(0.5f, 1f, 0f); tween.duration = 0.2f;

            // The target is read in collider sizes and negated: 0.5 × 800 = 400 and 1 × 480 = 480
            // give (-400, -480), while z stays at -10.
            Engine.Step(0.5f);
            Assert.Equal(new Vector3(-400f, -480f, -10f), go.transform.localPosition);
        }

        [Fact]
        public void TweenCameraScaleIsLinearInZoomNotSize()
        {
            var go = new GameObject("uicam");
            var tween = go.AddComponent<TweenCameraScale>();
            tween.from = 0.5f; tween.to = 1f; tween.duration = 2f;

            // Halfway through, zoom is 0.75, and a size of 1/0.75 ≈ 1.333 falls in the range,
            // while the midpoint between sizes 2 and 1, which is 1.5, does not.
            Engine.Step(1f);
            Assert.InRange(go.GetComponent<Camera>().orthographicSize, 1.3f, 1.36f);
            Engine.Step(1.1f);
            Assert.Equal(1f, go.GetComponent<Camera>().orthographicSize);
        }

        [Fact]
        public void TweenSpriteSwapsAtHalfwayAndEndsOnTo()
        {
            var go = new GameObject("icon");
            var tween = go.AddComponent<TweenSprite>();
            tween.target = go.AddComponent<UISprite>();
            tween.from = "icon_tip"; tween.to = "icon_tip1"; tween.duration = 1f;

            // The name flips only after half the duration: at 0.4 s it still shows from, and at
            // 0.6 s it shows to.
            Engine.Step(0.4f);
            Assert.Equal("icon_tip", tween.target.spriteName);
            Engine.Step(0.2f);
            Assert.Equal("icon_tip1", tween.target.spriteName);
            // Even after a full reverse play, the name still ends on to.
            tween.PlayReverse();
            Engine.Step(1.1f);
            Assert.Equal("icon_tip1", tween.target.spriteName);
        }

        [Fact]
        public void TweenStretchSetsTheSizeAndTweenStretchRelativeScalesTheStartSize()
        {
            var go = new GameObject("bar");
            UIStretch stretch = go.AddComponent<UIStretch>();
            stretch.relativeSize = new Vector2(0.5f, 0.25f);
            var relative = go.AddComponent<TweenStretchRelative>();
            relative.from = Vector2.one; relative.to = new Vector2(1.2f, 1.2f); relative.duration = 0.5f;

            // The relative tween multiplies the starting size, so (0.5, 0.25) × 1.2 = (0.6, 0.3).
            Engine.Step(1f);
            Assert.InRange(stretch.relativeSize.x, 0.599f, 0.601f);
            Assert.InRange(stretch.relativeSize.y, 0.299f, 0.301f);

            // A plain TweenStretch then writes its target outright, without scaling by the current
            // size.
            var plain = go.AddComponent<TweenStretch>();
            plain.to = new Vector2(0.1f, 0.2f); plain.duration = 0.5f;
            Engine.Step(1f);
            Assert.Equal(new Vector2(0.1f, 0.2f), stretch.relativeSize);
        }

        [Fact]
        public void UIAnchorButtonGrowsItsStretchWhilePressedUnlessTheButtonIsDisabled()
        {
            GameObject go = Button("btn", null);
            UIStretch stretch = go.AddComponent<UIStretch>();
            stretch.relativeSize = new Vector2(0.2f, 0.1f);
            go.AddComponent<UIAnchorButton>();
            // One frame lets the new components start before the press.
            Engine.Frame();

            // While pressed, the size grows by different factors per axis: 0.2 → 0.203 is ×1.015,
            // and 0.1 → 0.1025 is ×1.025.
            Assert.True(UICamera.Press(go));
            Assert.InRange(stretch.relativeSize.x, 0.2029f, 0.2031f);
            Assert.InRange(stretch.relativeSize.y, 0.10249f, 0.10251f);
            UICamera.Release();
            Assert.Equal(new Vector2(0.2f, 0.1f), stretch.relativeSize);

            // With the UIButton disabled, a press must leave the size untouched.
            go.GetComponent<UIButton>().enabled = false;
            UICamera.Press(go);
            Assert.Equal(new Vector2(0.2f, 0.1f), stretch.relativeSize);
        }

        [Fact]
        public void UIStretcherSizesByTheNarrowerScreenRatioOnceThenStops()
        {
            // Screen size is shared global state, so it is saved here and restored in finally.
            int w = Screen.width, h = Screen.height;
            Screen.width = 960; Screen.height = 1280;
            try
            {
                var go = new GameObject("panel");
                // The object stays inactive until width, height and runOnlyOnce are set, so the
                // first sizing pass uses them.
                go.SetActive(false);
                var stretcher = go.AddComponent<UIStretcher>();
                stretcher.width = 240; stretcher.height = 400; stretcher.runOnlyOnce = true;
                go.SetActive(true);

                UIStretch stretch = go.GetComponent<UIStretch>();
                Assert.True(stretch.relativeSize == new Vector2(0.4f, 0.5f));
                Assert.Equal(UIStretch.Style.Both, stretch.style);
                Assert.Equal(UIStretcher.ScaleType.Height, stretcher.scaleType);
                // Because runOnlyOnce is set, the stretcher disables itself after its single pass.
                Assert.False(stretcher.enabled);

                // With Scale off, the relative size set on the stretcher passes to the UIStretch
                // unchanged.
                stretcher.relativeSize = new Vector2(1f, 0.3f);
                stretcher.Scale = false;
                Assert.Equal(new Vector2(1f, 0.3f), stretch.relativeSize);
            }
            finally { Screen.width = w; Screen.height = h; }
        }

        [Fact]
        public void UICameraAdjustorWidensTheCameraOnScreensNarrowerThan480By800()
        {
            int w = Screen.width, h = Screen.height;
            Screen.width = 720; Screen.height = 1600;
            try
            {
                var go = new GameObject("camera");
                go.AddComponent<UICameraAdjustor>();
                // The screen ratio 720/1600 = 0.45 is narrower than 480/800 = 0.6, and 0.6 / 0.45
                // ≈ 1.333 is the expected orthographic size.
                Assert.Equal(1.333f, go.camera.orthographicSize, 3);
            }
            finally { Screen.width = w; Screen.height = h; }
        }

        [Fact]
        public void NGUIFpsWritesTheFramesPerSecondOfEachInterval()
        {
            var go = new GameObject("fps");
            go.AddComponent<UILabel>();
            go.AddComponent<NGUIFps>();
            // The expected text depends on how many frames Engine.Step simulates in one second.
            Engine.Step(1f);
            Assert.Equal("FPS 30.00", go.GetComponent<UILabel>().text);
        }

        [Fact]
        public void ToggleGroupKeepsOneChoice()
        {
            var root = new GameObject("group");
            // The group stays inactive until both toggles and their on/off buttons exist, so its
            // setup sees the whole hierarchy.
            root.SetActive(false);
            root.AddComponent<NGUIToggleGroup>();
            var on = new GameObject[2];
            var off = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                var toggle = new GameObject("toggle" + i);
                toggle.transform.SetParent(root.transform, false);
                toggle.AddComponent<NGUIToggle>();
                on[i] = Button("button_on", toggle.transform);
                off[i] = Button("button_off", toggle.transform);
            }
            root.SetActive(true);
            Engine.Frame();
            // After the first frame, only the first toggle is on.
            Assert.True(on[0].activeSelf);
            Assert.False(on[1].activeSelf);

            // Tapping the off button of the second toggle turns it on and forces the first toggle
            // off, so exactly one choice stays on.
            Assert.True(Tap(off[1]));
            Assert.True(on[1].activeSelf);
            Assert.False(off[1].activeSelf);
            Assert.False(on[0].activeSelf);
            Assert.True(off[0].activeSelf);
        }

        [Fact]
        public void NGUIClickTakesOneClickPerTenthOfASecondAndNoneWhileDisabled()
        {
            NGUIClick click = Clickable();
            GameObject go = click.gameObject;
            int clicks = 0;
            click.onClick += (g, o) => clicks++;
            Engine.Step(0.2f);

            // Two taps in the same instant count once; after another 0.15 s, past the
            // tenth-of-a-second window, a third tap counts.
            Tap(go);
            Tap(go);
            Assert.Equal(1, clicks);
            Engine.Step(0.15f);
            Tap(go);
            Assert.Equal(2, clicks);

            // While the static gate is off, a tap neither counts nor moves the last click time;
            // the gate is reopened at the end because it is shared.
            NGUIClick.sIsEnable = false;
            float last = NGUIClick.sLastTime;
            Engine.Step(0.15f);
            Tap(go);
            Assert.Equal(2, clicks);
            Assert.Equal(last, NGUIClick.sLastTime);
            NGUIClick.sIsEnable = true;
        }

        /// <summary>
        /// Receives the action by name through functionName and records which object sent it.
        /// </summary>
        private class Receiver : MonoBehaviour
        {
            public GameObject from;
            void OnOk(GameObject sender) { from = sender; }
        }

        [Fact]
        public void NGUIClickSendsItsActionAndTellsTheHandlerOfPressAndDrag()
        {
            NGUIClick click = Clickable();
            GameObject go = click.gameObject;
            var receiver = new GameObject("page").AddComponent<Receiver>();
            click.target = receiver.gameObject;
            click.functionName = "OnOk";
            Engine.Step(0.2f);

            UICamera.Press(go);
            // Drag deltas add up on the handler: (30, 0) + (12, 5) = (42, 5).
            UICamera.Notify(go, "OnDrag", new Vector2(30f, 0f));
            UICamera.Notify(go, "OnDrag", new Vector2(12f, 5f));
            Assert.Same(go, UIActionHandler.Instance.pressed);
            Assert.Equal(new Vector2(42f, 5f), UIActionHandler.Instance.dragged);
            UICamera.Release();
            // Release clears the pressed object and delivers OnOk with the button as sender.
            Assert.Null(UIActionHandler.Instance.pressed);
            Assert.Same(go, receiver.from);
        }

        [Fact]
        public void NGUIResSetsAtlasAndSpriteFromAnAtlasDotSpritePath()
        {
            string root = Resources.Root;
            // A unique temporary folder stands in as the resource root, so the atlas file written
            // below is the one loaded.
            Resources.Root = Path.Combine(Path.GetTempPath(), "ngui-res-" + System.Guid.NewGuid());
            try
            {
                Directory.CreateDirectory(Path.Combine(Resources.Root, "Atlas"));
                File.WriteAllText(Path.Combine(Resources.Root, "Atlas", "common.json"), "{ \"\": { \"UIAtlasGroup\": {} } }");
                // The sprite sits on an object named icon, the same name passed as SetIcon's first
                // argument.
                var sprite = new GameObject("icon").AddComponent<UISprite>();

                // The path splits at the dot into the atlas path Atlas/common and the sprite name
                // icon_cash.
                NGUIRes.SetIcon("icon", "Atlas/common.icon_cash");
                Assert.IsType<UIAtlasGroup>(sprite.atlas);
                Assert.Equal("icon_cash", sprite.spriteName);
            }
            finally
            {
                // The temporary folder is removed and the shared root restored even if an
                // assertion fails.
                Directory.Delete(Resources.Root, true);
                Resources.Root = root;
            }
        }
    }
}
