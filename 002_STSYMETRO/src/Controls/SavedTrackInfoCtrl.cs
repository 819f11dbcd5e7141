/*
 * Shows details of a saved track, a waypoint set or GPX text, as a spinner above five stacked
 * labels. Setting TrackInfo fills the spinner with a summary item followed by one item per lap or
 * per waypoint. Selecting item n above zero shows lap or waypoint n−1 in the labels, and item 0
 * shows the summary again. Setting GpxTrackDescription instead leaves a single spinner item and
 * puts the whole text into the second label, stretched over the area the five labels would share.
 * Waypoint pictures are loaded into the spinner items, opened on picture click, and disposed
 * whenever new content replaces the items.
 */
namespace ST.SYMETRO.Controls
{
  public class SavedTrackInfoCtrl : System.Windows.Forms.Control
  {
    /// <summary>
    /// Item 0 is the summary or GPX entry. Items from 1 on map to trackInfo laps or waypoints at
    /// index minus one.
    /// </summary>
    SpinLabelCtrl         spinLapLabel;
    System.Windows.Forms.Label          descrLabel1;
    System.Windows.Forms.Label          descrLabel2;
    System.Windows.Forms.Label          descrLabel3;
    System.Windows.Forms.Label          descrLabel4;
    System.Windows.Forms.Label          descrLabel5;
    /// <summary>
    /// Null while GPX text is shown. OnResize uses this, together with the item count, to tell
    /// which layout is active.
    /// </summary>
    Classes.SavedTrackInfo              trackInfo;

    public SavedTrackInfoCtrl()
    {
      descrLabel1 = new System.Windows.Forms.Label();
      descrLabel2 = new System.Windows.Forms.Label();
      descrLabel3 = new System.Windows.Forms.Label();
      descrLabel4 = new System.Windows.Forms.Label();
      descrLabel5 = new System.Windows.Forms.Label();
      spinLapLabel = new SpinLabelCtrl();

      // The first label uses the bold font and receives the waypoint name in FillWaypoint; the
      // other labels share the plain window font.
      descrLabel1.BackColor = System.Drawing.Color.White;
      descrLabel1.ForeColor = System.Drawing.Color.Black;
      descrLabel1.Font = Classes.PaintResources.WindowBoldFont;
      descrLabel2.BackColor = System.Drawing.Color.White;
      descrLabel2.ForeColor = System.Drawing.Color.Black;
      descrLabel2.Font = Classes.PaintResources.WindowFont;
      descrLabel3.BackColor = System.Drawing.Color.White;
      descrLabel3.ForeColor = System.Drawing.Color.Black;
      descrLabel3.Font = Classes.PaintResources.WindowFont;
      descrLabel4.BackColor = System.Drawing.Color.White;
      descrLabel4.ForeColor = System.Drawing.Color.Black;
      descrLabel4.Font = Classes.PaintResources.WindowFont;
      descrLabel5.BackColor = System.Drawing.Color.White;
      descrLabel5.ForeColor = System.Drawing.Color.Black;
      descrLabel5.Font = Classes.PaintResources.WindowFont;
      // Both handlers read SelectedIndex and do nothing when it is −1.
      spinLapLabel.SelectedIndexChanged += spinLapLabel_SelectedIndexChanged;
      spinLapLabel.PictureClick += spinLapLabel_PictureClick;
      spinLapLabel.Border = false;

      Controls.Add(spinLapLabel);
      Controls.Add(descrLabel1);
      Controls.Add(descrLabel2);
      Controls.Add(descrLabel3);
      Controls.Add(descrLabel4);
      Controls.Add(descrLabel5);
    }
    void spinLapLabel_PictureClick(object sender, System.EventArgs e)
    {
      // −1 means nothing is selected, so there is no item to read.
      int selIndex = spinLapLabel.SelectedIndex;
      if (selIndex == -1)
          return;

      System.Drawing.Image img = spinLapLabel.Items[selIndex].Picture;
      if (img != null)
      { // open form...
        // The dialog blocks until it is closed, then the form is disposed. The image stays with
        // the spinner item and is released later by DisposePictures.
        Forms.ViewPictureForm viewForm = new ST.SYMETRO.Forms.ViewPictureForm();
        viewForm.Image = img;
        viewForm.ShowDialog();
        viewForm.Dispose();
      }
    }

    public Classes.SavedTrackInfo TrackInfo
    {
      set 
      {
        // Order matters: pictures are disposed while the old items still hold them, then the items
        // are cleared, and only then does Init build new items from the new value. A null value
        // leaves the control empty because Init returns at once.
        ChangeLayout(false);
        DisposePictures();
        spinLapLabel.Items.Clear();
        ClearDescription();
        trackInfo = value;
        Init();
      }
    }
    public string GpxTrackDescription
    {
      set
      {
        // Same reset as TrackInfo, but trackInfo is set to null and one item is added. OnResize
        // recognises the GPX layout by this combination of null trackInfo and a non-empty item
        // list.
        ChangeLayout(true);
        DisposePictures();
        spinLapLabel.Items.Clear();
        ClearDescription();
        trackInfo = null;
        spinLapLabel.Items.Add(new SpinLabelCtrlItem() { Text = Classes.Strings.GPX_Data });
        descrLabel2.Text = value;
      }
    }

