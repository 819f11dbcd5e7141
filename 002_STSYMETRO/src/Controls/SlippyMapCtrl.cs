/*
 * Draws a panning, zooming map centred on a GPS coordinate, and overlays the current track, a
 * background track, waypoints, markers, a distance scale, crosshair lines and map buttons. Two
 * fields drive everything: centerCoord and zoom. LoadImageMatrix loads map tiles into mapMatrix
 * for them and sets mapImageNeedUpdate. CalculateTopLeftBottomRight turns them into the visible
 * geographic bounds, and the two Calculate*Track methods use those bounds to project coordinates
 * into pixel lists. Callers repeat one order: set the centre, load the matrix, compute the bounds,
 * recompute the tracks, then Invalidate. OnPaint draws into a double buffer, and during a drag it
 * only shifts a cached snapshot until OnMouseUp commits the new centre.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using System.Drawing;
using System.Drawing.Imaging;
using ST.SYMETRO.Properties;
using ST.Common.Helpers;

namespace ST.SYMETRO.Controls
{
    /// <summary>
    /// Slippy map control
    /// </summary>
    public class SlippyMapCtrl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Min zoom value
        /// </summary>
        private const int minZoom = 6;

        /// <summary>
        /// Max zoom value
        /// </summary>
        private const int maxZoom = 18;

        /// <summary>
        /// Double buffering helper
        /// </summary>
        DoubleBufferingHelper dbh = new DoubleBufferingHelper();

        /// <summary>
        /// Current zoom
        /// </summary>
        private int zoom = 12;

        /// <summary>
        /// Green flag image
        /// </summary>
        private Image greenFlagImage = Resources.GreenFlag;

        /// <summary>
        /// Blue flag image
        /// </summary>
        private Image blueFlagImage = Resources.BlueFlag;

        /// <summary>
        /// Black white flag image
        /// </summary>
        private Image blackWhiteFlagImage = Resources.BlackWhiteFlag;

        /// <summary>
        /// Download point image
        /// </summary>
        private Image downloadPointImage = Resources.DownloadArrow;

        /// <summary>
        /// Current position image
        /// </summary>
        private Image currentPositionImage = Resources.CurrentPosition;

        /// <summary>
        /// Last known position image
        /// </summary>
        private Image lastKnownPositionImage = Resources.LastKnownPosition;

        /// <summary>
        /// Anchor image
        /// </summary>
        private Image anchorImage = Resources.Anchor;

        /// <summary>
        /// Map matrix
        /// </summary>
        private MapMatrix mapMatrix = new MapMatrix();

        /// <summary>
        /// Center coordinate
        /// </summary>
        private GpsCoordinate centerCoord;

        /// <summary>
        /// Moving image
        /// </summary>
        private Image movingImage;

        /// <summary>
        /// If mouse is moving
        /// </summary>
        private bool mouseMoving;

        /// <summary>
        /// If mouse is down
        /// </summary>
        private bool mouseDown;

        /// <summary>
        /// Mouse down point
        /// </summary>
        private Point mouseDownPt = Point.Empty;

        /// <summary>
        /// Mouse moved by X axis
        /// </summary>
        private int mouseMovedX;

        /// <summary>
        /// Mouse moved by Y axis
        /// </summary>
        private int mouseMovedY;

        /// <summary>
        /// Map image
        /// </summary>
        private Image mapImage;

        /// <summary>
        /// If map image needs update
        /// </summary>
        private bool mapImageNeedUpdate;

        /// <summary>
        /// Top left point
        /// </summary>
        private GpsCoordinate topLeft;

        /// <summary>
        /// Bottom right point
        /// </summary>
        private GpsCoordinate bottomRight;

        /// <summary>
        /// Current track
        /// </summary>
        private List<DrawLine> currentTrack = new List<DrawLine>();

        /// <summary>
        /// Background track
        /// </summary>
        private List<DrawLine> backgroundTrack = new List<DrawLine>();

        /// <summary>
        /// Current waypoints
        /// </summary>
        private List<NamedDrawPoint> currentWaypoints = new List<NamedDrawPoint>();

        /// <summary>
        /// Background waypoints
        /// </summary>
        private List<NamedDrawPoint> backgroundWaypoints = new List<NamedDrawPoint>();

        /// <summary>
        /// Current track start position
        /// </summary>
        private DrawPoint currentTrackStartPosition;

        /// <summary>
        /// Current track current position
        /// </summary>
        private DrawPoint currentTrackCurrentPosition;

        /// <summary>
        /// Current track last known position
        /// </summary>
        private DrawPoint currentTrackLastKnownPosition;

        /// <summary>
        /// Background track start position
        /// </summary>
        private DrawPoint backgroundTrackStartPosition;

        /// <summary>
        /// Background track finish position
        /// </summary>
        private DrawPoint backgroundTrackFinishPosition;

        /// <summary>
        /// Map buttons
        /// </summary>
        private MapButtons mapButtons;

        /// <summary>
        /// Image attributes
        /// </summary>
        private ImageAttributes imageAttr;

        /// <summary>
        /// Scales
        /// </summary>
        private List<double> scales = new List<double>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SlippyMapCtrl()
        {
            // Marker images are drawn through this ImageAttributes. SetColorKey with the same low
            // and high colour makes exactly PaintResources.KeyColor transparent, so the bitmaps
            // show no rectangular background over the map.
            imageAttr = new ImageAttributes();
            imageAttr.SetColorKey(PaintResources.KeyColor, PaintResources.KeyColor);

            // Get zoom from settings
            zoom = Settings.MapZoom;

            // Add scales
            scales.Add(0.01);
            // Candidate scale-bar lengths in ascending 1-2-5 steps, read as kilometres in metric
            // mode and as miles otherwise. DrawScale walks them in this order and stops at the
            // first one whose bar length in pixels falls inside its allowed range, so the order of
            // these Add calls matters.
            scales.Add(0.02);
            scales.Add(0.05);
            scales.Add(0.1);
            scales.Add(0.2);
            scales.Add(0.5);
            scales.Add(1);
            scales.Add(2);
            scales.Add(5);
            scales.Add(10);
            scales.Add(20);
            scales.Add(50);
            scales.Add(100);
            scales.Add(200);
            scales.Add(500);
            scales.Add(1000);
            scales.Add(2000);
            scales.Add(5000);

            // Map buttons
            mapButtons = new MapButtons(this);
        }

        /// <summary>
        /// Data manager
        /// </summary>
        public DataManager DataManager
        {
            // Assign this before calling PositionUpdated, Shown, any button handler or painting
            // with a valid centre. Those members read DataManager without checking it for null.
            get;
            set;
        }

        /// <summary>
        /// Map set
        /// </summary>
        public MapSet MapSet
        {
            // The map set lives inside mapMatrix. The control reads it for zoom factors in
            // CalculateTopLeftBottomRight and OnMouseUp, and calls UnloadAll on it when the zoom
            // changes.
            get { return mapMatrix.MapSet; }
            set { mapMatrix.MapSet = value; }
        }

        /// <summary>
        /// If zoom in available
        /// </summary>
        public bool ZoomInAvailable
        {
            // The zoom stays within minZoom..maxZoom (6..18), so zooming in is offered only while
            // at least one level remains above the current one.
            get { return zoom < maxZoom; }
        }

        /// <summary>
        /// If zoom out available
        /// </summary>
        public bool ZoomOutAvailable
        {
            // Mirrors ZoomInAvailable: true for zoom 7..18 and false at 6, the floor that
            // ZoomOutButtonClick also enforces.
            get { return zoom > minZoom; }
        }

        /// <summary>
        /// Position updated
        /// </summary>
        public void PositionUpdated()
        {
            // With KeepInCenter off, the map centres on the GPS fix only once, while centerCoord
            // is still null. After that the user's panning decides the centre and new fixes only
            // move the position marker.
            if (!Settings.KeepInCenter)
            {
                // Set center if position available
                if (DataManager.LatitudeFixed != null &&
                    DataManager.LongitudeFixed != null)
                {
                    // The null check turns this into a one-time initialisation. Without it, every
                    // fix would snap the view back and undo any pan.
                    if (centerCoord == null)
                    {
                        centerCoord = new GpsCoordinate(DataManager.LatitudeFixed.Value, DataManager.LongitudeFixed.Value);
                        LoadImageMatrix();
                        CalculateTopLeftBottomRight();
                    }
                }
            }
            else
            {
                // Set center to the GPS position
                if (DataManager.LatitudeFixed != null &&
                    DataManager.LongitudeFixed != null)
                {
                    // Don't track the position if app is minimized
                    if (Program.MainForm.MainPanel.IsMapViewVisible)
                    {
                        // With KeepInCenter on, every fix recentres the map and reloads the tile
                        // matrix, but only while the map view is visible, so no tile loading
                        // happens when it is hidden.
                        centerCoord = new GpsCoordinate(DataManager.LatitudeFixed.Value, DataManager.LongitudeFixed.Value);
                        LoadImageMatrix();
                        CalculateTopLeftBottomRight();
                    }
                }
            }

            // Redraw tracks
            if (Program.MainForm.MainPanel.IsMapViewVisible && !mouseMoving)
            {
                // Track projection is skipped during a drag. OnPaint shows only the shifted
                // snapshot while mouseMoving is true, and OnMouseUp recomputes everything after
                // the drag anyway.
                CalculateCurrentTrack();
                CalculateBackgroundTrack();

                // The repaint happens whether or not the centre changed, because the
                // current-position marker and the track may have moved within the same bounds.
                Invalidate();
            }

        }

        /// <summary>
        /// Shown
        /// </summary>
        public void Shown()
        {
            // An existing centre is kept so that reopening the view does not discard a pan. Only a
            // null centre is seeded, first from a live fix and then from the last known position
            // stored in Settings.
            if (centerCoord == null)
            {
                // Set center if position available
                if (DataManager.LatitudeFixed != null &&
                    DataManager.LongitudeFixed != null)
                {
                    // A live fix takes priority over the stored last known position.
                    centerCoord = new GpsCoordinate(DataManager.LatitudeFixed.Value, DataManager.LongitudeFixed.Value);
                }
                else
                {
                    // Set it to the latest position
                    if (Settings.LastKnownPosition != null)
                    {
                        // Fallback when there is no fix. If Settings has no last known position
                        // either, centerCoord stays null and the view shows the "GPS position not
                        // available" message.
                        centerCoord = new GpsCoordinate(Settings.LastKnownPosition.Latitude,
                            Settings.LastKnownPosition.Longitude);
                    }
                }
            }

            // Load image if center is known
            if (centerCoord != null)
            {
                // LoadImageMatrix passes centerCoord to mapMatrix.Load, so it is called only after
                // a centre exists.
                LoadImageMatrix();
            }

            // Calculate top left and bottom right points regardless of center have been set or not
            CalculateTopLeftBottomRight();

            // When the centre is still null, the bounds are null and both track methods return
            // right after clearing their lists, so nothing stale remains to draw.
            CalculateCurrentTrack();
            CalculateBackgroundTrack();

            Invalidate();
        }

        /// <summary>
        /// Calculate current track
        /// </summary>
        private void CalculateCurrentTrack()
        {
            // The markers and lists are cleared before the early return so that results from an
            // earlier centre or zoom never survive into a view with no bounds.
            currentTrackStartPosition = null;
            currentTrackCurrentPosition = null;
            currentTrackLastKnownPosition = null;
            currentTrack.Clear();
            currentWaypoints.Clear();

            // CalculateTopLeftBottomRight always sets or clears both bounds together, so testing
            // both for null here matches testing either one.
            if (topLeft == null && bottomRight == null)
            {
                return;
            }

            // Show hourglass
            Cursor.Current = Cursors.WaitCursor;

            // The client size is read once so that every projection in this pass uses the same
            // pixel range. The same bounds and size are used in DrawDownloadPoint, DrawAnchor and
            // DrawScale.
            int width = ClientSize.Width;
            int height = ClientSize.Height;

            // The start flag below is projected from track.Start alone and does not depend on
            // track.Count, so a track with a single recorded point can still show its start
            // marker.
            Track track = DataManager.CurrentTrack;

            // Start position
            if (track.Start != null)
            {
                // Longitude is mapped between the left and right bounds onto 0..width, and
                // latitude between the top and bottom bounds onto 0..height. Top has the larger
                // latitude and maps to 0, so north is up. The int cast truncates toward zero, so
                // points slightly left of or above the view can land on pixel 0 instead of a
                // negative value.
                int startX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, track.Start.Longitude);
                int startY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, track.Start.Latitude);

                currentTrackStartPosition = new DrawPoint { X = startX, Y = startY };
            }

            // Max values
            if (track.Count >= 2)
            {
                // The speed maximum starts at 0, so only strictly positive speeds are recorded.
                // The altitude extremes start at the opposite double limits, so the first non-null
                // altitude always becomes both the maximum and the minimum.
                GpsCoordinate maxSpeedCoord = null;
                double maxSpeedValue = 0;
                GpsCoordinate maxAltitudeCoord = null;
                double maxAltitudeValue = double.MinValue;
                GpsCoordinate minAltitudeCoord = null;
                double minAltitudeValue = double.MaxValue;

                // Starting at 1 pairs each point with its predecessor to form a segment. Interior
                // points are therefore compared twice for the extremes. The strict comparisons
                // make that harmless, and on a tie the earliest point wins.
                for (int i = 1; i < track.Count; i++)
                {
                    // Calculate x,y
                    if (track[i - 1].Coordinate != null && track[i].Coordinate != null)
                    {
                        int startX = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Longitude, bottomRight.Longitude, 0, width, track[i - 1].Coordinate.Longitude);
                        int startY = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Latitude, bottomRight.Latitude, 0, height, track[i - 1].Coordinate.Latitude);
                        int finishX = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Longitude, bottomRight.Longitude, 0, width, track[i].Coordinate.Longitude);
                        int finishY = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Latitude, bottomRight.Latitude, 0, height, track[i].Coordinate.Latitude);

                        // Display line if at least one point is inside the client rectangle
                        if (startX != finishX || startY != finishY)
                        {
                            // A segment is kept only when its projected endpoints differ, which
                            // drops zero-length segments, and when at least one endpoint lies
                            // inside ClientRectangle. This keeps the drawn line list limited to
                            // what touches the view.
                            if (ClientRectangle.Contains(new Point(startX, startY)) ||
                                ClientRectangle.Contains(new Point(finishX, finishY)))
                            {
                                currentTrack.Add(new DrawLine { X1 = startX, X2 = finishX, Y1 = startY, Y2 = finishY });
                            }
                        }

                        // Max speed point, altitude
                        if (track[i - 1].Speed != null && track[i - 1].Speed > maxSpeedValue)
                        {
                            maxSpeedValue = track[i - 1].Speed.Value;
                            maxSpeedCoord = track[i - 1].Coordinate.Clone();
                        }
                        if (track[i].Speed != null && track[i].Speed > maxSpeedValue)
                        {
                            maxSpeedValue = track[i].Speed.Value;
                            maxSpeedCoord = track[i].Coordinate.Clone();
                        }
                        // The maximum and minimum altitude are tracked in the same pass. For
                        // altitudes 120, 95 and 130, the maximum ends at 130 (point 2) and the
                        // minimum at 95 (point 1).
                        if (track[i - 1].Altitude != null && track[i - 1].Altitude > maxAltitudeValue)
                        {
                            maxAltitudeValue = track[i - 1].Altitude.Value;
                            maxAltitudeCoord = track[i - 1].Coordinate.Clone();
                        }
                        if (track[i].Altitude != null && track[i].Altitude > maxAltitudeValue)
                        {
                            maxAltitudeValue = track[i].Altitude.Value;
                            maxAltitudeCoord = track[i].Coordinate.Clone();
                        }
                        // Min altitude
                        if (track[i - 1].Altitude != null && track[i - 1].Altitude < minAltitudeValue)
                        {
                            minAltitudeValue = track[i - 1].Altitude.Value;
                            minAltitudeCoord = track[i - 1].Coordinate.Clone();
                        }
                        if (track[i].Altitude != null && track[i].Altitude < minAltitudeValue)
                        {
                            minAltitudeValue = track[i].Altitude.Value;
                            minAltitudeCoord = track[i].Coordinate.Clone();
                        }
                    }

                    // Waypoint
                    if (track[i].Coordinate != null && track[i].IsWaypoint)
                    {
                        // Track points flagged IsWaypoint are labelled with their Description and
                        // added to the same list as the standalone waypoints and the extreme-value
                        // markers, so all of them are drawn alike.
                        int waypointX = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Longitude, bottomRight.Longitude, 0, width, track[i].Coordinate.Longitude);
                        int waypointY = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Latitude, bottomRight.Latitude, 0, height, track[i].Coordinate.Latitude);

                        currentWaypoints.Add(new NamedDrawPoint { Name = track[i].Description, X = waypointX, Y = waypointY });
                    }
                }

                // Show max speed point
                if (maxSpeedCoord != null && Settings.ShowMaxValuePoint)
                {
                    // The extreme-value markers appear only when Settings.ShowMaxValuePoint is on
                    // and a value was found. A track whose speeds are all null or zero produces no
                    // speed marker.
                    int pointX = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Longitude, bottomRight.Longitude, 0, width, maxSpeedCoord.Longitude);
                    int pointY = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Latitude, bottomRight.Latitude, 0, height, maxSpeedCoord.Latitude);

                    currentWaypoints.Add(new NamedDrawPoint { Name = "Max speed point", X = pointX, Y = pointY });
                }

                // Show max altitude point
                if (maxAltitudeCoord != null && Settings.ShowMaxValuePoint)
                {
                    int pointX = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Longitude, bottomRight.Longitude, 0, width, maxAltitudeCoord.Longitude);
                    int pointY = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Latitude, bottomRight.Latitude, 0, height, maxAltitudeCoord.Latitude);

                    currentWaypoints.Add(new NamedDrawPoint { Name = string.Format("Max alt. point"), X = pointX, Y = pointY });
                }

                // Show min altitude point
                if (minAltitudeCoord != null && Settings.ShowMaxValuePoint)
                {
                    int pointX = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Longitude, bottomRight.Longitude, 0, width, minAltitudeCoord.Longitude);
                    int pointY = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Latitude, bottomRight.Latitude, 0, height, minAltitudeCoord.Latitude);

                    currentWaypoints.Add(new NamedDrawPoint { Name = string.Format("Min alt. point"), X = pointX, Y = pointY });
                }
            }

            // Current position
            if (DataManager.LatitudeFixed != null && DataManager.LongitudeFixed != null && Settings.Gps)
            {
                // The live-position marker needs both a fix and Settings.Gps. Otherwise the else
                // branch may set the last-known-position marker, so at most one of the two is ever
                // set.
                int currentX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, DataManager.LongitudeFixed.Value);
                int currentY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, DataManager.LatitudeFixed.Value);

                currentTrackCurrentPosition = new DrawPoint { X = currentX, Y = currentY };
            }
            else
            {
                // Latest position
                if (Settings.LastKnownPosition != null)
                {
                    // The stored last known position is used only when there is no live fix or
                    // Settings.Gps is off, so the user still sees where the device was last seen.
                    int lastKnownX = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Longitude, bottomRight.Longitude, 0, width, Settings.LastKnownPosition.Longitude);
                    int lastKnownY = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Latitude, bottomRight.Latitude, 0, height, Settings.LastKnownPosition.Latitude);

                    currentTrackLastKnownPosition = new DrawPoint { X = lastKnownX, Y = lastKnownY };
                }
            }

            // Current waypoints
            foreach (Waypoint waypoint in DataManager.CurrentWaypoints)
            {
                // Every standalone waypoint is projected whether or not it lies inside the view.
                // Waypoints off-screen get out-of-range pixel coordinates that draw outside the
                // client area.
                int waypointX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, waypoint.Longitude);
                int waypointY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, waypoint.Latitude);

                currentWaypoints.Add(new NamedDrawPoint { Name = waypoint.Name, X = waypointX, Y = waypointY });
            }

            // Restore cursor
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Calculate background track
        /// </summary>
        private void CalculateBackgroundTrack()
        {
            // Mirrors CalculateCurrentTrack for DataManager.BackgroundTrack and
            // BackgroundWaypoints. It also has a finish marker, and it has no current or
            // last-known position markers.
            backgroundTrackStartPosition = null;
            backgroundTrackFinishPosition = null;
            backgroundTrack.Clear();
            backgroundWaypoints.Clear();

            // Returns right after clearing when there are no bounds, for the same reason as in
            // CalculateCurrentTrack.
            if (topLeft == null && bottomRight == null)
            {
                return;
            }

            // Show hourglass
            Cursor.Current = Cursors.WaitCursor;

            int width = ClientSize.Width;
            int height = ClientSize.Height;

            // The background track is read from DataManager on each call, so loading a different
            // background track only shows after the next recalculation.
            Track track = DataManager.BackgroundTrack;

            // Start position
            if (track.Start != null)
            {
                int startX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, track.Start.Longitude);
                int startY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, track.Start.Latitude);

                // The start marker is drawn later as a blue flag whose left edge sits 5 px left of
                // this point.
                backgroundTrackStartPosition = new DrawPoint { X = startX, Y = startY };
            }

            // Finish position
            if (track.Finish != null)
            {
                // The finish position is projected independently of track.Count, as the start
                // position is.
                int finishX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, track.Finish.Longitude);
                int finishY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, track.Finish.Latitude);

                backgroundTrackFinishPosition = new DrawPoint { X = finishX, Y = finishY };
            }

            // Max values
            if (track.Count >= 2)
            {
                // The extreme values are gathered with the same initial values and strict
                // comparisons as for the current track.
                GpsCoordinate maxSpeedCoord = null;
                double maxSpeedValue = 0;
                GpsCoordinate maxAltitudeCoord = null;
                double maxAltitudeValue = double.MinValue;
                GpsCoordinate minAltitudeCoord = null;
                double minAltitudeValue = double.MaxValue;

                // Same segment loop as the current track. Lines go to backgroundTrack and
                // waypoint-flagged points go to backgroundWaypoints.
                for (int i = 1; i < track.Count; i++)
                {
                    // Calculate x,y
                    if (track[i - 1].Coordinate != null && track[i].Coordinate != null)
                    {
                        int startX = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Longitude, bottomRight.Longitude, 0, width, track[i - 1].Coordinate.Longitude);
                        int startY = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Latitude, bottomRight.Latitude, 0, height, track[i - 1].Coordinate.Latitude);
                        int finishX = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Longitude, bottomRight.Longitude, 0, width, track[i].Coordinate.Longitude);
                        int finishY = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Latitude, bottomRight.Latitude, 0, height, track[i].Coordinate.Latitude);

                        // Display line if at least one point is inside the client rectangle
                        if (startX != finishX || startY != finishY)
                        {
                            // The same visibility rule applies: the endpoints must differ and at
                            // least one must lie inside ClientRectangle.
                            if (ClientRectangle.Contains(new Point(startX, startY)) ||
                                ClientRectangle.Contains(new Point(finishX, finishY)))
                            {
                                backgroundTrack.Add(new DrawLine { X1 = startX, X2 = finishX, Y1 = startY, Y2 = finishY });
                            }
                        }

                        // Max speed point
                        if (track[i - 1].Speed != null && track[i - 1].Speed > maxSpeedValue)
                        {
                            maxSpeedValue = track[i - 1].Speed.Value;
                            maxSpeedCoord = track[i - 1].Coordinate.Clone();
                        }
                        if (track[i].Speed != null && track[i].Speed > maxSpeedValue)
                        {
                            maxSpeedValue = track[i].Speed.Value;
                            maxSpeedCoord = track[i].Coordinate.Clone();
                        }
                        // Max altitude point
                        if (track[i - 1].Altitude != null && track[i - 1].Altitude > maxAltitudeValue)
                        {
                            maxAltitudeValue = track[i - 1].Altitude.Value;
                            maxAltitudeCoord = track[i - 1].Coordinate.Clone();
                        }
                        if (track[i].Altitude != null && track[i].Altitude > maxAltitudeValue)
                        {
                            maxAltitudeValue = track[i].Altitude.Value;
                            maxAltitudeCoord = track[i].Coordinate.Clone();
                        }
                        // Min altitude point
                        if (track[i - 1].Altitude != null && track[i - 1].Altitude < minAltitudeValue)
                        {
                            minAltitudeValue = track[i - 1].Altitude.Value;
                            minAltitudeCoord = track[i - 1].Coordinate.Clone();
                        }
                        if (track[i].Altitude != null && track[i].Altitude < minAltitudeValue)
                        {
                            minAltitudeValue = track[i].Altitude.Value;
                            minAltitudeCoord = track[i].Coordinate.Clone();
                        }
                    }

                    // Waypoint
                    if (track[i].Coordinate != null && track[i].IsWaypoint)
                    {
                        // Flagged background track points get their Description as the label, the
                        // same as current-track waypoints.
                        int waypointX = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Longitude, bottomRight.Longitude, 0, width, track[i].Coordinate.Longitude);
                        int waypointY = (int)MathHelper.CalculateLinearProportion(
                            topLeft.Latitude, bottomRight.Latitude, 0, height, track[i].Coordinate.Latitude);

                        backgroundWaypoints.Add(new NamedDrawPoint { Name = track[i].Description, X = waypointX, Y = waypointY });
                    }
                }

                // Show max speed point
                if (maxSpeedCoord != null && Settings.ShowMaxValuePoint)
                {
                    // The extreme-value markers are labelled the same as on the current track.
                    // They differ on screen only by the blue brush used in DrawBackgroundTrack.
                    int pointX = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Longitude, bottomRight.Longitude, 0, width, maxSpeedCoord.Longitude);
                    int pointY = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Latitude, bottomRight.Latitude, 0, height, maxSpeedCoord.Latitude);

                    backgroundWaypoints.Add(new NamedDrawPoint { Name = "Max speed point", X = pointX, Y = pointY });
                }

                // Show max altitude point
                if (maxAltitudeCoord != null && Settings.ShowMaxValuePoint)
                {
                    int pointX = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Longitude, bottomRight.Longitude, 0, width, maxAltitudeCoord.Longitude);
                    int pointY = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Latitude, bottomRight.Latitude, 0, height, maxAltitudeCoord.Latitude);

                    backgroundWaypoints.Add(new NamedDrawPoint { Name = string.Format("Max alt. point"), X = pointX, Y = pointY });
                }

                // Show min altitude point
                if (minAltitudeCoord != null && Settings.ShowMaxValuePoint)
                {
                    int pointX = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Longitude, bottomRight.Longitude, 0, width, minAltitudeCoord.Longitude);
                    int pointY = (int)MathHelper.CalculateLinearProportion(
                        topLeft.Latitude, bottomRight.Latitude, 0, height, minAltitudeCoord.Latitude);

                    backgroundWaypoints.Add(new NamedDrawPoint { Name = string.Format("Min alt. point"), X = pointX, Y = pointY });
                }
            }

            // Background waypoints
            foreach (Waypoint waypoint in DataManager.BackgroundWaypoints)
            {
                // All standalone background waypoints are projected, with no check against the
                // client rectangle.
                int waypointX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, waypoint.Longitude);
                int waypointY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, waypoint.Latitude);

                backgroundWaypoints.Add(new NamedDrawPoint { Name = waypoint.Name, X = waypointX, Y = waypointY });
            }

            // Restore cursor
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Calculate top left and bottom right map points 
        /// </summary>
        private void CalculateTopLeftBottomRight()
        {
            // The bounds are symmetric around the centre. A null centre clears both bounds, which
            // OnPaint and the track methods treat as "no position".
            if (centerCoord == null)
            {
                topLeft = null;
                bottomRight = null;

                return;
            }

            // Half the client size in whole pixels. A width of 241 gives 120, so the covered
            // longitude span is 2 × 120 pixels' worth.
            Point centerPoint = new Point(ClientSize.Width / 2, ClientSize.Height / 2);
            // The zoom factor depends on the centre as well as the zoom level, so it is fetched
            // again for each new centre.
            ZoomFactor zoomFactor = MapSet.GetZoomFactor(centerCoord, zoom);

            // Top left
            double left = centerCoord.Longitude - (zoomFactor.ZoomX * centerPoint.X);
            // Latitude is added going up because pixel y grows downward. For a 240×320 view with
            // centre (50.0, 14.0), ZoomX 0.0001 and ZoomY 0.00008: left = 14.0 − 0.012 = 13.988
            // and top = 50.0 + 0.0128 = 50.0128.
            double top = centerCoord.Latitude + (zoomFactor.ZoomY * centerPoint.Y);

            // Bottom right
            double right = centerCoord.Longitude + (zoomFactor.ZoomX * centerPoint.X);
            // With the same numbers, right = 14.012 and bottom = 49.9872, so the centre coordinate
            // lands on pixel (120, 160).
            double bottom = centerCoord.Latitude - (zoomFactor.ZoomY * centerPoint.Y);

            // GpsCoordinate takes latitude first, as in every other construction in this control.
            topLeft = new GpsCoordinate(top, left);
            bottomRight = new GpsCoordinate(bottom, right);
        }

        /// <summary>
        /// Zoom out button handler
        /// </summary>
        public void ZoomOutButtonClick()
        {
            // The decrement happens before the limit check. At minZoom the value briefly drops to
            // 5, is restored to 6, and the method returns before anything is saved or reloaded.
            zoom--;
            if (zoom < minZoom)
            {
                zoom = minZoom;
                return;
            }
            // The new zoom is saved to Settings, which the constructor reads, so the level
            // persists.
            Settings.MapZoom = zoom;
            CalculateTopLeftBottomRight();

            // Unload all maps
            MapSet.UnloadAll();

            // The bounds are updated even when there is no centre, in which case they stay null.
            // Tiles, tracks and the repaint depend on a centre.
            if (centerCoord != null)
            {
                LoadImageMatrix();
                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();
            }
        }

        /// <summary>
        /// Zoom in button handler
        /// </summary>
        public void ZoomInButtonClick()
        {
            // Symmetric to ZoomOutButtonClick: at maxZoom the value becomes 19, is clamped back to
            // 18, and the method returns without reloading.
            zoom++;
            if (zoom > maxZoom)
            {
                zoom = maxZoom;
                return;
            }
            // The map set is unloaded before LoadImageMatrix so that the matrix is loaded again at
            // the new zoom.
            Settings.MapZoom = zoom;
            CalculateTopLeftBottomRight();

            // Unload all maps
            MapSet.UnloadAll();

            if (centerCoord != null)
            {
                LoadImageMatrix();
                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();
            }
        }

        /// <summary>
        /// Download button handler
        /// </summary>
        public void DownloadButtonClick()
        {
            // A click toggles the download point. With none set, the map centre is stored. A click
            // on the same centre removes it, and a click on another centre moves it there.
            if (centerCoord != null)
            {
                // Create a new instance of coordinare
                GpsCoordinate newCoordinate = new GpsCoordinate(centerCoord.Latitude, centerCoord.Longitude);

                // Create new Download point
                if (DataManager.DownloadPoint == null)
                {
                    // A fresh coordinate is stored instead of centerCoord itself. OnMouseUp
                    // changes centerCoord's fields in place, so storing centerCoord would make the
                    // download point follow every later pan.
                    DataManager.DownloadPoint = newCoordinate;
                }
                else
                {
                    // Remove download point
                    if (DataManager.DownloadPoint.Equals(newCoordinate))
                    {
                        // Removal happens only when Equals reports that the stored point matches
                        // the current centre, which means clicking twice without panning clears
                        // it.
                        DataManager.DownloadPoint = null;
                    }
                    else
                    {
                        // Replace with new point
                        DataManager.DownloadPoint = newCoordinate;
                    }
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Current position button handler
        /// </summary>
        public void CurrentPositionButtonClick()
        {
            // Try real position first
            if (DataManager.LatitudeFixed != null &&
                    DataManager.LongitudeFixed != null)
            {
                // Set center to the GPS position
                centerCoord = new GpsCoordinate(DataManager.LatitudeFixed.Value, DataManager.LongitudeFixed.Value);
                // Unlike PositionUpdated, this ignores KeepInCenter and map visibility. It always
                // recentres on the live fix when one exists and returns before the last-known
                // fallback.
                LoadImageMatrix();
                CalculateTopLeftBottomRight();

                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();

                return;
            }

            // Try last known position
            if (Settings.LastKnownPosition != null)
            {
                // Set center to the latest position
                centerCoord = new GpsCoordinate(Settings.LastKnownPosition.Latitude,
                    Settings.LastKnownPosition.Longitude);
                // Without a live fix, the map centres on the stored last known position. If
                // neither exists, the click does nothing.
                LoadImageMatrix();
                CalculateTopLeftBottomRight();

                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();
            }
        }

        /// <summary>
        /// Green flag button handler
        /// </summary>
        public void GreenFlagButtonClick()
        {
            // Centres the view on the current track's start. Start is read only when the track has
            // points. A null Start leaves the view unchanged.
            GpsCoordinate coord = null;

            if (DataManager.CurrentTrack.Count > 0)
            {
                coord = DataManager.CurrentTrack.Start;
            }

            if (coord != null)
            {
                // OnMouseUp changes centerCoord in place, so the centre is taken from
                // coord.Clone() rather than from the track's own Start object.
                centerCoord = coord.Clone();
                LoadImageMatrix();
                CalculateTopLeftBottomRight();

                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();
            }
        }

        /// <summary>
        /// Blue flag button handler
        /// </summary>
        public void BlueFlagButtonClick()
        {
            // Centres on the background track's start, or, when that is missing, on the first
            // background waypoint.
            GpsCoordinate coord = null;

            if (DataManager.BackgroundTrack.Count > 0)
            {
                coord = DataManager.BackgroundTrack.Start;
            }

            if (coord == null)
            {
                if (DataManager.BackgroundWaypoints.Count > 0)
                {
                    // The first background waypoint is the fallback target when the background
                    // track has no start.
                    coord = DataManager.BackgroundWaypoints[0];
                }
            }

            if (coord != null)
            {
                // Cloned for the same reason as in GreenFlagButtonClick, because panning would
                // otherwise write to the background track's coordinate.
                centerCoord = coord.Clone();
                LoadImageMatrix();
                CalculateTopLeftBottomRight();

                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();
            }
        }

        /// <summary>
        /// Black white flag button handler
        /// </summary>
        public void BlackWhiteFlagButtonClick()
        {
            // Centres on the background track's finish, or on the last background waypoint when
            // there is no finish.
            GpsCoordinate coord = null;

            if (DataManager.BackgroundTrack.Count > 0)
            {
                coord = DataManager.BackgroundTrack.Finish;
            }

            if (coord == null)
            {
                if (DataManager.BackgroundWaypoints.Count > 0)
                {
                    // The last entry is used as the counterpart of BlueFlagButtonClick, which uses
                    // the first one.
                    coord = DataManager.BackgroundWaypoints[DataManager.BackgroundWaypoints.Count - 1];
                }
            }

            if (coord != null)
            {
                centerCoord = coord.Clone();
                LoadImageMatrix();
                CalculateTopLeftBottomRight();

                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();
            }
        }

        /// <summary>
        /// Anchor button handler
        /// </summary>
        public void AnchorButtonClick()
        {
            // Toggles the anchor exactly as DownloadButtonClick toggles the download point: set
            // it, clear it on the same centre, or move it to a new centre.
            if (centerCoord != null)
            {
                // Create a new instance of coordinare
                GpsCoordinate newCoordinate = new GpsCoordinate(centerCoord.Latitude, centerCoord.Longitude);

                // Create new anchor
                if (DataManager.Anchor == null)
                {
                    // Stored as a new instance so that later in-place pans of centerCoord do not
                    // move the anchor.
                    DataManager.Anchor = newCoordinate;
                }
                else
                {
                    // Remove anchor
                    if (DataManager.Anchor.Equals(newCoordinate))
                    {
                        // Clicking again without panning clears the anchor, because the stored
                        // point equals the unchanged centre.
                        DataManager.Anchor = null;
                    }
                    else
                    {
                        // Replace with new anchor
                        DataManager.Anchor = newCoordinate;
                    }
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Draw download point
        /// </summary>
        /// <param name="graphics">Graphics</param>
        private void DrawDownloadPoint(Graphics graphics)
        {
            // Called only from OnPaint after the null-bounds early return, so topLeft and
            // bottomRight are set here.
            if (DataManager.DownloadPoint != null)
            {
                int width = ClientSize.Width;
                int height = ClientSize.Height;

                // The point is projected with the same mapping the track methods use, so the
                // marker lines up with the track lines.
                int downloadX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, DataManager.DownloadPoint.Longitude);
                int downloadY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, DataManager.DownloadPoint.Latitude);

                // The image's bottom centre sits on the point. A 16×24 image at (100, 80) fills
                // the rectangle (92, 56, 16, 24).
                Rectangle r = new Rectangle(downloadX - downloadPointImage.Width / 2, downloadY - downloadPointImage.Height,
                    downloadPointImage.Width, downloadPointImage.Height);

                // Drawn through imageAttr, so the key colour in the arrow bitmap stays
                // transparent.
                graphics.DrawImage(downloadPointImage, r, 0, 0, downloadPointImage.Width, downloadPointImage.Height,
                    GraphicsUnit.Pixel, imageAttr);

            }
        }

        /// <summary>
        /// Draw anchor
        /// </summary>
        /// <param name="graphics">Graphics</param>
        private void DrawAnchor(Graphics graphics)
        {
            // Like the download point, the anchor is projected at paint time from DataManager
            // rather than cached, so toggling it needs only an Invalidate.
            if (DataManager.Anchor != null)
            {
                int width = ClientSize.Width;
                int height = ClientSize.Height;

                int anchorX = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Longitude, bottomRight.Longitude, 0, width, DataManager.Anchor.Longitude);
                int anchorY = (int)MathHelper.CalculateLinearProportion(
                    topLeft.Latitude, bottomRight.Latitude, 0, height, DataManager.Anchor.Latitude);

                // Same bottom-centre placement as the download arrow. The anchor image's own size
                // decides the offset.
                Rectangle r = new Rectangle(anchorX - anchorImage.Width / 2, anchorY - anchorImage.Height,
                    anchorImage.Width, anchorImage.Height);

                graphics.DrawImage(anchorImage, r, 0, 0, anchorImage.Width, anchorImage.Height,
                    GraphicsUnit.Pixel, imageAttr);

            }
        }

        /// <summary>
        /// Draw scale
        /// </summary>
        /// <param name="graphics">Graphics</param>
        private void DrawScale(Graphics graphics)
        {
            // The bar starts at a fixed pixel near the bottom-left. Each candidate distance is
            // turned into an end point and projected back to pixels, and the first candidate whose
            // pixel length lies between x3 and x2 is drawn.
            if (topLeft != null && bottomRight != null)
            {
                int width = ClientSize.Width;
                int height = ClientSize.Height;

                // Bottom left point
                // x, 80px from the left (40px on QVGA)
                int x1 = 80;
                // On QVGA devices the bar starts 40 px from the left instead of 80, matching the
                // halved limits set below.
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                {
                    x1 = 40;
                }
                // The bar's top edge is 15 px above the bottom of the control. Its text is placed
                // above it.
                int y1 = height - 15;

                // x2 - right boundary
                int x2 = 320;

                // x3 - left limit
                int x3 = 110;

                // On QVGA the accepted bar length halves from 110..320 px to 55..160 px.
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                {
                    x2 = 160;
                    x3 = 55;
                }

                // Get coordinate of this point in degrees longitude
                double longitudeX = MathHelper.CalculateLinearProportion(0, width, 
                    topLeft.Longitude, bottomRight.Longitude, x1);
                // The starting pixel is mapped back to a coordinate by swapping the pixel and
                // geographic ranges. The end point for each distance is then projected forward
                // again, so the bar length measures real distance at that spot.
                double latitudeY = MathHelper.CalculateLinearProportion(0, height,
                    topLeft.Latitude, bottomRight.Latitude, y1);

                // Coordinate in bottom left corder
                GpsCoordinate start = new GpsCoordinate(latitudeY, longitudeX);

                // Go through the list of basic scales and find a suitable one
                foreach (double dist in scales)
                {
                    // Calculate second point of scaled line
                    GpsCoordinate end = GpsCalc.CalcCoordinateFromStartPoint(start,
                        Settings.Units == Program.Units.Metric ? dist : ConvertUnits.Miles2Km(dist), 90);

                    // x - coordinate of the point
                    int x = (int)MathHelper.CalculateLinearProportion(topLeft.Longitude,
                        bottomRight.Longitude, 0, width, end.Longitude);

                    // Scaled line length
                    int size = x - x1;

                    // The scales ascend, so the first length inside the range is the shortest that
                    // fits. In metric mode, if 0.5 km projects to 90 px and 1 km to 180 px, 1 km
                    // is chosen. If no candidate fits, no scale is drawn.
                    if (size >= x3 && size <= x2)
                    {
                        // Draw horizontal scale
                        for (int i = 0; i <= 9; i++)
                        {
                            // Divide scale to 10 parts
                            int p1 = MathHelper.CalculateLinearProportion(0, 10, 0, size, i);
                            // The bar is split into 10 parts with integer boundaries. With size
                            // 150, part 3 runs from 45 to 60 px.
                            int p2 = MathHelper.CalculateLinearProportion(0, 10, 0, size, i + 1);
                            // Even parts are filled 5 px high and odd parts are outlined 4 px
                            // high. A GDI+ outline covers one more pixel than its height, so both
                            // kinds end up 5 px tall.
                            if (i % 2 == 0)
                            {
                                // Fill every even part
                                graphics.FillRectangle(PaintResources.BlackBrush,
                                    x1 + p1, y1, p2 - p1, 5);
                            }
                            else
                            {
                                // Draw border for odd part
                                graphics.DrawRectangle(PaintResources.BlackPen,
                                    x1 + p1, y1, p2 - p1, 4);
                            }
                        }

                        // Draw text above scale
                        string strScale = string.Empty;
                        // In metric mode, distances below 1 km are shown in metres: 0.5 becomes
                        // "500m" and 2 becomes "2km".
                        if (Settings.Units == Program.Units.Metric)
                        {
                            if (dist >= 1)
                                strScale = string.Format("{0}km", dist);
                            else
                                strScale = string.Format("{0}m", dist * 1000);
                        }
                        else
                        {
                            // In imperial mode the values are miles. Fractions keep three
                            // decimals, so 0.5 shows as "0.500mi" and 0.01 as "0.010mi".
                            if (dist >= 1)
                                strScale = string.Format("{0}mi", dist);
                            else
                                strScale = string.Format("{0:F3}mi", dist);
                        }

                        // The measured text width centres the label over the bar, and its height
                        // places the label 5 px above it.
                        SizeF textSize = graphics.MeasureString(strScale, PaintResources.MapTextFont);

                        // Write distance above the scale
                        graphics.DrawString(strScale, PaintResources.MapTextFont, PaintResources.BlackBrush,
                            (size - textSize.Width) / 2 + x1, 
                            y1 - textSize.Height - 5);

                        // We found it, no need to go through other parts
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// Draw lines
        /// </summary>
        /// <param name="graphics">Graphics</param>
        private void DrawLines(Graphics graphics)
        {
            // Horizontal dotted line
            graphics.DrawLine(PaintResources.BlackDotPen,
                0, ClientSize.Height / 2, ClientSize.Width, ClientSize.Height / 2);
            // Vertical dotted line
            graphics.DrawLine(PaintResources.BlackDotPen,
                ClientSize.Width / 2, 0, ClientSize.Width / 2, ClientSize.Height);
        }

        /// <summary>
        /// Draw current track
        /// </summary>
        /// <param name="graphics">Graphics</param>
        private void DrawCurrentTrack(Graphics graphics)
        {
            // The start flag's left edge is 5 px left of the start point and its bottom rests on
            // it. The track lines drawn later in this method paint over the flag.
            if (currentTrackStartPosition != null)
            {
                // The rectangle keeps the image's own size, so the flag is drawn unscaled.
                Rectangle r = new Rectangle(currentTrackStartPosition.X - 5, currentTrackStartPosition.Y - greenFlagImage.Height, 
                    greenFlagImage.Width, greenFlagImage.Height);

                graphics.DrawImage(greenFlagImage, r, 0, 0, greenFlagImage.Width, greenFlagImage.Height,
                    GraphicsUnit.Pixel, imageAttr);
            }

            // Settings.Gps is checked again at draw time because the marker was computed earlier.
            // Turning GPS off hides the marker at the next paint, even before a recalculation.
            if (currentTrackCurrentPosition != null && Settings.Gps)
            {
                Rectangle r = new Rectangle(currentTrackCurrentPosition.X - (currentPositionImage.Width / 2),
                                            currentTrackCurrentPosition.Y - currentPositionImage.Height,
                                            currentPositionImage.Width, currentPositionImage.Height);

                graphics.DrawImage(currentPositionImage, r, 0, 0, currentPositionImage.Width, currentPositionImage.Height,
                    GraphicsUnit.Pixel, imageAttr);
            }

            // This marker is set only when no live-position marker was computed, so the two never
            // show together from one calculation.
            if (currentTrackLastKnownPosition != null)
            {
                Rectangle r = new Rectangle(currentTrackLastKnownPosition.X - (lastKnownPositionImage.Width / 2),
                                            currentTrackLastKnownPosition.Y - lastKnownPositionImage.Height,
                                            lastKnownPositionImage.Width, lastKnownPositionImage.Height);

                graphics.DrawImage(lastKnownPositionImage, r, 0, 0, lastKnownPositionImage.Width, lastKnownPositionImage.Height,
                    GraphicsUnit.Pixel, imageAttr);
            }

            // The current track is drawn with the red bold pen. DrawCurrentTrack runs before
            // DrawBackgroundTrack, so the blue background track paints over the red where they
            // overlap.
            foreach (DrawLine line in currentTrack)
            {
                graphics.DrawLine(PaintResources.RedBoldPen, line.X1, line.Y1, line.X2, line.Y2);
            }

            // Waypoints
            foreach (NamedDrawPoint waypoint in currentWaypoints)
            {
                // A 6 px dot is centred on the waypoint, and the label starts 2 px right of and
                // below the point.
                graphics.FillEllipse(PaintResources.RedBrush,
                    waypoint.X - 3, waypoint.Y - 3, 6, 6);

                // The labels include the extreme-value markers added in CalculateCurrentTrack,
                // drawn in red with the map font.
                graphics.DrawString(waypoint.Name, PaintResources.MapTextFont, PaintResources.RedBrush,
                    waypoint.X + 2, waypoint.Y + 2);
            }

            // Restore cursor
            Cursor.Current = Cursors.Default;

        }

        /// <summary>
        /// Draw background track
        /// </summary>
        /// <param name="graphics">Graphics</param>
        private void DrawBackgroundTrack(Graphics graphics)
        {
            // Same layout as the current track, with blue and black-white flags for the background
            // track's start and finish.
            if (backgroundTrackStartPosition != null)
            {
                Rectangle r = new Rectangle(backgroundTrackStartPosition.X - 5,
                    backgroundTrackStartPosition.Y - blueFlagImage.Height,
                    blueFlagImage.Width, blueFlagImage.Height);

                graphics.DrawImage(blueFlagImage, r, 0, 0, blueFlagImage.Width, blueFlagImage.Height,
                    GraphicsUnit.Pixel, imageAttr);
            }

            if (backgroundTrackFinishPosition != null)
            {
                // The finish flag uses the same 5 px left offset and bottom anchoring as the start
                // flag.
                Rectangle r = new Rectangle(backgroundTrackFinishPosition.X - 5,
                    backgroundTrackFinishPosition.Y - blackWhiteFlagImage.Height,
                    blackWhiteFlagImage.Width, blackWhiteFlagImage.Height);

                graphics.DrawImage(blackWhiteFlagImage, r, 0, 0, blackWhiteFlagImage.Width, blackWhiteFlagImage.Height,
                    GraphicsUnit.Pixel, imageAttr);
            }

            // The background track lines use the blue bold pen and are drawn after the flags, so
            // they paint over them.
            foreach (DrawLine line in backgroundTrack)
            {
                graphics.DrawLine(PaintResources.BlueBoldPen, line.X1, line.Y1, line.X2, line.Y2);
            }

            // Waypoints
            foreach (NamedDrawPoint waypoint in backgroundWaypoints)
            {
                // Background waypoints use the same 6 px dot and label offsets as current
                // waypoints, drawn in blue.
                graphics.FillEllipse(PaintResources.BlueBrush,
                    waypoint.X - 3, waypoint.Y - 3, 6, 6);

                graphics.DrawString(waypoint.Name, PaintResources.MapTextFont, PaintResources.BlueBrush,
                    waypoint.X + 2, waypoint.Y + 2);
            }

            // Restore cursor
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// On paint
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Clear background
            dbh.Graphics.Clear(Color.White);

            // All drawing goes to dbh.Graphics, and dbh.Render copies the result to the screen
            // once per paint. OnPaintBackground is overridden empty, so no separate erase happens
            // before this.
            int width = ClientSize.Width;
            int height = ClientSize.Height;

            // The pixel centre handed to mapMatrix.Render is the same half-size point used for the
            // bounds, so the tiles and the overlays agree.
            Point centerPoint = new Point(width / 2, height / 2);

            // Null bounds mean there is no centre. Only the message and the map buttons are drawn,
            // so the buttons stay usable, for example to jump to a position.
            if (topLeft == null || bottomRight == null)
            {
                // Draw lat/lon not available
                string noLatLonAvailable = "GPS position not available";
                SizeF noLatLonAvailableSize = dbh.Graphics.MeasureString(noLatLonAvailable, PaintResources.WindowFont);
                dbh.Graphics.DrawString(noLatLonAvailable, PaintResources.WindowFont, PaintResources.BlackBrush,
                    (width - (int)noLatLonAvailableSize.Width) / 2, (height - (int)noLatLonAvailableSize.Height) / 2);

                // The buttons are rendered before the buffer is copied to the screen, here and in
                // the other two paths.
                mapButtons.Render(dbh.Graphics);
                dbh.Render(e.Graphics);
                
                return;
            }

            // Draw image
            if (mouseMoving)
            {
                // During a drag only the snapshot from the last full paint is drawn, offset by the
                // drag distance. Nothing is reprojected until OnMouseUp.
                if (movingImage != null)
                {
                    // With an offset of (30, −20) the snapshot shifts 30 px right and 20 px up.
                    // The strip it uncovers stays white from the Clear above.
                    dbh.Graphics.DrawImage(movingImage, mouseMovedX, mouseMovedY);
                }

                // Draw lines
                DrawLines(dbh.Graphics);

                mapButtons.Render(dbh.Graphics);

                dbh.Render(e.Graphics);

                return;
            }

            // The tile bitmap is rebuilt only after LoadImageMatrix has set the flag, so ordinary
            // repaints such as position updates reuse the existing bitmap.
            if (centerCoord != null && mapImageNeedUpdate == true)
            {
                // Create a new image
                if (mapImage != null)
                {
                    // The previous bitmap is disposed before it is replaced, so GDI+ handles do
                    // not build up over repeated reloads.
                    mapImage.Dispose();
                }
                // The bitmap is sized to the client size at rebuild time, and mapMatrix.Render
                // draws the tiles around centerPoint for centerCoord.
                mapImage = new Bitmap(width, height);

                // Get graphics object for this image
                Graphics mapImgGraphics = Graphics.FromImage(mapImage);
                // The graphics object created from the bitmap is disposed right after rendering,
                // before the bitmap is drawn into the buffer.
                mapMatrix.Render(mapImgGraphics, centerPoint, centerCoord);
                mapImgGraphics.Dispose();

                // The flag is cleared only after a successful render, so the next LoadImageMatrix
                // call is needed to trigger another rebuild.
                mapImageNeedUpdate = false;
            }

            // The cached bitmap is drawn even when the flag was already clear.
            if (mapImage != null)
            {
                dbh.Graphics.DrawImage(mapImage, 0, 0);
            }

            // The tracks are drawn over the tiles, and the download and anchor markers over the
            // tracks.
            DrawCurrentTrack(dbh.Graphics);
            DrawBackgroundTrack(dbh.Graphics);

            DrawDownloadPoint(dbh.Graphics);
            DrawAnchor(dbh.Graphics);

            // Keep this image for moving
            if (movingImage != null)
            {
                movingImage.Dispose();
            }
            // The snapshot is cloned from the buffer after the tracks and markers but before the
            // scale, crosshair and buttons. During a drag the map and overlays move together while
            // those three stay fixed on screen.
            movingImage = (Image)dbh.Image.Clone();
            
            // Draw vars
            DrawScale(dbh.Graphics);
            // The crosshair lines cross at the client centre, which is where centerCoord projects.
            DrawLines(dbh.Graphics);

            mapButtons.Render(dbh.Graphics);

            dbh.Render(e.Graphics);

            // The base handler runs only on this full path. Both early returns skip it.
            base.OnPaint(e);
        }

        /// <summary>
        /// On resize
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnResize(EventArgs e)
        {
            // Process double buffering helper
            dbh.ProcessResize(this);

            // The buffer and the map buttons are resized together. The tile bitmap and bounds are
            // not recomputed here, only when the centre or zoom changes.
            mapButtons.ProcessResize(ClientSize);

            base.OnResize(e);
        }

        /// <summary>
        /// On paint background
        /// </summary>
        /// <param name="pevent">PaintEventArgs</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// On mouse down
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Map button pressed
            if (mapButtons.ProcessMouseDown(new Point(e.X, e.Y)))
            {
                // A press on a map button is consumed and does not start a drag. Mouse-down
                // repaints so the button can show its pressed state.
                Invalidate();
                base.OnMouseDown(e);
                return;
            }

            // Mouse down
            if (Settings.KeepInCenter == false)
            {
                // Dragging starts only when KeepInCenter is off. With it on, the GPS fix controls
                // the centre and the mouse cannot pan.
                mouseDown = true;
                mouseDownPt = new Point(e.X, e.Y);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// On mouse up
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Map button pressed
            if (mapButtons.ProcessMouseUp(new Point(e.X, e.Y)))
            {
                Invalidate();
                base.OnMouseUp(e);
                return;
            }

            // A release after a press that started a drag commits the pan. A release on a map
            // button is handled above and never reaches this point.
            if (mouseDown && Settings.KeepInCenter == false)
            {
                mouseDown = false;
                mouseMoving = false;

                // The total drag distance is measured from the press point, not summed from the
                // move events.
                int x = e.X - mouseDownPt.X;
                int y = e.Y - mouseDownPt.Y;

                // Calculate new current coordinate
                if (centerCoord != null)
                {
                    // The zoom factor converts pixels to degrees at the current centre and zoom,
                    // the same one used for the bounds.
                    ZoomFactor zoomFactor = MapSet.GetZoomFactor(centerCoord, zoom);

                    // Dragging right by 50 px with ZoomX 0.0001 lowers the centre longitude by
                    // 0.005, so the map follows the pointer. The fields are written in place on
                    // the existing centerCoord object.
                    centerCoord.Longitude = centerCoord.Longitude - (zoomFactor.ZoomX * x);
                    // Dragging up by 40 px (y = −40) with ZoomY 0.00008 lowers the latitude by
                    // 0.0032, which brings southern areas into view.
                    centerCoord.Latitude = centerCoord.Latitude + (zoomFactor.ZoomY * y);

                    // We need to update image matrix
                    LoadImageMatrix();
                }

                // The bounds and track pixels are recomputed after the centre moves. Otherwise the
                // overlays would stay at their pre-drag positions.
                CalculateTopLeftBottomRight();
                CalculateCurrentTrack();
                CalculateBackgroundTrack();
                Invalidate();
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// On mouse move
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves only record the offset and request a repaint. OnPaint draws the cached
            // snapshot at that offset, which keeps dragging cheap.
            if (mouseDown && Settings.KeepInCenter == false)
            {
                // Image have been moved
                mouseMoving = true;

                // Repaint
                int x = e.X - mouseDownPt.X;
                // The offset is relative to the press point. Moving from (100, 100) to (130, 80)
                // stores (30, −20).
                int y = e.Y - mouseDownPt.Y;
                mouseMovedX = x;
                mouseMovedY = y;

                // Once mouseMoving is set, PositionUpdated stops recomputing tracks until
                // OnMouseUp clears the flag.
                Invalidate();
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Load image matrix
        /// </summary>
        private void LoadImageMatrix()
        {
            // Requires a non-null centerCoord, which every caller sets or checks first. It loads
            // the tiles for the current zoom.
            mapMatrix.Load(centerCoord, zoom);
            // The flag defers the costly tile drawing to the next OnPaint, which rebuilds the map
            // bitmap once and then clears the flag.
            mapImageNeedUpdate = true;
        }
    }
}
