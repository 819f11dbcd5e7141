using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GpsDataProviderLib;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Forms;

namespace STSYMETRO.Tests
{
    /// <summary>
    /// Runs the program as Program.Main joins it, and reaches what the tests need inside it.
    /// </summary>
    static class Helpers
    {
        /// <summary>
        /// Runs Program.Main with the default settings; once the main form is up, calls until on the UI thread every 100 ms
        /// and closes the form when it returns true or after ten seconds. Returns whether it did.
        /// </summary>
        public static bool RunProgram(Func<MainForm, bool> until)
        {
            bool done = false;
            DateTime deadline = DateTime.MaxValue;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                MainForm form = Program.MainForm;
                if (form == null || !form.Visible)
                    return;
                if (deadline == DateTime.MaxValue)
                    deadline = DateTime.Now.AddSeconds(10);
                done = until(form);
                if (done || DateTime.Now > deadline)
                {
                    timer.Enabled = false;
                    form.Close();
                }
            };
            timer.Enabled = true;
            // Each run starts as a first run, with the default settings.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\SYMETRO", false);
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            timer.Dispose();
            return done;
        }

        /// <summary>
        /// Answers the next modal dialog of type T that opens: prepare runs on it, then its private
        /// handler (a button's click), if named, is invoked. Dispose the returned timer afterwards.
        /// </summary>
        public static Timer Answer<T>(string handler, Action<T> prepare = null) where T : Form
        {
            Timer timer = new Timer { Interval = 200, Enabled = true };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    T dialog = open as T;
                    if (dialog != null && dialog.Visible && dialog.Modal)
                    {
                        timer.Enabled = false;
                        if (prepare != null)
                            prepare(dialog);
                        if (handler != null)
                            typeof(T).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { dialog, EventArgs.Empty });
                        return;
                    }
                }
            };
            return timer;
        }

        /// <summary>Invokes a private event handler of owner, as the control it listens to does.</summary>
        public static void Raise(object owner, string handler, object sender, EventArgs e)
        {
            owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { sender, e });
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>A data manager that logs every update into LogDir, a new folder.</summary>
        public static DataManager NewDataManager()
        {
            Settings.LogDir = Helpers.TempFolder();
            Settings.LogInterval = 0;
            Settings.UseSatelliteTime = false;
            Settings.UseEllipsoidAltitude = false;
            Settings.MinPositionQuality = Settings.MinHorizontalQuality = Settings.MinVerticalQuality = 2.5;
            return new DataManager();
        }

        /// <summary>Delivers a position to the data manager as the GPS driver does, with or without its DOP.</summary>
        public static void Deliver(DataManager dataManager, double lat, double lon, double alt = 250, double knots = 3, bool dop = true)
        {
            ST.SYMETRO.Classes.Gps gps = Field<ST.SYMETRO.Classes.Gps>(dataManager, "gps");
            gps.PositionUpdated(new GpsPosition
            {
                TimeValue = DateTime.UtcNow, DateValue = DateTime.UtcNow, LatitudeValue = lat, LongitudeValue = lon,
                AltitudeValue = alt, SpeedValue = knots, HeadingValue = 45, SatelliteCountValue = 7,
                Pdop = dop ? 1.5 : (double?)null, Hdop = dop ? 1.0 : (double?)null, Vdop = dop ? 1.2 : (double?)null, GpsFixType = GpsDataProviderLib.GpsFixType.ThreeDimensional,
                SatellitesInView = new SatellitesInView()
            });
        }

        /// <summary>A new empty folder, with the separator the program's folders end with.</summary>
        public static string TempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "stsymetro-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Writes an NMEA sentence with its checksum.</summary>
        public static string Nmea(string body)
        {
            int sum = 0;
            foreach (char c in body)
                sum ^= c;
            return string.Format("${0}*{1:X2}", body, sum);
        }
    }
}
