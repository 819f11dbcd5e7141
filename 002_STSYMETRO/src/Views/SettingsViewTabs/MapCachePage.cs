/*
 * Settings tab that shows the map cache directory and its size, with buttons to choose another
 * directory, delete the cached files, and compute the size. DirectorySizeAsyncCalc computes the
 * size and calls ShowCacheSize back with a byte count, or -1 when the size is unknown. Hiding the
 * tab cancels a running calculation. Changing the directory stores it in Settings and reloads the
 * map set. Clearing empties the map set, deletes the files, then recomputes the size. OnResize
 * places the controls at fixed coordinates, using one set for QVGA and roughly doubled values
 * otherwise.
 */
using System;
using ST.SYMETRO.Properties;
using ST.Common.Controls;
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsCE.Forms;
using System.Drawing;
using ST.SYMETRO.Forms.Forms;


namespace ST.SYMETRO.Views.SettingsViewTabs
{
    public class MapCachePage : TabPageCtrl
    {
        private Label currentCacheLocationLabel;
        private TextBox currentCacheLocationTextbox;
        private Label currentCacheSizeLabel;
        private ImageButton changeCacheDirButton;
        private ImageButton clearCacheButton;
        private ImageButton calcCacheSizeButton;
        private Classes.DirectorySizeAsyncCalc cacheSizeCalc;

        public MapCachePage()
        {
            Text = Classes.Strings.Cache;
            this.BackColor = Color.White;

            currentCacheLocationLabel = new Label();
            currentCacheLocationLabel.Font = Classes.PaintResources.MessageBoxFont;
            currentCacheLocationLabel.Text = Classes.Strings.Map_Cache_Directory_Colon;

            currentCacheLocationTextbox = new TextBox();
            currentCacheLocationTextbox.Font = Classes.PaintResources.WindowFont;
            currentCacheLocationTextbox.Text = Classes.Settings.MapCacheDir;
            currentCacheLocationTextbox.Multiline = true;
            currentCacheLocationTextbox.ReadOnly = true;
            currentCacheLocationTextbox.ScrollBars = ScrollBars.Vertical;
            currentCacheLocationTextbox.ForeColor = Color.Black;
            currentCacheLocationTextbox.BackColor = Color.White;

            currentCacheSizeLabel = new Label();
            currentCacheSizeLabel.Font = Classes.PaintResources.MessageBoxFont;
            currentCacheSizeLabel.Text = Classes.Strings.Size_Colon_Unknown;

            changeCacheDirButton = new ImageButton();
            changeCacheDirButton.NormalImage = Resources.Button_Normal_180x60;
            changeCacheDirButton.PressedImage = Resources.Button_Pressed_180x60;
            changeCacheDirButton.KeyColor = Classes.PaintResources.KeyColor;
            changeCacheDirButton.Font = Classes.PaintResources.MessageBoxFont;
            changeCacheDirButton.BackColor = Color.White;
            changeCacheDirButton.ForeColor = Color.White;
            changeCacheDirButton.Text = Classes.Strings.Change_Dir;
            changeCacheDirButton.Click += new EventHandler(changeCacheDirButton_Click);

            clearCacheButton = new ImageButton();
            clearCacheButton.NormalImage = Resources.Button_Normal_140x60;
            clearCacheButton.PressedImage = Resources.Button_Pressed_140x60;
            clearCacheButton.KeyColor = Classes.PaintResources.KeyColor;
            clearCacheButton.Font = Classes.PaintResources.MessageBoxFont;
            clearCacheButton.BackColor = Color.White;
            clearCacheButton.ForeColor = Color.White;
            clearCacheButton.Text = Classes.Strings.Clear;
            clearCacheButton.Click += new EventHandler(clearCacheButton_Click);

            calcCacheSizeButton = new ImageButton();
            calcCacheSizeButton.NormalImage = Resources.Zoom_Normal_50x50;
            calcCacheSizeButton.PressedImage = Resources.Zoom_Pressed_50x50;
            calcCacheSizeButton.KeyColor = Classes.PaintResources.KeyColor;
            calcCacheSizeButton.Font = Classes.PaintResources.MessageBoxFont;
            calcCacheSizeButton.BackColor = Color.White;
            calcCacheSizeButton.ForeColor = Color.White;
            calcCacheSizeButton.Text = "?";
            calcCacheSizeButton.Click += new EventHandler(calcCacheSizeButton_Click);

            Controls.Add(currentCacheLocationLabel);
            Controls.Add(currentCacheLocationTextbox);
            Controls.Add(currentCacheSizeLabel);
            Controls.Add(changeCacheDirButton);
            Controls.Add(clearCacheButton);
            Controls.Add(calcCacheSizeButton);

            // The calculator is built with this page as its argument and reused for every size
            // request.
            cacheSizeCalc = new Classes.DirectorySizeAsyncCalc(this);
        }

        void calcCacheSizeButton_Click(object sender, EventArgs e)
        {
            CalcCacheSize();
        }

