/*
 * Tests the saved tracks view: which files it lists and in what order, export to GPX, rename,
 * delete, the info panel, the spin label's picture and a malformed GPX file. Most tests go through
 * WithSavedTrack, which runs the program, records a fresh track or waypoint file with RecordTrack,
 * shows the view and hands the single list item to a callback on the UI thread. Actions are
 * started by raising the view's private list handlers with Helpers.Raise. Each dialog such a
 * handler opens is answered by a Helpers.Answer timer created before the handler is raised.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;
using ST.SYMETRO.Forms;
using ST.SYMETRO.Views;
using Xunit;

namespace STSYMETRO.Tests
{
    public class SavedTracksTests
    {
        /// <summary>
        /// Records a short track with one waypoint into a new LogDir, as the dash does, or only
        /// the waypoint, saved as a waypoint file.
        /// </summary>
        private static void RecordTrack(DataManager dataManager, bool waypointOnly)
        {
            // A new LogDir for each call keeps the recorded file the only one, which
            // WithSavedTrack relies on when it takes the single list item.
            Settings.LogDir = Helpers.TempFolder();
            // An interval of 0 logs every delivered position.
            Settings.LogInterval = 0;
            if (!waypointOnly)
                dataManager.StartTracking();
            for (int i = 0; i < 4; i++)
                Helpers.Deliver(dataManager, 50.0 + i * 0.001, 14.0, 250 + i);
            // The waypoint is added after the four positions, so it has a position to take.
            dataManager.AddWaypoint("Bridge");
            if (waypointOnly)
                dataManager.SaveWaypoints();
            else
                dataManager.StopTracking(true);
        }

        /// <summary>Runs the program with a recorded track in the saved tracks view; act gets the view, its list and the track's item.</summary>
        private static void WithSavedTrack(Action<SavedTracksView, SavedTracksListCtrl, SavedTracksListCtrlItem> act, bool waypointOnly = false)
        {
            Helpers.RunProgram(form =>
            {
                RecordTrack(Helpers.Field<DataManager>(form, "dataManager"), waypointOnly);
                SavedTracksView view = Helpers.Field<SavedTracksView>(form.MainPanel, "savedTracksView");
                // Shown fills the list from LogDir, so it must follow RecordTrack.
                view.Shown();
                SavedTracksListCtrl list = Helpers.Field<SavedTracksListCtrl>(view, "savedTracksCtrl");
                act(view, list, list.Items.Single());
                return true;
            });
        }

        [Fact]
        public void ListHoldsTheTracksOfLogDirNewestFirst()
        {
            SavedTracksView view = new SavedTracksView { DataManager = Helpers.NewDataManager() };
            Track track = new Track();
            track.Add(new TrackItem(new GpsCoordinate(50, 14), 250, 10, DateTime.Now));
            // Both files hold the same track and differ only in the start time passed to
            // SaveToFile.
            GstLog.SaveToFile(Settings.LogDir + "older.gst", track, new LapManager(), new DateTime(2020, 1, 1));
            GstLog.SaveToFile(Settings.LogDir + "newer.gst", track, new LapManager(), new DateTime(2021, 1, 1));
            // A minimal GPX track is expected in the list, while the text file is not.
            File.WriteAllText(Settings.LogDir + "ride.gpx", "<gpx><trk><trkseg><trkpt lat=\"50\" lon=\"14\"/></trkseg></trk></gpx>");
            File.WriteAllText(Settings.LogDir + "notes.txt", "not a track");

            view.Shown();

            string[] names = Helpers.Field<SavedTracksListCtrl>(view, "savedTracksCtrl").Items.Select(item => item.TopText).ToArray();
            // Once sorted, the names must be exactly these three, so notes.txt is left out and the
            // names carry no extensions.
            Assert.Equal(new[] { "newer", "older", "ride" }, names.OrderBy(name => name).ToArray());
            // In the order as listed, the later start time comes first.
            Assert.True(Array.IndexOf(names, "newer") < Array.IndexOf(names, "older"));
        }

        [Fact]
        public void TrackExportedToGpxIsReadBackWithItsPointsElevationsAndWaypoint()
        {
            Settings.GpxLogDir = Helpers.TempFolder();
            string exportFile = null;
            WithSavedTrack((view, list, item) =>
            {
                // The export name is read before exporting; the file is then looked for under
                // GpxLogDir.
                exportFile = item.ExportFile;
                // The message shown after the export is closed through its button handler.
                using (Helpers.Answer<SimpleMessageBox>("btn_Click"))
                    Helpers.Raise(view, "savedTracksCtrl_ExportButtonClick", list, new SavedTracksListCtrlEventArgs { Item = item });
            });

            Track track = new Track();
            Waypoints waypoints = new Waypoints();
            new GpxLogReader().LoadFromFile(Settings.GpxLogDir + exportFile, track, waypoints);
            // The four recorded positions come back as four points, and the waypoint goes into
            // waypoints rather than the track.
            Assert.Equal(4, track.Count);
            // Altitudes were delivered as 250 to 253, and the range leaves one metre on either
            // side.
            Assert.All(track.Cast<TrackItem>(), point => Assert.InRange(point.Altitude.Value, 249.0, 254.0));
            Assert.Equal("Bridge", waypoints.Single().Name);
        }

        [Fact]
        public void RenameMovesTheFileAndRefusesAnEmptyName()
        {
            string[] afterEmpty = null, afterRename = null;
            WithSavedTrack((view, list, item) =>
            {
                // An empty name is entered and the message that follows is closed, and the file
                // must keep its trk_ name.
                using (Helpers.Answer<TextInputForm>("okMenu_Click", form => form.InputText = ""))
                using (Helpers.Answer<SimpleMessageBox>("btn_Click"))
                    Helpers.Raise(view, "savedTracksCtrl_RenameButtonClick", list, new SavedTracksListCtrlEventArgs { Item = item });
                afterEmpty = Directory.GetFiles(Settings.LogDir);
                // A real name renames the file to that name with the .gst extension.
                using (Helpers.Answer<TextInputForm>("okMenu_Click", form => form.InputText = "morning ride"))
                    Helpers.Raise(view, "savedTracksCtrl_RenameButtonClick", list, new SavedTracksListCtrlEventArgs { Item = item });
                afterRename = Directory.GetFiles(Settings.LogDir);
            });

            Assert.StartsWith("trk_", Path.GetFileName(afterEmpty.Single()));
            Assert.Equal("morning ride.gst", Path.GetFileName(afterRename.Single()));
        }

        [Fact]
        public void DeleteAfterYesRemovesTheFileAndWhatItShowedOnTheMap()
        {
            int shown = -1, filesLeft = -1, shownLeft = -1;
            WithSavedTrack((view, list, item) =>
            {
                // Checking the item shows its contents on the map; for a waypoint-only file that
                // is one background waypoint.
                item.Checked = true;
                Helpers.Raise(view, "savedTracksCtrl_ItemChecked", list, new SavedTracksListCtrlEventArgs { Item = item });
                shown = view.DataManager.BackgroundWaypoints.Count;
                // The delete dialog is confirmed through its OK handler.
                using (Helpers.Answer<DeleteTrackDialogForm>("okButton_Click"))
                    Helpers.Raise(view, "savedTracksCtrl_DeleteButtonClick", list, new SavedTracksListCtrlEventArgs { Item = item });
                filesLeft = Directory.GetFiles(Settings.LogDir).Length;
                shownLeft = view.DataManager.BackgroundWaypoints.Count;
            }, true);

            Assert.Equal(1, shown);
            Assert.Equal(0, filesLeft);
            Assert.Equal(0, shownLeft);
        }

        [Fact]
        public void InfoKeepsTheGpxTextWhole()
        {
            int height = 0, below = -1;
            Helpers.RunProgram(form =>
            {
                SavedTrackInfoCtrl info = Helpers.Field<SavedTrackInfoCtrl>(Helpers.Field<SavedTracksView>(form.MainPanel, "savedTracksView"), "savedTrackInfoCtrl");
                // The panel is sized first, then the two-line description is set, then the panel
                // grows by 40 px, so the label must follow a resize made after the text.
                info.Size = new Size(480, 300);
                info.GpxTrackDescription = "Morning ride\nby the river";
                info.Height += 40;
                height = Helpers.Field<Label>(info, "descrLabel2").Height;
                // After growing to 340 px, the label is expected to reach down to 50 px above the
                // bottom of the client area.
                below = info.ClientSize.Height - 50;
                return true;
            });

            Assert.Equal(below, height);
        }

        [Fact]
        public void OnlyAPictureThatIsShownOpensOnATap()
        {
            // Only the first item carries a picture, 40 × 30 px.
            SpinLabelCtrl spin = new SpinLabelCtrl { Size = new Size(480, 50) };
            spin.Items.Add(new SpinLabelCtrlItem { Text = "Waypoint 1/2", Picture = new Bitmap(40, 30) });
            spin.Items.Add(new SpinLabelCtrlItem { Text = "Waypoint 2/2" });
            spin.SelectedIndex = 0;
            int opened = 0;
            spin.PictureClick += delegate { opened++; };
            // Painting onto an off-screen bitmap runs the control's own OnPaint, so each tap is
            // judged against what was just drawn.
            Action paint = () =>
            {
                using (Bitmap screen = new Bitmap(480, 50))
                using (Graphics graphics = Graphics.FromImage(screen))
                    typeof(SpinLabelCtrl).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(spin, new object[] { new PaintEventArgs(graphics, spin.ClientRectangle) });
            };
            // Both taps hit the same point: 70 px from the left and halfway down the 50 px high
            // control.
            Action tapOnThePicture = () => typeof(SpinLabelCtrl).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(spin, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 70, 25, 0) });

            paint();
            tapOnThePicture();
            // The second item has no picture, so once it is selected and painted, the same tap
            // must open nothing.
            spin.SelectedIndex = 1;
            paint();
            tapOnThePicture();

            // Only the tap made while the first item was shown counts.
            Assert.Equal(1, opened);
        }

        [Fact]
        public void MalformedGpxIsReportedNotThrown()
        {
            string file = Helpers.TempFolder() + "broken.gpx";
            File.WriteAllText(file, "<gpx><trk><trkseg>");
            // Only text added to the log after this point is searched, so entries from earlier
            // runs cannot satisfy the test.
            string log = Program.ProgramFolder + "log.txt";
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;

            Track track = new Track();
            // The file ends inside trkseg; loading must return without throwing, leave the track
            // empty and write the exception to the log.
            new GpxLogReader().LoadFromFile(file, track, new Waypoints());

            Assert.Equal(0, track.Count);
            Assert.Contains("Exception during GPX loading", File.ReadAllText(log).Substring((int)before));
        }
    }
}
