/*
 * Lets the user download map tiles for an area chosen from the GPS position, a track and
 * waypoints, or a download point, using a chosen renderer and zoom range. PositionUpdated and
 * Download make the same choice of which coordinate source to use: the first shows the matching
 * indicator picture, the second turns it into a latitude/longitude rectangle. Download fills a
 * DownloadData, runs a Downloader behind a progress dialog, and reloads the map set when the
 * Downloader reports it is ready. DataManager is read without null checks, so it must be assigned
 * before Shown, PositionUpdated or a download runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ST.Common.Controls;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Forms;

namespace ST.SYMETRO.Views.SettingsViewTabs
{
    /// <summary>
    /// Settings tab page for map downloads. The six PictureBox fields are indicators placed on top
    /// of each other, and exactly one of them is made visible at a time.
    /// </summary>
    public class MapDownloadTabPage : TabPageCtrl
    {
        private Label downloadPositionLabel;
        private ComboBoxCtrl downloadPositionCombobox;
        private PictureBox currentTrackDownloadImage;
        private PictureBox backgroundTrackDownloadImage;
        private PictureBox currentPositionDownloadImage;
        private PictureBox lastKnownPositionDownloadImage;
        private PictureBox downloadPointDownloadImage;
        private PictureBox wrongActionDownloadImage;
        private Label rendererLabel;
        private ComboBoxCtrl rendererCombobox;
        private Label zoomLabel;
        private ComboBoxCtrl zoomCombobox;
        private CheckBoxCtrl forceDownloadCheckbox;
        private ImageButton downloadButton;

        public MapDownloadTabPage()
        {
            Text = Strings.Map;
            BackColor = Color.White;

            downloadPositionLabel = new Label();
            downloadPositionLabel.Font = PaintResources.MessageBoxFont;
            downloadPositionLabel.Text = Strings.Download_Position_Colon;

            downloadPositionCombobox = new ComboBoxCtrl();
            downloadPositionCombobox.Font = PaintResources.MessageBoxFont;
            // Items are added in the same order as the DownloadPosition enum, so index 0 is
            // CurrentPosition.
            downloadPositionCombobox.Items.Add(new DownloadPositionComboBoxItem(DownloadPosition.CurrentPosition));
            downloadPositionCombobox.Items.Add(new DownloadPositionComboBoxItem(DownloadPosition.Track));
            downloadPositionCombobox.Items.Add(new DownloadPositionComboBoxItem(DownloadPosition.DownloadPoint));
            // The selection is set before the SelectedIndexChanged handler is attached, so
            // construction does not call PositionUpdated while DataManager is still unassigned.
            downloadPositionCombobox.SelectedIndex = 0;
            downloadPositionCombobox.SelectedIndexChanged += (s, e) => PositionUpdated();

            currentTrackDownloadImage = new PictureBox();
            // Each indicator starts hidden until PositionUpdated picks one.
            currentTrackDownloadImage.Image = Properties.Resources.CurrentTrackDownloadImage;
            currentTrackDownloadImage.Visible = false;
            currentTrackDownloadImage.SizeMode = PictureBoxSizeMode.StretchImage;

            backgroundTrackDownloadImage = new PictureBox();
            backgroundTrackDownloadImage.Image = Properties.Resources.BackgroundTrackDownloadImage;
            backgroundTrackDownloadImage.Visible = false;
            backgroundTrackDownloadImage.SizeMode = PictureBoxSizeMode.StretchImage;

            currentPositionDownloadImage = new PictureBox();
            currentPositionDownloadImage.Image = Properties.Resources.CurrentPositionDownloadImage;
            currentPositionDownloadImage.Visible = false;
            currentPositionDownloadImage.SizeMode = PictureBoxSizeMode.StretchImage;

            lastKnownPositionDownloadImage = new PictureBox();
            lastKnownPositionDownloadImage.Image = Properties.Resources.LastKnownPositionDownloadImage;
            lastKnownPositionDownloadImage.Visible = false;
            lastKnownPositionDownloadImage.SizeMode = PictureBoxSizeMode.StretchImage;

            downloadPointDownloadImage = new PictureBox();
            downloadPointDownloadImage.Image = Properties.Resources.DownloadPointDownloadImage;
            downloadPointDownloadImage.Visible = false;
            downloadPointDownloadImage.SizeMode = PictureBoxSizeMode.StretchImage;

            wrongActionDownloadImage = new PictureBox();
            wrongActionDownloadImage.Image = Properties.Resources.WrongActionImage;
            wrongActionDownloadImage.Visible = false;
            wrongActionDownloadImage.SizeMode = PictureBoxSizeMode.StretchImage;

            rendererLabel = new Label();
            rendererLabel.Font = PaintResources.MessageBoxFont;
            rendererLabel.Text = "Renderer:";

            rendererCombobox = new ComboBoxCtrl();
            rendererCombobox.Font = PaintResources.MessageBoxFont;
            // The item order decides what each stored index means: Settings.MapRenderer keeps only
            // the index, so reordering these items changes which provider a saved setting selects.
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.GoogleMaps));
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.GoogleEarth));
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.Mapnik));
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.Osmarender));
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.Cyclemap));
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.Cloudmade1));
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.Cloudmade2));
            rendererCombobox.Items.Add(new MapProviderComboBoxItem(MapProvider.Provider.Cloudmade3));
            // Every change of selection is saved at once. This includes the change made by Shown
            // when it restores the saved index, which writes the same value back.
            rendererCombobox.SelectedIndexChanged += (s, e) => Settings.MapRenderer = rendererCombobox.SelectedIndex;
            zoomLabel = new Label();
            zoomLabel.Font = PaintResources.MessageBoxFont;
            zoomLabel.Text = Strings.Select_Zoom_Colon;

            zoomCombobox = new ComboBoxCtrl();
            zoomCombobox.Font = PaintResources.MessageBoxFont;
            zoomCombobox.Items.Add(new ZoomComboBoxItem(Zoom.Zoom_06_09));
            zoomCombobox.Items.Add(new ZoomComboBoxItem(Zoom.Zoom_10_15));
            zoomCombobox.Items.Add(new ZoomComboBoxItem(Zoom.Zoom_16));
            zoomCombobox.Items.Add(new ZoomComboBoxItem(Zoom.Zoom_17));
            // The default zoom selection is index 1, the 10 to 15 range.
            zoomCombobox.SelectedIndex = 1;

            forceDownloadCheckbox = new CheckBoxCtrl();
            forceDownloadCheckbox.Font = PaintResources.MessageBoxFont;
            forceDownloadCheckbox.Text = Strings.Force;

            downloadButton = new ImageButton();
            downloadButton.NormalImage = Properties.Resources.Button_Normal_140x60;
            downloadButton.PressedImage = Properties.Resources.Button_Pressed_140x60;
            downloadButton.KeyColor = PaintResources.KeyColor;
            downloadButton.Font = PaintResources.MessageBoxFont;
            downloadButton.BackColor = Color.White;
            downloadButton.ForeColor = Color.White;
            downloadButton.Text = Strings.Download;
            // The click handler checks the selections and then starts Download with the chosen
            // zoom.
            downloadButton.Click += new EventHandler(downloadButton_Click);

            Controls.Add(downloadPositionLabel);
            Controls.Add(downloadPositionCombobox);

            Controls.Add(currentTrackDownloadImage);
            Controls.Add(backgroundTrackDownloadImage);
            Controls.Add(currentPositionDownloadImage);
            Controls.Add(lastKnownPositionDownloadImage);
            Controls.Add(downloadPointDownloadImage);
            Controls.Add(wrongActionDownloadImage);

            Controls.Add(rendererLabel);
            Controls.Add(rendererCombobox);
            Controls.Add(zoomLabel);
            Controls.Add(zoomCombobox);
            Controls.Add(forceDownloadCheckbox);
            Controls.Add(downloadButton);
        }

        /// <summary>
        /// Supplies the GPS fix, the current and background tracks and waypoints, and the download
        /// point. Download clears DownloadPoint after a download dialog has been shown.
        /// </summary>
        public DataManager DataManager { get; set; }

        /// <summary>
        /// Called when the page is displayed. It refreshes the indicator for data that may have
        /// changed since the last visit, then selects the renderer saved in Settings.
        /// </summary>
        public override void Shown()
        {
            PositionUpdated();
            rendererCombobox.SelectedIndex = Settings.MapRenderer;
        }

        /// <summary>
        /// Picks the indicator for the selected source using the same priority order as Download,
        /// so the two must be kept in step. For Position, a live fix (both coordinates present)
        /// wins over the last known position. For Track, the current track and waypoints win over
        /// the background ones. If nothing is usable, the wrong-action picture is shown.
        /// </summary>
        public void PositionUpdated()
        {
            DownloadPositionComboBoxItem item = downloadPositionCombobox.SelectedItem as DownloadPositionComboBoxItem;
            if (item.DownloadPosition == DownloadPosition.CurrentPosition)
            {
                if (DataManager.LatitudeFixed != null && DataManager.LongitudeFixed != null)
                    ShowCurrentPositionDownloadImage();
                else if (Settings.LastKnownPosition != null)
                    ShowLastKnownPositionDownloadImage();
                else
                    ShowWrongActionDownloadImage();
            }
            else if (item.DownloadPosition == DownloadPosition.Track)
            {
                // Track and waypoint extents are merged, so either one alone can supply a usable
                // area.
                DownloadBounds cb = new DownloadBounds(DataManager.CurrentTrack, DataManager.CurrentWaypoints);
                DownloadBounds bb = new DownloadBounds(DataManager.BackgroundTrack, DataManager.BackgroundWaypoints);
                if (cb.BoundsAvailable)
                    ShowCurrentTrackDownloadImage();
                else if (bb.BoundsAvailable)
                    ShowBackgroundTrackDownloadImage();
                else
                    ShowWrongActionDownloadImage();
            }
            else if (item.DownloadPosition == DownloadPosition.DownloadPoint)
            {
                if (DataManager.DownloadPoint != null)
                    ShowDownloadPointDownloadImage();
                else
                    ShowWrongActionDownloadImage();
            }
        }

        /// <summary>
        /// Each Show method sets all six indicators explicitly, because they share one location in
        /// OnResize and two visible at once would overlap.
        /// </summary>
        private void ShowCurrentPositionDownloadImage()
        {
            currentTrackDownloadImage.Visible = false;
            backgroundTrackDownloadImage.Visible = false;
            currentPositionDownloadImage.Visible = true;
            lastKnownPositionDownloadImage.Visible = false;
            downloadPointDownloadImage.Visible = false;
            wrongActionDownloadImage.Visible = false;
        }

        private void ShowLastKnownPositionDownloadImage()
        {
            currentTrackDownloadImage.Visible = false;
            backgroundTrackDownloadImage.Visible = false;
            currentPositionDownloadImage.Visible = false;
            lastKnownPositionDownloadImage.Visible = true;
            downloadPointDownloadImage.Visible = false;
            wrongActionDownloadImage.Visible = false;
        }

        private void ShowCurrentTrackDownloadImage()
        {
            currentTrackDownloadImage.Visible = true;
            backgroundTrackDownloadImage.Visible = false;
            currentPositionDownloadImage.Visible = false;
            lastKnownPositionDownloadImage.Visible = false;
            downloadPointDownloadImage.Visible = false;
            wrongActionDownloadImage.Visible = false;
        }

        private void ShowBackgroundTrackDownloadImage()
        {
            currentTrackDownloadImage.Visible = false;
            backgroundTrackDownloadImage.Visible = true;
            currentPositionDownloadImage.Visible = false;
            lastKnownPositionDownloadImage.Visible = false;
            downloadPointDownloadImage.Visible = false;
            wrongActionDownloadImage.Visible = false;
        }

        private void ShowDownloadPointDownloadImage()
        {
            currentTrackDownloadImage.Visible = false;
            backgroundTrackDownloadImage.Visible = false;
            currentPositionDownloadImage.Visible = false;
            lastKnownPositionDownloadImage.Visible = false;
            downloadPointDownloadImage.Visible = true;
            wrongActionDownloadImage.Visible = false;
        }

        private void ShowWrongActionDownloadImage()
        {
            currentTrackDownloadImage.Visible = false;
            backgroundTrackDownloadImage.Visible = false;
            currentPositionDownloadImage.Visible = false;
            lastKnownPositionDownloadImage.Visible = false;
            downloadPointDownloadImage.Visible = false;
            wrongActionDownloadImage.Visible = true;
        }

        /// <summary>
        /// Merges the rectangular extents of a track and a waypoint set into one box. TopLeft is
        /// taken as the maximum latitude with the minimum longitude, and BottomRight as the minimum
        /// latitude with the maximum longitude. Each edge stays null until some source provides it.
        /// </summary>
        private class DownloadBounds
        {
            /// <summary>
            /// Each edge is nullable so that "no data yet" can be told apart from a real coordinate
            /// of 0.
            /// </summary>
            private double? minLat;
            private double? maxLat;
            private double? minLon;
            private double? maxLon;

            public DownloadBounds(Track track, Waypoints waypoints)
            {
                // The track fills the edges first. The waypoints below only widen them or fill in
                // what is still missing.
                if (track.TopLeft != null)
                {
                    maxLat = track.TopLeft.Latitude;
                    minLon = track.TopLeft.Longitude;
                }
                if (track.BottomRight != null)
                {
                    minLat = track.BottomRight.Latitude;
                    maxLon = track.BottomRight.Longitude;
                }
                // Example: track TopLeft (48.2, 11.5) and waypoint TopLeft (48.3, 11.6) give
                // maxLat 48.3 and minLon 11.5, the larger latitude and the smaller longitude.
                if (waypoints.TopLeft != null)
                {
                    if (maxLat == null)
                        maxLat = waypoints.TopLeft.Latitude;
                    else
                        maxLat = Math.Max(maxLat.Value, waypoints.TopLeft.Latitude);
                    if (minLon == null)
                        minLon = waypoints.TopLeft.Longitude;
                    else
                        minLon = Math.Min(minLon.Value, waypoints.TopLeft.Longitude);

                }
                // The same widening applies to the south-east corner: the lower latitude and the
                // higher longitude win.
                if (waypoints.BottomRight != null)
                {
                    if (minLat == null)
                        minLat = waypoints.BottomRight.Latitude;
                    else
                        minLat = Math.Min(minLat.Value, waypoints.BottomRight.Latitude);
                    if (maxLon == null)
                        maxLon = waypoints.BottomRight.Longitude;
                    else
                        maxLon = Math.Max(maxLon.Value, waypoints.BottomRight.Longitude);
                }
            }

            /// <summary>
            /// Returns null unless both north and west edges are known. A new GpsCoordinate is
            /// built on every read.
            /// </summary>
            public GpsCoordinate TopLeft
            {
                get
                {
                    if (maxLat == null || minLon == null)
                        return null;
                    else
                        return new GpsCoordinate(maxLat.Value, minLon.Value);
                }
            }

            /// <summary>
            /// Returns null unless both south and east edges are known.
            /// </summary>
            public GpsCoordinate BottomRight
            {
                get
                {
                    if (minLat == null || maxLon == null)
                        return null;
                    else
                        return new GpsCoordinate(minLat.Value, maxLon.Value);
                }
            }

            /// <summary>
            /// True only when both corners exist. For example, a track with only a TopLeft and no
            /// waypoints gives false.
            /// </summary>
            public bool BoundsAvailable
            {
                get
                {
                    return (TopLeft != null && BottomRight != null);
                }
            }

        }

        /// <summary>
        /// Builds a rectangle where lat1/lon1 is the north-west corner and lat2/lon2 is the
        /// south-east corner. A single point gets ±0.025 degrees around it; for example, a fix at
        /// 48.000, 11.000 gives 48.025/10.975 to 47.975/11.025. Track bounds get a 0.005 degree
        /// margin. If no source is usable, a message is shown and the method returns before any
        /// download starts.
        /// </summary>
        private void Download(MapDownloadTabPage.Zoom zoom)
        {
            // Every branch that goes on to the download assigns all four values. The zero values
            // only stand where a branch returns early.
            double lat1 = 0;
            double lon1 = 0;
            double lat2 = 0;
            double lon2 = 0;

            DownloadPositionComboBoxItem item = downloadPositionCombobox.SelectedItem as DownloadPositionComboBoxItem;
            // This chain repeats PositionUpdated's priority order, so the picture shown matches
            // the area that gets downloaded.
            if (item.DownloadPosition == MapDownloadTabPage.DownloadPosition.CurrentPosition)
            {
                if (DataManager.LatitudeFixed != null && DataManager.LongitudeFixed != null)
                {
                    lat1 = DataManager.LatitudeFixed.Value + 0.025;
                    lon1 = DataManager.LongitudeFixed.Value - 0.025;
                    lat2 = DataManager.LatitudeFixed.Value - 0.025;
                    lon2 = DataManager.LongitudeFixed.Value + 0.025;
                }
                else if (Settings.LastKnownPosition != null)
                {
                    lat1 = Settings.LastKnownPosition.Latitude + 0.025;
                    lon1 = Settings.LastKnownPosition.Longitude - 0.025;
                    lat2 = Settings.LastKnownPosition.Latitude - 0.025;
                    lon2 = Settings.LastKnownPosition.Longitude + 0.025;
                }
                else
                {
                    ShowDownloadNotPossibleDlg();
                    return;
                }
            }
            else if (item.DownloadPosition == MapDownloadTabPage.DownloadPosition.Track)
            {
                DownloadBounds cb = new DownloadBounds(DataManager.CurrentTrack, DataManager.CurrentWaypoints);
                DownloadBounds bb = new DownloadBounds(DataManager.BackgroundTrack, DataManager.BackgroundWaypoints);
                if (cb.BoundsAvailable)
                {
                    // The margin pushes the box outward: north and east edges are raised, south
                    // and west edges are lowered.
                    lat1 = cb.TopLeft.Latitude + 0.005;
                    lon1 = cb.TopLeft.Longitude - 0.005;
                    lat2 = cb.BottomRight.Latitude - 0.005;
                    lon2 = cb.BottomRight.Longitude + 0.005;
                }
                else if (bb.BoundsAvailable)
                {
                    lat1 = bb.TopLeft.Latitude + 0.005;
                    lon1 = bb.TopLeft.Longitude - 0.005;
                    lat2 = bb.BottomRight.Latitude - 0.005;
                    lon2 = bb.BottomRight.Longitude + 0.005;
                }
                else
                {
                    ShowDownloadNotPossibleDlg();
                    return;
                }
            }
            else if (item.DownloadPosition == MapDownloadTabPage.DownloadPosition.DownloadPoint)
            {
                if (DataManager.DownloadPoint != null)
                {
                    lat1 = DataManager.DownloadPoint.Latitude + 0.025;
                    lon1 = DataManager.DownloadPoint.Longitude - 0.025;
                    lat2 = DataManager.DownloadPoint.Latitude - 0.025;
                    lon2 = DataManager.DownloadPoint.Longitude + 0.025;
                }
                else
                {
                    ShowDownloadNotPossibleDlg();
                    return;
                }
            }

            // The wait cursor covers setup. It is set back to default before either dialog opens,
            // on both the failure path and the success path.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            DownloadData d = new DownloadData();
            d.Latitude1 = lat1;
            d.Longitude1 = lon1;
            d.Latitude2 = lat2;
            d.Longitude2 = lon2;
            // The force flag is read from the checkbox at click time and is not saved in Settings.
            d.ForceDownload = forceDownloadCheckbox.Checked;
            d.Folder = Settings.MapCacheDir;
            // Each range option becomes a pair of zoom values; single-level options use the same
            // value for both, for example Zoom_16 gives 16 and 16.
            switch (zoom)
            {
                case Zoom.Zoom_06_09: d.Zoom1 = 6; d.Zoom2 = 9; break;
                case Zoom.Zoom_10_15: d.Zoom1 = 10; d.Zoom2 = 15; break;
                case Zoom.Zoom_16: d.Zoom1 = 16; d.Zoom2 = 16; break;
                case Zoom.Zoom_17: d.Zoom1 = 17; d.Zoom2 = 17; break;
            }
            // The provider comes from the renderer item currently selected, which Shown restores
            // from Settings.
            d.Provider = (rendererCombobox.SelectedItem as MapProviderComboBoxItem).Provider;
            d.Tiles = Program.MapSet.Tiles;

            // The progress and ready handlers are attached before Download is called, so no events
            // are missed once the download starts.
            Downloader downloader = new Downloader(this);

            DownloadProgressForm dpf = new DownloadProgressForm(Program.MainForm, downloader);
            // Forwards done and total counts to the progress dialog.
            downloader.Progress += (s, pea) => dpf.Progress(pea.Done, pea.Total);
            // On completion the dialog shows the status and the counts. The map set is then
            // reloaded so that the newly fetched tiles can be used.
            downloader.Ready += (s, rea) =>
            {
                dpf.Ready(rea.Status, rea.Count, rea.TotalCount);
                Program.MapSet.LoadMaps();
            };

            // A false result is reported to the user as a missing download folder, and no progress
            // dialog is shown.
            if (downloader.Download(d, false) == false)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                new SimpleMessageBox(Program.MainForm, MessageBoxSize.Normal)
                {
                    MessageText = Strings.Download_Folder_Does_Not_Exist_Exclamation_Mark
                }.ShowDialog();
                return;
            }

            // The dialog is reset before it is shown modally. ShowDialog blocks here until the
            // user closes it.
            dpf.Reset();

            System.Windows.Forms.Cursor.Current = Cursors.Default;
            dpf.ShowDialog();

            // The download point is cleared after every download that reached the progress dialog,
            // whichever position source was used. A later Download Point download then needs a new
            // point to be set.
            DataManager.DownloadPoint = null;
        }

        /// <summary>
        /// Shared message for the case where the chosen source has no usable coordinates.
        /// </summary>
        private void ShowDownloadNotPossibleDlg()
        {
            new SimpleMessageBox(Program.MainForm, MessageBoxSize.Normal)
            {
                MessageText = Strings.Download_Not_Possible_Exclamation_Mark
            }.ShowDialog();
        }

        /// <summary>
        /// Starts a download only when both combo boxes have a selection of the expected item type.
        /// Download reads the position selection again itself.
        /// </summary>
        void downloadButton_Click(object sender, EventArgs e)
        {
            DownloadPositionComboBoxItem downloadPositionItem = downloadPositionCombobox.SelectedItem as DownloadPositionComboBoxItem;
            ZoomComboBoxItem zoomItem = zoomCombobox.SelectedItem as ZoomComboBoxItem;
            if (downloadPositionItem != null && zoomItem != null)
                Download(zoomItem.Zoom);
        }

        /// <summary>
        /// Pairs a DownloadPosition value with its localized display text, chosen in the
        /// constructor.
        /// </summary>
        class DownloadPositionComboBoxItem : ComboBoxCtrlItem
        {
            public DownloadPosition DownloadPosition { get; set; }

            public DownloadPositionComboBoxItem(DownloadPosition pos)
            {
                this.DownloadPosition = pos;
                switch (this.DownloadPosition)
                {
                    case DownloadPosition.CurrentPosition: Text = Strings.Position; break;
                    case DownloadPosition.Track: Text = Strings.Track_Comma_Waypoints; break;
                    case DownloadPosition.DownloadPoint: Text = Strings.Download_Point; break;
                }
            }
        }

        /// <summary>
        /// The order matches the items added in the constructor, so SelectedIndex 0 is
        /// CurrentPosition.
        /// </summary>
        enum DownloadPosition
        {
            CurrentPosition,
            Track,
            DownloadPoint
        }

        /// <summary>
        /// Pairs a Zoom option with a fixed English label. Zoom 17 is labelled as producing a lot
        /// of data.
        /// </summary>
        class ZoomComboBoxItem : ComboBoxCtrlItem
        {
            public Zoom Zoom { get; set; }

            public ZoomComboBoxItem(Zoom zoom)
            {
                this.Zoom = zoom;
                switch (this.Zoom)
                {
                    case Zoom.Zoom_06_09: Text = "Zoom 6 - 9"; break;
                    case Zoom.Zoom_10_15: Text = "Zoom 10 - 15"; break;
                    case Zoom.Zoom_16: Text = "Zoom 16"; break;
                    case Zoom.Zoom_17: Text = "Zoom 17 (much data)"; break;
                }
            }
        }

        /// <summary>
        /// Each value becomes a Zoom1/Zoom2 pair in Download's switch.
        /// </summary>
        enum Zoom
        {
            Zoom_06_09,
            Zoom_10_15,
            Zoom_16,
            Zoom_17
        }

        /// <summary>
        /// Shows MapProvider's description for the provider it wraps. Download reads Provider back
        /// from the selected item.
        /// </summary>
        class MapProviderComboBoxItem : ComboBoxCtrlItem
        {
            public MapProvider.Provider Provider { get; set; }
            public MapProviderComboBoxItem(MapProvider.Provider provider)
            {
                Provider = provider;
                Text = MapProvider.ProviderDescription(provider);
            }
        }

        /// <summary>
        /// Uses three fixed layouts: QVGA with a square screen, other QVGA screens, and all other
        /// form factors. In every layout the six indicators share one position, and the checkbox
        /// and the button are anchored to the bottom using ClientSize.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
                {
                    downloadPositionLabel.Size = new Size(this.ClientSize.Width - 20, 20);
                    downloadPositionLabel.Location = new Point(5, 5);

                    downloadPositionCombobox.Size = new Size(220, 25);
                    downloadPositionCombobox.Location = new Point(10, 25);

                    currentTrackDownloadImage.Location = new Point(20, 60);
                    currentTrackDownloadImage.Size = new Size(50, 20);

                    backgroundTrackDownloadImage.Location = new Point(20, 60);
                    backgroundTrackDownloadImage.Size = new Size(50, 20);

                    currentPositionDownloadImage.Location = new Point(20, 60);
                    currentPositionDownloadImage.Size = new Size(50, 20);

                    lastKnownPositionDownloadImage.Location = new Point(20, 60);
                    lastKnownPositionDownloadImage.Size = new Size(50, 20);

                    downloadPointDownloadImage.Location = new Point(20, 60);
                    downloadPointDownloadImage.Size = new Size(50, 20);

                    wrongActionDownloadImage.Location = new Point(20, 60);
                    wrongActionDownloadImage.Size = new Size(50, 20);

                    rendererLabel.Size = new Size(this.ClientSize.Width - 20, 20);
                    rendererLabel.Location = new Point(5, 100);

                    rendererCombobox.Size = new Size(220, 25);
                    rendererCombobox.Location = new Point(10, 120);

                    zoomLabel.Size = new Size(this.ClientSize.Width - 20, 20);
                    zoomLabel.Location = new Point(5, 150);

                    zoomCombobox.Size = new Size(220, 25);
                    zoomCombobox.Location = new Point(10, 170);

                    forceDownloadCheckbox.Size = new Size(160, 20);
                    // The checkbox sits 30 pixels above the bottom edge; for example, a client
                    // height of 240 gives y = 210.
                    forceDownloadCheckbox.Location = new Point(5, this.ClientSize.Height - 15 - 15);

                    downloadButton.Size = new Size(70, 30);
                    // The button is anchored bottom-right with a 10 pixel margin; for example, a
                    // 240 by 240 client area gives (160, 200).
                    downloadButton.Location = new Point(this.ClientSize.Width - downloadButton.Width - 10, this.ClientSize.Height - downloadButton.Height - 10);
                }
                else
                {
                    downloadPositionLabel.Size = new Size(this.ClientSize.Width - 20, 20);
                    downloadPositionLabel.Location = new Point(5, 5);

                    downloadPositionCombobox.Size = new Size(160, 25);
                    downloadPositionCombobox.Location = new Point(10, 25);

                    currentTrackDownloadImage.Location = new Point(20, 60);
                    currentTrackDownloadImage.Size = new Size(50, 20);

                    backgroundTrackDownloadImage.Location = new Point(20, 60);
                    backgroundTrackDownloadImage.Size = new Size(50, 20);

                    currentPositionDownloadImage.Location = new Point(20, 60);
                    currentPositionDownloadImage.Size = new Size(50, 20);

                    lastKnownPositionDownloadImage.Location = new Point(20, 60);
                    lastKnownPositionDownloadImage.Size = new Size(50, 20);

                    downloadPointDownloadImage.Location = new Point(20, 60);
                    downloadPointDownloadImage.Size = new Size(50, 20);

                    wrongActionDownloadImage.Location = new Point(20, 60);
                    wrongActionDownloadImage.Size = new Size(50, 20);

                    rendererLabel.Size = new Size(this.ClientSize.Width - 20, 20);
                    rendererLabel.Location = new Point(5, 100);

                    rendererCombobox.Size = new Size(160, 25);
                    rendererCombobox.Location = new Point(10, 120);

                    zoomLabel.Size = new Size(this.ClientSize.Width - 20, 20);
                    zoomLabel.Location = new Point(5, 150);

                    zoomCombobox.Size = new Size(160, 25);
                    zoomCombobox.Location = new Point(10, 170);

                    forceDownloadCheckbox.Size = new Size(90, 20);
                    forceDownloadCheckbox.Location = new Point(5, this.ClientSize.Height - 15 - 15);

                    downloadButton.Size = new Size(70, 30);
                    downloadButton.Location = new Point(this.ClientSize.Width - downloadButton.Width - 10, this.ClientSize.Height - downloadButton.Height - 10);
                }
            }
            else
            {
                downloadPositionLabel.Size = new Size(this.ClientSize.Width - 20, 30);
                downloadPositionLabel.Location = new Point(5, 10);

                downloadPositionCombobox.Size = new Size(320, 50);
                downloadPositionCombobox.Location = new Point(30, 50);

                // Centres the 100 pixel wide indicators; for example, a width of 480 gives imageX
                // = 190.
                int imageX = (this.ClientSize.Width - 100) / 2;

                currentTrackDownloadImage.Location = new Point(imageX, 110);
                currentTrackDownloadImage.Size = new Size(100, 40);

                backgroundTrackDownloadImage.Location = new Point(imageX, 110);
                backgroundTrackDownloadImage.Size = new Size(100, 40);

                currentPositionDownloadImage.Location = new Point(imageX, 110);
                currentPositionDownloadImage.Size = new Size(100, 40);

                lastKnownPositionDownloadImage.Location = new Point(imageX, 110);
                lastKnownPositionDownloadImage.Size = new Size(100, 40);

                downloadPointDownloadImage.Location = new Point(imageX, 110);
                downloadPointDownloadImage.Size = new Size(100, 40);

                wrongActionDownloadImage.Location = new Point(imageX, 110);
                wrongActionDownloadImage.Size = new Size(100, 40);

                rendererLabel.Size = new Size(this.ClientSize.Width - 20, 30);
                rendererLabel.Location = new Point(5, 200);

                rendererCombobox.Size = new Size(320, 50);
                rendererCombobox.Location = new Point(30, 240);

                zoomLabel.Size = new Size(this.ClientSize.Width - 20, 30);
                zoomLabel.Location = new Point(5, 310);

                zoomCombobox.Size = new Size(320, 50);
                zoomCombobox.Location = new Point(30, 350);

                forceDownloadCheckbox.Size = new Size(180, 40);
                forceDownloadCheckbox.Location = new Point(10, this.ClientSize.Height - 30 - 40);

                downloadButton.Size = new Size(140, 60);
                // With a 480 by 640 client area, the 140 by 60 button lands at (330, 560).
                downloadButton.Location = new Point(this.ClientSize.Width - downloadButton.Width - 10, this.ClientSize.Height - downloadButton.Height - 20);
            }

            // Controls are laid out first, and the base class handles the resize afterwards.
            base.OnResize(e);
        }

    }
}