    private void Init()
    {
      if (trackInfo == null)
        return;

      // Item text is the lap or waypoint word followed by position/count; for example, lap index 1
      // of 5 gives "2/5".
      if (trackInfo.IsTrack)
      {// track and its laps:
        spinLapLabel.Items.Add(new SpinLabelCtrlItem() { Text = Classes.Strings.Track });
        for (int lap = 0; lap < trackInfo.LapsCount; lap++)
        {
          string lapText = string.Format("{0} {1}/{2}", Classes.Strings.Lap, lap + 1, trackInfo.LapsCount);
          spinLapLabel.Items.Add(new SpinLabelCtrlItem() { Text = lapText });
        }
      }
      else
      {// waypoints:
        spinLapLabel.Items.Add(new SpinLabelCtrlItem() { Text = Classes.Strings.Waypoints });
        for (int index = 0; index < trackInfo.WaypointsCount; index++)
        {
          string wptText = string.Format("{0} {1}/{2}", Classes.Strings.Waypoint_Shorted, index + 1, trackInfo.WaypointsCount);
          System.Drawing.Image picture = null;
          // If a picture cannot be loaded, for any exception, picture stays null and the waypoint
          // item is still added. This keeps item positions matching the Waypoints indexes.
          try
          {
            string pictureFile = trackInfo.Waypoints[index].PictureFile;
            if (pictureFile != string.Empty)
              picture = new System.Drawing.Bitmap(pictureFile);
          }
          catch
          {
          }
          spinLapLabel.Items.Add(new SpinLabelCtrlItem() { Text = wptText, Picture = picture });
        }
      }
      // Fills the labels with the summary right away, matching item 0.
      FillInfo();
    }

