/*
 * Shows the progress of a Downloader in a borderless dialog made of a label, a progress bar and
 * one button. The constructor creates and styles the controls, and OnLoad sizes and centres the
 * form and places them for the current form factor. Once the form is loaded, the caller reports
 * counts through Progress, the final outcome through Ready, and can reuse the form with Reset. A
 * button click cancels the download if it is still running and then closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;
using ST.Common.Controls;

namespace ST.SYMETRO.Forms
{
	internal class DownloadProgressForm : DialogFormBase
	{
		private ImageButton btn;
		private Label label;
		private ST.Common.Controls.ProgressBar progressBar;
		Downloader downloader;

		public DownloadProgressForm(MainForm parentForm, Downloader d)
			: base(parentForm)
		{
			this.downloader = d;

			btn = new ImageButton();
			label = new Label();
			progressBar = new ST.Common.Controls.ProgressBar();

			Controls.Add(btn);
			Controls.Add(label);
			Controls.Add(progressBar);

			btn.NormalImage = Resources.Button_Normal_140x60;
			btn.PressedImage = Resources.Button_Pressed_140x60;
			btn.KeyColor = PaintResources.KeyColor;
			btn.Font = PaintResources.MessageBoxFont;
			btn.BackColor = Color.White;
			btn.ForeColor = Color.White;
			btn.Text = Strings.Cancel;
			btn.Click += new EventHandler(btn_Click);
            // Only these three form factors get a size here; for any other value the button keeps
            // whatever size it already has.
            switch (Program.FormFactor)
            {
                case Program.DeviceFormFactor.QVGA:
                    btn.Width = 70;
                    btn.Height = 30;
                    break;
                case Program.DeviceFormFactor.VGA:
                    btn.Width = 140;
                    btn.Height = 60;
                    break;
                case Program.DeviceFormFactor.WVGA:
                    btn.Width = 140;
                    btn.Height = 60;
                    break;
            }

            label.ForeColor = Color.Black;
            label.BackColor = Color.White;
            label.Font = PaintResources.MessageBoxFont;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = Strings.Downloading_Ellipsis;

			progressBar.Value = 0;
			progressBar.ForeColor = Color.Black;
			progressBar.BackColor = Color.White;
			progressBar.Image = Resources.ProgressBarPattern;
		}

		/// <summary>
		/// The button is disabled first so that a second tap cannot repeat the cancel. Cancel is
		/// called only while the download runs, so after Ready the same button simply closes the
		/// form. The wait cursor is shown only while Cancel runs.
		/// </summary>
		private void btn_Click(object sender, EventArgs e)
		{
			btn.Enabled = false;
			if (this.downloader.IsDownloading)
			{
				this.label.Text = Strings.Canceling_Ellipsis;
				Cursor.Current = Cursors.WaitCursor;
				this.downloader.Cancel();
				Cursor.Current = Cursors.Default;
			}
			this.Close();
		}

		protected override void OnLoad(EventArgs e)
		{
			// The base OnLoad must run first because it sets headerHeight, which the label
			// position below depends on.
			base.OnLoad(e);
			int w;
			switch (Program.FormFactor)
			{
				case Program.DeviceFormFactor.QVGA:
					w = Program.ScreenResolution.Width - 5;
					if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
						base.Size = new Size(w, 120);
					else
						base.Size = new Size(w, 120);
					break;
				default:
					w = Program.ScreenResolution.Width - 10;
					base.Size = new Size(w, 240);
					break;
			}
			
			// Centres the form on screen; for example, a 480-pixel-wide screen outside QVGA gives
			// w = 470 and x = (480 - 470) / 2 = 5.
			base.Location = new Point(
				(Program.ScreenResolution.Width - base.Size.Width) / 2,
				(Program.ScreenResolution.Height - base.Size.Height) / 2);

			// The progress bar is placed after the label is sized, since its top is taken from
			// label.Bottom, and it is centred with equal margins left and right.
			switch (Program.FormFactor)
			{
				case Program.DeviceFormFactor.QVGA:
					label.Location = new Point(4, headerHeight + 10);
					label.Size = new Size(base.Size.Width - 8, 20);
					progressBar.Size = new Size(base.Size.Width - 20, 12);
					progressBar.Location = new Point((base.Size.Width - progressBar.Width) / 2, this.label.Bottom + 9);
					break;
				case Program.DeviceFormFactor.VGA:
					label.Location = new Point(5, headerHeight + 20);
					label.Size = new Size(base.Size.Width - 20, 40);
					progressBar.Size = new Size(base.Size.Width - 40, 25);
					progressBar.Location = new Point((base.Size.Width - progressBar.Width) / 2, this.label.Bottom + 18);
					break;
				case Program.DeviceFormFactor.WVGA:
					label.Location = new Point(5, headerHeight + 20);
					label.Size = new Size(base.Size.Width - 20, 40);
					progressBar.Size = new Size(base.Size.Width - 40, 25);
					progressBar.Location = new Point((base.Size.Width - progressBar.Width) / 2, this.label.Bottom + 18);
					break;
			}

			// Anchors the button to the bottom-right corner using the width and height set in the
			// constructor, with a 10-pixel margin on QVGA and 20 elsewhere.
			switch (Program.FormFactor)
			{
				case Program.DeviceFormFactor.QVGA:
					btn.Location = new Point(base.Size.Width - btn.Width - 10, base.Size.Height - btn.Height - 10);
					break;
				default:
					btn.Location = new Point(base.Size.Width - btn.Width - 20, base.Size.Height - btn.Height - 20);
					break;
			}
		}

		/// <summary>
		/// The label shows the counts even when total is 0, but the bar is then left unchanged so
		/// the division cannot be by zero. Multiplying before dividing keeps integer precision: 3
		/// of 8 gives 300 / 8 = 37.
		/// </summary>
		public void Progress(int done, int total)
		{
			this.label.Text = String.Format("{2} {0}/{1}", done, total, Strings.Downloading_Ellipsis);
			if (total == 0)
				return;

			progressBar.Value = 100 * done / total;
		}

		/// <summary>
		/// The bar is forced to 100 only on success; after a cancel or errors it stays where the
		/// last Progress call left it, and the label reports how many items were saved.
		/// </summary>
		public void Ready(Task.Status status, int count, int totalCount)
		{
			btn.Text = Strings.Close;
			switch (status)
			{
				case Task.Status.Success:
					label.Text = String.Format("{2}. {3} {0}/{1}", count, totalCount, Strings.Finished, Strings.Saved);
					progressBar.Value = 100;
					break;
				case Task.Status.Canceled:
					label.Text = String.Format("{2}. {3} {0}/{1}", count, totalCount, Strings.Canceled, Strings.Saved);
					break;
				case Task.Status.Errors:
					label.Text = String.Format("{2}. {3} {0}/{1}", count, totalCount, Strings.Some_Errors_Occurred, Strings.Saved);
					break;
			}
		}

		/// <summary>
		/// Makes the form reusable for another download, with the button that a click disabled
		/// enabled again.
		/// </summary>
		public void Reset()
		{
			btn.Enabled = true;
			this.progressBar.Value = 0;
			btn.Text = Strings.Cancel;
			label.Text = Strings.Downloading_Ellipsis;
		}
	}
}
