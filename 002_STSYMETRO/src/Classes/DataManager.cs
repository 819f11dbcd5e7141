/*
 * Wraps a Gps device object and turns its position events into corrected readings, track
 * statistics and logged track items. Each position update goes to gps_GpsPositionUpdated, which
 * feeds altitude and coordinates through the two correctors and checks the anchor alarm; while
 * tracking, it also updates elapsed time and average speed and logs TrackItems into the current
 * track and lap. Logging happens at a time or distance interval, and a draft file is autosaved
 * every 60 seconds. Public properties expose raw (Native) and corrected (Fixed) values, validity
 * checks against DOP limits from Settings, and totals for the track and the running lap. Callers
 * use Init or OpenGps to start the device, StartTracking to reset and begin, NextLap to close
 * laps, and StopTracking to save and clear.
 */
using System;
using GpsDataProviderLib;
using System.Runtime.CompilerServices;

namespace ST.SYMETRO.Classes
{
    public class DataManager
    {
        #region Members

        /// <summary>
        /// Source of every reading in this class; the constructor subscribes to its two events.
        /// </summary>
        private Gps gps = new Gps();
        /// <summary>
        /// Receives every logged TrackItem and every waypoint added while tracking; it is saved by
        /// StopTracking and in the draft.
        /// </summary>
        private Track currentTrack = new Track();
        /// <summary>
        /// This class only hands it out through BackgroundTrack; it never fills or clears it here.
        /// </summary>
        private Track backgroundTrack = new Track();
        /// <summary>
        /// Receives waypoints added while not tracking; neither StartTracking nor StopTracking
        /// clears it.
        /// </summary>
        private Waypoints currentWaypoints = new Waypoints();
        private Waypoints backgroundWaypoints = new Waypoints();
        /// <summary>
        /// Set by StartTracking and cleared by StopTracking; gates all logging and decides whether
        /// a waypoint goes into the track or the waypoint list.
        /// </summary>
        private bool tracking = false;
        /// <summary>
        /// DateTime.MinValue means no position has arrived since tracking started; the position
        /// handler sets it on the first update with latitude and longitude.
        /// </summary>
        private DateTime start;
        /// <summary>
        /// Gets the same TrackItem objects as currentTrack, but only those logged since the last
        /// NextLap; waypoints are not added to it.
        /// </summary>
        private Track currentLap = new Track();
        /// <summary>
        /// NextLap and StopTracking pass it the running lap before that lap is cleared.
        /// </summary>
        private LapManager lapManager = new LapManager();
        /// <summary>
        /// Stays false until the first NextLap, so CurrentLap reports 0 for a track without laps.
        /// </summary>
        private bool lapMode = false;
        /// <summary>
        /// Like start, MinValue until the first position after StartTracking or NextLap.
        /// </summary>
        private DateTime lapStart;
        /// <summary>
        /// Used only when Settings.LogInterval is zero or positive, as the time of the last logged
        /// item.
        /// </summary>
        private DateTime lastLogTime = DateTime.Now;
        /// <summary>
        /// Time of the last draft save; the position handler saves again once 60 seconds have
        /// passed.
        /// </summary>
        private DateTime lastSavingTime = DateTime.Now;
        private AltitudeCorrector altCorrector = new AltitudeCorrector();
        private CoordinateCorrector coordCorrector = new CoordinateCorrector();
        private PowerManager powerManager = new PowerManager();
        /// <summary>
        /// Null right after StartTracking, and also after an item is logged without a position;
        /// distance logging then uses its first-item rule.
        /// </summary>
        private GpsCoordinate lastLogCoord;
        private double distanceSinceLastLogging = 0;

        #endregion

        /// <summary>
        /// Subscribes to the device events and passes the configured horizontal and vertical
        /// quality limits to the two correctors.
        /// </summary>
        public DataManager()
        {
            gps.GpsDeviceStateUpdated += new EventHandler(gps_GpsDeviceStateUpdated);
            gps.GpsPositionUpdated += new EventHandler(gps_GpsPositionUpdated);
            coordCorrector.SetDop(0, Settings.MinHorizontalQuality);
            altCorrector.SetDop(0, Settings.MinVerticalQuality);
        }

        #region Public methods

        public event EventHandler PositionUpdated;
        public event EventHandler DeviceStateUpdated;
        public event EventHandler AnchorSignal;

        public GpsCoordinate DownloadPoint { get; set; }
        /// <summary>
        /// Null turns off AnchorDistance, AnchorBearing and the anchor alarm.
        /// </summary>
        public GpsCoordinate Anchor { get; set; }

