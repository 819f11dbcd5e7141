using System.Windows.Forms;
using ST.SYMETRO.Views;

namespace ST.SYMETRO.Controls
{
    /// <summary>
    /// Main research window control
    /// </summary>
    public class MainPanel : Control
    {
        /// <summary>
        /// The four views share this panel's client area; at most one is meant to be visible at a
        /// time, and the dash view starts visible.
        /// </summary>
        DashView dashView;
        SYMETRO.Views.MapView mapView;
        SYMETRO.Views.SettingsView setView;
        SYMETRO.Views.SavedTracksView savedTracksView;

        /// <summary>
        /// Main research window constructor
        /// </summary>
        public MainPanel()
        {
            // Black background shows through while no view is visible.
            BackColor = System.Drawing.Color.Black;

            dashView = new DashView();
            mapView = new Views.MapView();
            setView = new Views.SettingsView();
            savedTracksView = new SavedTracksView();

            dashView.Dock = DockStyle.Fill;
            dashView.Visible = true;

            mapView.Dock = DockStyle.Fill;
            mapView.Visible = false;

            savedTracksView.Dock = DockStyle.Fill;
            savedTracksView.Visible = false;

            setView.Dock = DockStyle.Fill;
            setView.Visible = false;

            // All views are added once here; the Show methods only toggle visibility, so no view
            // is ever recreated.
            Controls.Add(dashView);
            Controls.Add(mapView);
            Controls.Add(setView);
            Controls.Add(savedTracksView);
        }

        /// <summary>
        /// Data manager for all window controls
        /// </summary>
        public Classes.DataManager DataManager
        {
            // Write-only: the same DataManager instance is pushed to every view, so assigning it
            // again replaces it in all four.
            set
            {
                dashView.DataManager = value;
                mapView.DataManager = value;
                setView.DataManager = value;
                savedTracksView.DataManager = value;
            }
        }

        /// <summary>
        /// Dash view
        /// </summary>
        public DashView DashView
        {
            get { return dashView; }
        }

        /// <summary>
        /// Map control item
        /// </summary>
        public SlippyMapCtrl MapCtrl
        {
            get { return mapView.MapCtrl; }
        }

        /// <summary>
        /// Map view
        /// </summary>
        public MapView MapView
        {
            get { return mapView; }
        }

        /// <summary>
        /// Settings view
        /// </summary>
        public SettingsView SettingsView
        {
            get { return setView; }
        }

        /// <summary>
        /// Show dash view
        /// </summary>
        public void ShowDashView()
        {
            // Hide every child first so that exactly one view ends up visible, whichever one was
            // showing before.
            foreach (Control c in Controls)
            {
                c.Visible = false;
            }

            dashView.Visible = true;
        }

        /// <summary>
        /// Show map view
        /// </summary>
        public void ShowMapView()
        {
            foreach (Control c in Controls)
            {
                c.Visible = false;
            }

            mapView.Visible = true;

            // Shown() is called after Visible is set, so the view can rely on being visible when
            // it runs.
            mapView.Shown();
        }

        /// <summary>
        /// Show saved tracks control
        /// </summary>
        public void ShowSavedTracksView()
        {
            foreach (Control c in Controls)
            {
                c.Visible = false;
            }

            savedTracksView.Visible = true;

            // Shown() lets the list refresh each time it is opened, because the view instance is
            // kept between visits.
            savedTracksView.Shown();
        }

        /// <summary>
        /// Show settings view
        /// </summary>
        public void ShowSetView()
        {
            foreach (Control c in Controls)
            {
                c.Visible = false;
            }

            setView.Visible = true;

            setView.Shown();
        }

        /// <summary>
        /// True if map view visible
        /// </summary>
        public bool IsMapViewVisible
        {
            // These three flags describe the map view's internal sub-views, not whether the map
            // view itself is on screen.
            get { return mapView.IsMapViewVisible; }
        }

        /// <summary>
        /// True if alt view visible
        /// </summary>
        public bool IsAltViewVisible
        {
            get { return mapView.IsAltViewVisible; }
        }

        /// <summary>
        /// True if anchor view visible
        /// </summary>
        public bool IsAnchorViewVisible
        {
            get { return mapView.IsAnchorViewVisible; }
        }
    }
}
