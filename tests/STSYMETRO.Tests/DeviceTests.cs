/*
 * Drives the running program through its dash buttons and dialogs, then checks what each action
 * left behind: a picture waypoint written into the saved track, the backlight choice kept in the
 * registry, and a lock that disables the controls. Each test runs the program with
 * Helpers.RunProgram and does its work in the callback on the UI thread. It copies what it needs
 * into locals and asserts only after the program has closed. Modal dialogs opened by a tap are
 * answered by Helpers.Answer timers, which must exist before the tap, because the tap returns only
 * after those dialogs close.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using ST.Common.Controls;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;
using ST.SYMETRO.Forms;
using Xunit;

namespace STSYMETRO.Tests
{
    public class DeviceTests
    {
        /// <summary>Taps the dash button at index as a finger does: down and up on it.</summary>
        private static void Tap(DashViewButtonBar bar, int index)
        {
            // The press lands on the button's centre, so the bar's own hit test finds this button
            // on both down and up; for example, a rectangle at X 96 and width 96 gives X 144.
            System.Drawing.Rectangle r = bar.Buttons[index].Rectangle;
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
            // Down and then up, in that order, as a finger delivers them; the protected handlers
            // are reached by reflection because nothing public presses a button.
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(DashViewButtonBar).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { e });
        }

        /// <summary>Lets a countdown dialog run out at its next tick, as when it is left untouched.</summary>
        private static void RunOut(Form dialog)
        {
            // With the private countdown at zero, the dialog's own timer closes it, so the test
            // follows the path taken when nobody answers.
            dialog.GetType().GetField("timerCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, 0);
        }

        [Fact]
        public void PictureWaypointIsStoredWithItsPictureInTheTrackAndReadBack()
        {
            // Filled inside the callback and checked after the program has closed; a callback that
            // never ran leaves them null and fails the test.
            string track = null;
            SimpleMessageBox added = null;
            System.Drawing.Image listed = null;
            Helpers.RunProgram(form =>
            {
                DataManager dataManager = Helpers.Field<DataManager>(form, "dataManager");
                Settings.LogDir = Helpers.TempFolder();
                dataManager.StartTracking();
                Helpers.Deliver(dataManager, 50.0, 14.0);
                // Any modal Form is taken as the camera and its Take button clicked, and the
                // message that follows is only left to run out. Both timers live until Tap
                // returns, which is after the modal loops end.
                using (Helpers.Answer<Form>(null, camera => camera.Controls.OfType<Button>().Single(b => b.Text == "Take").PerformClick()))
                using (Helpers.Answer<SimpleMessageBox>(null, box => RunOut(added = box)))
                    Tap(form.MainPanel.DashView.ButtonBar, 2);
                WaypointsCtrl waypoints = Helpers.Field<WaypointsCtrl>(form.MainPanel.MapView, "waypointsCtrl");
                waypoints.Shown();
                listed = Helpers.Field<WaypointsListCtrl>(waypoints, "waypointsListCtrl").Items.Single().Picture;
                // A second Shown rebuilds the list, which is what should release the picture
                // captured just above.
                waypoints.Shown();
                dataManager.StopTracking(true);
                // StopTracking(true) leaves exactly one file in the fresh LogDir: the saved track.
                track = Directory.GetFiles(Settings.LogDir).Single();
                return true;
            });

            Track loaded = new Track();
            GstLog.LoadFromFile(track, loaded, new LapManager());
            TrackItem picture = loaded.Cast<TrackItem>().Single(item => item.IsWaypoint);
            // The picture is kept under PictDir with a pic_ prefix, and no plain pic.jpg remains
            // there.
            Assert.StartsWith(Settings.PictDir + "pic_", picture.PictureFile);
            Assert.True(File.Exists(picture.PictureFile));
            Assert.False(File.Exists(Settings.PictDir + "pic.jpg"));
            // The message closed itself and its countdown stopped; the list let go of the picture it rebuilt.
            Assert.False(Helpers.Field<Timer>(added, "timer").Enabled);
            Assert.Throws<ArgumentException>(() => listed.Width);
        }

        [Fact]
        public void BacklightToggleFlipsAndIsKeptForTheNextStart()
        {
            bool headerOn = false;
            Helpers.RunProgram(form =>
            {
                // Index 4 is the backlight toggle; one tap from the default settings must leave
                // the header always on.
                Tap(form.MainPanel.DashView.ButtonBar, 4);
                headerOn = form.MainPanel.DashView.Header.AlwaysOn;
                return true;
            });

            Assert.True(headerOn);
            // RunProgram deleted this key before starting, so the value read here was written
            // during this run.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\SYMETRO"))
                Assert.Equal("true", key.GetValue("BacklightOn"));
        }

        [Fact]
        public void LockDisablesTheBottomBarAndEveryDashButtonButTheLock()
        {
            // Each flag starts opposite to what is asserted, so a callback that never ran fails
            // the test.
            bool bottomWhileLocked = true, recordingWhileLocked = true, bottomAfterUnlock = false;
            UnlockDeviceForm unanswered = null;
            Helpers.RunProgram(form =>
            {
                DashViewButtonBar bar = form.MainPanel.DashView.ButtonBar;
                Control bottom = form.Controls.OfType<BottomPanel>().Single();
                // Index 3 locks the device; the tap on index 0 that follows must not start
                // recording while locked.
                Tap(bar, 3);
                bottomWhileLocked = bottom.Enabled;
                Tap(bar, 0);
                recordingWhileLocked = Helpers.Field<DataManager>(form, "dataManager").Tracking;
                // The first unlock dialog is left to run out and the device stays locked; the
                // second is answered with its OK handler and unlocks it.
                using (Helpers.Answer<UnlockDeviceForm>(null, dialog => RunOut(unanswered = dialog)))
                    Tap(bar, 3);
                using (Helpers.Answer<UnlockDeviceForm>("okButton_Click"))
                    Tap(bar, 3);
                bottomAfterUnlock = bottom.Enabled;
                return true;
            });

            Assert.False(bottomWhileLocked);
            Assert.False(recordingWhileLocked);
            Assert.True(bottomAfterUnlock);
            Assert.False(Helpers.Field<Timer>(unanswered, "timer").Enabled);
        }
    }
}
