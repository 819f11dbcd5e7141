/*
 * Exercises the static Settings store and the settings screens. It covers a save and load round
 * trip, and fallbacks when values in the current user's Software\SYMETRO registry key, which Load
 * reads, fail to parse. It drives the GPX folder and anchor distance pickers through their
 * dialogs, and loads a translation file. UI tests run inside Helpers.RunProgram and reach private
 * controls and handlers by name through the Helpers utilities.
 */
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Forms;
using ST.SYMETRO.Forms.Forms;
using ST.SYMETRO.Views;
using ST.SYMETRO.Views.SettingsViewTabs;
using Xunit;

namespace STSYMETRO.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsLoadBackAndUnreadableValuesFallBackToTheirDefaults()
        {
            string logDir = Helpers.TempFolder();
            Settings.Load();
            Settings.Units = Program.Units.Imperial;
            Settings.MinPositionQuality = 4.5;
            // A negative interval is stored and expected back unchanged, so Load keeps it rather
            // than clamping it.
            Settings.LogInterval = -500;
            Settings.BlackOnWhiteScheme = true;
            Settings.AnchorDistance = 0.25;
            Settings.AnchorPosition = new GpsCoordinate(50.5, 14.25);
            Settings.LogDir = logDir;
            // The language is set through NewLanguage, yet after Load it is read back as
            // CurrentLanguage.
            Settings.NewLanguage = "Deutsch";
            Settings.Save();
            // Units and LogDir are changed after saving, so the asserts pass only if Load restores
            // them from storage rather than leaving the in-memory values.
            Settings.Units = Program.Units.Metric;
            Settings.LogDir = Helpers.TempFolder();
            Settings.Load();

            Assert.Equal(Program.Units.Imperial, Settings.Units);
            Assert.Equal(4.5, Settings.MinPositionQuality);
            Assert.Equal(-500, Settings.LogInterval);
            Assert.True(Settings.BlackOnWhiteScheme);
            Assert.Equal(0.25, Settings.AnchorDistance);
            // Only the longitude is compared; 14.25, like 4.5 and 0.25, is exactly representable,
            // so exact double equality holds.
            Assert.Equal(14.25, Settings.AnchorPosition.Longitude);
            Assert.Equal(logDir, Settings.LogDir);
            Assert.Equal("Deutsch", Settings.CurrentLanguage);

            // Writes text that cannot parse as the expected types straight into the key Load
            // reads, bypassing Settings.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SYMETRO"))
            {
                key.SetValue("MapZoom", "twelve");
                key.SetValue("MinPositionQuality", "x");
                key.SetValue("AnchorPosition", "50.5;east");
                key.SetValue("Language", "English");
            }
            Settings.Load();
            // The key is removed before the asserts, so a failing assert does not leave the bad
            // values behind for later runs.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\SYMETRO");
            // Each unparseable value gives its default: "twelve" becomes zoom 12, "x" becomes
            // quality 3.0, and "50.5;east", with no readable longitude, gives no anchor at all.
            Assert.Equal(12, Settings.MapZoom);
            Assert.Equal(3.0, Settings.MinPositionQuality);
            Assert.Null(Settings.AnchorPosition);
        }

        [Fact]
        public void FolderChosenInSelectFolderFormBecomesTheSettingWithItsSeparator()
        {
            // The result ends with a separator, since the subfolder name is appended to it
            // directly.
            string parent = Helpers.TempFolder();
            Directory.CreateDirectory(parent + "tracks");
            string chosen = null;
            Helpers.RunProgram(form =>
            {
                SettingsView settings = Helpers.Field<SettingsView>(form.MainPanel, "setView");
                GpxTabPage gpx = Helpers.Field<GpxTabPage>(settings, "gpxPage");
                // The callback fills the SelectFolderForm opened by the button, pointing it at the
                // parent folder without its trailing separator and selecting "tracks" in its
                // private folder list.
                using (Helpers.Answer<SelectFolderForm>("okButton_Click", dialog =>
                {
                    dialog.DirectoryPath = parent.TrimEnd(Path.DirectorySeparatorChar);
                    Helpers.Field<System.Windows.Forms.ListBox>(dialog, "folderList").SelectedItem = "tracks";
                }))
                    Helpers.Raise(gpx, "changeGpxFolderButton_Click", gpx, System.EventArgs.Empty);
                chosen = Settings.GpxLogDir;
                return true;
            });

            // The stored folder is parent plus "tracks" with a separator appended, even though the
            // dialog was given a path without one.
            Assert.Equal(parent + "tracks" + Path.DirectorySeparatorChar, chosen);
        }

        [Fact]
        public void AnchorDistanceInputKeepsTheOldValueForBadText()
        {
            double afterBad = -1, afterGood = -1;
            Helpers.RunProgram(form =>
            {
                // Units and distance are fixed first because Settings is static and other tests
                // may have changed them.
                Settings.Units = Program.Units.Metric;
                Settings.AnchorDistance = 0.1;
                AnchorTabPage anchor = Helpers.Field<AnchorTabPage>(Helpers.Field<SettingsView>(form.MainPanel, "setView"), "anchorTabPage");
                // "far" is not a number, so the handler must leave the 0.1 set above untouched.
                using (Helpers.Answer<TextInputForm>("okMenu_Click", dialog => dialog.InputText = "far"))
                    Helpers.Raise(anchor, "changeAnchorDistanceButton_Click", anchor, System.EventArgs.Empty);
                afterBad = Settings.AnchorDistance;
                // F3 gives "0.250" with the current culture's decimal separator, which the handler
                // parses back to 0.25.
                using (Helpers.Answer<TextInputForm>("okMenu_Click", dialog => dialog.InputText = string.Format("{0:F3}", 0.25)))
                    Helpers.Raise(anchor, "changeAnchorDistanceButton_Click", anchor, System.EventArgs.Empty);
                afterGood = Settings.AnchorDistance;
                return true;
            });

            Assert.Equal(0.1, afterBad);
            Assert.Equal(0.25, afterGood);
        }

        [Fact]
        public void LanguageFilesAreOfferedAndMissingKeysGoToLostXml()
        {
            // Points language lookup at a temp folder holding only de.xml, which names itself
            // Deutsch and translates just the "on" key.
            Settings.LanguageDir = Helpers.TempFolder();
            File.WriteAllText(Settings.LanguageDir + "de.xml", "<strings lang=\"Deutsch\"><string key=\"on\">AN</string></strings>");
            // Program keeps its Language instance in a private static field; the test replaces it
            // so the Deutsch file is loaded after CurrentLanguage is set.
            FieldInfo language = typeof(Program).GetField("language", BindingFlags.NonPublic | BindingFlags.Static);
            Settings.CurrentLanguage = "Deutsch";
            try
            {
                language.SetValue(null, new Language());
                // English is offered without a file of its own, ahead of Deutsch from de.xml.
                Assert.Equal(new[] { "English", "Deutsch" }, Program.AvailableLanguages);
                Assert.Equal("AN", Strings.On);

                // lost.xml collects keys the current translation lacks: "off" appears there, while
                // the translated "on" does not.
                LanguageHelper.CreateLostLanguageXml();
                string lost = File.ReadAllText(Settings.LanguageDir + "lost.xml");
                Assert.Contains("key=\"off\"", lost);
                Assert.DoesNotContain("key=\"on\"", lost);
            }
            finally
            {
                // Restores the default language and clears the private field so the Deutsch
                // instance does not carry into later tests sharing the static state.
                Settings.CurrentLanguage = Language.DefaultLanguage;
                language.SetValue(null, null);
            }
        }
    }
}
