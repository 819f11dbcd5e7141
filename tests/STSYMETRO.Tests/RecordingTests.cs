/*
 * Tests recording: positions replayed from an NMEA file reaching the dash, a run with two laps and
 * a waypoint saved and loaded back, the draft file kept or removed on stop, waypoints refused
 * without a position, and a leftover draft turned into a track at start. Most tests use
 * Helpers.NewDataManager, which points LogDir at a fresh folder and logs every update. They read
 * back what it writes with GstLog.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ST.Common.Controls;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;
using Xunit;

namespace STSYMETRO.Tests
{
    public class RecordingTests
    {
        [Fact]
        public void ReplayedPositionsReachTheDash()
        {
            // The three sentences give the position, the altitude and the DOP values. The RMC
            // latitude 5005.2800 N is 50 degrees and 5.28 minutes, which is 50.088, and its 5.40
            // knots is 10.0 km/h.
            string nmea = Path.Combine(Helpers.TempFolder(), "walk.nmea");
            File.WriteAllLines(nmea, new[]
            {
                Helpers.Nmea("GPRMC,101500.00,A,5005.2800,N,01425.2420,E,5.40,30.0,141226,,,A"),
                Helpers.Nmea("GPGGA,101500.00,5005.2800,N,01425.2420,E,1,07,1.2,240.0,M,45.3,M,,"),
                Helpers.Nmea("GPGSA,A,3,02,05,09,12,15,21,25,,,,,,2.1,1.2,1.7"),
            });
            // The variable is set before the program starts so the run picks up this file, and it
            // is cleared in finally so later runs are not affected.
            Environment.SetEnvironmentVariable("GPS_NMEA_FILE", nmea);
            string lat = null, speed = null;
            try
            {
                Helpers.RunProgram(form =>
                {
                    // The labels are read on every tick; the values kept are those of the tick on
                    // which Speed first has a value.
                    lat = Helpers.Field<AlignLabel>(form.MainPanel.DashView, "latLabel").Text;
                    speed = Helpers.Field<DashCtrl>(form.MainPanel.DashView, "speed").DisplayText;
                    return Helpers.Field<DataManager>(form, "dataManager").Speed != null;
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("GPS_NMEA_FILE", null);
            }

            Assert.Contains("50.088", lat);
            Assert.Equal("10.0", speed);
        }

        [Fact]
        public void RecordedTrackWithLapsIsSavedAndLoadedBack()
        {
            DataManager dataManager = Helpers.NewDataManager();
            dataManager.StartTracking();
            for (int i = 0; i < 4; i++)
                Helpers.Deliver(dataManager, 50.0 + i * 0.001, 14.0, 250 + i);
            // NextLap between the two halves splits the run into the two laps checked below.
            dataManager.NextLap();
            Assert.True(dataManager.AddWaypoint("Waypoint 1"));
            for (int i = 4; i < 8; i++)
                Helpers.Deliver(dataManager, 50.0 + i * 0.001, 14.0, 250 - i);
            dataManager.StopTracking(true);

            string[] files = Directory.GetFiles(Settings.LogDir);
            Assert.Single(files);
            Assert.StartsWith("trk_", Path.GetFileName(files[0]));
            Track track = new Track();
            LapManager laps = new LapManager();
            Assert.True(GstLog.LoadFromFile(files[0], track, laps));
            // Eight delivered positions plus the waypoint item make 9.
            Assert.Equal(9, track.Count);
            Assert.Equal("Waypoint 1", track.Cast<TrackItem>().Single(item => item.IsWaypoint).Description);
            Assert.Equal(2, laps.Count);
            // The smoothed positions trail the delivered ones, so the track is shorter than 0.78 km.
            Assert.InRange(track.Distance, 0.3, 0.78);
            Assert.True(laps[0].Distance > 0 && laps[1].Distance > 0);
            // Together the laps must cover at least 0.2 km and no more than the whole track.
            Assert.InRange(laps[0].Distance + laps[1].Distance, 0.2, track.Distance);
            // An item with a speed but no position is no place of the highest speed.
            track.Add(new TrackItem(null, null, 99.0, DateTime.Now));
            Assert.NotNull(track.MaxSpeedCoord);
        }

        [Fact]
        public void StopRemovesTheDraftUnlessTheTrackCouldNotBeWritten()
        {
            DataManager dataManager = Helpers.NewDataManager();
            dataManager.StartTracking();
            Helpers.Deliver(dataManager, 50.0, 14.0);
            File.WriteAllText(Settings.LogDir + "_draft.gst", "");
            // Stopping without saving leaves the folder empty: no track and no draft.
            dataManager.StopTracking(false);

            Assert.Empty(Directory.GetFiles(Settings.LogDir));

            // Folders stand where the track files of the next seconds would go.
            for (int s = 0; s < 5; s++)
                Directory.CreateDirectory(Settings.LogDir + "trk_" + DateTime.Now.AddSeconds(s).ToString("yyyy_MM_dd_HH_mm_ss", System.Globalization.CultureInfo.InvariantCulture) + ".gst");
            // With every trk_ name of the next five seconds taken by a folder, the track cannot be
            // saved, and the draft must survive as the only copy.
            dataManager.StartTracking();
            Helpers.Deliver(dataManager, 50.0, 14.0);
            File.WriteAllText(Settings.LogDir + "_draft.gst", "");
            dataManager.StopTracking(true);

            Assert.True(File.Exists(Settings.LogDir + "_draft.gst"));
        }

        [Fact]
        public void WaypointWithoutAFixIsRefusedAndWithOneIsKeptStandalone()
        {
            DataManager dataManager = Helpers.NewDataManager();
            // No position has been delivered yet, so the waypoint is refused.
            Assert.False(dataManager.AddWaypoint("Waypoint 1"));
            Assert.Empty(dataManager.CurrentWaypoints);

            // A fix that comes without its DOP is still a fix.
            Helpers.Deliver(dataManager, 50.0, 14.0, dop: false);
            Assert.True(dataManager.AddWaypoint("Waypoint 2"));
            // SaveWaypoints writes a wpt_ file into LogDir, which is found below by that pattern.
            dataManager.SaveWaypoints();

            Waypoints saved = new Waypoints();
            Assert.True(GstLog.LoadFromFile(Directory.GetFiles(Settings.LogDir, "wpt_*.gst").Single(), saved));
            Assert.Equal("Waypoint 2", saved.Cast<Waypoint>().Single().Name);
        }

        [Fact]
        public void DraftLeftByAKilledRunBecomesATrackAtStart()
        {
            Settings.LogDir = Helpers.TempFolder();
            File.WriteAllText(Settings.LogDir + "_draft.gst", "draft");

            // The private start-up check is called directly, without running the program.
            typeof(Program).GetMethod("CheckUnsavedTrack", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            string track = Directory.GetFiles(Settings.LogDir).Single();
            Assert.StartsWith("trk_", Path.GetFileName(track));
            // The new track carries the draft's content unchanged.
            Assert.Equal("draft", File.ReadAllText(track));
        }
    }
}