        /// <summary>
        /// Raw device speed with no PDOP check; SpeedValid tells whether it passes the quality
        /// limit.
        /// </summary>
        public double? Speed
        {
            get
            {
                return gps.Data.Speed;
            }
        }

        /// <summary>
        /// Corrected value read from the corrector, which only the position handler feeds and
        /// StartTracking clears.
        /// </summary>
        public double? AltitudeFixed
        {
            get
            {
                return altCorrector.Altitude;
            }
        }

        public double? LatitudeFixed
        {
            get
            {
                return coordCorrector.Latitude;
            }
        }

        public double? LongitudeFixed
        {
            get
            {
                return coordCorrector.Longitude;
            }
        }

        /// <summary>
        /// Chooses the ellipsoid or the plain altitude according to Settings.UseEllipsoidAltitude,
        /// the same choice the position handler makes.
        /// </summary>
        public double? AltitudeNative
        {
            get
            {
                return Settings.UseEllipsoidAltitude ? gps.Data.EllipsoidAltitude : gps.Data.Altitude;
            }
        }

        public double? LatitudeNative
        {
            get
            {
                return gps.Data.Latitude;
            }
        }

        public double? LongitudeNative
        {
            get
            {
                return gps.Data.Longitude;
            }
        }

        public double? Heading
        {
            get
            {
                return gps.Data.Heading;
            }
        }

        public DateTime? SatelliteTime
        {
            get
            {
                return gps.Data.Time;
            }
        }

        public double? PositionDilutionOfPrecision
        {
            get
            {
                return gps.Data.PositionDilutionOfPrecision;
            }
        }

        public double? VerticalDilutionOfPrecision
        {
            get
            {
                return gps.Data.VerticalDilutionOfPrecision;
            }
        }

        public double? HorizontalDilutionOfPrecision
        {
            get
            {
                return gps.Data.HorizontalDilutionOfPrecision;
            }
        }

        public GpsFixQuality GpsFixQuality
        {
            get
            {
                return gps.Data.GpsFixQuality;
            }
        }

        public GpsFixSelection GpsFixSelection
        {
            get
            {
                return gps.Data.GpsFixSelection;
            }
        }

        public GpsFixType GpsFixType
        {
            get
            {
                return gps.Data.GpsFixType;
            }
        }

        public GpsServiceState DeviceState
        {
            get
            {
                return gps.Data.DeviceState;
            }
        }

        public SatelliteSignalStrengthData SatelliteSignalStrength
        {
            get
            {
                return gps.SatelliteSignalStrength;
            }
        }

        public SatelliteAzimuthData SatelliteAzimuth
        {
            get
            {
                return gps.SatelliteAzimuth;
            }
        }

        public Int32? SatelliteCount
        {
            get
            {
                return gps.Data.SatelliteCount;
            }
        }

        public Int32? SatelliteInViewCount
        {
            get
            {
                return gps.Data.SatelliteInViewCount;
            }
        }

        /// <summary>
        /// Returns true if latitude and longitude are defined and DHOP is less or equal to the set quality value.
        /// </summary>
        public bool CoordinateValid
        {
            // A missing HDOP counts as 1000, so without it the check fails unless the limit is set
            // to 1000 or more.
            get
            {
                return gps.Data.Longitude != null &&
                    gps.Data.Latitude != null &&
                    HorizontalQuality <= Settings.MinHorizontalQuality;
            }
        }

        /// <summary>
        /// Returns true if altitude is defined and VDOP is less or equal to the set quality value.
        /// </summary>
        public bool AltitudeValid
        {
            get
            {
                return !Settings.UseEllipsoidAltitude ? gps.Data.Altitude != null && VerticalQuality <= Settings.MinVerticalQuality
                    : gps.Data.EllipsoidAltitude != null && VerticalQuality <= Settings.MinVerticalQuality;
            }
        }

        /// <summary>
        /// Returns true if speed is defined and PDOP is less or equal to the set quality value.
        /// </summary>
        public bool SpeedValid
        {
            get
            {
                return gps.Data.Speed != null && PositionQuality <= Settings.MinPositionQuality;
            }
        }

        /// <summary>
        /// Returns true if time value is not null.
        /// </summary>
        public bool TimeValid
        {
            get
            {
                return gps.Data.Time != null;
            }
        }

        /// <summary>
        /// Returns true if heading is defined.
        /// </summary>
        public bool HeadingValid
        {
            get
            {
                return gps.Data.Heading != null;
            }
        }

