/*
 * Bottom strip of five image buttons that turns clicks into separate dash, map, saved-tracks,
 * settings and exit events. The constructor fills a single ButtonBar in a fixed order, the click
 * handler maps each button index back to its event, and OnResize lays the buttons out in five
 * equal columns. While Settings.DeviceLock is set, no event is raised for any button.
 */
namespace ST.SYMETRO.Controls
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using ST.Common.Controls;
  using ST.SYMETRO.Classes;
  using ST.SYMETRO.Properties;


  /// <summary>
  /// Bottom panel with buttons.
  /// </summary>
  internal class BottomPanel : Control
  {
    #region Private data

    /// <summary>
    /// Buttons.
    /// </summary>
    private ButtonBar buttonBar;

    #endregion


    #region Public events

    /// <summary>
    /// Occurs when dash button clicked.
    /// </summary>
    public event EventHandler DashButtonClick;

    /// <summary>
    /// Occurs when map button clicked.
    /// </summary>
    public event EventHandler MapButtonClick;

    /// <summary>
    /// Occurs when saved tracks button clicked.
    /// </summary>
    public event EventHandler SavedTracksButtonClick;

    /// <summary>
    /// Occurs when settings button clicked.
    /// </summary>
    public event EventHandler SettingsButtonClick;

    /// <summary>
    /// Occurs when exit button clicked.
    /// </summary>
    public event EventHandler ExitButtonClick;

    #endregion


    #region Constructors

    /// <summary>
    /// Constructs class.
    /// </summary>
    public BottomPanel()
      : base()
    {
      this.buttonBar = new ButtonBar();
      this.Controls.Add(this.buttonBar);

      this.buttonBar.BackgroundImage = Resources.BottomPanelBackground;
      // Click reports the pressed button's index, which buttonBar_Click resolves against the order
      // in which the buttons are added below.
      this.buttonBar.Click += new EventHandler<ButtonBarClickEventArgs>(buttonBar_Click);

      ButtonBarButton dashImages = new ButtonBarButton();
      dashImages.NormalImage = Resources.DashNormal;
      dashImages.HighlightedImage = Resources.DashHighlighted;

      ButtonBarButton mapImages = new ButtonBarButton();
      mapImages.NormalImage = Resources.MapNormal;
      mapImages.HighlightedImage = Resources.MapHighlighted;

      ButtonBarButton tracksImages = new ButtonBarButton();
      tracksImages.NormalImage = Resources.FolderNormal;
      tracksImages.HighlightedImage = Resources.FolderHighlighted;

      ButtonBarButton settingsImages = new ButtonBarButton();
      settingsImages.NormalImage = Resources.SettingsNormal;
      settingsImages.HighlightedImage = Resources.SettingsHighlighted;

      ButtonBarButton exitImages = new ButtonBarButton();
      exitImages.NormalImage = Resources.ExitNormal;
      exitImages.HighlightedImage = Resources.ExitHighlighted;

      // The order of these Add calls fixes the indexes 0 to 4 that buttonBar_Click and OnResize
      // rely on; reordering them changes which event a button raises.
      this.buttonBar.Buttons.Add(dashImages);
      this.buttonBar.Buttons.Add(mapImages);
      this.buttonBar.Buttons.Add(tracksImages);
      this.buttonBar.Buttons.Add(settingsImages);
      this.buttonBar.Buttons.Add(exitImages);
    }

    #endregion


    #region Private methods

    private void buttonBar_Click(object sender, ButtonBarClickEventArgs e)
    {
      // Each check needs a subscriber and an unlocked device; with DeviceLock set, the click is
      // dropped without any event. Only one index can match, so at most one event fires per click.
      if (e.Index == 0 && this.DashButtonClick != null && !Settings.DeviceLock)
        this.DashButtonClick(this, new EventArgs());

      if (e.Index == 1 && this.MapButtonClick != null && !Settings.DeviceLock)
        this.MapButtonClick(this, new EventArgs());

      if (e.Index == 2 && this.SavedTracksButtonClick != null && !Settings.DeviceLock)
        this.SavedTracksButtonClick(this, new EventArgs());

      if (e.Index == 3 && this.SettingsButtonClick != null && !Settings.DeviceLock)
        this.SettingsButtonClick(this, new EventArgs());

      if (e.Index == 4 && this.ExitButtonClick != null && !Settings.DeviceLock)
        this.ExitButtonClick(this, new EventArgs());
    }

    #endregion


    #region Protected methods

    protected override void OnResize(EventArgs e)
    {
      this.buttonBar.Location = new Point(0, 0);
      // The button bar always fills the whole panel, so the button rectangles below are in panel
      // coordinates.
      this.buttonBar.Size = this.Size;

      if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
      {
        // Each of the five buttons gets one fifth of the width, with a 30-pixel square centred in
        // its column: for a 240 by 40 panel, width is 48, the top offset is (40 - 30) / 2 = 5 and
        // space is (48 - 30) / 2 = 9, giving x positions 9, 57, 105, 153 and 201.
        int width = this.ClientSize.Width / 5;
        int height = (this.ClientSize.Height - 30) / 2;
        int space = (width - 30) / 2;

        // Indexes 0 to 4 require all five buttons from the constructor to be present.
        this.buttonBar.Buttons[0].Rectangle = new Rectangle(space, height, 30, 30);
        this.buttonBar.Buttons[1].Rectangle = new Rectangle(space + width, height, 30, 30);
        this.buttonBar.Buttons[2].Rectangle = new Rectangle(space + width * 2, height, 30, 30);
        this.buttonBar.Buttons[3].Rectangle = new Rectangle(space + width * 3, height, 30, 30);
        this.buttonBar.Buttons[4].Rectangle = new Rectangle(space + width * 4, height, 30, 30);
      }
      else
      {
        // Same layout with 60-pixel buttons: a 480 by 80 panel gives columns of 96, a top offset
        // of 10 and a space of 18, so x runs 18, 114, 210, 306 and 402.
        int width = this.ClientSize.Width / 5;
        int height = (this.ClientSize.Height - 60) / 2;
        int space = (width - 60) / 2;

        this.buttonBar.Buttons[0].Rectangle = new Rectangle(space, height, 60, 60);
        this.buttonBar.Buttons[1].Rectangle = new Rectangle(space + width, height, 60, 60);
        this.buttonBar.Buttons[2].Rectangle = new Rectangle(space + width * 2, height, 60, 60);
        this.buttonBar.Buttons[3].Rectangle = new Rectangle(space + width * 3, height, 60, 60);
        this.buttonBar.Buttons[4].Rectangle = new Rectangle(space + width * 4, height, 60, 60);
      }

      base.OnResize(e);
    }

    #endregion
  }
}
