/*
 * Screen holding four panes for the map, elevation, anchor and waypoints, stacked on the same area
 * above a bottom button bar. A click on bar index 0 to 3 makes the matching pane the only visible
 * one and calls its Shown, while Shown on this view forwards to whichever panes are visible. The
 * DataManager setter and PositionUpdated fan out to the panes, but PositionUpdated skips the
 * waypoints pane. Only the map pane starts visible, because the constructor hides the other three.
 */
namespace ST.SYMETRO.Views
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using ST.Common.Controls;
  using ST.SYMETRO.Classes;
  using ST.SYMETRO.Controls;

  public class MapView : Control
  {
    #region Private data

    private SlippyMapCtrl mapCtrl;
    private ElevationCtrl elevationCtrl;
    private AnchorCtrl anchorCtrl;
    private WaypointsCtrl waypointsCtrl;
    private MapViewButtonBar buttonBar;
    #endregion


    #region Constructors

    public MapView()
    {
      this.mapCtrl = new SlippyMapCtrl();
      // The map pane draws from the program-wide map set.
      this.mapCtrl.MapSet = Program.MapSet;

      this.elevationCtrl = new ElevationCtrl();
      this.elevationCtrl.Visible = false;

      this.anchorCtrl = new AnchorCtrl();
      this.anchorCtrl.Visible = false;

      this.waypointsCtrl = new WaypointsCtrl();
      this.waypointsCtrl.Visible = false;

      this.buttonBar = new MapViewButtonBar();
      this.buttonBar.Click += new EventHandler<ButtonBarClickEventArgs>(buttonBar_Click);

      this.Controls.Add(this.mapCtrl);
      this.Controls.Add(this.elevationCtrl);
      this.Controls.Add(this.anchorCtrl);
      this.Controls.Add(this.waypointsCtrl);
      this.Controls.Add(this.buttonBar);

      this.BackColor = PaintResources.FormBackColor;
    }

    #endregion

    private void buttonBar_Click(object sender, ButtonBarClickEventArgs e)
    {
      // Each branch shows exactly one pane and hides the other three before calling its Shown; an
      // index outside 0 to 3 changes nothing.
      if (e.Index == 0)
      {
        mapCtrl.Visible = true;
        elevationCtrl.Visible = false;
        anchorCtrl.Visible = false;
        waypointsCtrl.Visible = false;
        mapCtrl.Shown();
      }
      else if (e.Index == 1)
      {
        mapCtrl.Visible = false;
        elevationCtrl.Visible = true;
        anchorCtrl.Visible = false;
        waypointsCtrl.Visible = false;
        elevationCtrl.Shown();
      }
      else if (e.Index == 2)
      {
        mapCtrl.Visible = false;
        elevationCtrl.Visible = false;
        anchorCtrl.Visible = true;
        waypointsCtrl.Visible = false;
        anchorCtrl.Shown();
      }
      else if (e.Index == 3)
      {
        mapCtrl.Visible = false;
        elevationCtrl.Visible = false;
        anchorCtrl.Visible = false;
        waypointsCtrl.Visible = true;
        waypointsCtrl.Shown();
      }
    }

    public void Shown()
    {
      // Each visible pane gets its Shown call; hidden panes are not notified.
      if (this.mapCtrl.Visible)
        this.mapCtrl.Shown();

      if (this.elevationCtrl.Visible)
        this.elevationCtrl.Shown();

      if (this.anchorCtrl.Visible)
        this.anchorCtrl.Shown();

      if (this.waypointsCtrl.Visible)
        this.waypointsCtrl.Shown();
    }

    #region Public properties

    /// <summary>
    /// Gets map control.
    /// </summary>
    public SlippyMapCtrl MapCtrl
    {
      get
      {
        return this.mapCtrl;
      }
    }

      #endregion


    #region Public properties

    /// <summary>
    /// Sets data manager.
    /// </summary>
    public DataManager DataManager
    {
      set
      {
        // The same manager is passed to all four panes, so they share one instance; there is no
        // getter, and this view keeps no reference of its own.
        this.mapCtrl.DataManager = value;
        this.elevationCtrl.DataManager = value;
        this.anchorCtrl.DataManager = value;
        this.waypointsCtrl.DataManager = value;
      }
    }

    #endregion


    #region Protected methods
     
    protected override void OnResize(EventArgs e)
    {
      if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
      {
        // On QVGA the bar is 30 pixels high, and each pane takes the full width and the remaining
        // height from the top: a 240 by 320 view gives panes of 240 by 290 and places the bar at y
        // 290.
        int buttonsHeight = 30;

        this.mapCtrl.Location = new Point(0, 0);
        this.mapCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        this.elevationCtrl.Location = new Point(0, 0);
        this.elevationCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        this.anchorCtrl.Location = new Point(0, 0);
        this.anchorCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        this.waypointsCtrl.Location = new Point(0, 0);
        this.waypointsCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        // The bar's top edge equals the panes' height, so the panes and the bar meet without a gap
        // or an overlap.
        this.buttonBar.Size = new Size(this.ClientSize.Width, buttonsHeight);
        this.buttonBar.Location = new Point(0, this.ClientSize.Height - buttonsHeight);
      }
      else
      {
        // Other form factors use a 60-pixel bar: a 480 by 640 view gives panes of 480 by 580, with
        // the bar at y 580.
        int buttonsHeight = 60;

        this.mapCtrl.Location = new Point(0, 0);
        this.mapCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        this.elevationCtrl.Location = new Point(0, 0);
        this.elevationCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        this.anchorCtrl.Location = new Point(0, 0);
        this.anchorCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        this.waypointsCtrl.Location = new Point(0, 0);
        this.waypointsCtrl.Size = new Size(this.ClientSize.Width, this.ClientSize.Height - buttonsHeight);

        this.buttonBar.Size = new Size(this.ClientSize.Width, buttonsHeight);
        this.buttonBar.Location = new Point(0, this.ClientSize.Height - buttonsHeight);
      }

      base.OnResize(e);
    }

    private void Init()
    {
      if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
        return;

      if (Program.FormFactor == Program.DeviceFormFactor.VGA)
        return;
    }

    #endregion


    #region Public methods

    public void UnitsChanged()
    {
    }

    /// <summary>
    /// Called when position changed.
    /// </summary>
    public void PositionUpdated()
    {
      // The waypoints pane is not given position updates here.
      this.mapCtrl.PositionUpdated();
      this.elevationCtrl.PositionUpdated();
      this.anchorCtrl.PositionUpdated();
    }

    #endregion


    #region Private methods

    /// <summary>
    /// These three handlers cycle from map to elevation to anchor and back to map; none of them
    /// changes the waypoints pane or calls Shown.
    /// </summary>
    private void mapCtrl_ButtonClick(object sender, EventArgs e)
    {
      this.mapCtrl.Visible = false;
      this.elevationCtrl.Visible = true;
      this.anchorCtrl.Visible = false;
    }

    private void elevationCtrl_ButtonClick(object sender, EventArgs e)
    {
      this.mapCtrl.Visible = false;
      this.elevationCtrl.Visible = false;
      this.anchorCtrl.Visible = true;
    }

    private void anchorCtrl_ButtonClick(object sender, EventArgs e)
    {
      this.mapCtrl.Visible = true;
      this.elevationCtrl.Visible = false;
      this.anchorCtrl.Visible = false;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Visibility queries exist for three panes; the waypoints pane has none.
    /// </summary>
    public bool IsMapViewVisible { get { return this.mapCtrl.Visible; } }
    public bool IsAltViewVisible { get { return this.elevationCtrl.Visible; } }
    public bool IsAnchorViewVisible { get { return this.anchorCtrl.Visible; } }

    #endregion
  }
}