        private Int32 ActualSatelliteCount
        {
            get
            {
                return gps.Data.SatelliteCount == null ? 0 : gps.Data.SatelliteCount.Value;
            }
        }

        /// <summary>
        /// Uses 1000 when PDOP is missing, so a missing value fails any smaller limit; the two
        /// properties below work the same way for VDOP and HDOP.
        /// </summary>
        private double PositionQuality
        {
            get
            {
                return gps.Data.PositionDilutionOfPrecision == null ? 1000 : gps.Data.PositionDilutionOfPrecision.Value;
            }
        }

        private double VerticalQuality
        {
            get
            {
                return gps.Data.VerticalDilutionOfPrecision == null ? 1000 : gps.Data.VerticalDilutionOfPrecision.Value;
            }
        }

        private double HorizontalQuality
        {
            get
            {
                return gps.Data.HorizontalDilutionOfPrecision == null ? 1000 : gps.Data.HorizontalDilutionOfPrecision.Value;
            }
        }

        #endregion

        #region Methods

        public bool Tracking
        {
            get
            {
                return tracking;
            }
        }

        public DateTime CurrentTime
        {
            get
            {
                return DateTime.Now;
            }
        }

        public Track CurrentTrack
        {
            get
            {
                return currentTrack;
            }
        }

        public Track BackgroundTrack
        {
            get
            {
                return backgroundTrack;
            }
        }

        public Waypoints CurrentWaypoints
        {
            get
            {
                return currentWaypoints;
            }
        }

        public Waypoints BackgroundWaypoints
        {
            get
            {
                return backgroundWaypoints;
            }
        }

        public double TotalDistance
        {
            get
            {
                return currentTrack.Distance;
            }
        }

        public double LapDistance
        {
            get
            {
                return currentLap.Distance;
            }
        }

        public double TotalUp
        {
            get
            {
                return currentTrack.Up;
            }
        }

        public double LapUp
        {
            get
            {
                return currentLap.Up;
            }
        }

        public double TotalDown
        {
            get
            {
                return currentTrack.Down;
            }
        }

        public double LapDown
        {
            get
            {
                return currentLap.Down;
            }
        }

        public double TotalMaxSpeed
        {
            get
            {
                return currentTrack.MaxSpeed;
            }
        }

        public double LapMaxSpeed
        {
            get
            {
                return currentLap.MaxSpeed;
            }
        }

        public double TotalAverageSpeed
        {
            get
            {
                return currentTrack.AverageSpeed;
            }
        }

        public double LapAverageSpeed
        {
            get
            {
                return currentLap.AverageSpeed;
            }
        }

        public TimeSpan TotalElapsed
        {
            get
            {
                // Zero until the first position after StartTracking, then the wall-clock time
                // since that position.
                return start == DateTime.MinValue ? new TimeSpan(): DateTime.Now - start;
            }
        }

        public TimeSpan LapElapsed
        {
            get
            {
                return lapStart == DateTime.MinValue ? new TimeSpan() : DateTime.Now - lapStart;
            }
        }

        public Int32 CurrentLap
        {
            get
            {
                // Before the first NextLap this is 0; after it, one more than lapManager.Count,
                // which counts the running lap as well.
                return lapMode ? lapManager.Count + 1 : 0;
            }
        }

        public double? AnchorDistance
        {
            get
            {
                if (Anchor == null) return null;
                // Null when there is no anchor or no corrected fix; otherwise the distance from
                // the anchor to the corrected position.
                return LongitudeFixed == null || LatitudeFixed == null
                    ? (double?)null
                    : GpsCalc.CalcDistanceForCoordinates(Anchor,
                        new GpsCoordinate(LatitudeFixed.Value, LongitudeFixed.Value));
            }
        }

        public double? AnchorBearing
        {
            get
            {
                if (Anchor == null) return null;
                // Bearing from the corrected position to the anchor; the argument order gives the
                // direction back toward the anchor.
                return LongitudeFixed == null || LatitudeFixed == null
                    ? (double?)null
                    : GpsCalc.CalcBearing(new GpsCoordinate(LatitudeFixed.Value, LongitudeFixed.Value),
                        Anchor);
            }
        }

        public bool GpsOk
        {
            get
            {
                // Only a three-dimensional fix counts; a two-dimensional fix gives false.
                return GpsFixType == GpsFixType.ThreeDimensional;
            }
        }

        public bool LapMode
        {
            get
            {
                return lapMode;
            }
        }

