// Stand-in for the GPS driver's COM library GpsDataProviderLib (a host component of Windows Mobile).
// Instead of a GPS device it replays the NMEA file named by the environment variable GPS_NMEA_FILE
// (RMC, GGA, GSA and GSV sentences of any talker, checksum checked): one epoch per UTC second, in
// real time, delivered on the UI thread by a WinForms timer started in Open.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GpsDataProviderLib
{
    public enum GpsServiceState { Unknown = -1, Off = 0, On = 1 }

    public enum GpsFixQuality { Unknown, Gps, DGps }

    public enum GpsFixSelection { Unknown, Automatic, Manual }

    public enum GpsFixType { Unknown, TwoDimensional, ThreeDimensional }

    public interface Gps
    {
        void Open(IEventCallback callback);
        void Close();
    }

    public interface IEventCallback
    {
        void PositionUpdated(IGpsPosition position);
        void DeviceStateUpdated(IDeviceState state);
    }

    public interface ISatellite
    {
        bool SignalStrengthValid { get; }
        int SignalStrength { get; }
        bool AzimuthValid { get; }
        int Azimuth { get; }
    }

    public interface IDeviceState
    {
        string FriendlyName { get; }
        GpsServiceState ServiceState { get; }
        GpsServiceState DeviceState { get; }
    }

    public interface IGpsPosition
    {
        bool TimeValid { get; }
        DateTime Time { get; }
        bool HeadingValid { get; }
        double Heading { get; }
        bool LatitudeValid { get; }
        double Latitude { get; }
        bool LongitudeValid { get; }
        double Longitude { get; }
        bool SpeedValid { get; }
        double Speed { get; }
        bool SeaLevelAltitudeValid { get; }
        double SeaLevelAltitude { get; }
        bool EllipsoidAltitudeValid { get; }
        double EllipsoidAltitude { get; }
        bool SatelliteCountValid { get; }
        int SatelliteCount { get; }
        bool PositionDilutionOfPrecisionValid { get; }
        double PositionDilutionOfPrecision { get; }
        bool VerticalDilutionOfPrecisionValid { get; }
        double VerticalDilutionOfPrecision { get; }
        bool HorizontalDilutionOfPrecisionValid { get; }
        double HorizontalDilutionOfPrecision { get; }
        GpsFixQuality GpsFixQuality { get; }
        GpsFixSelection GpsFixSelection { get; }
        GpsFixType GpsFixType { get; }
        SatellitesInView SatellitesInView { get; }
    }

    public class Satellite : ISatellite
    {
        public bool SignalStrengthValid { get; set; }
        public int SignalStrength { get; set; }
        public bool AzimuthValid { get; set; }
        public int Azimuth { get; set; }
    }

    public class SatellitesInView
    {
        private readonly List<ISatellite> satellites = new List<ISatellite>();

        public int Count { get { return satellites.Count; } }

        public ISatellite get_SatelliteByIndex(int index) { return satellites[index]; }

        public void Add(ISatellite satellite) { if (satellites.Count < 12) satellites.Add(satellite); }
    }

    public class GpsDeviceState : IDeviceState
    {
        public string FriendlyName { get; set; }
        public GpsServiceState ServiceState { get; set; }
        public GpsServiceState DeviceState { get; set; }
    }

    /// <summary>One epoch of the replay; a value counts as given when it is not null.</summary>
    public class GpsPosition : IGpsPosition
    {
        public DateTime? TimeValue, DateValue;
        public double? HeadingValue, LatitudeValue, LongitudeValue, SpeedValue, AltitudeValue, GeoidSeparation, Pdop, Hdop, Vdop;
        public int? SatelliteCountValue;

        public bool TimeValid { get { return TimeValue != null && DateValue != null; } }
        public DateTime Time { get { return DateValue.Value.Date + TimeValue.Value.TimeOfDay; } }
        public bool HeadingValid { get { return HeadingValue != null; } }
        public double Heading { get { return HeadingValue.Value; } }
        public bool LatitudeValid { get { return LatitudeValue != null; } }
        public double Latitude { get { return LatitudeValue.Value; } }
        public bool LongitudeValid { get { return LongitudeValue != null; } }
        public double Longitude { get { return LongitudeValue.Value; } }
        public bool SpeedValid { get { return SpeedValue != null; } }
        public double Speed { get { return SpeedValue.Value; } }
        public bool SeaLevelAltitudeValid { get { return AltitudeValue != null; } }
        public double SeaLevelAltitude { get { return AltitudeValue.Value; } }
        public bool EllipsoidAltitudeValid { get { return AltitudeValue != null && GeoidSeparation != null; } }
        public double EllipsoidAltitude { get { return AltitudeValue.Value + GeoidSeparation.Value; } }
        public bool SatelliteCountValid { get { return SatelliteCountValue != null; } }
        public int SatelliteCount { get { return SatelliteCountValue.Value; } }
        // A position always comes with its DOP: what the receiver did not give is taken from HDOP.
        public bool PositionDilutionOfPrecisionValid { get { return (Pdop ?? Hdop) != null; } }
        public double PositionDilutionOfPrecision { get { return (Pdop ?? Hdop).Value; } }
        public bool VerticalDilutionOfPrecisionValid { get { return (Vdop ?? Hdop) != null; } }
        public double VerticalDilutionOfPrecision { get { return (Vdop ?? Hdop).Value; } }
        public bool HorizontalDilutionOfPrecisionValid { get { return (Hdop ?? Pdop) != null; } }
        public double HorizontalDilutionOfPrecision { get { return (Hdop ?? Pdop).Value; } }
        public GpsFixQuality GpsFixQuality { get; set; }
        public GpsFixSelection GpsFixSelection { get; set; }
        public GpsFixType GpsFixType { get; set; }
        public SatellitesInView SatellitesInView { get; set; }
    }

    public class GpsClass : Gps
    {
        private Timer timer;
        private IEventCallback callback;
        private List<GpsPosition> epochs;
        private int next;

        public void Open(IEventCallback callback)
        {
            Close();
            this.callback = callback;
            string file = Environment.GetEnvironmentVariable("GPS_NMEA_FILE");
            epochs = File.Exists(file) ? Parse(File.ReadAllLines(file)) : new List<GpsPosition>();
            bool on = epochs.Count > 0;
            callback.DeviceStateUpdated(new GpsDeviceState { FriendlyName = "NMEA replay", ServiceState = on ? GpsServiceState.On : GpsServiceState.Off, DeviceState = on ? GpsServiceState.On : GpsServiceState.Off });
            if (!on) return;
            next = 0;
            timer = new Timer();
            timer.Interval = 1000;
            timer.Tick += delegate
            {
                // The replay starts again from its first epoch when the file is done.
                GpsPosition position = epochs[next];
                next = (next + 1) % epochs.Count;
                if (this.callback != null) this.callback.PositionUpdated(position);
            };
            timer.Enabled = true;
        }

        public void Close()
        {
            if (timer != null)
            {
                timer.Enabled = false;
                timer.Dispose();
                timer = null;
            }
            callback = null;
        }

        /// <summary>Groups the valid sentences into epochs, a new one at each new UTC second.</summary>
        public static List<GpsPosition> Parse(IEnumerable<string> lines)
        {
            List<GpsPosition> result = new List<GpsPosition>();
            GpsPosition epoch = null;
            DateTime? date = null;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                int star = line.LastIndexOf('*');
                if (!line.StartsWith("$") || star < 7 || !ChecksumValid(line, star)) continue;
                string[] f = line.Substring(1, star - 1).Split(',');
                string type = f[0].Substring(f[0].Length - 3);
                DateTime? time = null;
                if (type == "RMC" || type == "GGA") time = ParseTime(f[1]);
                if (type == "RMC" && f.Length > 9) date = ParseDate(f[9]) ?? date;
                if (epoch == null || time != null && epoch.TimeValue != null && time != epoch.TimeValue)
                {
                    epoch = new GpsPosition { SatellitesInView = new SatellitesInView() };
                    result.Add(epoch);
                }
                if (time != null) epoch.TimeValue = time;
                epoch.DateValue = date;
                switch (type)
                {
                    case "RMC":
                        if (f.Length < 9 || f[2] != "A") break;
                        epoch.LatitudeValue = ParseAngle(f[3], f[4]);
                        epoch.LongitudeValue = ParseAngle(f[5], f[6]);
                        epoch.SpeedValue = ParseDouble(f[7]);
                        epoch.HeadingValue = ParseDouble(f[8]);
                        break;
                    case "GGA":
                        if (f.Length < 12 || f[6] == "0" || f[6] == "") break;
                        epoch.LatitudeValue = ParseAngle(f[2], f[3]);
                        epoch.LongitudeValue = ParseAngle(f[4], f[5]);
                        epoch.GpsFixQuality = f[6] == "2" ? GpsFixQuality.DGps : GpsFixQuality.Gps;
                        epoch.SatelliteCountValue = (int?)ParseDouble(f[7]);
                        epoch.Hdop = ParseDouble(f[8]);
                        epoch.AltitudeValue = ParseDouble(f[9]);
                        epoch.GeoidSeparation = ParseDouble(f[11]);
                        break;
                    case "GSA":
                        if (f.Length < 18) break;
                        epoch.GpsFixSelection = f[1] == "A" ? GpsFixSelection.Automatic : f[1] == "M" ? GpsFixSelection.Manual : GpsFixSelection.Unknown;
                        epoch.GpsFixType = f[2] == "3" ? GpsFixType.ThreeDimensional : f[2] == "2" ? GpsFixType.TwoDimensional : GpsFixType.Unknown;
                        epoch.Pdop = ParseDouble(f[15]);
                        epoch.Hdop = ParseDouble(f[16]);
                        epoch.Vdop = ParseDouble(f[17]);
                        break;
                    case "GSV":
                        // Four fields a satellite: PRN, elevation, azimuth, SNR (empty when not tracked).
                        for (int i = 4; i + 3 < f.Length; i += 4)
                        {
                            double? azimuth = ParseDouble(f[i + 2]);
                            double? snr = ParseDouble(f[i + 3]);
                            if (f[i] == "") continue;
                            epoch.SatellitesInView.Add(new Satellite
                            {
                                AzimuthValid = azimuth != null,
                                Azimuth = (int)(azimuth ?? 0),
                                SignalStrengthValid = snr != null || azimuth != null,
                                SignalStrength = (int)(snr ?? 0)
                            });
                        }
                        break;
                }
            }
            return result;
        }

        private static bool ChecksumValid(string line, int star)
        {
            int sum = 0;
            for (int i = 1; i < star; i++) sum ^= line[i];
            int given;
            return int.TryParse(line.Substring(star + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out given) && given == sum;
        }

        private static double? ParseDouble(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }

        // ddmm.mmmm (dddmm.mmmm for longitudes) and a hemisphere letter
        private static double? ParseAngle(string text, string hemisphere)
        {
            double? value = ParseDouble(text);
            if (value == null) return null;
            double degrees = Math.Floor(value.Value / 100);
            double result = degrees + (value.Value - degrees * 100) / 60;
            return hemisphere == "S" || hemisphere == "W" ? -result : result;
        }

        private static DateTime? ParseTime(string text)
        {
            DateTime value;
            return text.Length >= 6 && DateTime.TryParseExact(text.Substring(0, 6), "HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
                ? value : (DateTime?)null;
        }

        private static DateTime? ParseDate(string text)
        {
            DateTime value;
            return DateTime.TryParseExact(text, "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : (DateTime?)null;
        }
    }
}
