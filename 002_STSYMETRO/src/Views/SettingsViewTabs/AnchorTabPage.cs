/*
 * Settings tab that edits the anchor distance and the anchor alarm flag, and shows whether an
 * anchor is currently set. The distance is kept in kilometres in Settings; when the unit setting
 * is not metric, the page converts it to miles for display and input, and converts it back before
 * storing. Shown refills every control from Settings and DataManager, so DataManager must be
 * assigned before Shown runs. OnResize lays the controls out with fixed pixel offsets, with one
 * set for QVGA screens and another for all other screens.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ST.SYMETRO.Views.SettingsViewTabs
{
    using ST.Common;
    using ST.Common.Controls;
    using ST.Common.Map;
    using ST.SYMETRO.Classes;
    using ST.SYMETRO.Forms;

    public class AnchorTabPage : TabPageCtrl
    {
        #region UI Components

        private Label anchorLabel;
        private AlignLabel anchorDistanceLabel;
        /// <summary>
        /// Opens the distance input dialog; it is the only way to change the distance on this page.
        /// </summary>
        private ImageButton changeAnchorDistanceButton;
        private CheckBoxCtrl alarmCheckbox;
        private Label anchorStatusLabel;

        #endregion

        #region Constructor

        public AnchorTabPage()
        {
            Text = Strings.Anchor;
            BackColor = Color.White;

            anchorLabel = new Label();
            anchorLabel.Font = PaintResources.MessageBoxFont;
            anchorLabel.Text = Strings.Anchor_Distance_Colon;

            anchorDistanceLabel = new AlignLabel();
            anchorDistanceLabel.Font = PaintResources.MessageBoxFont;
            anchorDistanceLabel.Border = true;
            anchorDistanceLabel.HorizontalTextAlign = HorizontalContentAlignment.Right;
            anchorDistanceLabel.VerticalTextAlign = VerticalContentAlignment.Center;
            anchorDistanceLabel.BackColor = Color.White;
            anchorDistanceLabel.ForeColor = Color.Black;

            changeAnchorDistanceButton = new ImageButton();
            // Buttons
            changeAnchorDistanceButton.ForegroundImage = Properties.Resources.Arrow_Right_Foreground;
            changeAnchorDistanceButton.NormalImage = Properties.Resources.Zoom_Normal_50x50;
            changeAnchorDistanceButton.PressedImage = Properties.Resources.Zoom_Pressed_50x50;
            changeAnchorDistanceButton.KeyColor = PaintResources.KeyColor;
            changeAnchorDistanceButton.Click += new EventHandler(changeAnchorDistanceButton_Click);

            alarmCheckbox = new CheckBoxCtrl();
            alarmCheckbox.Font = PaintResources.MessageBoxFont;
            alarmCheckbox.Text = Strings.Anchor_Alarm;
            // Writes the alarm flag straight to Settings on each check-state change, so no
            // separate save step exists.
            alarmCheckbox.CheckStateChanged += (o, e) =>
            {
                Settings.AnchorAlarm = alarmCheckbox.Checked;
            };

            anchorStatusLabel = new Label();
            anchorStatusLabel.Font = PaintResources.MessageBoxFont;

            Controls.Add(anchorLabel);
            Controls.Add(anchorDistanceLabel);
            Controls.Add(changeAnchorDistanceButton);
            Controls.Add(alarmCheckbox);
            Controls.Add(anchorStatusLabel);
        }

        #endregion

        #region UI Eventhandler

        void changeAnchorDistanceButton_Click(object sender, EventArgs e)
        {
            TextInputForm textInputForm = new TextInputForm();

            if (Settings.Units == Program.Units.Metric)
            {
                textInputForm.LabelText = Strings.Distance_In_Km_Colon;
                // The dialog is prefilled with three decimals, so 0.5 km appears as "0.500".
                textInputForm.InputText = string.Format("{0:F3}", Settings.AnchorDistance);
            }
            else
            {
                textInputForm.LabelText = Strings.Distance_In_Miles_Colon;
                textInputForm.InputText = string.Format("{0:F3}", 
                    ConvertUnits.Km2Miles(Settings.AnchorDistance));
            }

            // Cancelling the dialog leaves Settings and the label unchanged.
            if (textInputForm.ShowDialog() == DialogResult.OK)
            {
                double distance;
                bool converted = ConvertHelper.TryParseDouble(textInputForm.InputText, out distance);

                // The 0 to 1000 range is checked in the unit the user typed, so in non-metric mode
                // the limit is 1000 miles, not 1000 km. Unparsable or out-of-range input is
                // dropped without a message, and the label keeps its old text.
                if (converted && distance >= 0 && distance <= 1000)
                {
                    if (Settings.Units == Program.Units.Metric)
                    {
                        Settings.AnchorDistance = distance;
                        anchorDistanceLabel.Text = string.Format("{0:F3} {1}", Settings.AnchorDistance, Strings.Km);
                    }
                    else
                    {
                        // The entered miles are stored as kilometres. The label then converts the
                        // stored value back to miles, so it shows the same three-decimal figure
                        // the user typed rather than the kilometre value.
                        Settings.AnchorDistance = ConvertUnits.Miles2Km(distance);
                        anchorDistanceLabel.Text = string.Format("{0:F3} {1}"
                            , ConvertUnits.Km2Miles(Settings.AnchorDistance), Strings.Mi);
                    }
                }
            }
        }

        #endregion

        #region Member

        /// <summary>
        /// Assigned by the owner of the page. Shown reads its Anchor property: a non-null Anchor is
        /// shown as On, null as Off.
        /// </summary>
        public DataManager DataManager { get; set; }

        #endregion

        #region Custom Events

        /// <summary>
        /// Refreshes the display from the stored state each time the tab is shown, so edits made
        /// elsewhere appear here.
        /// </summary>
        public override void Shown()
        {
            if (Settings.Units == Program.Units.Metric)
            {
                anchorDistanceLabel.Text = string.Format("{0:F3} {1}", Settings.AnchorDistance, Strings.Km);
            }
            else
            {
                anchorDistanceLabel.Text = string.Format("{0:F3} {1}",
                    ConvertUnits.Km2Miles(Settings.AnchorDistance), Strings.Mi);
            }

            alarmCheckbox.Checked = Settings.AnchorAlarm;

            // The arguments are swapped in the format string, so the output reads as the anchor
            // caption, a colon, then On or Off.
            anchorStatusLabel.Text = string.Format("{1}: {0}", 
                DataManager.Anchor != null ? Strings.On : Strings.Off, Strings.Anchor);
        }

        #endregion

        #region Layout

        override protected void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Each button X position is taken from anchorDistanceLabel.Right, so the label's size
            // must be set before the button is placed. For example, with a 240-pixel-wide client
            // the label spans x 15 to 200, and the 25-pixel button sits at 201 to 226.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                anchorLabel.Location = new Point(2, 5);
                anchorLabel.Size = new Size(ClientSize.Width - 5, 20);

                anchorDistanceLabel.Location = new Point(15, 30);
                anchorDistanceLabel.Size = new Size(ClientSize.Width - 55, 25);

                changeAnchorDistanceButton.Location = new Point(anchorDistanceLabel.Right + 1, 30);
                changeAnchorDistanceButton.Size = new Size(25, 25);

                alarmCheckbox.Location = new Point(5, 65);
                alarmCheckbox.Size = new Size(ClientSize.Width - 25, 20);

                anchorStatusLabel.Location = new Point(2, 95);
                anchorStatusLabel.Size = new Size(ClientSize.Width - 5, 20);
            }
            else
            {
                // The larger layout uses about twice the QVGA offsets and sizes. At 480 pixels
                // wide, the label spans x 30 to 400, and the 50-pixel button sits at 401 to 451.
                anchorLabel.Size = new Size(ClientSize.Width - 10, 40);
                anchorLabel.Location = new Point(5, 10);

                anchorDistanceLabel.Location = new Point(30, 60);
                anchorDistanceLabel.Size = new Size(ClientSize.Width - 110, 50);
                changeAnchorDistanceButton.Location = new Point(anchorDistanceLabel.Right + 1, 60);
                changeAnchorDistanceButton.Size = new Size(50, 50);
                            
                alarmCheckbox.Location = new Point(10, 130);
                alarmCheckbox.Size = new Size(ClientSize.Width - 50, 40);

                anchorStatusLabel.Location = new Point(5, 190);
                anchorStatusLabel.Size = new Size(ClientSize.Width - 10, 40);
            }
        }

        #endregion
    }
}