        public PowerManager PowerManager
        {
            get
            {
                return powerManager;
            }
        }

        public AltitudeCorrector AltitudeCorrector
        {
            get
            {
                return altCorrector;
            }
        }

        public CoordinateCorrector CoordinateCorrector
        {
            get
            {
                return coordCorrector;
            }
        }

        /// <summary>
        /// Applies the power setting, then opens the device only if Settings.Gps is on, which
        /// OpenGps and CloseGps store.
        /// </summary>
        public void Init()
        {
            powerManager.SetPowerManagementOn(Settings.BacklightAlwaysOn);
            if (Settings.Gps)
                gps.Open();
        }

        public void Close()
        {
            powerManager.SetPowerManagementOff();
            gps.Close();
        }

        /// <summary>
        /// Stores the choice in Settings, so the next Init opens the device as well.
        /// </summary>
        public void OpenGps()
        {
            Settings.Gps = true;
            gps.Open();
        }

        public void CloseGps()
        {
            Settings.Gps = false;
            gps.Close();
        }

        /// <summary>
        /// Clears the correctors so readings from before the start do not affect the new track.
        /// start and lapStart go to MinValue, so both clocks begin at the first position update
        /// rather than now. Waypoint lists are kept.
        /// </summary>
        public void StartTracking()
        {
            coordCorrector.Clear();
            altCorrector.Clear();
            currentTrack.Clear();
            currentLap.Clear();

            lapManager.Clear();
            lapMode = false;
            start = DateTime.MinValue;
            lapStart = DateTime.MinValue;
            lastLogTime = DateTime.Now;
            lastLogCoord = null;
            lastSavingTime = DateTime.Now;
            distanceSinceLastLogging = 0;
            tracking = true;
        }

        /// <summary>
        /// Hands the running lap to lapManager, then clears it. The lap clock restarts at the next
        /// position update that has a fix.
        /// </summary>
        public void NextLap()
        {
            lapMode = true;
            lapManager.NextLap(currentLap);
            currentLap.Clear();
            lapStart = DateTime.MinValue;
        }

        /// <summary>
        /// In lap mode, the running lap is handed to lapManager first, so the saved file includes
        /// it. The filename is "trk_" plus the year, month, day, hour, minute and second in the
        /// invariant culture.
        /// </summary>
        public void StopTracking(bool save)
        {
            tracking = false;

            if (LapMode)
                lapManager.NextLap(currentLap);

            bool saved = true;
            if (save)
            {
                DateTime t = DateTime.Now;
                String filename = Settings.LogDir + "trk_" + t.ToString("yyyy_MM_dd_HH_mm_ss",
                    System.Globalization.CultureInfo.InvariantCulture) + ".gst";
                // The result of this call decides below whether the draft file is removed.
                saved = GstLog.SaveToFile(filename, currentTrack, lapManager, t);
            }

            // The autosave draft is removed whether or not the track was asked to be saved, so a
            // stop without saving discards it; a track that could not be written keeps it, and
            // the next start makes a track of it.
            if (saved && System.IO.File.Exists(Settings.LogDir + "_draft.gst"))
                System.IO.File.Delete(Settings.LogDir + "_draft.gst");

            // Clears the track, the laps and the total clock; lapStart is reset by the next
            // StartTracking or NextLap.
            currentTrack.Clear();
            currentLap.Clear();
            lapManager.Clear();
            lapMode = false;
            start = DateTime.MinValue;
        }

        /// <summary>
        /// Writes the waypoint list to a "wpt_" file named by the current time; nothing is written
        /// when the list is empty, and the list is kept afterwards.
        /// </summary>
        public void SaveWaypoints()
        {
            if (currentWaypoints.Count > 0)
            {
                DateTime t = DateTime.Now;
                String filename = Settings.LogDir + "wpt_" + t.ToString("yyyy_MM_dd_HH_mm_ss",
                    System.Globalization.CultureInfo.InvariantCulture) + ".gst";
                GstLog.SaveToFile(filename, currentWaypoints, t);
            }
        }

