/*
 * Starts the application on a Windows CE device. It registers a COM in-process server for the GPS
 * data DLL, loads settings, renames a leftover draft track, and loads maps and the language. It
 * then picks a form factor from the exact screen size and runs the main form. On a landscape
 * screen it asks to rotate to portrait, and restores the old orientation after the run. Any
 * exception writes crash.txt, shows an error dialog, and is rethrown. The static properties give
 * the rest of the program the screen, form factor, map set, form and language that Main sets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ST.SYMETRO.Forms;
using Size=System.Drawing.Size;
using System.Diagnostics;
using Microsoft.WindowsCE.Forms;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using System.Globalization;

namespace ST.SYMETRO.Classes
{
    static class Program
    {
        /// <summary>
        /// Primary screen bounds, with width and height swapped when the app rotates to portrait.
        /// ScreenResolution reports this value, not the live bounds.
        /// </summary>
        private static System.Drawing.Rectangle screen;
        private static DeviceFormFactor deviceFormFactor;
        private static DeviceScreenProportion screenProportion;
        private static MainForm mainForm;
        private static MapSet mapSet;
        private static Language language;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            try
            {
                RegisterGpsDataProvider();
                // Settings.Load runs before CheckUnsavedTrack, which reads Settings.LogDir. The
                // map set is loaded before Run, so Program.MapSet is non-null when MainForm is
                // built.
                Settings.Load();
                CheckUnsavedTrack();
                screen = Screen.PrimaryScreen.Bounds;
                mapSet = new MapSet();
                mapSet.LoadMaps();
                language = new Language();
                LanguageHelper.CreateLostLanguageXml();
                // Width greater than height means landscape. A square 320x320 screen goes to the
                // else branch.
                if (screen.Width > screen.Height)
                {
                    const string message = "GPS Sport tracker works only in portrait mode.\nWould you like to continue with switching to portrait mode?\n(landscape mode will be restored after exit)";
                    if (MessageBox.Show(message, Program.ProgramTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        ScreenOrientation oldOrientation = SystemSettings.ScreenOrientation;
                        // A device that is landscape upright (at Angle0 or Angle180) is turned by 90
                        // degrees instead.
                        SystemSettings.ScreenOrientation = oldOrientation == ScreenOrientation.Angle0 || oldOrientation == ScreenOrientation.Angle180
                            ? ScreenOrientation.Angle90 : ScreenOrientation.Angle0;
                        // Swapping the stored size lets Run match a portrait size. 800x480 becomes
                        // 480x800 and selects WVGA.
                        int width = screen.Width;
                        screen.Width = screen.Height;
                        screen.Height = width;
                        // Each supported branch of Run sets this again. It stays Portrait only
                        // when the size is unsupported.
                        screenProportion = DeviceScreenProportion.Portrait;
                        // Restored after Application.Run returns, and also when Run throws.
                        try
                        {
                            Run();
                        }
                        finally
                        {
                            SystemSettings.ScreenOrientation = oldOrientation;
                        }
                    }
                }
                else
                {
                    Run();
                }
                // Reached after a normal run, after the unsupported-screen message, and also when
                // the user declines rotation and nothing runs.
                Settings.Save();
            }
            catch (Exception ex)
            {
                WriteCrashFile(ex);
                // The dialog runs on its own thread, and Join blocks until it is dismissed before
                // the exception is rethrown.
                Thread thread = new Thread(delegate() { ThreadProc();});
                thread.Start();
                thread.Join();
                throw;
            }
        }

        private static void Run()
        {
            // Sizes must match exactly: 480x800 is WVGA, 480x640 is VGA, 240x320 is portrait QVGA
            // and 320x320 is square QVGA. Any other size only shows a message, so mainForm stays
            // null and Run returns.
            if (screen.Width == 480 && screen.Height == 800)
            {
                deviceFormFactor = DeviceFormFactor.WVGA;
                screenProportion = DeviceScreenProportion.Portrait;
                mainForm = new MainForm();
                Application.Run(mainForm);
            }
            else if (screen.Width == 480 && screen.Height == 640)
            {
                deviceFormFactor = DeviceFormFactor.VGA;
                screenProportion = DeviceScreenProportion.Portrait;
                mainForm = new MainForm();
                Application.Run(mainForm);
            }
            else if (screen.Width == 240 && screen.Height == 320)
            {
                deviceFormFactor = DeviceFormFactor.QVGA;
                screenProportion = DeviceScreenProportion.Portrait;
                mainForm = new MainForm();
                Application.Run(mainForm);
            }
            else if (screen.Width == 320 && screen.Height == 320)
            {
                deviceFormFactor = DeviceFormFactor.QVGA;
                screenProportion = DeviceScreenProportion.Square;
                mainForm = new MainForm();
                Application.Run(mainForm);
            }
            else
            {
                ShowScreenNotSupportedMessageBox(screen.Width, screen.Height);
            }
        }

        private static void ShowScreenNotSupportedMessageBox(int width, int height)
        {
            MessageBox.Show(string.Format("Sorry, devices with screen {0}x{1} size not supported yet.\nPlease mail to info@tracker.example about support in future.", width, height), Program.ProgramTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        private static void CheckUnsavedTrack()
        {
            // A draft track left in the log directory gets a timestamped name of the form
            // trk_yyyy_MM_dd_HH_mm_ss.gst. The invariant culture keeps those digits the same on
            // any device language. If File.Move throws, the exception reaches Main's crash
            // handler.
            if (File.Exists(Settings.LogDir + "_draft.gst"))
            {
                string filename = Settings.LogDir + "trk_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss", CultureInfo.InvariantCulture) + ".gst";
                File.Move(Settings.LogDir + "_draft.gst", filename);
            }
        }

        public static void ThreadProc()
        {
            MessageBox.Show("Unexpected exception, program will close.\r\nMore details in crash.txt.\r\nPlease send to crash-reports@tracker.example", Program.ProgramTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        private static void WriteCrashFile(Exception ex)
        {
            // A failure while writing is swallowed, so the original exception still reaches the
            // dialog and the rethrow. An existing crash.txt is overwritten.
            try
            {
                string programDir = Program.ProgramFolder;
                using (StreamWriter sw = new StreamWriter(programDir + @"crash.txt"))
                {
                    sw.WriteLine("Version: " + Program.Version);
                    sw.WriteLine("Exception:");
                    sw.WriteLine(ex.Message);
                    sw.WriteLine();
                    sw.WriteLine("Stack:");
                    sw.WriteLine(ex.StackTrace);
                }
            }
            catch { }
        }

        private static void RegisterGpsDataProvider()
        {
            // CreateSubKey opens an existing key or creates it. Each start rewrites the class
            // name, the InprocServer32 path to GpsDataProvider.dll in the program folder, and
            // ThreadingModel Free, so the path follows the current install folder.
            RegistryKey clsid = Registry.ClassesRoot.CreateSubKey("CLSID");
            if (clsid != null)
            {
                string gpsCLSID = "{3420180D-172D-4645-8925-3B8E8DDB87FA}";
                RegistryKey gpsCLSIDSubKey = clsid.CreateSubKey(gpsCLSID);
                if (gpsCLSIDSubKey != null)
                {
                    RegistryKey gpsCLSIDRegKey = clsid.CreateSubKey(gpsCLSID);
                    if (gpsCLSIDRegKey != null)
                    {
                        gpsCLSIDRegKey.SetValue(null, "Gps class", RegistryValueKind.String);
                        RegistryKey inprocServer32RegKey = gpsCLSIDRegKey.CreateSubKey("InprocServer32");
                        if (inprocServer32RegKey != null)
                        {
                            string gpsDataProviderDll = ProgramFolder + "GpsDataProvider.dll";
                            inprocServer32RegKey.SetValue(null, gpsDataProviderDll, RegistryValueKind.String);
                            inprocServer32RegKey.SetValue("ThreadingModel", "Free", RegistryValueKind.String);
                            inprocServer32RegKey.Close();
                        }
                        gpsCLSIDRegKey.Close();
                    }
                    gpsCLSIDSubKey.Close();
                }
                clsid.Close();
            }
        }

        public static Size ScreenResolution
        {
            get { return new Size(screen.Width, screen.Height); }
        }

        public static DeviceFormFactor FormFactor 
        { 
            get { return deviceFormFactor; } 
        }

        public static DeviceScreenProportion ScreenProportion
        {
            get { return screenProportion; }
        }
        
        public enum DeviceFormFactor { QVGA, VGA, WVGA, HVGA }
        public enum DeviceScreenProportion { Portrait, Square, Landscape }
        public enum Units { Metric, Imperial }

        public static string ProgramFolder
        {
            get
            {
                // CodeBase is the executable's file URI, so the result is its local directory with
                // a trailing separator, ready for file names to be appended.
                string exePath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                return Path.GetDirectoryName(exePath) + Path.DirectorySeparatorChar;
            }
        }

        public static MapSet MapSet { get { return Program.mapSet; } }

        public static MainForm MainForm { get { return Program.mainForm; } }

        public static Language Language { get { return Program.language; } }

        /// <summary>
        /// Valid only after Main has created the Language. Before that, language is null.
        /// </summary>
        public static List<String> AvailableLanguages { get { return language.AvailableLanguages; } }

        public static string ProgramTitle { get { return "GPS Sport Tracker"; } }

        public static string Version { get { return "1.6.0"; } }
        
    }
}
