/*
 * Lists the files in the log directory as saved tracks, newest first, and lets the user rename or
 * delete them, export GST files to GPX, or check one to load it as the background track or
 * waypoints in the shared DataManager. Fill rebuilds the list from disk each time it runs. Shown,
 * the rename handler and the delete handler all call it. Fill restores the check mark and focus
 * from two remembered full paths, checkedTrack and selectedTrack, and these are the state the
 * handlers share: checking an item sets both, renaming moves them to the new path, and deleting
 * the checked item clears them. Selecting an item pushes its GST info or GPX description into the
 * info panel below the list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;
using ST.SYMETRO.Forms;
using System.IO;
using System.Text;

namespace ST.SYMETRO.Views {
    /// <summary>
    /// Displays saved GPS track files.
    /// </summary>
    public class SavedTracksView : Control {
        /// <summary>
        /// List of saved files, paged four items at a time; every action of this view starts from
        /// one of its events.
        /// </summary>
        SavedTracksListCtrl savedTracksCtrl;
        /// <summary>
        /// Detail panel under the list; it shows either GST track info or a GPX description and is
        /// reset to null before each refresh.
        /// </summary>
        SavedTrackInfoCtrl savedTrackInfoCtrl;

        /// <summary>
        /// Full path of the file whose data is loaded into the DataManager background track or
        /// waypoints; empty when nothing is loaded. Fill compares it with paths from
        /// Directory.GetFiles to restore the check mark, so it must be a full path in that same
        /// form.
        /// </summary>
        string checkedTrack = string.Empty;
        /// <summary>
        /// Full path of the item to focus after the next Fill; empty means Fill focuses nothing.
        /// </summary>
        string selectedTrack = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SavedTracksView"/> class.
        /// </summary>
        public SavedTracksView() {
            this.savedTracksCtrl = new SavedTracksListCtrl();
            this.savedTrackInfoCtrl = new SavedTrackInfoCtrl();

            this.savedTracksCtrl.PageItemsCount = 4;
            this.savedTracksCtrl.ItemChecked += new EventHandler<SavedTracksListCtrlEventArgs>(savedTracksCtrl_ItemChecked);
            this.savedTracksCtrl.ExportButtonClick += new EventHandler<SavedTracksListCtrlEventArgs>(savedTracksCtrl_ExportButtonClick);
            this.savedTracksCtrl.DeleteButtonClick += new EventHandler<SavedTracksListCtrlEventArgs>(savedTracksCtrl_DeleteButtonClick);
            this.savedTracksCtrl.SelectionChanged += new EventHandler<SavedTracksListCtrlEventArgs>(savedTracksCtrl_SelectionChanged);
            this.savedTracksCtrl.RenameButtonClick += new EventHandler<SavedTracksListCtrlEventArgs>(savedTracksCtrl_RenameButtonClick);
            
            this.Controls.Add(this.savedTracksCtrl);
            this.Controls.Add(this.savedTrackInfoCtrl);
        }

        /// <summary>
        /// Gets or sets the data manager.
        /// </summary>
        /// <value>The data manager.</value>
        public DataManager DataManager { get; set; }

        void Fill() {
            // The list is rebuilt from scratch, so items from an earlier call, with the TrackInfo
            // they loaded, are dropped.
            this.savedTracksCtrl.Items.Clear();

            string[] allFiles = Directory.GetFiles(Settings.LogDir, "*.*");
            if (allFiles == null) return;

            Func<string, string> sortFunc = new Func<string, string>(CreateSortFileName);
            // The key function reads each file's GST header. OrderByDescending is deferred, so
            // those reads happen when the foreach starts, after the wait cursor is shown.
            IOrderedEnumerable<string> sortedFiles = allFiles.OrderByDescending(sortFunc);

            Cursor.Current = Cursors.WaitCursor;

            SavedTracksListCtrlItem selectedItem = null;
            foreach (string fileName in sortedFiles) {
                // ToLower lets ".GPX" or ".Gst" match as well; any other extension gives Unknown.
                string ext = Path.GetExtension(fileName).ToLower();
                SavedTracksListCtrlItem item = new SavedTracksListCtrlItem();
                if (ext == ".gpx") {
                    item.Type = SavedTracksListCtrlItem.LogType.Gpx;
                } else if (ext == ".gst") {
                    item.Type = SavedTracksListCtrlItem.LogType.Gst;
                } else {
                    item.Type = SavedTracksListCtrlItem.LogType.Unknown;
                }

                if (item.Type == SavedTracksListCtrlItem.LogType.Gst) {
                    // The export target is a bare file name; GpxLogWriter writes it into the GPX
                    // folder.
                    item.ExportFile = Path.GetFileNameWithoutExtension(fileName) + ".gpx";
                } else {
                    item.ExportFile = string.Empty;
                }

                // The extension is dropped from the shown name, so "a.gpx" and "a.gst" show the
                // same top text and differ only by type.
                item.TopText = Path.GetFileNameWithoutExtension(fileName);
                item.File = fileName;

                // Only the item whose full path equals checkedTrack gets its check mark back;
                // after a rename the handler has already moved checkedTrack to the new path.
                if (checkedTrack == fileName) {
                    item.Checked = true;
                }

                if (selectedTrack == fileName) {
                    selectedItem = item;
                }

                // Runs for every file, but LoadDescription does nothing for Unknown files, which
                // are then not added; such files still took part in sorting.
                LoadDescription(item);

                if (item.Type != SavedTracksListCtrlItem.LogType.Unknown) {
                    this.savedTracksCtrl.Items.Add(item);
                }
            }

            // Focus is set once the list is complete; if no file matched selectedTrack, for
            // example because it was deleted, this call focuses nothing.
            if (selectedItem != null) {
                savedTracksCtrl.FocusItem(selectedItem);
            }

            Cursor.Current = Cursors.Default;
        }

        #region Public methods

        /// <summary>
        /// Onshow.
        /// </summary>
        public void Shown() {
            // Also serves as the refresh after rename and delete; each call re-reads the whole
            // directory.
            Fill();
        }

        #endregion

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs e) {
            // Layout: with client height 300, the list spans 5 to 195 and the panel 200 to 300.
            // The subtracted 110 is the top margin 5, the gap 5 and the panel 100, so the panel
            // ends flush with the bottom.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                this.savedTracksCtrl.Location = new System.Drawing.Point(5, 5);
                this.savedTracksCtrl.Size = new System.Drawing.Size(
                    this.ClientSize.Width - 10,
                    this.ClientSize.Height - 110);


                this.savedTrackInfoCtrl.Location = new System.Drawing.Point(
                    5, 
                    this.savedTracksCtrl.Bottom + 5);

                this.savedTrackInfoCtrl.Size = new System.Drawing.Size(
                    this.ClientRectangle.Right  - 10, 
                    100);
            } else {
                // Same layout with everything doubled: margins of 10 and a 200-high panel, so the
                // list height is the client height minus 10 + 10 + 200.
                this.savedTracksCtrl.Location = new System.Drawing.Point(10, 10);

                this.savedTracksCtrl.Size = new System.Drawing.Size(
                    this.ClientSize.Width - 20,
                    this.ClientSize.Height - 220);

                this.savedTrackInfoCtrl.Location = new System.Drawing.Point(
                    10, 
                    this.savedTracksCtrl.Bottom + 10);

                this.savedTrackInfoCtrl.Size = new System.Drawing.Size(
                    this.ClientRectangle.Right  - 20, 
                    200);
            }
            base.OnResize(e);
        }

        void savedTracksCtrl_SelectionChanged(object sender, SavedTracksListCtrlEventArgs e) {
            // Cleared first, so a null item or a GPX item leaves no stale GST info in the panel.
            this.savedTrackInfoCtrl.TrackInfo = null;

            SavedTracksListCtrlItem item = e.Item;
            if (item != null) {
                // Unknown items are never listed, so the else branch handles GPX items, which only
                // set the description.
                if (item.Type == SavedTracksListCtrlItem.LogType.Gst) {
                    this.savedTrackInfoCtrl.TrackInfo = 
                        item.TrackInfo;
                } else {
                    this.savedTrackInfoCtrl.GpxTrackDescription = 
                        item.TrackDescription;
                }
            }
        }

        void savedTracksCtrl_RenameButtonClick(object sender, SavedTracksListCtrlEventArgs e) {
            if (e.Item != null) {
                // Read before the dialog so the check state can follow the file to its new name.
                bool isChecked = e.Item.Checked;
                TextInputForm dlg = new TextInputForm();
                // The dialog proposes the current name without extension; the extension is chosen
                // below from the item's type.
                dlg.InputText = Path.GetFileNameWithoutExtension(e.Item.File);
                dlg.LabelText = Strings.New_Name_Colon;
                if (dlg.ShowDialog() == DialogResult.OK) {
                    if (dlg.InputText.Length == 0) {
                        SimpleMessageBox msgDlg = new SimpleMessageBox(
                            Program.MainForm,
                            MessageBoxSize.Normal);
                        msgDlg.MessageText = Strings.Error_Colon_Empty_Name_Exclamation_Mark;
                        msgDlg.ShowDialog();
                        return;
                    }

                    string filePath = string.Empty;
                    // Settings.LogDir is joined directly with the name, so it must end with a path
                    // separator for the renamed file to stay in the log folder.
                    if (e.Item.Type == SavedTracksListCtrlItem.LogType.Gpx) {
                        filePath = string.Format("{0}{1}.gpx", Settings.LogDir, dlg.InputText);
                    } else if (e.Item.Type == SavedTracksListCtrlItem.LogType.Gst) {
                        filePath = string.Format("{0}{1}.gst", Settings.LogDir, dlg.InputText);
                    }

                    try {
                        // Keeping the unchanged name also lands here, because the old file exists;
                        // this return and the empty-name return both leave the list unrefreshed.
                        if (File.Exists(filePath)) {
                            SimpleMessageBox msgDlg = new SimpleMessageBox(
                                Program.MainForm,
                                MessageBoxSize.Normal);
                            msgDlg.MessageText = Strings.Error_Already_Exists_Exclamation_Mark;
                            msgDlg.ShowDialog();
                            return;
                        }

                        // On success both remembered paths follow the file, so the refresh
                        // re-focuses it and, if it was checked, restores the check; the background
                        // data already loaded is left as it is.
                        File.Move(e.Item.File, filePath);
                        this.selectedTrack = filePath;
                        if (isChecked) {
                            this.checkedTrack = this.selectedTrack;
                        }
                    } catch {
                        // Any exception from the existence check or the move shows a generic error
                        // and keeps the old path as the selection, and as the checked path when it
                        // was checked.
                        SimpleMessageBox msgDlg = new SimpleMessageBox(
                            Program.MainForm,
                            MessageBoxSize.Normal);
                        msgDlg.MessageText = string.Format("{0}.",
                            Strings.Some_Errors_Occurred);
                        msgDlg.ShowDialog();
                        this.selectedTrack = e.Item.File;
                        if (isChecked) {
                            this.checkedTrack = this.selectedTrack;
                        }

                    }

                    // Reached after a successful or failed move, so the list always reflects what
                    // is now on disk.
                    this.savedTrackInfoCtrl.TrackInfo = null;
                    this.Shown();
                }
            }
        }

        void savedTracksCtrl_ExportButtonClick(object sender, SavedTracksListCtrlEventArgs e) {
            if (e.Item != null) {
                // Only GST files are converted; for a GPX item the already-exists message is shown
                // and nothing is written.
                if (e.Item.Type != SavedTracksListCtrlItem.LogType.Gst) {
                    SimpleMessageBox msgDlg = new SimpleMessageBox(
                        Program.MainForm,
                        MessageBoxSize.Normal);
                    msgDlg.MessageText = Strings.Already_Exists_Exclamation_Mark;
                    msgDlg.ShowDialog();
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                // A GST file whose header could not be read has null TrackInfo; then nothing is
                // exported and no message appears.
                if (e.Item.TrackInfo != null) {
                    if (e.Item.TrackInfo.IsTrack) {
                        // Loads into fresh objects so the DataManager background data is
                        // untouched; laps are read into a LapManager that is then discarded, and
                        // only the track is written.
                        Track track = new Track();
                        LapManager lm = new LapManager();
                        GstLog.LoadFromFile(e.Item.File, track, lm);

                        GpxLogWriter gpxWriter = new GpxLogWriter();
                        gpxWriter.Save(track, e.Item.ExportFile);
                        Cursor.Current = Cursors.Default;

                        SimpleMessageBox msgDlg = new SimpleMessageBox(
                            Program.MainForm,
                            MessageBoxSize.Normal);
                        msgDlg.MessageText = string.Format(Strings.Exported_In_Param, 
                            e.Item.ExportFile);
                        msgDlg.ShowDialog();
                    } else {
                        // Waypoint files use the same load-and-save pair with a Waypoints list.
                        Waypoints waypoints = new Waypoints();
                        GstLog.LoadFromFile(e.Item.File, waypoints);

                        GpxLogWriter gpxWriter = new GpxLogWriter();
                        gpxWriter.Save(waypoints, e.Item.ExportFile);
                        Cursor.Current = Cursors.Default;

                        SimpleMessageBox msgDlg = new SimpleMessageBox(
                            Program.MainForm,
                            MessageBoxSize.Normal);
                        msgDlg.MessageText = string.Format(Strings.Exported_In_Param, 
                            e.Item.ExportFile);
                        msgDlg.ShowDialog();
                    }
                }
                // Also resets the cursor on the null-TrackInfo path, which skips both inner
                // resets.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Deletes the file after confirmation; a file that cannot be deleted changes nothing. If
        /// the item is the one shown on the map, the background track is cleared and the
        /// remembered paths are reset, so the refresh does not refer to a missing file.
        /// </summary>
        void savedTracksCtrl_DeleteButtonClick(object sender, SavedTracksListCtrlEventArgs e) {
            if (e.Item != null) {
                DeleteTrackDialogForm dlg = new DeleteTrackDialogForm(Program.MainForm);
                if (dlg.ShowDialog() == DialogResult.Yes) {
                    try {
                        File.Delete(e.Item.File);
                        // DataManager is used without a null check, so the property must be set
                        // before a checked item is deleted. When the deleted item was not checked,
                        // selectedTrack may still name the deleted file; Fill then finds no match.
                        if (e.Item.Checked) {
                            DataManager.BackgroundTrack.Clear();
                            DataManager.BackgroundWaypoints.Clear();
                            this.checkedTrack = string.Empty;
                            this.selectedTrack = string.Empty;
                        }

                        this.savedTrackInfoCtrl.TrackInfo = null;
                        this.Shown();
                    } catch {
                    }
                }
            }
        }

        void savedTracksCtrl_ItemChecked(object sender, SavedTracksListCtrlEventArgs e) {
            // Clearing comes first, even when the item is null or unchecked. Unchecking an item
            // therefore empties the background layer, and at most one file's data is loaded
            // through this view at a time.
            this.DataManager.BackgroundTrack.Clear();
            this.DataManager.BackgroundWaypoints.Clear();
            this.checkedTrack = string.Empty;
            this.selectedTrack = string.Empty;

            if (e.Item != null) {
                if (e.Item.Checked) {
                    Cursor.Current = Cursors.WaitCursor;
                    if (e.Item.Type == SavedTracksListCtrlItem.LogType.Gst) {
                        // A GST file without readable info loads nothing, and both remembered
                        // paths stay empty.
                        if (e.Item.TrackInfo != null) {
                            if (e.Item.TrackInfo.IsTrack) {
                                // Track files fill BackgroundTrack, with laps going to a throwaway
                                // LapManager; waypoint files fill BackgroundWaypoints.
                                GstLog.LoadFromFile(e.Item.File, 
                                    this.DataManager.BackgroundTrack, 
                                    new LapManager());
                            } else {
                                GstLog.LoadFromFile(e.Item.File, 
                                    this.DataManager.BackgroundWaypoints);
                            }

                            // KeepInCenter is turned off only when something was actually loaded.
                            this.checkedTrack = e.Item.File;
                            this.selectedTrack = e.Item.File;
                            Settings.KeepInCenter = false;
                        }
                    } else if (e.Item.Type == SavedTracksListCtrlItem.LogType.Gpx) {
                        // A GPX file that IsTrack accepts fills both the track and the waypoints
                        // from the same file; any other GPX file loads only waypoints.
                        GpxLogReader gpx = new GpxLogReader();
                        if (gpx.IsTrack(e.Item.File)) {
                            gpx.LoadFromFile(e.Item.File, 
                                this.DataManager.BackgroundTrack, 
                                this.DataManager.BackgroundWaypoints);
                        } else {
                            gpx.LoadFromFile(e.Item.File, this.DataManager.BackgroundWaypoints);
                        }

                        this.checkedTrack = e.Item.File;
                        this.selectedTrack = e.Item.File;
                        Settings.KeepInCenter = false;
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Reads each GST file's header into item.TrackInfo, which the export, check and selection
        /// handlers rely on, and builds BottomText from it. GPX files get fixed labels plus a
        /// description, and Unknown items are left unchanged.
        /// </summary>
        void LoadDescription(SavedTracksListCtrlItem item) {
            if (item.Type == SavedTracksListCtrlItem.LogType.Gst) {
                item.TrackInfo = GstLog.GetTrackData(item.File);
                if (item.TrackInfo != null) {
                    string date = string.Empty;
                    // DateTime.MinValue marks a header without a date.
                    if (item.TrackInfo.Date != DateTime.MinValue) {
                        date = item.TrackInfo.Date.ToString(CultureInfo.CurrentCulture);
                    } else {
                        date = "<Unknown date>";
                    }
                    if (item.TrackInfo.IsTrack) {
                        // Distance is held in km and shown with three decimals, so 12.3456 km
                        // shows as 12.346 followed by the unit text. If Units is neither Metric
                        // nor Imperial, BottomText is not set at all.
                        if (Settings.Units == Program.Units.Metric) {
                            item.BottomText = string.Format("{0} {1:F3}{2}",
                                date,
                                item.TrackInfo.Distance,
                                Strings.Km);
                        } else if (Settings.Units == Program.Units.Imperial) {
                            item.BottomText = string.Format("{0} {1:F3}{2}",
                                date,
                                ConvertUnits.Km2Miles(item.TrackInfo.Distance),
                                Strings.Mi);
                        }
                    } else {
                        item.BottomText = string.Format("{0} {1}", 
                            date,
                            Strings.Waypoints);
                    }
                } else {
                    // GetTrackData returned null, so the file could not be read as GST.
                    item.BottomText = "<Errors occurred>";
                }
            } else if (item.Type == SavedTracksListCtrlItem.LogType.Gpx) {
                GpxLogReader gpx = new GpxLogReader();
                // The GPX track check decides whether the file's own description is used or the
                // fixed no-description text.
                if (gpx.IsTrack(item.File)) {
                    string trackDesc = GpxLogReader.GetTrackDescription(item.File);
                    item.BottomText = Strings.GPX_Data;
                    item.TrackDescription = trackDesc;
                } else {
                    item.BottomText = Strings.GPX_Waypoints;
                    item.TrackDescription = Strings.No_Description;
                }
            }
        }

        /// <summary>
        /// Builds the key for the descending sort. A GST file with a dated header gets year, month,
        /// day, hour, minute and second, each padded to at least two digits; a four-digit year
        /// stays as is, giving a 14-digit string that sorts by time.
        /// </summary>
        string CreateSortFileName(string fileName) {
            string retVal = fileName;
            
            //Try load track info
            SavedTrackInfo trackInfo = GstLog.GetTrackData(fileName);
            if (trackInfo != null && trackInfo.Date != DateTime.MinValue) {
                //All right, it's a GST track
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0:D2}", trackInfo.Date.Year);
                sb.AppendFormat("{0:D2}", trackInfo.Date.Month);
                sb.AppendFormat("{0:D2}", trackInfo.Date.Day);
                sb.AppendFormat("{0:D2}", trackInfo.Date.Hour);
                sb.AppendFormat("{0:D2}", trackInfo.Date.Minute);
                sb.AppendFormat("{0:D2}", trackInfo.Date.Second);
                
                retVal = sb.ToString();
            } else {
                //Try parse old filename
                string[] parts = fileName.Split(new char[]{'_'});

                if (parts != null && parts.Length == 7) {
                    StringBuilder sb = new StringBuilder();

                    sb.Append(parts[1]);
                    sb.Append(parts[2]);
                    sb.Append(parts[3]);
                    sb.Append(parts[4]);
                    sb.Append(parts[5]);
                    sb.Append(parts[6]);

                    retVal = sb.ToString();
                }
            }

            // Any other file is keyed by its full path, and all three kinds of key are compared
            // with each other as plain strings.
            return retVal;
            
        }
    }
}
