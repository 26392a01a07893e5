using System.Collections.Generic;
using Notify;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FirstScriptsTests
    {
        public FirstScriptsTests() { Engine.Reset(); }

        [Fact]
        public void EventHubFiresInRegistrationOrderAndForgetsADeregisteredOwner()
        {
            var calls = new List<string>();
            object a = new object(), b = new object();
            Event.register("hub-test", a, e => calls.Add("a"));
            Event.register("hub-test", b, e => calls.Add("b"));
            // fire returns true when handlers run, and they run in registration order; once every
            // owner is deregistered it returns false.
            Assert.True(Event.fire("hub-test", new Args()));
            Assert.Equal(new[] { "a", "b" }, calls);

            Event.deregister(a);
            calls.Clear();
            Event.fire("hub-test", new Args());
            Assert.Equal(new[] { "b" }, calls);

            // A handler may register another owner while the event fires; the new one runs from the next fire.
            Event.register("hub-test", b, e => Event.register("hub-test", a, e2 => calls.Add("a")));
            calls.Clear();
            Event.fire("hub-test", new Args());
            Assert.Equal(new[] { "b" }, calls);

            Event.deregister(b);
            Event.deregister(a);
            Assert.False(Event.fire("hub-test", new Args()));
        }

        [Fact]
        public void TestPausesTheGameAfterOneSecondAndKeypadEnterResumesIt()
        {
            new GameObject("test").AddComponent<Test>();
            // The pause lands between 0.9 and 1.1 seconds; at timeScale 0, later steps leave
            // Time.time frozen.
            Engine.Step(0.9f);
            Assert.Equal(1f, Time.timeScale);
            Engine.Step(0.2f);
            Assert.Equal(0f, Time.timeScale);

            float frozen = Time.time;
            Engine.Step(5f);
            Assert.Equal(frozen, Time.time);

            // One frame with KeypadEnter pressed sets timeScale back to 1.
            Input.PressKey(KeyCode.KeypadEnter);
            Engine.Frame();
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
