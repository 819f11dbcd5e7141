/*
 * Shows one image in a borderless window that covers Program.ScreenResolution, with a single Close
 * menu item. Callers set Image before showing the form. Tapping the picture or choosing Close
 * dismisses it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;

namespace ST.SYMETRO.Forms
{
	class ViewPictureForm : Form
	{
		private MainMenu mainMenu;
		private MenuItem closeMenu;
		private PictureCtrl pictureBox;

		public ViewPictureForm()
		{
			mainMenu = new MainMenu();
			closeMenu = new MenuItem();
			closeMenu.Text = Strings.Close;
			closeMenu.Click += new System.EventHandler(closeMenu_Click);
			mainMenu.MenuItems.Add(closeMenu);

			this.ControlBox = false;
			this.Text = "GPS Sport Tracker";
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			this.Bounds = new Rectangle(Point.Empty, Program.ScreenResolution);
			this.Menu = mainMenu;

			pictureBox = new PictureCtrl();
			pictureBox.BackColor = PaintResources.BackColor;
			pictureBox.Dock = DockStyle.Fill;
			pictureBox.Click += new System.EventHandler(pictureBox_Click);
			this.Controls.Add(pictureBox);
		}

		private void pictureBox_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Write-only; the image is handed straight to the picture control, and the form keeps no
		/// reference of its own.
		/// </summary>
		public Image Image
		{
			set
			{
				pictureBox.Picture = value;
			}
		}

		private void closeMenu_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