        /// <summary>
        /// Returns false and adds nothing without a corrected position. The time is satellite time
        /// when that setting is on and a time is present; it is null when satellite time is wanted
        /// but missing, and the local clock when the setting is off. While tracking, the waypoint
        /// becomes a flagged TrackItem in currentTrack with speed only if SpeedValid holds;
        /// otherwise it goes into currentWaypoints.
        /// </summary>
        public Boolean AddWaypoint(String descr)
        {
            Boolean ok = false;
            if (LatitudeFixed != null && LongitudeFixed != null)
            {
                Double? alt = null;
                if (AltitudeFixed != null)
                    alt = AltitudeFixed.Value;

                DateTime? time = null;
                if (Settings.UseSatelliteTime && gps.Data.Time != null)
                    time = gps.Data.Time.Value;
                else if (!Settings.UseSatelliteTime)
                    time = DateTime.Now;

                if (tracking)
                {
                    Double? speed = null;
                    if (SpeedValid)
                        speed = gps.Data.Speed.Value;
                    TrackItem wpt = new TrackItem(new GpsCoordinate(LatitudeFixed.Value,
                        LongitudeFixed.Value), alt, speed, time);
                    wpt.IsWaypoint = true;
                    wpt.Description = descr;
                    currentTrack.Add(wpt);
                }
                else
                {
                    Waypoint wpt = new Waypoint(LatitudeFixed.Value, LongitudeFixed.Value, descr);
                    wpt.Altitude = alt;
                    wpt.Time = time;
                    currentWaypoints.Add(wpt);
                }
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// Both out values are null and the result is false without a corrected position; the
        /// altitude may still be null when the position is present.
        /// </summary>
        public Boolean PreparePictureWaypoint(out GpsCoordinate coord, out Double? alt)
        {
            Boolean ok = false;
            coord = null;
            alt = null;
            if (LatitudeFixed != null && LongitudeFixed != null)
            {
                coord = new GpsCoordinate(LatitudeFixed.Value, LongitudeFixed.Value);
                alt = AltitudeFixed;
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// coord must not be null, because both branches read its fields. The position is copied
        /// into a new GpsCoordinate. Speed and satellite count are those at the time of this call,
        /// not at the time of the picture.
        /// </summary>
        public void AddPictureWaypoint(DateTime time, String descr, GpsCoordinate coord, Double? alt,
            String pictureFile)
        {
            if (tracking)
            {
                Double? speed = null;
                if (SpeedValid)
                    speed = gps.Data.Speed.Value;
                TrackItem wpt = new TrackItem(new GpsCoordinate(coord.Latitude, coord.Longitude), alt, speed, time);
                wpt.IsWaypoint = true;
                wpt.Description = descr;
                wpt.PictureFile = pictureFile;
                if (SatelliteCount != null)
                    wpt.SatCount = SatelliteCount.Value;
                currentTrack.Add(wpt);
            }
            else
            {
                Waypoint wpt = new Waypoint(coord.Latitude, coord.Longitude, descr);
                wpt.Altitude = alt;
                wpt.Time = time;
                wpt.PictureFile = pictureFile;
                currentWaypoints.Add(wpt);
            }
        }

        #endregion

        #region Event handlers
        
        /// <summary>
        /// Runs on every device position event. It feeds the correctors and keeps the last known
        /// position. It checks the anchor alarm, and while tracking it updates clocks and averages,
        /// logs an item when due and autosaves the draft. PositionUpdated is raised last.
        /// </summary>
        private void gps_GpsPositionUpdated(object sender, EventArgs e)
        {
            Double? alt = null;
            Double? lat = null;
            Double? lon = null;
            Double? speed = null;
            if (!Settings.UseEllipsoidAltitude && gps.Data.Altitude != null ||
                Settings.UseEllipsoidAltitude && gps.Data.EllipsoidAltitude != null)
            {
                // An altitude that arrives without VDOP counts as the worst one accepted.
                altCorrector.Add(Settings.UseEllipsoidAltitude ? gps.Data.EllipsoidAltitude.Value : gps.Data.Altitude.Value,
                    gps.Data.VerticalDilutionOfPrecision ?? Settings.MinVerticalQuality);
                alt = altCorrector.Altitude;
            }
            // lat and lon stay null unless the device gave both, and everything below uses them to
            // tell whether a fix is present.
            if (gps.Data.Latitude != null && gps.Data.Longitude != null)
            {
                coordCorrector.Add(gps.Data.Latitude.Value, gps.Data.Longitude.Value,
                    gps.Data.HorizontalDilutionOfPrecision ?? Settings.MinHorizontalQuality);
                lat = coordCorrector.Latitude;
                lon = coordCorrector.Longitude;
            }
            // Speed is recorded only when PDOP passes the limit; otherwise logged items carry null
            // speed.
            if (SpeedValid) speed = gps.Data.Speed.Value;

            if (lat != null && lon != null)
            {
                // Updated on every fix, whether tracking or not.
                Settings.LastKnownPosition = new GpsCoordinate(lat.Value, lon.Value);
                if (Anchor != null)
                {
                    double d = GpsCalc.CalcDistanceForCoordinates(Anchor, new GpsCoordinate(lat.Value, lon.Value));
                    // An AnchorDistance of 0 turns the alarm off. The event is raised again on
                    // every update while the position stays at or beyond the limit.
                    if (d >= Settings.AnchorDistance && Settings.AnchorDistance != 0 && Settings.AnchorAlarm && AnchorSignal != null)
                        AnchorSignal(this, new EventArgs());
                }
            }

            if (tracking)
            {
                if (start == DateTime.MinValue && lat != null && lon != null)
                    start = DateTime.Now;

                if (lapStart == DateTime.MinValue && lat != null && lon != null)
                    lapStart = DateTime.Now;

                if (start != DateTime.MinValue)
                {
                    double elapsedHours = TotalElapsed.TotalHours;
                    // The guard avoids dividing by zero on the first update. For example, a
                    // distance of 12 after 0.5 hours gives an average of 24.
                    if (elapsedHours != 0)
                    {
                        currentTrack.AverageSpeed = currentTrack.Distance / elapsedHours;
                    }
                    currentTrack.Elapsed = TotalElapsed;
                }

                if (lapStart != DateTime.MinValue)
                {
                    double elapsedHours = LapElapsed.TotalHours;
                    if (elapsedHours != 0)
                    {
                        currentLap.AverageSpeed = currentLap.Distance / elapsedHours;
                    }
                    currentLap.Elapsed = LapElapsed;
                }

                bool doLogging = false;
                // A LogInterval of zero or more is a time in seconds, and 0 logs every update; a
                // negative value is a distance.
                if (Settings.LogInterval >= 0)
                {
                    TimeSpan timeSpan = DateTime.Now - lastLogTime;
                    doLogging = timeSpan.TotalSeconds >= Settings.LogInterval;
                }
                else
                {
                    // The first item after a start or reset is always logged, even without a
                    // position; after it, the first item with one.
                    if (lastLogCoord == null)
                        doLogging = currentTrack.Count == 0 || lat != null && lon != null;
                    else
                    {
                        if (lat != null && lon != null)
                        {
                            // Distance is measured from the last logged point, so slow drift
                            // away from it still triggers a log eventually.
                            distanceSinceLastLogging = GpsCalc.CalcDistanceForCoordinates(lastLogCoord,
                                new GpsCoordinate(lat.Value, lon.Value));
                            // A LogInterval of -500 gives a threshold of 0.5 in the units
                            // CalcDistanceForCoordinates returns.
                            doLogging = distanceSinceLastLogging >= Convert.ToDouble(Settings.LogInterval) / -1000;
                        }
                    }
                }
                if (doLogging)
                {
                    GpsCoordinate coord = null;
                    // In time mode an item can be logged with a null coordinate when there is no
                    // fix.
                    if (lat != null && lon != null)
                        coord = new GpsCoordinate(lat.Value, lon.Value);
                    DateTime? time = null;
                    // Satellite time may be null here; unlike AddWaypoint, a missing satellite
                    // time is not replaced.
                    if (Settings.UseSatelliteTime)
                        time = gps.Data.Time;
                    else
                        time = DateTime.Now;
                    TrackItem item = new TrackItem(coord, alt, speed, time);
                    if (SatelliteCount != null)
                        item.SatCount = SatelliteCount.Value;
                    currentTrack.Add(item);
                    currentLap.Add(item);
                    lastLogTime = DateTime.Now;
                    lastLogCoord = coord;
                    distanceSinceLastLogging = 0;
                }

                TimeSpan sinceLastSaving = DateTime.Now - lastSavingTime;
                // The draft holds the track and the finished laps but not the running lap.
                if (sinceLastSaving.TotalSeconds >= 60)
                {
                    GstLog.SaveToFile(Settings.LogDir + "_draft.gst", currentTrack, lapManager, DateTime.Now);
                    lastSavingTime = DateTime.Now;
                }
            }

            // Raised after all processing, so subscribers read the updated values.
            if (PositionUpdated != null)
                PositionUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Forwards the device event with this object as sender.
        /// </summary>
        private void gps_GpsDeviceStateUpdated(object sender, EventArgs e)
        {
            if (DeviceStateUpdated != null)
                DeviceStateUpdated(this, new EventArgs());
        }

        #endregion
    }
}
