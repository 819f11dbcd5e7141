using System;
using System.Windows.Forms;
using System.Drawing;
using ST.Common.Controls;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Forms
{
	/// <summary>
	/// Defines a simple message box.
	/// </summary>
	internal class SimpleMessageBox : DialogFormBase
	{
		private ImageButton btn;
		private Label label;
		private MessageBoxSize messageBoxSize;
		/// <summary>
		/// The countdown starts at 5. The timer ticks once a second, so the box closes after about
		/// six ticks. The button shows 5 down to 0, and the close happens on the tick after 0.
		/// </summary>
		private int timerCount = 5;
		private Timer timer;

		/// <summary>
		/// Determines if the message box will close itself after a countdown.
		/// </summary>
		public bool AutoClose { get; set; }

		/// <summary>
		/// Contains the message text.
		/// </summary>
		public string MessageText { get; set; }

		/// <summary>
		/// Initialize a new instance of SimpleMessageBox form.
		/// </summary>
		/// <param name="parentForm">Main form.</param>
		/// <param name="size">Message box size.</param>
		public SimpleMessageBox(MainForm parentForm, MessageBoxSize size)
			: base(parentForm)
		{
			messageBoxSize = size;

			btn = new ImageButton();
			label = new Label();

			Controls.Add(btn);
			Controls.Add(label);

			// The button images are sized 140x60. That matches the VGA and WVGA button size, and Q
			// halves it to 70x30.
			btn.NormalImage = Properties.Resources.Button_Normal_140x60; ;
			btn.PressedImage = Properties.Resources.Button_Pressed_140x60;

			btn.KeyColor = ST.SYMETRO.Classes.PaintResources.KeyColor;
			btn.Font = Classes.PaintResources.MessageBoxFont;
			btn.BackColor = Color.White;
			btn.ForeColor = Color.White;
			btn.Text = Classes.Strings.Ok;
			btn.Click += btn_Click;

			// Only Q, VGA and WVGA set a button size. On any other form factor the button keeps
			// its default size, and OnLoad positions it from whatever size that is.
			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{
				btn.Width = 70;
				btn.Height = 30;
			}
			else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
			{
				btn.Width = 140;
				btn.Height = 60;
			}
			else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
			{
				btn.Width = 140;
				btn.Height = 60;
			}


			label.ForeColor = Color.Black;
			label.BackColor = Color.White;
			label.Font = Classes.PaintResources.MessageBoxFont;
			label.TextAlign = ContentAlignment.MiddleCenter;
		}

		private void btn_Click(object sender, EventArgs e)
		{
			// The timer exists only when AutoClose was set before the box loaded. Stopping it here
			// keeps a pending tick from calling Close again on a form that is already closing.
			if (timer != null)
			{
				timer.Enabled = false;
				timer.Dispose();
			}

			Close();
			DialogResult = DialogResult.Cancel; //Must be cancel (small red X) to process escape button keys.
		}

		/// <summary>
		/// Called when the form is loaded.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnLoad(EventArgs e)
		{
			int width;

			base.OnLoad(e);

			if (AutoClose)
			{
				// Index {1} is the OK text and {0} is the seconds left, so the button shows "OK
				// (5)" before the first tick.
				btn.Text = String.Format("{1} ({0})", timerCount, Classes.Strings.Ok);

				timer = new Timer();
				timer.Interval = 1000;
				timer.Enabled = true;
				timer.Tick += new EventHandler((_s, _e) =>
				{
					// This checks for zero before counting down, so the text reaches "(0)" one
					// tick before the close. The timer is stopped and released before it.
					if (timerCount <= 0)
					{
						timer.Enabled = false;
						timer.Dispose();
						Close();
						DialogResult = DialogResult.Cancel; //Must be cancel (small red X) to process escape button keys.
					}
					else
					{
						timerCount--;
						btn.Text = String.Format("{1} ({0})", timerCount, Classes.Strings.Ok);
					}
				});
			}

			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{
				// Q leaves a 5-pixel margin, and other form factors leave 10. On a 240-wide
				// screen, for example, the box is 235 wide.
				width = Program.ScreenResolution.Width - 5;

				if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
				{
					if (messageBoxSize == MessageBoxSize.Normal)
					{
						Size = new Size(width, 120);
					}
					else if (messageBoxSize == MessageBoxSize.Double)
					{
						Size = new Size(width, 150);
					}
				}
				else
				{
					// A non-square Q screen treats any size other than Normal like Double. The
					// square branch and the other form factors match Normal and Double exactly, so
					// any other value keeps the form's previous Size.
					if (messageBoxSize == MessageBoxSize.Normal)
					{
						Size = new Size(width, 120);
					}
					else
					{
						Size = new Size(width, 150);
					}
				}
			}
			else
			{
				width = Program.ScreenResolution.Width - 10;

				if (messageBoxSize == MessageBoxSize.Normal)
				{
					Size = new Size(width, 240);
				}
				else if (messageBoxSize == MessageBoxSize.Double)
				{
					Size = new Size(width, 300);
				}
			}
			
			// The box is centred using its final size. This is why Location has to be set after
			// Size.
			Location = new Point((Program.ScreenResolution.Width - this.Size.Width) / 2, (Program.ScreenResolution.Height - this.Size.Height) / 2);

			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{
				// The label is placed below the header that the base class draws, which is
				// headerHeight tall. On form factors other than Q, VGA and WVGA the label keeps
				// its default location.
				label.Location = new Point(2, this.headerHeight + 15);
			}
			else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
			{
				label.Location = new Point(5, this.headerHeight + 30);
			}
			else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
			{
				label.Location = new Point(5, this.headerHeight + 30);
			}

			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{
				// The button is centred horizontally and sits 10 pixels above the bottom edge on
				// Q, or 20 pixels elsewhere. For example, a 235x120 Q box puts a 70x30 button at
				// (82, 80).
				btn.Location = new Point((this.Size.Width - btn.Width) / 2, this.Size.Height - btn.Height - 10);
			}
			else
			{
				btn.Location = new Point((this.Size.Width - btn.Width) / 2, this.Size.Height - btn.Height - 20);
			}

			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{
				// The label height depends on btn.Top, so the button must be positioned first. The
				// label fills the space between the header and the button, leaving a 4-pixel gap
				// on Q or a 10-pixel gap elsewhere.
				label.Size = new Size(this.Size.Width - 4, btn.Top - label.Top - 4);
			}
			else
			{
				label.Size = new Size(this.Size.Width - 10, btn.Top - label.Top - 10);
			}

			// MessageText is read only here in OnLoad, so setting it after the box is shown does
			// not change the label.
			label.Text = MessageText;
		}
	}
}
