/*
 * Keeps the program's settings as static properties and copies them to and from string values
 * under one key in the current user's registry. Load must run before the settings are used. It
 * reads each value through a helper that falls back to a default when the key or value is missing
 * or unreadable, and it sets the folder paths from the program folder. Save writes the stored
 * properties back as text: booleans as "true" or "false", decimals in invariant culture, and
 * coordinates as "lat;lon". The folder properties create their directory whenever they are read or
 * set.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace ST.SYMETRO.Classes
{
    class Settings
    {
        // Registry keys
        private static string RegKey = @"Software\SYMETRO";
        /// <summary>
        /// Each name below is a value name under RegKey; Load and Save must use the same name for a
        /// setting to survive a restart.
        /// </summary>
        private static string EnableLogKey = @"EnableLog";
        private static string LogLevelKey = @"LogLevel";
        private static string BacklightAlwaysOnKey = @"BacklightOn";
        private static string MapZoomKey = @"MapZoom";
        private static string UnitsKey = @"Units";
        private static string LastKnownPositionKey = @"LastKnownPos";
        private static string MinPositionQualityKey = @"MinPositionQuality";
        private static string MinVerticalQualityKey = @"MinVerticalQuality";
        private static string MinHorizontalQualityKey = @"MinHorizontalQuality";
        private static string LogIntervalKey = @"LogInterval";
        private static string UseSatelliteTimeKey = @"UseSatTime";
        private static string UseEllipsoidAltitudeKey = @"UseEllipsoidAlt";
        private static string PrintCoordKey = @"PrintCoord";
        private static string KeepInCenterKey = @"KeepInCenter";
        private static string MapRendererKey = @"MapRenderer";
        private static string BlackOnWhiteSchemeKey = @"BlackOnWhiteScheme";
        private static string ShowMaxSpeedPointKey = @"ShowMaxValuePoint";
        private static string MapCacheDirKey = @"MapCacheDir";
        private static string LogDirKey = @"LogDir";
        private static string GpxLogDirKey = @"GpxLogDir";
        private static string AnchorPositionKey = @"AnchorPosition";
        private static string AnchorDistanceKey = @"AnchorDistance";
        private static string AnchorAlarmKey = @"AnchorAlarm";
        private static string UseDmsKey = @"UseDMS";
        private static string GpxWriteSpeedKey = @"GpxWriteSpeed";
        private static string GpsKey = @"Gps";

        // Local copy of paths with backslash on end
        private static string mapCacheDir = String.Empty;
        private static string logDir = String.Empty;
        private static string gpxLogDir = String.Empty;
        /// <summary>
        /// pictDir and langDir never come from the registry; Load always derives them from the
        /// program folder.
        /// </summary>
        private static string pictDir = String.Empty;
        private static string langDir = String.Empty;

        private static string LanguageKey = @"Language";

        public static void Load()
        {
            // OpenSubKey returns null when the key does not exist yet, as on first run. Each Read
            // helper then returns its default, and the final Close is skipped.
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(RegKey);
            LogLevel = ReadInteger(regkey, LogLevelKey, 1);
            LogEnabled = ReadBoolean(regkey, EnableLogKey, false);
            BacklightAlwaysOn = ReadBoolean(regkey, BacklightAlwaysOnKey, false);
            MapZoom = ReadInteger(regkey, MapZoomKey, 12);
            // The stored integer is cast to the enum as it stands; with no value the default 0 is
            // used.
            Units = (Program.Units)ReadInteger(regkey, UnitsKey, 0);
            // Reset first, so a missing, malformed or unparsable value leaves no position.
            LastKnownPosition = null;
            string cstrLastKnown = ReadString(regkey, LastKnownPositionKey, String.Empty);
            if (cstrLastKnown != string.Empty)
            {
                // Expected form is "lat;lon" in invariant culture. "48.123456;17.654321" splits
                // into two parts and gives a coordinate. "48.1" or "1;2;3" has the wrong part
                // count and is ignored without logging, while "x;y" fails Parse and is logged.
                string[] cstrLastKnownParts = cstrLastKnown.Split(new char[] { ';' });
                if (cstrLastKnownParts != null && cstrLastKnownParts.Length == 2)
                {
                    try
                    {
                        double latitude = Double.Parse(cstrLastKnownParts[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        double longitude = Double.Parse(cstrLastKnownParts[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        LastKnownPosition = new GpsCoordinate(latitude, longitude);
                    }
                    catch (Exception ex)
                    {
                        Helper.LogException(LogEntryType.Error, "Can't parse last known pos [" + cstrLastKnown + "]", ex);
                    }
                }
            }
            MinPositionQuality = ReadDouble(regkey, MinPositionQualityKey, 3);
            MinVerticalQuality = ReadDouble(regkey, MinVerticalQualityKey, 2.5);
            MinHorizontalQuality = ReadDouble(regkey, MinHorizontalQualityKey, 2.5);
            LogInterval = ReadInteger(regkey, LogIntervalKey, 1);
            UseSatelliteTime = ReadBoolean(regkey, UseSatelliteTimeKey, false);
            UseEllipsoidAltitude = ReadBoolean(regkey, UseEllipsoidAltitudeKey, false);
            PrintCoord = ReadBoolean(regkey, PrintCoordKey, false);
            KeepInCenter = ReadBoolean(regkey, KeepInCenterKey, false);
            MapRenderer = ReadInteger(regkey, MapRendererKey, 0);
            // DeviceLock is not stored: every Load resets it to false, and Save does not write it.
            DeviceLock = false;
            BlackOnWhiteScheme = ReadBoolean(regkey, BlackOnWhiteSchemeKey, false);
            ShowMaxValuePoint = ReadBoolean(regkey, ShowMaxSpeedPointKey, false);
            // Parsed the same way as the last known position. The empty string that Save writes
            // when there is no anchor leaves this null.
            AnchorPosition = null;
            string cstrAnchor = ReadString(regkey, AnchorPositionKey, String.Empty);
            if (cstrAnchor != string.Empty)
            {
                string[] cstrAnchorParts = cstrAnchor.Split(new char[] { ';' });
                if (cstrAnchorParts != null && cstrAnchorParts.Length == 2)
                {
                    try
                    {
                        double latitude = Double.Parse(cstrAnchorParts[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        double longitude = Double.Parse(cstrAnchorParts[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        AnchorPosition = new GpsCoordinate(latitude, longitude);
                    }
                    catch (Exception ex)
                    {
                        Helper.LogException(LogEntryType.Error, "Can't parse anchor pos [" + cstrAnchor + "]", ex);
                    }
                }
            }
            AnchorDistance = ReadDouble(regkey, AnchorDistanceKey, 0);
            AnchorAlarm = ReadBoolean(regkey, AnchorAlarmKey, false);
            CurrentLanguage = ReadString(regkey, LanguageKey, Language.DefaultLanguage);
            // NewLanguage starts equal to the current language. Save writes NewLanguage, so a
            // language picked at run time only becomes CurrentLanguage on the next Load.
            NewLanguage = CurrentLanguage;
            UseDms = ReadBoolean(regkey, UseDmsKey, false);
            GpxWriteSpeed = ReadBoolean(regkey, GpxWriteSpeedKey, false);
            Gps = ReadBoolean(regkey, GpsKey, true);

            // Assigning through the properties creates each folder if it is missing. A stored path
            // is used as stored; the default is the program folder plus a subfolder name and a
            // trailing separator.
            MapCacheDir = ReadString(regkey, MapCacheDirKey, Program.ProgramFolder + "Maps" + Path.DirectorySeparatorChar);
            LogDir = ReadString(regkey, LogDirKey, Program.ProgramFolder + "Logs" + Path.DirectorySeparatorChar);
            GpxLogDir = ReadString(regkey, GpxLogDirKey, Program.ProgramFolder + "GPX" + Path.DirectorySeparatorChar);
            // Picture and language folders are always derived from the program folder and are
            // never saved.
            PictDir = Program.ProgramFolder + "Pics" + Path.DirectorySeparatorChar;
            LanguageDir = Program.ProgramFolder + "Lang" + Path.DirectorySeparatorChar;
            if (regkey != null)
                regkey.Close();
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it, so Save also works on first run. LogEnabled,
        /// LogLevel and DeviceLock are not written here.
        /// </summary>
        public static void Save()
        {
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(RegKey);
            regkey.SetValue(BacklightAlwaysOnKey, BacklightAlwaysOn ? "true" : "false");
            regkey.SetValue(MapZoomKey, MapZoom.ToString());
            regkey.SetValue(UnitsKey, ((int)Units).ToString());
            // F2 in invariant culture keeps two decimals, so 2.5 is stored as "2.50", which
            // ReadDouble reads back as 2.5.
            regkey.SetValue(MinPositionQualityKey, MinPositionQuality.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            regkey.SetValue(MinVerticalQualityKey, MinVerticalQuality.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            regkey.SetValue(MinHorizontalQualityKey, MinHorizontalQuality.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            // With no position nothing is written, so a previously stored position stays in the
            // registry and returns on the next Load.
            if (LastKnownPosition != null)
            {
                // F6 keeps six decimals per coordinate, e.g. "48.123456;17.654321", in the form
                // Load splits on ';'.
                string cstrLastKnown = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F6};{1:F6}",
                                                                                                                    LastKnownPosition.Latitude, LastKnownPosition.Longitude);
                regkey.SetValue(LastKnownPositionKey, cstrLastKnown);
            }
            regkey.SetValue(LogIntervalKey, LogInterval.ToString());
            regkey.SetValue(UseSatelliteTimeKey, UseSatelliteTime ? "true" : "false");
            regkey.SetValue(UseEllipsoidAltitudeKey, UseEllipsoidAltitude ? "true" : "false");
            regkey.SetValue(PrintCoordKey, PrintCoord ? "true" : "false");
            regkey.SetValue(KeepInCenterKey, KeepInCenter ? "true" : "false");
            regkey.SetValue(MapRendererKey, MapRenderer.ToString());
            regkey.SetValue(BlackOnWhiteSchemeKey, BlackOnWhiteScheme ? "true" : "false");
            regkey.SetValue(ShowMaxSpeedPointKey, ShowMaxValuePoint ? "true" : "false");
            if (AnchorPosition != null)
            {
                string cstrAnchor = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F6};{1:F6}", AnchorPosition.Latitude, AnchorPosition.Longitude);
                regkey.SetValue(AnchorPositionKey, cstrAnchor);
            }
            else
            {
                // Overwrites any old anchor with an empty string, so the next Load finds no
                // anchor.
                regkey.SetValue(AnchorPositionKey, String.Empty);
            }


            regkey.SetValue(AnchorDistanceKey, AnchorDistance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            regkey.SetValue(AnchorAlarmKey, AnchorAlarm ? "true" : "false");

            regkey.SetValue(MapCacheDirKey, MapCacheDir);
            regkey.SetValue(LogDirKey, LogDir);
            regkey.SetValue(GpxLogDirKey, GpxLogDir);
            regkey.SetValue(LanguageKey, NewLanguage);
            regkey.SetValue(UseDmsKey, UseDms ? "true" : "false");
            regkey.SetValue(GpxWriteSpeedKey, GpxWriteSpeed ? "true" : "false");
            regkey.SetValue(GpsKey, Gps ? "true" : "false");
            regkey.Close();
        }

        /// <summary>
        /// Returns defaultValue when the key is null, the value is missing, or Int32.Parse fails.
        /// Parsing uses the current culture: "12" gives 12, and "abc" keeps the default.
        /// </summary>
        private static int ReadInteger(RegistryKey regKey, string key, int defaultValue)
        {
            int retval = defaultValue;
            if (regKey == null)
            {
                return retval;
            }

            object value = regKey.GetValue(key);
            if (value != null)
            {
                try
                {
                    retval = Int32.Parse(value.ToString());
                }
                catch // eat exception, it's not important here
                {
                }
            }
            return retval;
        }

        /// <summary>
        /// Only the text "true", in any letter case, gives true. Any other stored text, such as "1"
        /// or "yes", gives false, while a missing value keeps the default.
        /// </summary>
        private static bool ReadBoolean(RegistryKey regKey, string key, bool defaultValue)
        {
            bool retval = defaultValue;
            if (regKey == null)
            {
                return retval;
            }

            object value = regKey.GetValue(key);
            if (value != null)
            {
                retval = value.ToString().Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return retval;
        }

        /// <summary>
        /// Any stored value is returned through ToString, even an empty string; the default is used
        /// only when the key or value is missing.
        /// </summary>
        private static string ReadString(RegistryKey regKey, string key, string defaultValue)
        {
            string retval = defaultValue;
            if (regKey == null)
            {
                return retval;
            }

            object value = regKey.GetValue(key);
            if (value != null)
            {
                retval = value.ToString();
            }
            return retval;
        }

        /// <summary>
        /// Parses in invariant culture to match the F2 text written by Save; text that fails to
        /// parse keeps the default.
        /// </summary>
        private static double ReadDouble(RegistryKey regKey, string key, double defaultValue)
        {
            double retval = defaultValue;
            if (regKey == null)
            {
                return retval;
            }

            object value = regKey.GetValue(key);
            if (value != null)
            {
                try
                {
                    retval = Double.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                catch // eat exception, it's not important here
                {
                }
            }
            return retval;
        }

        /// <summary>
        /// Creates the folder only when it is missing; CreateDirectory also creates any missing
        /// parent folders.
        /// </summary>
        private static void EnsureFolderExists(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        // run-time stored properties
        public static bool LogEnabled { get; set; }
        public static int LogLevel { get; set; }
        public static bool BacklightAlwaysOn { get; set; }
        public static int MapZoom { get; set; }
        public static Program.Units Units { get; set; }
        public static GpsCoordinate LastKnownPosition { get; set; }
        public static double MinPositionQuality { get; set; }
        public static double MinVerticalQuality { get; set; }
        public static double MinHorizontalQuality { get; set; }
        public static int LogInterval { get; set; }
        public static bool UseSatelliteTime { get; set; }
        public static bool UseEllipsoidAltitude { get; set; }
        public static bool PrintCoord { get; set; }
        public static bool KeepInCenter { get; set; }
        public static int MapRenderer { get; set; }
        public static double AnchorDistance { get; set; }
        public static bool DeviceLock { get; set; }
        public static bool BlackOnWhiteScheme { get; set; }
        public static bool ShowMaxValuePoint { get; set; }
        public static GpsCoordinate AnchorPosition { get; set; }
        public static bool AnchorAlarm { get; set; }
        public static string CurrentLanguage { get; set; }
        public static string NewLanguage { get; set; }
        public static bool UseDms { get; set; }
        public static bool GpxWriteSpeed { get; set; }
        public static bool Gps { get; set; }
        /// <summary>
        /// Both getter and setter make sure the folder exists, so callers can write files there
        /// straight away. The backing field starts empty, so Load must set it first:
        /// Directory.CreateDirectory rejects an empty path with an ArgumentException.
        /// </summary>
        public static string MapCacheDir
        {
            get
            {
                EnsureFolderExists(mapCacheDir);
                return mapCacheDir;
            }
            set
            {
                mapCacheDir = value;
                EnsureFolderExists(mapCacheDir);
            }
        }
        /// <summary>
        /// Same create-on-access rule as MapCacheDir; Load sets it from the registry or to the Logs
        /// subfolder.
        /// </summary>
        public static string LogDir
        {
            get
            {
                EnsureFolderExists(logDir);
                return logDir;
            }
            set
            {
                logDir = value;
                EnsureFolderExists(logDir);
            }
        }
        /// <summary>
        /// Same create-on-access rule; Load sets it from the registry or to the GPX subfolder.
        /// </summary>
        public static string GpxLogDir
        {
            get
            {
                EnsureFolderExists(gpxLogDir);
                return gpxLogDir;
            }
            set
            {
                gpxLogDir = value;
                EnsureFolderExists(gpxLogDir);
            }
        }
        /// <summary>
        /// Same create-on-access rule; Load always sets it to the Pics subfolder of the program
        /// folder.
        /// </summary>
        public static string PictDir
        {
            get
            {
                EnsureFolderExists(pictDir);
                return pictDir;
            }
            set
            {
                pictDir = value;
                EnsureFolderExists(pictDir);
            }
        }
        /// <summary>
        /// Same create-on-access rule; Load always sets it to the Lang subfolder of the program
        /// folder.
        /// </summary>
        public static string LanguageDir
        {
            get
            {
                EnsureFolderExists(langDir);
                return langDir;
            }
            set
            {
                langDir = value;
                EnsureFolderExists(langDir);
            }
        }
    }
}
