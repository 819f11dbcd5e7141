/*
 * Builds the settings screen as one docked tab control holding eight pages, then passes calls from
 * its owner on to them. Each page is created once in the constructor and kept in a field, so every
 * call reaches the same instance. Shown goes to the tab control, PositionUpdated goes to the map
 * download page alone, and the DataManager setter hands one reference to four of the pages.
 */
using System.Windows.Forms;
using System.Drawing;
using ST.SYMETRO.Classes;
using ST.Common.Controls;
using ST.SYMETRO.Properties;
using ST.SYMETRO.Forms.Forms;
using ST.SYMETRO.Views.SettingsViewTabs;

namespace ST.SYMETRO.Views
{
    public class SettingsView : Control
    {
        TabCtrl tabCtrl;
        GpsTabPage gpsPage;
        TrackTabPage trackPage;
        UITabPage uiPage;
        GpxTabPage gpxPage;
        AnchorTabPage anchorTabPage;
        MapDownloadTabPage mapDownloadPage;
        MapCachePage mapCachePage;
        AboutTabPage aboutPage;

        public SettingsView()
        {
            tabCtrl = new TabCtrl();
            tabCtrl.BackColor = PaintResources.BackColor;
            tabCtrl.Font = PaintResources.MessageBoxFont;
            // QVGA devices get a fixed 30 pixel tab height, with a left padding of 70 on square
            // screens and 60 on other proportions. Other form factors keep the tab control's own
            // defaults.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
                {
                    tabCtrl.TabHeight = 30;
                    tabCtrl.LeftPadding = 70;                    
                }
                else
                {
                    tabCtrl.TabHeight = 30;
                    tabCtrl.LeftPadding = 60;
                }
            }

            gpsPage = new GpsTabPage();
            trackPage = new TrackTabPage();
            uiPage = new UITabPage();
            gpxPage = new GpxTabPage();
            anchorTabPage = new AnchorTabPage();
            mapDownloadPage = new MapDownloadTabPage();
            mapCachePage = new MapCachePage();
            aboutPage = new AboutTabPage();

            // Tabs appear in the order they are added here.
            tabCtrl.Pages.Add(gpsPage);
            tabCtrl.Pages.Add(trackPage);
            tabCtrl.Pages.Add(uiPage);
            tabCtrl.Pages.Add(gpxPage);
            tabCtrl.Pages.Add(anchorTabPage);
            tabCtrl.Pages.Add(mapDownloadPage);
            tabCtrl.Pages.Add(mapCachePage);
            tabCtrl.Pages.Add(aboutPage);

            tabCtrl.Dock = DockStyle.Fill;
            tabCtrl.BackColor = PaintResources.BackColor;
            this.Controls.Add(tabCtrl);
        }

        public void Shown()
        {
            tabCtrl.Shown();
        }

        public void PositionUpdated()
        {
            mapDownloadPage.PositionUpdated();
        }

        /// <summary>
        /// This property is write-only. The value goes to the GPS, map download, track and anchor
        /// pages, which the constructor has already created.
        /// </summary>
        public DataManager DataManager
        {
            set
            {
                gpsPage.DataManager = value;
                mapDownloadPage.DataManager = value;
                trackPage.DataManager = value;
                anchorTabPage.DataManager = value;
            }
        }
    }
}
