/*
 * Settings tab page for GPS: the unit system, three dilution-of-precision thresholds, and whether
 * ellipsoid altitude is used. The constructor builds each control and preselects its value from
 * Settings. Only after that does it attach a change handler, which writes the choice back to
 * Settings and notifies the code that depends on it. Units changes go to the dash and map views;
 * vertical and horizontal thresholds go to the DataManager correctors through SetDop; toggling the
 * ellipsoid option clears the altitude corrector. OnResize positions everything in rows from the
 * current client width, with one layout for HVGA and one for all other form factors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ST.SYMETRO.Views.SettingsViewTabs
{
    using Common.Controls;
    using Properties;
    using Classes;

    public class GpsTabPage : TabPageCtrl
    {
        public GpsTabPage()
        {
            Text = Strings.Gps;
            BackColor = Color.White;

            unitsLabel = new Label();
            unitsLabel.Font = PaintResources.MessageBoxFont;
            unitsLabel.Text = Strings.Units_Colon;

            minPosQualityLabel = new Label();
            minPosQualityLabel.Font = PaintResources.MessageBoxFont;
            minPosQualityLabel.Text = Strings.Speed_Min_Pos_DOP_Colon;

            minVerQualityLabel = new Label();
            minVerQualityLabel.Font = PaintResources.MessageBoxFont;
            minVerQualityLabel.Text = Strings.Altitude_Min_Ver_DOP_Colon;

            minHorQualityLabel = new Label();
            minHorQualityLabel.Font = PaintResources.MessageBoxFont;
            minHorQualityLabel.Text = Strings.Position_Min_Hor_DOP_Colon;

            unitsCombobox = new ComboBoxCtrl();
            unitsCombobox.Font = PaintResources.MessageBoxFont;
            // Item values 0 and 1 are cast straight to Program.Units in the handler below, so they
            // must match that enum's numeric values.
            unitsCombobox.Items.Add(new ComboBoxCtrlItemEx<Int32>(Strings.Metric, 0));
            unitsCombobox.Items.Add(new ComboBoxCtrlItemEx<Int32>(Strings.Imperial, 1));
            // Selects the item whose value equals the stored setting. If none matches, nothing is
            // selected. The handler is attached after this loop, so this preselection does not
            // write the setting back or notify the views.
            foreach (ComboBoxCtrlItemEx<Int32> item in unitsCombobox.Items)
            {
                if (item.Value == (Int32)Settings.Units)
                {
                    unitsCombobox.SelectedItem = item;
                    break;
                }
            }
            // Saves the new unit system and then tells both the dash view and the map view to
            // refresh.
            unitsCombobox.SelectedIndexChanged += 
                (s, e) =>
                {
                    Settings.Units = (Program.Units)(unitsCombobox.SelectedItem as ComboBoxCtrlItemEx<Int32>).Value;
                    Program.MainForm.MainPanel.DashView.UnitsChanged();
                    Program.MainForm.MainPanel.MapView.UnitsChanged();
                };

            minPosQualityCombobox = new ComboBoxCtrl();
            minPosQualityCombobox.Font = PaintResources.MessageBoxFont;
            // The speed/position threshold uses its own list, which marks 3.0 as the default
            // instead of 2.5.
            this.FillSpeedDOPCombobox(minPosQualityCombobox);
            foreach (ComboBoxCtrlItemEx<Double> item in minPosQualityCombobox.Items)
            {
                // Matching uses exact double equality, so a stored value not in the list, such as
                // 3.5, leaves the combo box unselected.
                if (item.Value == Settings.MinPositionQuality)
                {
                    minPosQualityCombobox.SelectedItem = item;
                    break;
                }
            }
            minPosQualityCombobox.SelectedIndexChanged +=
                 (s, e) =>
                 {
                     Settings.MinPositionQuality = (minPosQualityCombobox.SelectedItem as ComboBoxCtrlItemEx<Double>).Value;
                 };

            minVerQualityCombobox = new ComboBoxCtrl();
            minVerQualityCombobox.Font = PaintResources.MessageBoxFont;
            this.FillDOPCombobox(minVerQualityCombobox);
            foreach (ComboBoxCtrlItemEx<Double> item in minVerQualityCombobox.Items)
            {
                if (item.Value == Settings.MinVerticalQuality)
                {
                    minVerQualityCombobox.SelectedItem = item;
                    break;
                }
            }
            // Saves the vertical threshold and passes it to the altitude corrector as SetDop's
            // second argument; the first argument is always 0.0. This dereferences DataManager, so
            // that property must be set before the user changes this value.
            minVerQualityCombobox.SelectedIndexChanged +=
                (s, e) =>
                {
                    Settings.MinVerticalQuality = (minVerQualityCombobox.SelectedItem as ComboBoxCtrlItemEx<Double>).Value;
                    DataManager.AltitudeCorrector.SetDop(0.0d, Settings.MinVerticalQuality);
                };

            minHorQualityCombobox = new ComboBoxCtrl();
            minHorQualityCombobox.Font = PaintResources.MessageBoxFont;
            this.FillDOPCombobox(minHorQualityCombobox);
            foreach (ComboBoxCtrlItemEx<Double> item in minHorQualityCombobox.Items)
            {
                if (item.Value == Settings.MinHorizontalQuality)
                {
                    minHorQualityCombobox.SelectedItem = item;
                    break;
                }
            }
            // Same pattern as the vertical threshold, but it updates MinHorizontalQuality and the
            // coordinate corrector.
            minHorQualityCombobox.SelectedIndexChanged +=
                (s, e) =>
                {
                    Settings.MinHorizontalQuality = (minHorQualityCombobox.SelectedItem as ComboBoxCtrlItemEx<Double>).Value;
                    DataManager.CoordinateCorrector.SetDop(0.0d, Settings.MinHorizontalQuality);
                };

            useEllipsoidAltCheckbox = new CheckBoxCtrl();
            useEllipsoidAltCheckbox.Font = PaintResources.MessageBoxFont;
            useEllipsoidAltCheckbox.Text = Strings.Use_Ellipsoid_Elevation;
            useEllipsoidAltCheckbox.Checked = Settings.UseEllipsoidAltitude;
            // Saves the checkbox state and then calls Clear on the altitude corrector; like the
            // handlers above, this needs DataManager to be assigned.
            useEllipsoidAltCheckbox.CheckStateChanged +=
                (s, e) =>
                {
                    Settings.UseEllipsoidAltitude = useEllipsoidAltCheckbox.Checked;
                    DataManager.AltitudeCorrector.Clear();
                };

            Controls.Add(unitsLabel);
            Controls.Add(unitsCombobox);

            Controls.Add(minPosQualityLabel);
            Controls.Add(minPosQualityCombobox);

            Controls.Add(minVerQualityLabel);
            Controls.Add(minVerQualityCombobox);

            Controls.Add(minHorQualityLabel);
            Controls.Add(minHorQualityCombobox);

            Controls.Add(useEllipsoidAltCheckbox);
        }

        /// <summary>
        /// Supplies the altitude and coordinate correctors used by the change handlers. It is not
        /// set here, so the owner must assign it before those handlers run.
        /// </summary>
        public DataManager DataManager { get; set; }

        /// <summary>
        /// Lists thresholds from 1.0 to 5.0 with 2.5 marked as the default. The last item, Off,
        /// stores 1000.0 instead of a separate flag, so turning the threshold off is still a plain
        /// number.
        /// </summary>
        private void FillDOPCombobox(ComboBoxCtrl combobox)
        {
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(String.Format("1.0 ({0})", Strings.Great_Precision), 1.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("1.5", 1.5d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("2.0", 2.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(String.Format("2.5 ({0})", Strings.Default_Value), 2.5d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("3.0", 3.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("4.0", 4.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(String.Format("5.0 ({0})", Strings.Less_Accuracy), 5.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(Strings.Off, 1000.0d));
        }

        /// <summary>
        /// Same values as FillDOPCombobox; only the default marker moves to 3.0, so the two lists
        /// must be kept in step.
        /// </summary>
        private void FillSpeedDOPCombobox(ComboBoxCtrl combobox)
        {
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(String.Format("1.0 ({0})", Strings.Great_Precision), 1.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("1.5", 1.5d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("2.0", 2.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("2.5", 2.5d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(String.Format("3.0 ({0})", Strings.Default_Value), 3.0d ));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>("4.0", 4.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(String.Format("5.0 ({0})", Strings.Less_Accuracy), 5.0d));
            combobox.Items.Add(new ComboBoxCtrlItemEx<Double>(Strings.Off, 1000.0d));
        }

        /// <summary>
        /// Runs on every resize, so widths follow ClientSize and only the vertical offsets are
        /// fixed.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // HVGA rows are 55 pixels apart (labels at 10, 65, 120, 175), with each combo box 20
            // pixels below its label. For example, a 240-pixel client width gives 200-pixel combo
            // boxes starting at x = 20.
            if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
            {
                unitsLabel.Location = new Point(2, 10);
                unitsLabel.Size = new Size(ClientSize.Width - 5, 20);
                unitsCombobox.Location = new Point(20, 30);
                unitsCombobox.Size = new Size(ClientSize.Width - 40, 25);
                
                minPosQualityLabel.Location = new Point(2, 65);
                minPosQualityLabel.Size = new Size(ClientSize.Width - 5, 20);
                minPosQualityCombobox.Location = new Point(20, 85);
                minPosQualityCombobox.Size = new Size(ClientSize.Width - 40, 25);

                minVerQualityLabel.Location = new Point(2, 120);
                minVerQualityLabel.Size = new Size(ClientSize.Width - 5, 20);
                minVerQualityCombobox.Location = new Point(20, 140);
                minVerQualityCombobox.Size = new Size(ClientSize.Width - 40, 25);

                minHorQualityLabel.Location = new Point(2, 175);
                minHorQualityLabel.Size = new Size(ClientSize.Width - 5, 20);
                minHorQualityCombobox.Location = new Point(20, 195);
                minHorQualityCombobox.Size = new Size(ClientSize.Width - 40, 25);

                useEllipsoidAltCheckbox.Location = new Point(5, 230);
                useEllipsoidAltCheckbox.Size = new Size(ClientSize.Width - 5, 20);
            }
            else
            {
                // Other form factors use rows 110 pixels apart, with each combo box 40 pixels
                // below its label. For example, a 480-pixel client width gives 430-pixel combo
                // boxes at x = 30, ending at 460.
                unitsLabel.Location = new Point(5, 20);
                unitsLabel.Size = new Size(ClientSize.Width - 20, 30);
                unitsCombobox.Location = new Point(30, 60);
                unitsCombobox.Size = new Size(ClientSize.Width - 50, 50);

                minPosQualityLabel.Location = new Point(5, 130);
                minPosQualityLabel.Size = new Size(ClientSize.Width - 20, 30);
                minPosQualityCombobox.Location = new Point(30, 170);
                minPosQualityCombobox.Size = new Size(ClientSize.Width - 50, 50);

                minVerQualityLabel.Location = new Point(5, 240);
                minVerQualityLabel.Size = new Size(ClientSize.Width - 20, 30);
                minVerQualityCombobox.Location = new Point(30, 280);
                minVerQualityCombobox.Size = new Size(ClientSize.Width - 50, 50);

                minHorQualityLabel.Location = new Point(5, 350);
                minHorQualityLabel.Size = new Size(ClientSize.Width - 20, 30);
                minHorQualityCombobox.Location = new Point(30, 390);
                minHorQualityCombobox.Size = new Size(ClientSize.Width - 50, 50);

                useEllipsoidAltCheckbox.Location = new Point(10, 460);
                useEllipsoidAltCheckbox.Size = new Size(ClientSize.Width - 20, 40);
            }
        }

        private Label unitsLabel;
        private ComboBoxCtrl unitsCombobox;

        private Label minPosQualityLabel;
        private ComboBoxCtrl minPosQualityCombobox;

        private Label minVerQualityLabel;
        private ComboBoxCtrl minVerQualityCombobox;

        private Label minHorQualityLabel;
        private ComboBoxCtrl minHorQualityCombobox;

        private CheckBoxCtrl useEllipsoidAltCheckbox;
    }
}
