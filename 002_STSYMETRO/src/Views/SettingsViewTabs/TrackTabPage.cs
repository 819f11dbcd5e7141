/*
 * Builds the Track tab of the settings view, where the user picks the logging interval, chooses
 * whether to use satellite time and sets the log folder, and can clear that folder or measure its
 * size. Control events write straight to Settings, and Shown copies Settings back into the
 * controls each time the tab is displayed. OnResize lays the controls out with fixed coordinates,
 * one set for QVGA and a larger set for other form factors. Size measurement goes through
 * DirectorySizeAsyncCalc, which reports back to CalcSizeReady. Clearing the folder also empties
 * the track and waypoints held by the DataManager that the owner assigns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Microsoft.WindowsCE.Forms;

using ST.Common.Controls;

using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;
using ST.SYMETRO.Forms.Forms;
using ST.SYMETRO.Properties;

namespace ST.SYMETRO.Views.SettingsViewTabs
{
    class TrackTabPage : TabPageCtrl
    {
        #region UI Controls

        private Label logIntervalLabel;
        private ComboBoxCtrl logIntervalCombobox;


        private CheckBoxCtrl useSatTimeCheckbox;

        private Label logFolderLocationLabel;
        private TextBox logFolderLocationTextbox;

        private Label logFolderSizeLabel;

        private ImageButton changeLogFolderButton;
        private ImageButton clearLogFolderButton;

        private ImageButton calcSizeButton;
        #endregion
        /// <summary>
        /// Created once in the constructor with this page and reused by every CalcSize call.
        /// </summary>
        DirectorySizeAsyncCalc calc;

        #region Methods
        /// <summary>
        /// Creates, styles and adds the controls and wires their events. Sizes and positions come
        /// from OnResize, and most current values are loaded in Shown.
        /// </summary>
        public TrackTabPage()
        {
            Text = Strings.Track;
            BackColor = Color.White;

            #region Log Interval
            logIntervalLabel = new Label();
            {
                logIntervalLabel.Font = PaintResources.MessageBoxFont;
                logIntervalLabel.Text = Strings.Log_Interval_Colon;
                
            }

            logIntervalCombobox = new ComboBoxCtrl();
            {
                logIntervalCombobox.Font = PaintResources.MessageBoxFont;
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("1 {0}", Strings.Sec), 1));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("2 {0}", Strings.Sec), 2));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("3 {0}", Strings.Sec), 3));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("5 {0}", Strings.Sec), 5));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("10 {0}", Strings.Sec), 10));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("30 {0}", Strings.Sec), 30));
                // Entries above are intervals in seconds and carry positive values. The distance
                // entries labelled in metres carry the negated distance, so 100 m is stored in
                // Settings.LogInterval as -100 and the sign separates the two kinds.
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("50 {0} (~165 {1})", Strings.M, Strings.Ft), -50));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("100 {0} (~330 {1})", Strings.M, Strings.Ft), -100));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("200 {0} (~660 {1})", Strings.M, Strings.Ft), -200));
                logIntervalCombobox.Items.Add(new ComboBoxCtrlItemEx<int>(string.Format("500 {0} (~1640 {1})", Strings.M, Strings.Ft), -500));
                // The chosen item's value goes to Settings as soon as the selection changes.
                logIntervalCombobox.SelectedIndexChanged += (s, e) =>
                {
                    Settings.LogInterval = ((ComboBoxCtrlItemEx<int>)logIntervalCombobox.SelectedItem).Value;
                };
            }
            #endregion

            #region Use Satellite Time
            useSatTimeCheckbox = new CheckBoxCtrl();
            {
                useSatTimeCheckbox.Font = PaintResources.MessageBoxFont;
                useSatTimeCheckbox.Text = Strings.Use_Satellite_Time;
                // Like the interval, this is written to Settings on every change of the check
                // state.
                useSatTimeCheckbox.CheckStateChanged += (s, e) =>
                {
                    Settings.UseSatelliteTime = useSatTimeCheckbox.Checked;
                };
            }
            #endregion

            #region Log Folder Location
            logFolderLocationLabel = new Label();
            {
                logFolderLocationLabel.Font = PaintResources.MessageBoxFont;
                logFolderLocationLabel.Text = Strings.Log_Folder_Colon;
            }

            logFolderLocationTextbox = new TextBox();
            {
                logFolderLocationTextbox.Font = PaintResources.WindowFont;
                logFolderLocationTextbox.Text = Settings.LogDir;
                // Read-only and multiline with a vertical scroll bar, so a long path wraps and can
                // be read in full but is only changed through the Change button.
                logFolderLocationTextbox.Multiline = true;
                logFolderLocationTextbox.ReadOnly = true;
                logFolderLocationTextbox.ScrollBars = ScrollBars.Vertical;
                logFolderLocationTextbox.ForeColor = Color.Black;
                logFolderLocationTextbox.BackColor = Color.White;
            }
            #endregion

            #region Log Folder Size
            logFolderSizeLabel = new Label();
            {
                logFolderSizeLabel.Font = PaintResources.MessageBoxFont;
                // Starts as unknown. The size is measured only when the user presses the calc
                // button or after the folder is cleared.
                logFolderSizeLabel.Text = Strings.Size_Colon_Unknown;
            }
            #endregion

            #region Change/Clear Log Folder Buttons
            changeLogFolderButton = new ImageButton();
            {
                changeLogFolderButton.NormalImage = Resources.Button_Normal_180x60;
                changeLogFolderButton.PressedImage = Resources.Button_Pressed_180x60;
                changeLogFolderButton.KeyColor = PaintResources.KeyColor;
                changeLogFolderButton.Font = PaintResources.MessageBoxFont;
                changeLogFolderButton.BackColor = Color.White;
                changeLogFolderButton.ForeColor = Color.White;
                changeLogFolderButton.Text = Strings.Change_Dir;
                changeLogFolderButton.Click += new EventHandler(changeLogFolderButton_Click);
            }

            clearLogFolderButton = new ImageButton();
            {
                clearLogFolderButton.NormalImage = Resources.Button_Normal_140x60;
                clearLogFolderButton.PressedImage = Resources.Button_Pressed_140x60;
                clearLogFolderButton.KeyColor = PaintResources.KeyColor;
                clearLogFolderButton.Font = PaintResources.MessageBoxFont;
                clearLogFolderButton.BackColor = Color.White;
                clearLogFolderButton.ForeColor = Color.White;
                clearLogFolderButton.Text = Strings.Clear;
                clearLogFolderButton.Click += new EventHandler(clearLogFolderButton_Click);
            }
            #endregion

            #region Calc Size Button
            calcSizeButton = new ImageButton();
            {
                calcSizeButton.NormalImage = Resources.Zoom_Normal_50x50;
                calcSizeButton.PressedImage = Resources.Zoom_Pressed_50x50;
                calcSizeButton.KeyColor = PaintResources.KeyColor;
                calcSizeButton.Font = PaintResources.MessageBoxFont;
                calcSizeButton.BackColor = Color.White;
                calcSizeButton.ForeColor = Color.White;
                calcSizeButton.Text = "?";
                calcSizeButton.Click += new EventHandler(calcCacheSizeButton_Click);
            }
            #endregion

            Controls.Add(logIntervalLabel);
            Controls.Add(logIntervalCombobox);
            Controls.Add(useSatTimeCheckbox);
            Controls.Add(logFolderLocationLabel);
            Controls.Add(logFolderLocationTextbox);
            Controls.Add(logFolderSizeLabel);
            Controls.Add(changeLogFolderButton);
            Controls.Add(clearLogFolderButton);
            Controls.Add(calcSizeButton);


            calc = new DirectorySizeAsyncCalc(this);
        }

        private void calcCacheSizeButton_Click(object sender, EventArgs e)
        {
            CalcSize();
        }

        /// <summary>
        /// Must be assigned by the owner before the Clear button is used, because
        /// clearLogFolderButton_Click uses it without a null check.
        /// </summary>
        public DataManager DataManager { get; set; }

        /// <summary>
        /// Pulls the current values from Settings into the controls each time the tab is displayed,
        /// so changes made elsewhere show up here.
        /// </summary>
        public override void Shown()
        {
            logFolderLocationTextbox.Text = Settings.LogDir;

            // Selects the item whose value equals Settings.LogInterval. If none matches, the combo
            // box keeps its previous selection.
            foreach (ComboBoxCtrlItemEx<int> item in logIntervalCombobox.Items)
            {
                if (item.Value == Settings.LogInterval)
                {
                    logIntervalCombobox.SelectedItem = item;
                    break;
                }
            }

            useSatTimeCheckbox.Checked = Settings.UseSatelliteTime;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Two fixed layouts, with QVGA coordinates about half of those used on larger screens.
            // Controls stack from top to bottom, and the calc button is right-aligned beside the
            // size label, whose width is reduced to leave room for it.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                #region Log Interval
                logIntervalLabel.Location = new Point(2, 5);
                logIntervalLabel.Size = new Size(ClientSize.Width - 5, 20);

                logIntervalCombobox.Location = new Point(20, 30);
                logIntervalCombobox.Size = new Size(ClientSize.Width - 40, 25);
                #endregion

                #region Use Satellite Time
                useSatTimeCheckbox.Location = new Point(5, 65);
                useSatTimeCheckbox.Size = new Size(ClientSize.Width - 10, 20);
                #endregion

                #region Log Folder Location
                logFolderLocationLabel.Size = new Size(ClientSize.Width - 5, 20);
                logFolderLocationLabel.Location = new Point(2, 95);

                logFolderLocationTextbox.Size = new Size(ClientSize.Width - 5, 60);
                logFolderLocationTextbox.Location = new Point(2, 120);
                #endregion

                #region Log Folder Size
                logFolderSizeLabel.Size = new Size(ClientSize.Width - 30, 20);
                logFolderSizeLabel.Location = new Point(2, 190);
                #endregion

                calcSizeButton.Size = new Size(25, 25);
                // Right-aligned with a 2-pixel margin, so a 240-pixel-wide client puts it at x =
                // 240 - 25 - 2 = 213.
                calcSizeButton.Location = new Point(ClientSize.Width - calcSizeButton.Width - 2, 185);

                #region Change/Clear Log Folder Buttons
                changeLogFolderButton.Size = new Size(90, 30);
                changeLogFolderButton.Location = new Point(ClientSize.Width - changeLogFolderButton.Width - 2, 220);
                
                clearLogFolderButton.Size = new Size(70, 30);
                // Clear sits at the left and Change at the right of the same row.
                clearLogFolderButton.Location = new Point(5, 220);
                #endregion
            }
            else
            {
                #region Log Interval
                logIntervalLabel.Location = new Point(5, 10);
                logIntervalLabel.Size = new Size(ClientSize.Width - 10, 40);

                logIntervalCombobox.Location = new Point(30, 60);
                logIntervalCombobox.Size = new Size(ClientSize.Width - 50, 50);
                #endregion

                #region Use Satellite Time
                useSatTimeCheckbox.Location = new Point(10, 130);
                useSatTimeCheckbox.Size = new Size(ClientSize.Width - 20, 40);
                #endregion

                #region Log Folder Location
                logFolderLocationLabel.Size = new Size(ClientSize.Width - 10, 40);
                logFolderLocationLabel.Location = new Point(5, 190);

                logFolderLocationTextbox.Size = new Size(ClientSize.Width - 10, 120);
                logFolderLocationTextbox.Location = new Point(5, 240);
                #endregion

                #region Log Folder Size
                logFolderSizeLabel.Size = new Size(ClientSize.Width - 60, 40);
                logFolderSizeLabel.Location = new Point(5, 380);
                #endregion

                calcSizeButton.Size = new Size(50, 50);
                calcSizeButton.Location = new Point(ClientSize.Width - calcSizeButton.Width - 5, 370);

                #region Change/Clear Log Folder Buttons
                changeLogFolderButton.Size = new Size(180, 60);
                changeLogFolderButton.Location = new Point(ClientSize.Width - changeLogFolderButton.Width - 5, 440);
                
                clearLogFolderButton.Size = new Size(140, 60);
                clearLogFolderButton.Location = new Point(10, 440);
                #endregion
            }
        }

        /// <summary>
        /// Opens the folder picker at the current log folder. The new path is saved and shown only
        /// on OK. Existing log files are not moved, and the size label is not recalculated.
        /// </summary>
        private void changeLogFolderButton_Click(object sender, EventArgs e)
        {

            Cursor.Current = Cursors.WaitCursor;

            SelectFolderForm selectDirForm = new SelectFolderForm(Program.MainForm);
            selectDirForm.DirectoryPath = Settings.LogDir;
            DialogResult res = selectDirForm.ShowDialog();
            if (res == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                string newLogFolderPath = selectDirForm.DirectoryPath;

                Settings.LogDir = newLogFolderPath;
                logFolderLocationTextbox.Text = Settings.LogDir;
            }
            Cursor.Current = Cursors.Default;
            // The dialog form is created anew on each click, so it is disposed here once its
            // result has been read.
            selectDirForm.Dispose();
        }

        /// <summary>
        /// Deletes only the files directly inside the log folder, because GetFiles is not
        /// recursive, so subfolders and their contents stay. A missing folder is skipped without an
        /// error. In both cases the in-memory track and waypoints are cleared and the size is
        /// measured again.
        /// </summary>
        private void clearLogFolderButton_Click(object sender, EventArgs e)
        {

            Cursor.Current = Cursors.WaitCursor;

            string logDir = Settings.LogDir;
            if (Directory.Exists(logDir))
            {
                string[] files = Directory.GetFiles(logDir);
                if (files != null)
                {
                    foreach (string file in files)
                    {
                        // A file that cannot be deleted (open or read-only) stays; the others
                        // are still deleted and the in-memory data is still cleared.
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            Cursor.Current = Cursors.Default;

            DataManager.BackgroundTrack.Clear();
            DataManager.BackgroundWaypoints.Clear();

            logFolderLocationTextbox.Text = Settings.LogDir;

            CalcSize();
        }

       
        /// <summary>
        /// Shows the calculating text first, then starts the asynchronous measurement. The label
        /// keeps that text until CalcSizeReady runs.
        /// </summary>
        private void CalcSize()
        {
            logFolderSizeLabel.Text = Strings.Size_Colon_Calculating_Ellipsis;
            calc.BeginCalc(Settings.LogDir, CalcSizeReady);
        }

        /// <summary>
        /// Receives the total in bytes and shows -1 as unknown. Any other value is divided by 1024
        /// as a double, so 5120 bytes becomes 5.0 and is passed into the KB format string.
        /// </summary>
        private void CalcSizeReady(long size)
        {
            if (size == -1)
            {
                logFolderSizeLabel.Text = Strings.Size_Colon_Unknown;
                return;
            }

            logFolderSizeLabel.Text = string.Format(Strings.Size_Colon_Param_KB, Convert.ToDouble(size) / 1024);
        }

        #endregion
    }
}
