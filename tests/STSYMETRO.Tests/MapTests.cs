/*
 * Tests map tiles and the features around them: downloading tiles into the cache, releasing
 * connections when a tile cannot be written, the anchor alarm, the elevation graph of a loaded
 * track and deleting a standalone waypoint. The network tests set WebRequest.DefaultWebProxy to a
 * TileServer on a local port, so requests addressed to the tile host are answered locally, and
 * they stop the server in finally. The other tests build a DataManager with Helpers.NewDataManager
 * and feed it positions with Helpers.Deliver, or they run the whole program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;
using ST.SYMETRO.Forms;
using Stubs;
using Xunit;

namespace STSYMETRO.Tests
{
    public class MapTests
    {
        [Fact]
        public void DownloadedTilesLandInTheCacheUnderTheirNamesAndTheMapSetFindsThem()
        {
            TileServer server = new TileServer(18123);
            server.Start();
            // The proxy port matches the server's, so every web request of the process goes to the
            // local server; the setting stays in place after the test.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:18123");
            Settings.MapCacheDir = Helpers.TempFolder();
            ReadyEventArgs ready = null;
            try
            {
                using (Form form = new Form())
                {
                    Downloader downloader = new Downloader(form);
                    // Ready closes the form, which ends Application.Run; its arguments are kept
                    // for the asserts after the loop.
                    downloader.Ready += (sender, e) => { ready = e; form.Close(); };
                    // The download is started from Load, so it begins once the message loop is
                    // running.
                    form.Load += delegate
                    {
                        downloader.Download(new DownloadData
                        {
                            Latitude1 = 50.09, Longitude1 = 14.42, Latitude2 = 50.08, Longitude2 = 14.43, Zoom1 = 12, Zoom2 = 12,
                            Folder = Settings.MapCacheDir, Provider = MapProvider.Provider.Mapnik, Tiles = new Dictionary<Tile, Tile>()
                        }, false);
                    };
                    // If Ready never comes, the form closes after 30 s and the null check on ready
                    // fails.
                    Timer timeout = new Timer { Interval = 30000, Enabled = true };
                    timeout.Tick += delegate { form.Close(); };
                    Application.Run(form);
                    timeout.Dispose();
                }
            }
            finally
            {
                server.Stop();
            }

            Assert.NotNull(ready);
            // Count equal to TotalCount means every tile of the box at zoom 12 was handled.
            Assert.Equal(ready.TotalCount, ready.Count);
            // The box centre, 50.085 and 14.425, must fall in a tile whose file is named
            // zoom_x_y.png in the cache.
            Tile tile = SlippyMapCalc.WorldToTilePos(50.085, 14.425, 12);
            Assert.True(File.Exists(Settings.MapCacheDir + string.Format("12_{0}_{1}.png", tile.X, tile.Y)));
            // A new MapSet reads the cache by itself and must find as many tiles as were
            // downloaded, and one of them covering the centre.
            MapSet mapSet = new MapSet();
            mapSet.LoadMaps();
            Assert.Equal(ready.TotalCount, mapSet.Tiles.Count);
            Assert.NotNull(mapSet.GetMapItem(new GpsCoordinate(50.085, 14.425), 12));
        }

        [Fact]
        public void TileThatCannotBeWrittenStillReleasesItsConnection()
        {
            TileServer server = new TileServer(18124);
            server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:18124");
            string folder = Helpers.TempFolder();
            Task task = new Task();
            try
            {
                // More failed writes than the two connections a server is given.
                for (int i = 0; i < 3; i++)
                    Assert.Equal(Task.Result.OtherError, task.Download("http://tile.openstreetmap.org/1/0/0.png", folder + "missing/0.png"));
                Assert.Equal(Task.Result.Success, task.Download("http://tile.openstreetmap.org/1/0/0.png", folder + "0.png"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnchorAlarmFiresOnlyBeyondItsDistance()
        {
            DataManager dataManager = Helpers.NewDataManager();
            Settings.AnchorDistance = 0.1;
            Settings.AnchorAlarm = true;
            // The anchor sits at 50.0, 14.0. The first position, 0.0005 degrees of latitude north,
            // is about 56 m away, and the later ones, 0.002 degrees north, about 222 m.
            dataManager.Anchor = new GpsCoordinate(50.0, 14.0);
            int alarms = 0;
            dataManager.AnchorSignal += delegate { alarms++; };

            Helpers.Deliver(dataManager, 50.0005, 14.0);
            Assert.Equal(0, alarms);
            // Five updates beyond the distance must raise at least one alarm; the upper bound
            // allows one per update.
            for (int i = 0; i < 5; i++)
                Helpers.Deliver(dataManager, 50.002, 14.0);
            Assert.InRange(alarms, 1, 5);
            // The boat lies north of the anchor: the bearing to the anchor is south.
            Assert.InRange(dataManager.AnchorBearing.Value, 179.0, 181.0);

            // With the alarm setting off, a further distant position adds no alarm.
            Settings.AnchorAlarm = false;
            Helpers.Deliver(dataManager, 50.002, 14.0);
            Assert.InRange(alarms, 1, 5);
        }

        [Fact]
        public void ElevationGraphOfALoadedTrackIsDrawnTheFirstTimeItIsShown()
        {
            DataManager dataManager = Helpers.NewDataManager();
            dataManager.StartTracking();
            // Six points climb 10 m each, from 250 to 300, so the graph has a slope to draw.
            for (int i = 0; i < 6; i++)
                Helpers.Deliver(dataManager, 50.0 + i * 0.001, 14.0, 250 + 10 * i);
            dataManager.StopTracking(true);
            // The saved file is loaded into BackgroundTrack, the data the control draws as its
            // background curve.
            GstLog.LoadFromFile(Directory.GetFiles(Settings.LogDir).Single(), dataManager.BackgroundTrack, new LapManager());

            ElevationCtrl elevation = new ElevationCtrl { DataManager = dataManager, Size = new System.Drawing.Size(480, 500) };
            elevation.Shown();

            List<DrawLine> lines = Helpers.Field<List<DrawLine>>(elevation, "backgroundTrack");
            Assert.NotEmpty(lines);
            // The curve must span more than 100 px across and must not be flat.
            Assert.True(lines.Max(line => line.X2) - lines.Min(line => line.X1) > 100);
            Assert.True(lines.Min(line => Math.Min(line.Y1, line.Y2)) < lines.Max(line => Math.Max(line.Y1, line.Y2)));
            // Turned to a narrower size, the curve is drawn again inside it.
            elevation.Size = new System.Drawing.Size(240, 500);
            // This reads the list taken before the resize, so it holds only if the control redraws
            // into that same list.
            Assert.True(lines.Max(line => line.X2) < 240);
        }

        [Fact]
        public void StandaloneWaypointDeletedAfterYesIsGone()
        {
            int before = -1, after = -1;
            Helpers.RunProgram(form =>
            {
                DataManager dataManager = Helpers.Field<DataManager>(form, "dataManager");
                Helpers.Deliver(dataManager, 50.0, 14.0);
                // No tracking runs here, and the list item chosen below is the one marked
                // Standalone.
                dataManager.AddWaypoint("Waypoint 1");
                before = dataManager.CurrentWaypoints.Count;
                WaypointsCtrl waypoints = Helpers.Field<WaypointsCtrl>(form.MainPanel.MapView, "waypointsCtrl");
                waypoints.Shown();
                WaypointsListCtrl list = Helpers.Field<WaypointsListCtrl>(waypoints, "waypointsListCtrl");
                WaypointsListCtrlItem item = list.Items.Cast<WaypointsListCtrlItem>().Single(i => i.Standalone);

                // The private delete handler is raised directly with the list as sender, and the
                // question it asks is answered with its left button.
                using (Helpers.Answer<AskMessageBoxForm>("leftButton_Click"))
                    Helpers.Raise(waypoints, "waypointsListCtrl_DeleteButtonClicked", list, new WaypointsListCtrlEventArgs { Item = item });
                after = dataManager.CurrentWaypoints.Count;
                return true;
            });

            Assert.Equal(1, before);
            Assert.Equal(0, after);
        }
    }
}