        /// <summary>
        /// The dialog opens at the current cache directory. Only OK stores the new path and reloads
        /// the map set after the setting changes; cancel leaves both untouched. The dialog is
        /// disposed either way.
        /// </summary>
        void changeCacheDirButton_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            SelectFolderForm selectDirForm = new SelectFolderForm(Classes.Program.MainForm);
            selectDirForm.DirectoryPath = Classes.Settings.MapCacheDir;
            DialogResult dr = selectDirForm.ShowDialog();
            if (dr == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                string path = selectDirForm.DirectoryPath;
                Classes.Settings.MapCacheDir = path;
                Classes.Program.MapSet.LoadMaps();
                currentCacheLocationTextbox.Text = Classes.Settings.MapCacheDir;
            }
            Cursor.Current = Cursors.Default;
            selectDirForm.Dispose();
        }

        void clearCacheButton_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string mapDir = Classes.Settings.MapCacheDir;
            if (Directory.Exists(mapDir))
            {
                // The in-memory map set is emptied before its files are deleted.
                // Directory.GetFiles lists only top-level files, so subdirectories are kept.
                Classes.Program.MapSet.Clear();
                string[] files = Directory.GetFiles(mapDir);
                if (files != null)
                {
                    foreach (string filename in files)
                    {
                        // A locked or read-only file stays; the remaining ones are still
                        // deleted.
                        try
                        {
                            File.Delete(filename);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            Cursor.Current = Cursors.Default;
            currentCacheLocationTextbox.Text = Classes.Settings.MapCacheDir;
            // The size is recomputed even when the directory does not exist.
            CalcCacheSize();
        }
        
        public override void Shown()
        {
            // Refreshed each time the tab is shown. The size label keeps its last text until a
            // calculation runs.
            currentCacheLocationTextbox.Text = Classes.Settings.MapCacheDir;
        }

        public override void Hidden()
        {
            // Stops a size calculation still running when the user leaves the tab.
            CancelCacheSize();
        }

        protected override void OnResize(EventArgs e)
        {
            // Fixed QVGA coordinates. The size button and the change-directory button are
            // right-aligned to the client width.
            if (Classes.Program.FormFactor == Classes.Program.DeviceFormFactor.QVGA)
            {
                currentCacheLocationLabel.Size = new Size(ClientSize.Width - 5, 20);
                currentCacheLocationLabel.Location = new Point(2, 10);
                currentCacheLocationTextbox.Size = new Size(ClientSize.Width - 5, 60);
                currentCacheLocationTextbox.Location = new Point(2, 30);

                currentCacheSizeLabel.Size = new Size(ClientSize.Width - 30, 20);
                currentCacheSizeLabel.Location = new Point(2, 100);

                calcCacheSizeButton.Size = new Size(25, 25);
                calcCacheSizeButton.Location = new Point(ClientSize.Width - calcCacheSizeButton.Width - 2, 95);

                changeCacheDirButton.Size = new Size(90, 30);
                changeCacheDirButton.Location = new Point(ClientSize.Width - changeCacheDirButton.Width - 2, 130);

                clearCacheButton.Size = new Size(70, 30);
                clearCacheButton.Location = new Point(5, 130);
            }
            else
            {
                currentCacheLocationLabel.Size = new Size(ClientSize.Width - 10, 40);
                currentCacheLocationLabel.Location = new Point(5, 20);
                currentCacheLocationTextbox.Size = new Size(ClientSize.Width - 10, 120);
                currentCacheLocationTextbox.Location = new Point(5, 60);

                currentCacheSizeLabel.Size = new Size(ClientSize.Width - 60, 40);
                currentCacheSizeLabel.Location = new Point(5, 200);

                calcCacheSizeButton.Size = new Size(50, 50);
                calcCacheSizeButton.Location = new Point(ClientSize.Width - calcCacheSizeButton.Width - 5, 190);

                changeCacheDirButton.Size = new Size(180, 60);
                changeCacheDirButton.Location = new Point(ClientSize.Width - changeCacheDirButton.Width - 5, 260);

                clearCacheButton.Size = new Size(140, 60);
                clearCacheButton.Location = new Point(10, 260);
            }

            base.OnResize(e);
        }

        private void CalcCacheSize()
        {
            // The label shows the calculating text until the callback replaces it.
            currentCacheSizeLabel.Text = Classes.Strings.Size_Colon_Calculating_Ellipsis;
            cacheSizeCalc.BeginCalc(Classes.Settings.MapCacheDir, ShowCacheSize);
        }

        private void CancelCacheSize()
        {
            cacheSizeCalc.CancelCalc();
        }

        /// <summary>
        /// -1 means the size is unknown. Any other value is shown in KB, so 1536 bytes displays as
        /// 1.5 through the localized format string.
        /// </summary>
        private void ShowCacheSize(long size)
        {
            if (size == -1)
            {
                currentCacheSizeLabel.Text = Classes.Strings.Size_Colon_Unknown;
            }
            else
            {
                currentCacheSizeLabel.Text = string.Format(Classes.Strings.Size_Colon_Param_KB, Convert.ToDouble(size) / 1024);
            }
        }


    }
}
