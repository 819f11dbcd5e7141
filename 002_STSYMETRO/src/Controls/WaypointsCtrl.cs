/*
 * Shows the current track's waypoints and the standalone waypoints in one paged list under a
 * caption, and lets the user view, rename or delete them. Each edit changes the DataManager data
 * directly, then FillList rebuilds the whole list from DataManager.CurrentTrack and
 * DataManager.CurrentWaypoints. DataManager has to be set before Shown is called, since FillList
 * reads it.
 */
using System;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Forms;

namespace ST.SYMETRO.Controls
{
	public class WaypointsCtrl : Control
	{
		private Label label;
		private WaypointsListCtrl waypointsListCtrl;

		public DataManager DataManager { get; set; }

		public WaypointsCtrl()
		{
			label = new Label();
			label.Font = PaintResources.MessageBoxFont;
			label.Text = Strings.Current_Waypoints_Colon;

			waypointsListCtrl = new WaypointsListCtrl();
			waypointsListCtrl.PageItemsCount = 4;
			waypointsListCtrl.RenameButtonClick += waypointsListCtrl_RenameButtonClicked;
			waypointsListCtrl.DeleteButtonClick += waypointsListCtrl_DeleteButtonClicked;
			waypointsListCtrl.PictureClick += new EventHandler<WaypointsListCtrlEventArgs>(waypointsListCtrl_PictureClick);

			Controls.Add(label);
			Controls.Add(waypointsListCtrl);
		}

		void waypointsListCtrl_PictureClick(object sender, WaypointsListCtrlEventArgs e)
		{
			if (e.Item != null)
			{
				var img = e.Item.Picture;
				if (img != null)
				{
					// The picture is shown in a modal viewer, and the viewer form is disposed once
					// the dialog closes.
					ViewPictureForm vpf = new ViewPictureForm() { Image = img };
					vpf.ShowDialog();
					vpf.Dispose();
				}
			}
		}

		void waypointsListCtrl_DeleteButtonClicked(object sender, WaypointsListCtrlEventArgs e)
		{
			if (e.Item != null)
			{
				// Items built from track points carry Standalone false and cannot be deleted here;
				// only a message is shown.
				if (!e.Item.Standalone)
				{
					using (SimpleMessageBox box = new SimpleMessageBox(Program.MainForm, MessageBoxSize.Normal) { MessageText = Strings.This_Waypoint_Can_t_Be_Deleted_Exclamation_Mark })
						box.ShowDialog();
				}
				else
				{
					AskMessageBoxForm form = new AskMessageBoxForm(Program.MainForm, Strings.Delete_This_Waypoint_Question_Mark, Strings.Yes, Strings.No);
					form.ShowDialog();
					// LeftButton is the first answer passed to the form, Yes, so only that choice
					// removes the waypoint.
					if (form.DialogResult == AskMessageBoxForm.AskDialogResult.LeftButton)
					{
						Waypoint wpt = e.Item.Tag as Waypoint;
						if (wpt != null)
						{
							DataManager.CurrentWaypoints.Remove(wpt);
						}
						// The list is rebuilt after a confirmed delete, even when the tag is not a
						// Waypoint.
						FillList();
					}
					form.Dispose();
				}
			}
		}

		void waypointsListCtrl_RenameButtonClicked(object sender, WaypointsListCtrlEventArgs e)
		{
			if (e.Item != null)
			{
				TextInputForm form = new TextInputForm();
				form.LabelText = Strings.Waypoint_Description_Colon;
				form.InputText = e.Item.TopText;
				if (form.ShowDialog() == DialogResult.OK)
				{
					// Standalone items carry a Waypoint in Tag and get a new Name. Track items
					// carry a TrackItem and get a new Description, matching the TopText each item
					// shows in FillList.
					if (e.Item.Standalone)
					{
						Waypoint wpt = e.Item.Tag as Waypoint;
						if (wpt != null)
						{
							wpt.Name = form.InputText;
						}
					}
					else
					{
						TrackItem ti = e.Item.Tag as TrackItem;
						if (ti != null)
						{
							ti.Description = form.InputText;
						}
					}
					FillList();
				}
				form.Dispose();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{
				label.Location = new System.Drawing.Point(5, 5);
				label.Size = new System.Drawing.Size(ClientSize.Width - 10, 20);
				// The list starts below the caption: a 5 top margin, 20 of caption height and a 5
				// gap give 30. Its height leaves 5 at the bottom, so a client 200 high gets a list
				// 165 high.
				waypointsListCtrl.Location = new System.Drawing.Point(5, 30);
				waypointsListCtrl.Size = new System.Drawing.Size(ClientSize.Width - 10, ClientSize.Height - 5 - 30);
			}
			else
			{
				label.Location = new System.Drawing.Point(10, 10);
				label.Size = new System.Drawing.Size(ClientSize.Width - 20, 40);
				// Larger screens double the margins and caption height. The list starts at 60, and
				// a client 300 high gets a list 230 high.
				waypointsListCtrl.Location = new System.Drawing.Point(10, 60);
				waypointsListCtrl.Size = new System.Drawing.Size(ClientSize.Width - 20, ClientSize.Height - 10 - 60);
			}
		}

		/// <summary>
		/// The constructor loads nothing, so the list stays empty until this is first called.
		/// </summary>
		public void Shown()
		{
			FillList();
		}

		private void FillList()
		{
			// The pictures of the old items are released, and so their files, before the rebuild.
			foreach (WaypointsListCtrlItem item in waypointsListCtrl.Items)
				if (item.Picture != null)
					item.Picture.Dispose();
			waypointsListCtrl.Items.Clear();
			// Track waypoints go first, in track order, followed by the standalone waypoints.
			foreach (TrackItem tri in DataManager.CurrentTrack)
			{
				if (tri.IsWaypoint)
				{
					System.Drawing.Bitmap img = null;
					if (tri.PictureFile != String.Empty)
					{
						// A picture that cannot be loaded leaves the item without a picture
						// instead of failing the whole rebuild.
						try
						{
							img = new System.Drawing.Bitmap(tri.PictureFile);
						}
						catch { }
					}
					waypointsListCtrl.Items.Add(new WaypointsListCtrlItem() { BottomText = Strings.Track_Waypoint, TopText = tri.Description, Tag = tri, Standalone = false, Picture = img });
				}
			}
			foreach (Waypoint wpt in DataManager.CurrentWaypoints)
			{
				System.Drawing.Bitmap img = null;
				if (wpt.PictureFile != String.Empty)
				{
					try
					{
						img = new System.Drawing.Bitmap(wpt.PictureFile);
					}
					catch { }
				}
				waypointsListCtrl.Items.Add(new WaypointsListCtrlItem() { BottomText = Strings.Standalone_Waypoint, TopText = wpt.Name, Tag = wpt, Standalone = true, Picture = img });
			}
		}
	}
}
