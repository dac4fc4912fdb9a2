/*
 * Tests how a ModeProxy switches between registered modes and routes input and Update calls to
 * whichever mode is current. Each test mode writes every overridden callback it receives into its
 * own list, so the assertions compare the exact order of Enter, Leave, input, Update and Dispose
 * calls per mode. The first test covers a full switch, a repeated switch to the same mode and
 * disposal of one mode. The second checks that input is dropped before any mode is set, and that
 * disposing the proxy disposes the current mode without a Leave.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Seltalia.MogreUtil.Application;
using Xunit;

namespace Seltalia.Tests.MogreUtil
{
    public class ModeProxyTests
    {
        /// <summary>
        /// Abstract so that ModeA and ModeB differ only by type; the proxy selects modes by type in
        /// SetMode, Exists and DisposeMode, so two distinct subclasses are needed to register two
        /// modes.
        /// </summary>
        abstract class RecordingMode : Mode
        {
            /// <summary>
            /// Each entry is the callback name plus its key argument, e.g. a MouseMove with dX 3
            /// and dY -2 records "MouseMove 3,-2".
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            protected RecordingMode(ModeProxy proxy) : base(proxy) { }
            protected override void Enter() { Calls.Add("Enter"); }
            protected override void Leave() { Calls.Add("Leave"); }
            public override void KeyDown(KeyEventArgs e) { Calls.Add("KeyDown " + e.KeyCode); }
            public override void KeyPress(KeyPressEventArgs e) { Calls.Add("KeyPress " + e.KeyChar); }
            public override void MouseMove(MouseEventArgs e, int dX, int dY) { Calls.Add("MouseMove " + dX + "," + dY); }
            public override void MouseDown(MouseEventArgs e) { Calls.Add("MouseDown " + e.Button); }
            public override void Update(long time) { Calls.Add("Update " + time); }
            public override void Dispose() { Calls.Add("Dispose"); }
        }
        class ModeA : RecordingMode { public ModeA(ModeProxy p) : base(p) { } }
        class ModeB : RecordingMode { public ModeB(ModeProxy p) : base(p) { } }

        [Fact]
        public void SwitchesModesAndForwardsInputToTheCurrentOne()
        {
            var proxy = new ModeProxy();
            var a = new ModeA(proxy);
            var b = new ModeB(proxy);
            proxy.AddMode(a);
            proxy.AddMode(b);

            proxy.SetMode<ModeA>();
            Assert.Same(a, proxy.CurrentMode);
            proxy.KeyDown(new KeyEventArgs(Keys.W));
            proxy.Update(16);

            proxy.SetMode<ModeB>();
            Assert.Same(b, proxy.CurrentMode);
            // The event's own coordinates (5, 7) are not recorded; only the deltas 3 and -2 passed
            // alongside it appear in b.Calls.
            proxy.MouseMove(new MouseEventArgs(MouseButtons.None, 0, 5, 7, 0), 3, -2);
            proxy.MouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 7, 0));
            proxy.KeyPress(new KeyPressEventArgs('x'));
            proxy.Update(20);

            // a ends with Leave from the switch to B and gets nothing after it, so the later input
            // reached only b.
            Assert.Equal(new[] { "Enter", "KeyDown W", "Update 16", "Leave" }, a.Calls);
            Assert.Equal(new[] { "Enter", "MouseMove 3,-2", "MouseDown Left", "KeyPress x", "Update 20" }, b.Calls);

            // switching to the current mode again calls neither Leave nor Enter
            proxy.SetMode(typeof(ModeB));
            Assert.Equal(5, b.Calls.Count);

            // Disposing the current mode calls its Leave, then its Dispose, and clears
            // CurrentMode; GetRange(5, 2) reads the two entries after the five recorded earlier.
            proxy.DisposeMode<ModeB>();
            Assert.Null(proxy.CurrentMode);
            Assert.Equal(new[] { "Leave", "Dispose" }, b.Calls.GetRange(5, 2));
            Assert.False(proxy.Exists<ModeB>());
            // The disposed mode is no longer registered, so TrySetMode returns false.
            Assert.False(proxy.TrySetMode<ModeB>());
        }

        [Fact]
        public void WithoutCurrentModeInputGoesNowhere()
        {
            var proxy = new ModeProxy();
            var a = new ModeA(proxy);
            proxy.AddMode(a);
            // Adding a mode does not enter it, so with no current mode the KeyDown and Update are
            // dropped.
            proxy.KeyDown(new KeyEventArgs(Keys.A));
            proxy.Update(10);
            Assert.Empty(a.Calls);

            Assert.True(proxy.TrySetMode<ModeA>());
            // a is already current after TrySetMode, so this call adds nothing to a.Calls.
            proxy.SetMode<ModeA>(false);
            proxy.Dispose();
            Assert.Null(proxy.CurrentMode);
            Assert.Equal(new[] { "Enter", "Dispose" }, a.Calls);
        }
    }
}