    /// <summary>
    /// Keeps the layout shown: GPX text (no trackInfo, one spinner item) stays in its tall label.
    /// </summary>
    protected override void OnResize(System.EventArgs e)
    {
      ChangeLayout(trackInfo == null && spinLapLabel.Items.Count > 0);
    }
    /// <summary>
    /// singleLabel true gives the GPX layout: only descrLabel2 is visible, and it takes all the
    /// height below the spinner. Otherwise all five labels are shown in equal rows. The spinner is
    /// 25 pixels high on QVGA devices and 50 on others.
    /// </summary>
    private void ChangeLayout(bool singleLabel)
    {
      if (singleLabel)
      {
        descrLabel1.Visible = false;
        descrLabel3.Visible = false;
        descrLabel4.Visible = false;
        descrLabel5.Visible = false;
        if (Classes.Program.FormFactor == Classes.Program.DeviceFormFactor.QVGA)
        {
          spinLapLabel.Size = new System.Drawing.Size(ClientSize.Width, 25);
          spinLapLabel.Location = new System.Drawing.Point(0, 0);

          descrLabel2.Size = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - 25);
          // The single label fills the client area below the spinner.
          descrLabel2.Location = new System.Drawing.Point(0, spinLapLabel.Bottom);
        }
        else
        {
          spinLapLabel.Size = new System.Drawing.Size(ClientSize.Width, 50);
          spinLapLabel.Location = new System.Drawing.Point(0, 0);

          descrLabel2.Size = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - 50);
          descrLabel2.Location = new System.Drawing.Point(0, spinLapLabel.Bottom);
        }
      }
      else
      {
        descrLabel1.Visible = true;
        descrLabel3.Visible = true;
        descrLabel4.Visible = true;
        descrLabel5.Visible = true;
        if (Classes.Program.FormFactor == Classes.Program.DeviceFormFactor.QVGA)
        {
          spinLapLabel.Size = new System.Drawing.Size(ClientSize.Width, 25);
          spinLapLabel.Location = new System.Drawing.Point(0, 0);

          // Example: a client height of 150 on QVGA gives (150−25)/5 = 25, so the rows start at y
          // 25, 50, 75, 100 and 125. Pixels left over from the division stay unused at the bottom.
          int lineHeight = (ClientSize.Height - 25) / 5;

          descrLabel1.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel1.Location = new System.Drawing.Point(0, spinLapLabel.Bottom);
          descrLabel2.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel2.Location = new System.Drawing.Point(0, descrLabel1.Bottom);
          descrLabel3.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel3.Location = new System.Drawing.Point(0, descrLabel2.Bottom);
          descrLabel4.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel4.Location = new System.Drawing.Point(0, descrLabel3.Bottom);
          descrLabel5.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel5.Location = new System.Drawing.Point(0, descrLabel4.Bottom);
        }
        else
        {
          spinLapLabel.Size = new System.Drawing.Size(ClientSize.Width, 50);
          spinLapLabel.Location = new System.Drawing.Point(0, 0);

          int lineHeight = (ClientSize.Height - 50) / 5;

          descrLabel1.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel1.Location = new System.Drawing.Point(0, spinLapLabel.Bottom);
          descrLabel2.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel2.Location = new System.Drawing.Point(0, descrLabel1.Bottom);
          descrLabel3.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel3.Location = new System.Drawing.Point(0, descrLabel2.Bottom);
          descrLabel4.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel4.Location = new System.Drawing.Point(0, descrLabel3.Bottom);
          descrLabel5.Size = new System.Drawing.Size(ClientSize.Width, lineHeight);
          descrLabel5.Location = new System.Drawing.Point(0, descrLabel4.Bottom);
        }
      }

    }

    private void spinLapLabel_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      int selIndex = spinLapLabel.SelectedIndex;
      if (selIndex == -1)
        return;

      // Index 0 is the summary entry, so laps and waypoints below are offset by one.
      if (selIndex == 0)
      { // summary
        FillInfo();
        return;
      }

      if (trackInfo.IsTrack)
      {// lap:
        // Example: selecting item 3 shows LapInfo[2], the third lap.
        Classes.LapInfo info = trackInfo.LapInfo[selIndex - 1];
        FillLapInfo(info);
      }
      else
      {// waypoint
        Classes.Waypoint wpt = trackInfo.Waypoints[selIndex - 1];
        FillWaypoint(wpt);
      }
    }
    private void FillInfo()
    {
      ClearDescription();
      if (trackInfo != null)
      {
        string label1 = string.Empty;
        string label2 = string.Empty;
        string label3 = string.Empty;
        string label4 = string.Empty;
        string label5 = string.Empty;
        if (trackInfo.IsTrack)
        {
          // Metric values are printed as stored. The imperial branch converts speeds and distance
          // with Km2Miles, and climb and descent with Meters2Feet. A Units value matching neither
          // branch leaves the lines empty.
          if (Classes.Settings.Units == Classes.Program.Units.Metric)
          {
            // F1 gives one decimal for speeds, F3 three for distance, and F0 whole units for up
            // and down.
            label2 = string.Format("Max. speed: {0:F1}km/h; avg. speed: {1:F1}km/h",
              trackInfo.MaxSpeed, trackInfo.AvgSpeed);
            label3 = string.Format("Distance: {0:F3}km; up: {1:F0}m; down: {2:F0}m",
              trackInfo.Distance, trackInfo.Up, trackInfo.Down);
            label4 = string.Format("Total time: {0}", trackInfo.Duration.ToString());
          }
          else if (Classes.Settings.Units == Classes.Program.Units.Imperial)
          {
            label2 = string.Format("Max. speed: {0:F1}mph; avg. speed: {1:F1}mph",
              Classes.ConvertUnits.Km2Miles(trackInfo.MaxSpeed), Classes.ConvertUnits.Km2Miles(trackInfo.AvgSpeed));
            label3 = string.Format("Distance: {0:F3}mi; up: {1:F0}ft; down: {2:F0}ft",
              Classes.ConvertUnits.Km2Miles(trackInfo.Distance), Classes.ConvertUnits.Meters2Feet(trackInfo.Up), Classes.ConvertUnits.Meters2Feet(trackInfo.Down));
            label4 = string.Format("Total time: {0}", trackInfo.Duration.ToString());
          }
        }
        else
        {
          label2 = string.Format("{0}: {1}", Classes.Strings.Count, trackInfo.WaypointsCount);
        }

        descrLabel1.Text = label1;
        descrLabel2.Text = label2;
        descrLabel3.Text = label3;
        descrLabel4.Text = label4;
        descrLabel5.Text = label5;
      }
    }
    private void FillLapInfo(Classes.LapInfo lapInfo)
    {
      ClearDescription();
      if (lapInfo != null)
      {
        string label1 = string.Empty;
        string label2 = string.Empty;
        string label3 = string.Empty;
        string label4 = string.Empty;
        string label5 = string.Empty;
        // Same lines and conversions as the track summary, but taken from one lap and using its
        // Time instead of Duration.
        if (Classes.Settings.Units == Classes.Program.Units.Metric)
        {
          label2 = string.Format("Max. speed: {0:F1}km/h; avg. speed: {1:F1}km/h",
          lapInfo.MaxSpeed, lapInfo.AvgSpeed);
          label3 = string.Format("Distance: {0:F3}km; up: {1:F0}m; down: {2:F0}m",
            lapInfo.Distance, lapInfo.Up, lapInfo.Down);
          label4 = string.Format("Total time: {0}", lapInfo.Time.ToString());
        }
        else if (Classes.Settings.Units == Classes.Program.Units.Imperial)
        {
          label2 = string.Format("Max. speed: {0:F1}mph; avg. speed: {1:F1}mph",
            Classes.ConvertUnits.Km2Miles(lapInfo.MaxSpeed), Classes.ConvertUnits.Km2Miles(lapInfo.AvgSpeed));
          label3 = string.Format("Distance: {0:F3}mi; up: {1:F0}ft; down: {2:F0}ft",
            Classes.ConvertUnits.Km2Miles(lapInfo.Distance), Classes.ConvertUnits.Meters2Feet(lapInfo.Up), Classes.ConvertUnits.Meters2Feet(lapInfo.Down));
          label4 = string.Format("Total time: {0}", lapInfo.Time.ToString());
        }

        descrLabel1.Text = label1;
        descrLabel2.Text = label2;
        descrLabel3.Text = label3;
        descrLabel4.Text = label4;
        descrLabel5.Text = label5;
      }
    }
    private void FillWaypoint(Classes.Waypoint wpt)
    {
      ClearDescription();
      if (wpt != null)
      {
        string label1 = string.Empty;
        string label2 = string.Empty;
        string label3 = string.Empty;
        string label4 = string.Empty;
        string label5 = string.Empty;
        label1 = wpt.Name;

        string alt = string.Empty;
        // Altitude and Time are nullable; a missing value shows a placeholder instead of reading
        // .Value. The time uses HH:mm:ss with the invariant culture, so its separators do not
        // follow device settings.
        if (Classes.Settings.Units == Classes.Program.Units.Metric)
          alt = wpt.Altitude == null ? "-" : string.Format("Alt: {0:F0}m", wpt.Altitude.Value);
        else
          alt = wpt.Altitude == null ? "-" : string.Format("Alt: {0:F0}ft", Classes.ConvertUnits.Meters2Feet(wpt.Altitude.Value));

        string time = wpt.Time == null ? "-:-:-" : string.Format("Time: {0}", wpt.Time.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
        label2 = string.Format("{0}; {1}", alt, time);

        // The sign picks the hemisphere letter and the magnitude is printed, so a latitude of
        // −33.5 shows as S 33.50000° in decimal mode. Exactly 0 counts as N or E.
        string latPref = wpt.Latitude >= 0 ? "N" : "S";
        string lonPref = wpt.Longitude >= 0 ? "E" : "W";

        // UseDms switches to the degree-minute-second text from GetPreciseDmsRepresentation;
        // otherwise degrees are shown with five decimals.
        if (!Classes.Settings.UseDms)
        {
          label3 = string.Format("{0}: {1} {2:F5}°", Classes.Strings.Lat, latPref, System.Math.Abs(wpt.Latitude));
          label4 = string.Format("{0}: {1} {2:F5}°", Classes.Strings.Lon, lonPref, System.Math.Abs(wpt.Longitude));
        }
        else
        {
          label3 = string.Format("{0}: {1} {2}", Classes.Strings.Lat, latPref, Classes.ConvertUnits.GetPreciseDmsRepresentation(System.Math.Abs(wpt.Latitude)));
          label4 = string.Format("{0}: {1} {2}", Classes.Strings.Lon, lonPref, Classes.ConvertUnits.GetPreciseDmsRepresentation(System.Math.Abs(wpt.Longitude)));
        }

        // Only the file name, without its folders, is shown.
        if (wpt.PictureFile != string.Empty)
          label5 = string.Format("{0}: {1}", Classes.Strings.Picture, System.IO.Path.GetFileName(wpt.PictureFile));

        descrLabel1.Text = label1;
        descrLabel2.Text = label2;
        descrLabel3.Text = label3;
        descrLabel4.Text = label4;
        descrLabel5.Text = label5;
      }
    }
    /// <summary>
    /// Every Fill method calls this first, so a field left unset never shows stale text from the
    /// previous item.
    /// </summary>
    /// <summary>
    /// Releases the waypoint pictures, and so their files, before the items holding them go.
    /// </summary>
    private void DisposePictures()
    {
      // Items without a picture, such as the summary, lap and GPX items, are skipped.
      foreach (SpinLabelCtrlItem item in spinLapLabel.Items)
        if (item.Picture != null)
          item.Picture.Dispose();
    }
    /// <summary>
    /// Also called by both content setters before the new content is filled in.
    /// </summary>
    private void ClearDescription()
    {
      descrLabel1.Text = string.Empty;
      descrLabel2.Text = string.Empty;
      descrLabel3.Text = string.Empty;
      descrLabel4.Text = string.Empty;
      descrLabel5.Text = string.Empty;
    }
  }
}
