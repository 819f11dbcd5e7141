/*
 * Shows and edits the GPX logging settings. A checkbox writes the speed option straight to
 * Settings, a read-only box shows the log folder, and buttons change that folder, delete its files
 * or measure its size. Measuring goes through one DirectorySizeAsyncCalc kept by the page:
 * CalcSize starts it, and CalcSizeReady receives the byte count and writes it to the size label.
 * Shown copies the current Settings values back into the controls. OnResize places every control
 * at fixed positions for each form factor, with widths derived from the client width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ST.Common.Controls;
using System.IO;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Forms.Forms;

namespace ST.SYMETRO.Views.SettingsViewTabs
{
    public class GpxTabPage : TabPageCtrl
    {
        public GpxTabPage()
        {
            Text = "GPX";

            BackColor = Color.White;

            // The handler writes each change through to Settings at once; there is no separate
            // apply step.
            gpxWriteSpeedCheckbox = new CheckBoxCtrl();
            gpxWriteSpeedCheckbox.Font = PaintResources.MessageBoxFont;
            gpxWriteSpeedCheckbox.Text = Strings.Write_Speed_In_Gpx;
            gpxWriteSpeedCheckbox.Checked = Settings.GpxWriteSpeed;
            gpxWriteSpeedCheckbox.CheckStateChanged += delegate(object s, EventArgs e)
            {
                Settings.GpxWriteSpeed = gpxWriteSpeedCheckbox.Checked;
            };

            gpxFolderLocationLabel = new Label();
            gpxFolderLocationLabel.Font = PaintResources.MessageBoxFont;
            gpxFolderLocationLabel.Text = Strings.GPX_Log_Folder_Colon;

            // The box is multiline with a vertical scroll bar so long paths wrap instead of being
            // cut off. It is read-only, so on this page the path changes only through the change
            // button's folder dialog.
            gpxFolderLocationTextbox = new TextBox();
            gpxFolderLocationTextbox.Font = PaintResources.WindowFont;
            gpxFolderLocationTextbox.Text = Settings.GpxLogDir;
            gpxFolderLocationTextbox.Multiline = true;
            gpxFolderLocationTextbox.ReadOnly = true;
            gpxFolderLocationTextbox.ScrollBars = ScrollBars.Vertical;
            gpxFolderLocationTextbox.ForeColor = Color.Black;
            gpxFolderLocationTextbox.BackColor = Color.White;

            gpxFolderSizeLabel = new Label();
            gpxFolderSizeLabel.Font = PaintResources.MessageBoxFont;            
            // The label starts as unknown. The size is computed only when the zoom button is
            // pressed or after the folder has been cleared.
            gpxFolderSizeLabel.Text = Strings.Size_Colon_Unknown;

            changeGpxFolderButton = new ImageButton();
            changeGpxFolderButton.NormalImage = Properties.Resources.Button_Normal_180x60;
            changeGpxFolderButton.PressedImage = Properties.Resources.Button_Pressed_180x60;
            changeGpxFolderButton.KeyColor = PaintResources.KeyColor;
            changeGpxFolderButton.Font = PaintResources.MessageBoxFont;
            changeGpxFolderButton.BackColor = Color.White;
            changeGpxFolderButton.ForeColor = Color.White;
            changeGpxFolderButton.Text = Strings.Change_Dir;
            changeGpxFolderButton.Click += new EventHandler(changeGpxFolderButton_Click);

            clearGpxFolderButton = new ImageButton();
            clearGpxFolderButton.NormalImage = Properties.Resources.Button_Normal_140x60;
            clearGpxFolderButton.PressedImage = Properties.Resources.Button_Pressed_140x60;
            clearGpxFolderButton.KeyColor = PaintResources.KeyColor;
            clearGpxFolderButton.Font = PaintResources.MessageBoxFont;
            clearGpxFolderButton.BackColor = Color.White;
            clearGpxFolderButton.ForeColor = Color.White;
            clearGpxFolderButton.Text = Strings.Clear;
            clearGpxFolderButton.Click += new EventHandler(clearGpxFolderButton_Click);

            calcSizeButton = new ImageButton();
            calcSizeButton.NormalImage = Properties.Resources.Zoom_Normal_50x50;
            calcSizeButton.PressedImage = Properties.Resources.Zoom_Pressed_50x50;
            calcSizeButton.KeyColor = PaintResources.KeyColor;
            calcSizeButton.Font = PaintResources.MessageBoxFont;
            calcSizeButton.BackColor = Color.White;
            calcSizeButton.ForeColor = Color.White;
            calcSizeButton.Text = "?";
            calcSizeButton.Click += new EventHandler(calcCacheSizeButton_Click);

            Controls.Add(gpxWriteSpeedCheckbox);
            Controls.Add(gpxFolderLocationLabel);
            Controls.Add(gpxFolderLocationTextbox);
            Controls.Add(gpxFolderSizeLabel);
            Controls.Add(changeGpxFolderButton);
            Controls.Add(clearGpxFolderButton);
            Controls.Add(calcSizeButton);

            // One calculator is kept for the page and is given this page. CalcSize reuses it for
            // every request.
            calc = new DirectorySizeAsyncCalc(this);
        }

        private void calcCacheSizeButton_Click(object sender, EventArgs e)
        {
            CalcSize();
        }

        CheckBoxCtrl gpxWriteSpeedCheckbox;
        Label gpxFolderLocationLabel;
        TextBox gpxFolderLocationTextbox;
        Label gpxFolderSizeLabel;
        ImageButton changeGpxFolderButton;
        ImageButton clearGpxFolderButton;
        ImageButton calcSizeButton;


        /// <summary>
        /// Positions are fixed pixel values for each form factor, with widths taken from the client
        /// width. The size button and the change button are aligned to the right edge. For example,
        /// at a QVGA client width of 240 the size button is 25 wide and sits at x = 240 - 25 - 2 =
        /// 213, beside a size label that is 240 - 30 = 210 wide.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                gpxWriteSpeedCheckbox.Size = new Size(ClientSize.Width - 10, 20);                
                gpxWriteSpeedCheckbox.Location = new Point(5, 5);

                gpxFolderLocationLabel.Size = new Size(ClientSize.Width - 5, 20);
                gpxFolderLocationLabel.Location = new Point(2, 40);
                
                gpxFolderLocationTextbox.Size = new Size(ClientSize.Width - 5, 60);
                gpxFolderLocationTextbox.Location = new Point(2, 65);

                gpxFolderSizeLabel.Size = new Size(ClientSize.Width - 30, 20);
                gpxFolderSizeLabel.Location = new Point(2, 135);
                
                calcSizeButton.Size = new Size(25, 25);
                calcSizeButton.Location = new Point(ClientSize.Width - calcSizeButton.Width - 2, 130);

                changeGpxFolderButton.Size = new Size(90, 30);
                changeGpxFolderButton.Location = new Point(ClientSize.Width - changeGpxFolderButton.Width - 2, 165);

                clearGpxFolderButton.Size = new Size(70, 30);
                clearGpxFolderButton.Location = new Point(5, 165);
            }
            else
            {
                gpxWriteSpeedCheckbox.Size = new Size(ClientSize.Width - 20, 40);
                gpxWriteSpeedCheckbox.Location = new Point(10, 10);

                gpxFolderLocationLabel.Size = new Size(ClientSize.Width - 10, 40);
                gpxFolderLocationLabel.Location = new Point(5, 80);

                gpxFolderLocationTextbox.Size = new Size(ClientSize.Width - 10, 120);
                gpxFolderLocationTextbox.Location = new Point(5, 130);

                gpxFolderSizeLabel.Size = new Size(ClientSize.Width - 60, 40);
                gpxFolderSizeLabel.Location = new Point(5, 270);

                calcSizeButton.Size = new Size(50, 50);
                calcSizeButton.Location = new Point(ClientSize.Width - calcSizeButton.Width - 5, 260);
                
                changeGpxFolderButton.Size = new Size(180, 60);
                changeGpxFolderButton.Location = new Point(ClientSize.Width - changeGpxFolderButton.Width - 5, 330);
                
                clearGpxFolderButton.Size = new Size(140, 60);
                clearGpxFolderButton.Location = new Point(10, 330);
            }
        }

        /// <summary>
        /// Reloads the folder path and the speed option from Settings each time the page is shown,
        /// since they may have changed after the constructor read them.
        /// </summary>
        public override void Shown()
        {
            gpxFolderLocationTextbox.Text = Settings.GpxLogDir;
            gpxWriteSpeedCheckbox.Checked = Settings.GpxWriteSpeed;
        }

        /// <summary>
        /// The wait cursor is set before the folder dialog is built and reset once it is done.
        /// </summary>
        private void changeGpxFolderButton_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // The dialog opens at the current log folder. The new path is saved only when the
            // dialog returns OK, and cancelling leaves Settings untouched.
            SelectFolderForm sff = new SelectFolderForm(Program.MainForm);
            sff.DirectoryPath = Settings.GpxLogDir;
            DialogResult result = sff.ShowDialog();
            if (result == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                string dir = sff.DirectoryPath;
                Settings.GpxLogDir = dir;
                gpxFolderLocationTextbox.Text = Settings.GpxLogDir;
            }
            // The cursor is reset and the dialog disposed on both the OK and the cancel path.
            Cursor.Current = Cursors.Default;
            sff.Dispose();
        }

        /// <summary>
        /// Deletes only the files directly in the log folder; subfolders and their contents are
        /// left in place. A missing folder is skipped silently, and a file that cannot be deleted
        /// (open or read-only) stays while the others go.
        /// </summary>
        private void clearGpxFolderButton_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string dir = Settings.GpxLogDir;
            if (Directory.Exists(dir))
            {
                string[] names = Directory.GetFiles(dir);
                if (names != null)
                {
                    foreach (string n in names)
                    {
                        try
                        {
                            File.Delete(n);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            Cursor.Current = Cursors.Default;
            gpxFolderLocationTextbox.Text = Settings.GpxLogDir;
            // After deleting, the size is measured again so the label reflects what is left in the
            // folder rather than the earlier value.
            CalcSize();
        }

        /// <summary>
        /// Shows the calculating text right away, then starts a measurement of the current log
        /// folder. CalcSizeReady is passed as the callback that receives the result.
        /// </summary>
        private void CalcSize()
        {
            gpxFolderSizeLabel.Text = Strings.Size_Colon_Calculating_Ellipsis;
            calc.BeginCalc(Settings.GpxLogDir, new DirectorySizeAsyncCalc.ReadyDelegate(this.CalcSizeReady));
        }

        private void CancelCalcSize()
        {
            calc.CancelCalc();
        }

        DirectorySizeAsyncCalc calc;

        /// <summary>
        /// A size of -1 shows the unknown text. Any other value is treated as bytes and divided by
        /// 1024 for the kilobyte format, so 2048 bytes gives 2.0 to the format string.
        /// </summary>
        private void CalcSizeReady(long size)
        {
            if (size == -1)
            {
                gpxFolderSizeLabel.Text = Strings.Size_Colon_Unknown;
            }
            else
            {
                gpxFolderSizeLabel.Text = string.Format(Strings.Size_Colon_Param_KB, Convert.ToDouble(size) / 1024.0);                
            }
        }
    }
}
