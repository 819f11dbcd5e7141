/*
 * Acts as the application's full-screen main window and connects a single DataManager to the
 * MainPanel views, the BottomPanel navigation and a SatelliteDataForm. The constructor builds and
 * wires the panels and subscribes to DataManager events. OnLoad initializes the manager, restores
 * the saved anchor and starts a one-second timer that refreshes battery and clock, and zeroes the
 * trip figures while nothing is being recorded. Button handlers start and stop tracking, add
 * waypoints and photo waypoints, lock the device, toggle the backlight and exit. Both the exit
 * path and OnClosed save waypoints, persist the anchor and close the manager.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Forms;
using ST.SYMETRO.Properties;
using ST.SYMETRO.Controls;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Forms
{
	public class MainForm : Form
	{
		/// <summary>
		/// This one instance is handed to mainPanel and satDataForm during initialization, so every
		/// view reads the same tracking state.
		/// </summary>
		private DataManager		dataManager = new DataManager();
		private BottomPanel		bottomPanel;
		private MainPanel		mainPanel;
		private SatelliteDataForm	satDataForm;

		private System.Windows.Forms.Timer			timer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Starts at 0 and is pre-incremented, so the first name is "Waypoint 1". It is never saved
		/// here, so numbering restarts on each run.
		/// </summary>
		private int			lastWaypoint;
		
		public MainForm()
		{
			bottomPanel = new BottomPanel();
			mainPanel = new MainPanel();
			satDataForm = new SatelliteDataForm(this);
			
			CoreDLL.GetSystemMetrics(CoreDLL.SystemMetric.SM_CYFULLSCREEN);
			
			// The panels are configured and the dataManager is handed out before the panels are
			// added to Controls.
			InitBottomPanel();			
			InitMainPanel();
			InitSatForm();
			
			// Windows Forms docks controls starting from the last one added, so bottomPanel takes
			// the bottom strip and mainPanel (Fill) gets the remaining space.
			Controls.Add(mainPanel);
			Controls.Add(bottomPanel);
			
			this.ControlBox = false;
			this.Text = Program.ProgramTitle;
			// Full screen, as the device shows it.
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			// With no border and bounds starting at the origin, the window covers the whole screen
			// resolution.
			this.Bounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, Program.ScreenResolution);
			
			this.BackColor = ST.SYMETRO.Classes.PaintResources.FormBackColor;
			
			dataManager.PositionUpdated += new EventHandler(dataManager_PositionUpdated);
			dataManager.DeviceStateUpdated += new EventHandler(dataManager_DeviceStateUpdated);
			dataManager.AnchorSignal += new EventHandler(dataManager_AnchorSignal);
			
			timer.Interval = 1000;
			timer.Tick += new EventHandler(timer_Tick);
		}

		public MainPanel MainPanel
		{
			get { return mainPanel; }
		}

		#region Events override

		protected override void OnLoad(EventArgs e)
		{
			// Init runs before Anchor is assigned and before the timer starts, because timer_Tick
			// reads from dataManager.
			dataManager.Init();
			dataManager.Anchor = Settings.AnchorPosition;
			timer.Enabled = true;
			
			mainPanel.DashView.Header.AlwaysOn = Settings.BacklightAlwaysOn;
			
			base.OnLoad(e);
			
			// Hides the soft input panel, and also its taskbar button if a window of that class
			// exists; a zero handle means it was not found.
			CoreDLL.SipShowIM(0);
			IntPtr sipButton = CoreDLL.FindWindow("MS_SIPBUTTON", null);
			if (sipButton != IntPtr.Zero)
				CoreDLL.ShowWindow(sipButton, CoreDLL.ShowWnd.Hide);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Passes false, the same value btnExit_Click passes when the save-log answer is not
			// Yes.
			if (dataManager.Tracking)
				dataManager.StopTracking(false);
			
			dataManager.SaveWaypoints();
			timer.Enabled = false;
			
			// The anchor is copied into Settings before Close so the saved value reflects the
			// manager's final state.
			Settings.AnchorPosition = dataManager.Anchor;
			dataManager.Close();
			
			base.OnClosed(e);
		}
		
		#endregion
		
		#region DataManager Events
		
		private void timer_Tick(object sender, EventArgs e)
		{			
			// Runs once per second, at the interval set in the constructor.
			dataManager.PowerManager.ResetSysIdle();
			
			mainPanel.DashView.BatteryCapacity = PowerManager.Battery;
			mainPanel.DashView.CurrentTime = dataManager.CurrentTime;
			
			// While not tracking, the dashboard figures are forced to zero on every tick. While
			// tracking, this handler leaves them untouched.
			if (!dataManager.Tracking)
			{
				mainPanel.DashView.AverageSpeed = 0.0;
				mainPanel.DashView.MaxSpeed = 0.0;
				
				mainPanel.DashView.Up = 0.0;
				mainPanel.DashView.Down = 0.0;
				mainPanel.DashView.Distance = 0.0;
				
				mainPanel.DashView.Duration = new System.TimeSpan();
				mainPanel.DashView.TotalDuration = new System.TimeSpan();
			}
		}
		
		private void dataManager_PositionUpdated(object sender, EventArgs e)
		{
			// A single position event fans out to the dashboard, the map, the satellite form and
			// the settings view, in that order.
			mainPanel.DashView.PositionUpdated();
			mainPanel.MapView.PositionUpdated();
			satDataForm.PositionUpdated();
			mainPanel.SettingsView.PositionUpdated();
		}
		
		private void dataManager_DeviceStateUpdated(object sender, EventArgs e)
		{
		}
		
		private void dataManager_AnchorSignal(object sender, EventArgs e)
		{
			SoundHelper.PlaySound();
		}
		
		#endregion
		
		#region Other events
		
		private void header_SatelliteClick(object sender, EventArgs e)
		{
			// The satellite form stays inaccessible while the device is locked.
			if (Settings.DeviceLock)
				return;
			
			satDataForm.Show();
		}
		
		private void btnExit_Click(object sender, EventArgs e)
		{
			// No minimizes the window, Yes exits, and any other result does nothing.
			ExitApplicationDialogForm frm = new ExitApplicationDialogForm(this);
			DialogResult result = frm.ShowDialog();
			
			if (result == DialogResult.No)
				CoreDLL.ShowWindow(this.Handle, CoreDLL.ShowWnd.Minimize);
			else if (result == DialogResult.Yes)
			{
				if (dataManager.Tracking)
				{
					SaveLogDialogForm saveLogFrm = new SaveLogDialogForm(this);
					result = saveLogFrm.ShowDialog();
					
					// Cancel aborts the whole exit and leaves tracking running. Otherwise, a Yes
					// answer to the save-log dialog is passed to StopTracking.
					if (result == DialogResult.Cancel)
						return;
						
					dataManager.StopTracking(result == DialogResult.Yes);
				}
				
				// These shutdown steps repeat OnClosed's, ordered so waypoints and the anchor are
				// saved before Close.
				dataManager.SaveWaypoints();
				timer.Enabled = false;
				
				Settings.AnchorPosition = dataManager.Anchor;
				dataManager.Close();
				
				Application.Exit();
			}
		}

		private void btnDash_Click(object sender, EventArgs e)
		{
			mainPanel.ShowDashView();
		}
		
		private void btnMap_Click(object sender, EventArgs e)
		{
			mainPanel.ShowMapView();
		}
		
		private void btnSavedTracks_Click(object sender, EventArgs e)
		{
			mainPanel.ShowSavedTracksView();
		}
		
		private void btnSetting_Click(object sender, EventArgs e)
		{
			mainPanel.ShowSetView();
		}
		
		private void DashView_RecClick(object sender, EventArgs e)
		{
			// When not tracking, recording starts and the button switches to Stop. When tracking,
			// Yes stops (after the save-log choice, where Cancel keeps recording), No starts a new
			// lap, and any other result does nothing.
			if (!dataManager.Tracking)
			{
				dataManager.StartTracking();
				mainPanel.DashView.Header.Recording = true;
				mainPanel.DashView.ShowStopButton();
			}
			else
			{
				StopTrackingDialogForm frm = new StopTrackingDialogForm(this);
				DialogResult result = frm.ShowDialog();
				
				if (result == DialogResult.Yes)
				{
					SaveLogDialogForm saveLogFrm = new SaveLogDialogForm(this);
					DialogResult res = saveLogFrm.ShowDialog();
					if (res == DialogResult.Cancel)
						return;
					
					dataManager.StopTracking(res == DialogResult.Yes);
					mainPanel.DashView.Header.Recording = false;
					mainPanel.DashView.ShowRecButton();
				}
				else if (result == DialogResult.No)
				{
					dataManager.NextLap();
				}
			}
		}

		private void DashView_AddWaypointClick(object sender, EventArgs e)
		{
			// The counter advances even when AddWaypoint fails, so a failed number is not reused.
			string name = string.Format("Waypoint {0}", ++lastWaypoint);
			SimpleMessageBox msgBox = new SimpleMessageBox(this, MessageBoxSize.Normal);
			
			msgBox.AutoClose = true;
			
			if (dataManager.AddWaypoint(name))
				msgBox.MessageText = string.Format(Strings.Waypoint_Param_Added, name);
			else
				msgBox.MessageText = string.Format(Strings.Waypoint_Param_Could_Not_Be_Added, name);
			
			msgBox.ShowDialog();				
		}
		
		private void DashView_AddFotoClick(object sender, EventArgs e)
		{						
			try
			{
				GpsCoordinate coord;
				double? elevation;
				
				// The position and elevation are captured before the camera opens, and the
				// timestamp is read before the dialog too, so the waypoint records the moment of
				// the tap.
				if (dataManager.PreparePictureWaypoint(out coord, out elevation))
				{	
					DateTime now = DateTime.Now;
					
					CameraCaptureDialog dlg = new CameraCaptureDialog();
					dlg.Title = "GPS Sport Tracker" ;
					dlg.Mode = CameraCaptureMode.Still;
					dlg.StillQuality = CameraCaptureStillQuality.High;
					dlg.InitialDirectory = Settings.PictDir;
					// A fixed temporary name is used; its existence after the dialog is the only
					// sign that a picture was taken.
					string filename = "pic.jpg";
					dlg.DefaultFileName = filename;
					
					dlg.ShowDialog();
					dlg.Dispose();
					
					// PictDir is concatenated directly with file names, so it must end with a path
					// separator.
					if (File.Exists(Settings.PictDir + filename))
					{
						// Names have one-second resolution, using the pattern
						// pic_yyyy_MM_dd_HH_mm_ss.jpg in the invariant culture.
						string fileNameTimestamp = "pic_" + now.ToString("yyyy_MM_dd_HH_mm_ss", CultureInfo.InvariantCulture) + ".jpg";
						
						if (! Settings.PrintCoord)
							File.Move(Settings.PictDir + filename, Settings.PictDir + fileNameTimestamp);
						else
						{
							// Writes a new file with the coordinates, to six decimals, drawn onto
							// the image, then removes the temporary file; without PrintCoord the
							// file is only renamed.
							ImageHelper.OverlayText(Settings.PictDir + filename, Settings.PictDir + fileNameTimestamp, 
							                        String.Format("Lat: {0:F6} Lon: {1:F6}", coord.Latitude, coord.Longitude));
							File.Delete(Settings.PictDir + filename);
						}
							
						string wpt_txt = String.Format("{0}: {1}", Strings.Taken_A_Picture, fileNameTimestamp);
						dataManager.AddPictureWaypoint(now, wpt_txt, coord, elevation, Settings.PictDir + fileNameTimestamp);
						
						SimpleMessageBox msgBox = new SimpleMessageBox(this, MessageBoxSize.Double);
						msgBox.AutoClose = true;
						msgBox.MessageText = string.Format(Strings.Waypoint_Param_Added, wpt_txt);
						msgBox.ShowDialog();
					}
				}
				else
				{
					SimpleMessageBox msgBox = new SimpleMessageBox(this, MessageBoxSize.Normal);
					msgBox.AutoClose = true;
					msgBox.MessageText = Strings.Waypoint_Could_Not_Be_Added;				
					msgBox.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				// Any failure is only logged; the user gets no message.
				Helper.LogException(LogEntryType.Error, "Exception during taking a picture", ex);
			}
		}
		
		private void DashView_LockDeviceClick(object sender, EventArgs e)
		{
			// Unlocking requires the UnlockDeviceForm to return OK, while locking happens
			// immediately. Both paths update the setting, bottomPanel, the DashView button bar and
			// the header together.
			if (Settings.DeviceLock)
			{
				UnlockDeviceForm frm = new UnlockDeviceForm(this);
				
				if (frm.ShowDialog() == DialogResult.OK)
				{
					Settings.DeviceLock = false;
					
					bottomPanel.Enabled = true;
					mainPanel.DashView.ButtonBar.Locked = false;
					mainPanel.DashView.Header.DeviceLock = false;
				}
			}
			else
			{
				Settings.DeviceLock = true;
				bottomPanel.Enabled = false;
				mainPanel.DashView.ButtonBar.Locked = true;
				mainPanel.DashView.Header.DeviceLock = true;
			}
		}

		private void DashView_ToggleLightClick(object sender, EventArgs e)
		{
			if (dataManager != null)
			{
				// Power management is switched off and then on again with the new backlight state;
				// the state is saved and shown in the header.
				bool state = !Settings.BacklightAlwaysOn;
				
				dataManager.PowerManager.SetPowerManagementOff();
				dataManager.PowerManager.SetPowerManagementOn(state);
				
				Settings.BacklightAlwaysOn = state;
				mainPanel.DashView.Header.AlwaysOn = state;
			}
		}

		#endregion
		
		#region Init

		private void InitBottomPanel()
		{
			// QVGA uses 30 px and VGA/WVGA use 60 px; any other form factor keeps the panel's
			// default height.
			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
				bottomPanel.Height = 30;
			else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
				bottomPanel.Height = 60;
			else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
				bottomPanel.Height = 60;

			bottomPanel.Dock = DockStyle.Bottom;
			bottomPanel.DashButtonClick += new EventHandler(btnDash_Click);
			bottomPanel.MapButtonClick += new EventHandler(btnMap_Click);
			bottomPanel.SavedTracksButtonClick += new EventHandler(btnSavedTracks_Click);
			bottomPanel.SettingsButtonClick += new EventHandler(btnSetting_Click);
			bottomPanel.ExitButtonClick += new EventHandler(btnExit_Click);
			
			bottomPanel.TabStop = true;
			bottomPanel.Focus();
		}
		
		private void InitMainPanel()
		{
			// The dashboard starts in the not-recording state with the Rec button showing.
			mainPanel.DashView.Header.Recording = false;
			mainPanel.DashView.ShowRecButton();

			mainPanel.Dock = DockStyle.Fill;
			mainPanel.DashView.RecClick += new EventHandler(DashView_RecClick);
			mainPanel.DashView.LockDeviceClick += new EventHandler(DashView_LockDeviceClick);
			mainPanel.DashView.AddWaypointClick += new EventHandler(DashView_AddWaypointClick);
			mainPanel.DashView.AddFotoClick += new EventHandler(DashView_AddFotoClick);
			mainPanel.DashView.ToggleLightClick += new EventHandler(DashView_ToggleLightClick);
			mainPanel.DashView.HeaderClick += new EventHandler(header_SatelliteClick);
			
			// Gives the views access to the shared dataManager.
			mainPanel.DataManager = dataManager;
			
			mainPanel.TabStop = false;
		}
		
		private void InitSatForm()
		{
			satDataForm.DataManager = dataManager;
		}
		
		#endregion
		
		public void ColorSchemeChanged()
		{
			// Only the DashView is notified of the color change.
			mainPanel.DashView.ColorSchemeChanged();
		}
	}
}
