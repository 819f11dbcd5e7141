/*
 * Edits the user interface settings through a language list and five checkboxes, each of which
 * writes its value to Settings as soon as it changes. The chosen language is stored in
 * Settings.NewLanguage, while the colour scheme checkbox also tells the main form about the change
 * at once. The constructor fills the language list but sets no checkbox states, so the stored
 * values appear only once Shown has loaded every control from Settings. OnResize stacks the
 * controls in fixed rows, sized for QVGA or for larger screens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ST.Common.Controls;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Views.SettingsViewTabs
{
    public class UITabPage : TabPageCtrl
    {
        public UITabPage()
        {
            Text = Strings.UI;

            BackColor = Color.White;

            langLabel = new Label();
            langLabel.Font = PaintResources.MessageBoxFont;
            langLabel.Text = Strings.Language_Requires_Restart_Colon;

            langCombobox = new ComboBoxCtrl();
            langCombobox.Font = PaintResources.MessageBoxFont;

            // Each item uses the language string as both its text and its value, so Shown can
            // match items directly against Settings.NewLanguage.
            foreach (string l in Program.AvailableLanguages)
            {
                langCombobox.Items.Add(new ComboBoxCtrlItemEx<string>(l, l));
            }

            langCombobox.SelectedIndexChanged += delegate(object s, EventArgs e)
            {
                // SelectedItem is cast back to the item type used when filling the list, and every
                // item added above has that type.
                Settings.NewLanguage = (((ComboBoxCtrlItemEx<string>)(langCombobox.SelectedItem)).Value);
            };

            blackOnWhiteSchemeCheckbox = new CheckBoxCtrl();
            blackOnWhiteSchemeCheckbox.Font = PaintResources.MessageBoxFont;
            blackOnWhiteSchemeCheckbox.Text = Strings.BW_Color_Scheme;
            blackOnWhiteSchemeCheckbox.CheckStateChanged += delegate(object s, EventArgs e)
            {
                Settings.BlackOnWhiteScheme = blackOnWhiteSchemeCheckbox.Checked;
                // Besides saving the value, this notifies the main form straight away; the other
                // checkboxes only store their value.
                Program.MainForm.ColorSchemeChanged();
            };

            overlayCoordCheckbox = new CheckBoxCtrl();
            overlayCoordCheckbox.Font = PaintResources.MessageBoxFont;
            overlayCoordCheckbox.Text = Strings.Print_Position_On_Pictures;
            overlayCoordCheckbox.CheckStateChanged += delegate(object s, EventArgs e)
            {
                Settings.PrintCoord = overlayCoordCheckbox.Checked;
            };

            keepInCenterCheckbox = new CheckBoxCtrl();
            keepInCenterCheckbox.Font = PaintResources.MessageBoxFont;
            keepInCenterCheckbox.Text = Strings.Keep_Position_In_Center;
            keepInCenterCheckbox.CheckStateChanged += delegate(object s, EventArgs e)
            {
                Settings.KeepInCenter = keepInCenterCheckbox.Checked;
            };

            showMaxSpeedPointCheckbox = new CheckBoxCtrl();
            showMaxSpeedPointCheckbox.Font = PaintResources.MessageBoxFont;
            showMaxSpeedPointCheckbox.Text = Strings.Display_Min_Max_Points;
            showMaxSpeedPointCheckbox.CheckStateChanged += delegate(object s, EventArgs e)
            {
                Settings.ShowMaxValuePoint = showMaxSpeedPointCheckbox.Checked;
            };

            useDmsCheckbox = new CheckBoxCtrl();
            useDmsCheckbox.Font = PaintResources.MessageBoxFont;
            useDmsCheckbox.Text = Strings.Use_DMS_Units;
            useDmsCheckbox.CheckStateChanged += delegate(object s, EventArgs e)
            {
                Settings.UseDms = useDmsCheckbox.Checked;
            };
            
            Controls.Add(langLabel);
            Controls.Add(langCombobox);
            Controls.Add(blackOnWhiteSchemeCheckbox);
            Controls.Add(overlayCoordCheckbox);
            Controls.Add(keepInCenterCheckbox);
            Controls.Add(showMaxSpeedPointCheckbox);
            Controls.Add(useDmsCheckbox);
        }

        Label langLabel;
        ComboBoxCtrl langCombobox;

        CheckBoxCtrl blackOnWhiteSchemeCheckbox;
        CheckBoxCtrl overlayCoordCheckbox;
        CheckBoxCtrl keepInCenterCheckbox;
        CheckBoxCtrl showMaxSpeedPointCheckbox;
        CheckBoxCtrl useDmsCheckbox;


        /// <summary>
        /// Rows are 30 pixels apart from y = 70 on QVGA and 60 pixels apart from y = 140 otherwise.
        /// The combo box is indented more than the checkboxes. On QVGA it starts at x = 15 with
        /// width W - 25, so at a width of 240 it spans x = 15 to 230, while the checkboxes span 5
        /// to 235.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                langLabel.Size = new Size(ClientSize.Width - 10, 20);
                langLabel.Location = new Point(5, 10);

                langCombobox.Size = new Size(ClientSize.Width - 25, 25);
                langCombobox.Location = new Point(15, 40);

                blackOnWhiteSchemeCheckbox.Size = new Size(ClientSize.Width - 10, 20);
                blackOnWhiteSchemeCheckbox.Location = new Point(5, 70);

                overlayCoordCheckbox.Size = new Size(ClientSize.Width - 10, 20);
                overlayCoordCheckbox.Location = new Point(5, 100);

                keepInCenterCheckbox.Size = new Size(ClientSize.Width - 10, 20);
                keepInCenterCheckbox.Location = new Point(5, 130);

                showMaxSpeedPointCheckbox.Size = new Size(ClientSize.Width - 10, 20);
                showMaxSpeedPointCheckbox.Location = new Point(5, 160);

                useDmsCheckbox.Size = new Size(ClientSize.Width - 10, 20);
                useDmsCheckbox.Location = new Point(5, 190);
            }
            else
            {
                langLabel.Size = new Size(ClientSize.Width - 20, 40);
                langLabel.Location = new Point(10, 20);

                langCombobox.Size = new Size(ClientSize.Width - 50, 50);
                langCombobox.Location = new Point(30, 80);

                blackOnWhiteSchemeCheckbox.Size = new Size(ClientSize.Width - 20, 40);
                blackOnWhiteSchemeCheckbox.Location = new Point(10, 140);

                overlayCoordCheckbox.Size = new Size(ClientSize.Width - 20, 40);
                overlayCoordCheckbox.Location = new Point(10, 200);

                keepInCenterCheckbox.Size = new Size(ClientSize.Width - 20, 40);
                keepInCenterCheckbox.Location = new Point(10, 260);

                showMaxSpeedPointCheckbox.Size = new Size(ClientSize.Width - 20, 40);
                showMaxSpeedPointCheckbox.Location = new Point(10, 320);

                useDmsCheckbox.Size = new Size(ClientSize.Width - 20, 40);
                useDmsCheckbox.Location = new Point(10, 380);
            }
        }

        public DataManager DataManager { get; set; }

        /// <summary>
        /// Selects the list item whose value equals Settings.NewLanguage. If none matches, the
        /// previous selection stays. The checkboxes are then set from their stored values.
        /// </summary>
        public override void Shown()
        {
            foreach (ComboBoxCtrlItemEx<string> item in langCombobox.Items)
            {
                if (item.Value == Settings.NewLanguage)
                {
                    langCombobox.SelectedItem = item;
                    break;
                }
            }

            blackOnWhiteSchemeCheckbox.Checked = Settings.BlackOnWhiteScheme;
            overlayCoordCheckbox.Checked = Settings.PrintCoord;
            keepInCenterCheckbox.Checked = Settings.KeepInCenter;
            showMaxSpeedPointCheckbox.Checked = Settings.ShowMaxValuePoint;
            useDmsCheckbox.Checked = Settings.UseDms;
        }

    }
}
