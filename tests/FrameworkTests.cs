/*
 * Exercises the CALRIFEN message framework without a scene. It checks Subject's per-phase
 * listeners, Timer and Heartbeat acting on heartbeat messages sent through Notifier, LoaderList
 * loading its children one after another, and DisplayList lookup. TestHost.Advance moves the
 * clock, but nothing happens until a heartbeat is notified, so each test sends heartbeats by hand.
 */
using System.Collections.Generic;
using CALRIFEN.Framwork.display;
using CALRIFEN.Framwork.loading;
using CALRIFEN.Framwork.utils;
using Xunit;

namespace Tests
{
    /// <summary>The CALRIFEN message framework, loader list and display list.</summary>
    [Collection("engine")]
    public class FrameworkTests
    {
        public FrameworkTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void SubjectCallsOnlyTheMessagePhaseAndShowsItsTarget()
        {
            var target = new Subject();
            var subject = new Subject(target);
            var calls = new List<string>();
            Listener capture = m => calls.Add("capture");
            Listener bubble = m => calls.Add("bubble:" + (m.getTarget() == target));
            subject.add("click", capture, EventPhase.CAPTURING_PHASE);
            // The same bubbling listener is added twice but is called once per notify.
            subject.add("click", bubble);
            subject.add("click", bubble);

            // A new Message is in the bubbling phase, and notify calls only the listeners of the
            // message's own phase.
            var message = new Message("click");
            subject.notify(message);
            message.setPhase(EventPhase.CAPTURING_PHASE);
            subject.notify(message);
            // One remove takes out the twice-added listener, so the third notify calls nothing.
            subject.remove("click", bubble);
            subject.notify(new Message("click"));

            Assert.Equal(new[] { "bubble:True", "capture" }, calls);
            // After notify the message's target is null again.
            Assert.Null(message.getTarget());
        }

        [Fact]
        public void TimerTicksOnHeartbeatsUntilItsRepeatCountThenCompletes()
        {
            var timer = new Timer(0.5f, 3);
            var events = new List<string>();
            timer.add("timer", m => events.Add("timer"));
            timer.add("timerComplete", m => events.Add("complete"));
            timer.start();

            // After 0.6 s one heartbeat gives one tick.
            TestHost.Advance(0.6f);
            Notifier.notify(new Message("heartbeat"));
            Assert.Equal(new[] { "timer" }, events);

            // The next heartbeats, at 2.1 s and 3.1 s, bring the total to exactly 3 ticks and then
            // complete, although 2.1 s already covers four intervals.
            TestHost.Advance(1.5f);
            Notifier.notify(new Message("heartbeat"));
            TestHost.Advance(1f);
            Notifier.notify(new Message("heartbeat"));
            Assert.Equal(new[] { "timer", "timer", "timer", "complete" }, events);
        }

        [Fact]
        public void HeartbeatRelaysOnlyWhileStarted()
        {
            var heartbeat = new Heartbeat();
            int beats = 0;
            heartbeat.add("heartbeat", m => beats++);
            // A heartbeat before start and one after stop are not relayed, so only the one in
            // between counts.
            Notifier.notify(new Message("heartbeat"));
            heartbeat.start();
            TestHost.Advance(2f);
            Notifier.notify(new Message("heartbeat"));
            heartbeat.stop();
            Notifier.notify(new Message("heartbeat"));

            Assert.Equal(1, beats);
            // times holds the 2 s advanced between start and the relayed heartbeat.
            Assert.Equal(2f, heartbeat.times, 3);
        }

        /// <summary>
        /// Step logs its url and completes within load, so the log shows the order in which
        /// LoaderList loads its children.
        /// </summary>
        class Step : ALoaderItem
        {
            readonly List<string> log;

            public Step(string url, List<string> log) : base(url)
            {
                this.log = log;
            }

            public override void load()
            {
                log.Add(url);
                notify(new Message("complete"));
            }
        }

        [Fact]
        public void LoaderListLoadsChildrenInTurnThenCompletes()
        {
            var log = new List<string>();
            var list = new LoaderList();
            list.add("complete", m => log.Add("done"));
            list.addChild(new Step("a", log));
            list.addChild(new Step("b", log));
            list.addChild(new Step("c", log));
            list.load();

            // An empty list completes as soon as it is loaded.
            var empty = new LoaderList();
            empty.add("complete", m => log.Add("empty done"));
            empty.load();

            Assert.Equal(new[] { "a", "b", "c", "done", "empty done" }, log);
        }

        [Fact]
        public void DisplayListFindsChildrenByIndexAndName()
        {
            var list = new DisplayList<DisplayData>();
            var first = new DisplayItem<DisplayData>();
            var second = new DisplayItem<DisplayData>();
            first.setName("drum");
            second.setName("harp");
            list.addChild(first);
            list.addChild(second);

            // getChildIndex returns null past the end, getChildByName returns null for unknown
            // names, and addChild sets the child's parent.
            Assert.Same(second, list.getChildIndex(1));
            Assert.Null(list.getChildIndex(2));
            Assert.Same(second, list.getChildByName("harp"));
            Assert.Null(list.getChildByName("flute"));
            Assert.Same(list, second.getParent());
        }
    }
}
