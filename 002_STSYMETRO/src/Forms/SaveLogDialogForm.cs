/*
 * Shows a centered dialog asking whether to save the log, with Save and Discard buttons that close
 * it and set DialogResult to Yes or No. The constructor creates and styles the controls and picks
 * button sizes by form factor. OnLoad then sizes and centers the form and places the label and
 * buttons against that size. The button layout therefore depends on the constructor having set the
 * button sizes first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ST.Common;
using ST.Common.Controls;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;

namespace ST.SYMETRO.Forms
{
    class SaveLogDialogForm : DialogFormBase
    {
		private ImageButton saveButton;
		private ImageButton discardButton;
		private AlignLabel label;

        public SaveLogDialogForm(MainForm parentForm)
            : base(parentForm)
        {
			saveButton = new ImageButton();
			discardButton = new ImageButton();
			label = new AlignLabel();
			
			Controls.Add(saveButton);
			Controls.Add(discardButton);
			Controls.Add(label);
			
			saveButton.NormalImage = Resources.Button_Normal_140x60;
			saveButton.PressedImage = Resources.Button_Pressed_140x60;
			saveButton.KeyColor = PaintResources.KeyColor;
			
			saveButton.Font = PaintResources.MessageBoxFont;
            saveButton.BackColor = Color.White;
            saveButton.ForeColor = Color.White;

            saveButton.Text = Strings.Save;

            saveButton.Click += new EventHandler(saveButton_Click);
			
			discardButton.NormalImage = Resources.Button_Normal_140x60;
			discardButton.PressedImage = Resources.Button_Pressed_140x60;
			discardButton.KeyColor = PaintResources.KeyColor;

			discardButton.Font = PaintResources.MessageBoxFont;
            discardButton.BackColor = Color.White;
			discardButton.ForeColor = Color.White;

            discardButton.Text = Strings.Discard;

			discardButton.Click += new EventHandler(discardButton_Click);
			
			// QVGA buttons are 70x30, half the 140x60 used on every other form factor.
			if(Program.FormFactor == Program.DeviceFormFactor.QVGA)
				{
				saveButton.Width = 70;
				saveButton.Height = 30;
				discardButton.Width = 70;
				discardButton.Height = 30;
			}
			else
			{
				saveButton.Width = 140;
				saveButton.Height = 60;
				discardButton.Width = 140;
				discardButton.Height = 60;
			}
			
			label.VerticalTextAlign = VerticalContentAlignment.Center;
			label.HorizontalTextAlign = HorizontalContentAlignment.Middle;
			label.ForeColor = Color.Black;
			label.BackColor = Color.White;
			label.Font = PaintResources.MessageBoxFont;
			
			label.Text = Strings.Would_You_Like_To_Save_The_Log_Question_Mark;
        }
		
		private void saveButton_Click(object sender, EventArgs e)
		{
			this.Close();
			this.DialogResult = DialogResult.Yes;
		}
		
		private void discardButton_Click(object sender, EventArgs e)
		{
			this.Close();
			this.DialogResult = DialogResult.No;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                // On QVGA the form spans the screen width less 5 pixels. A square screen gets a
                // fixed height of 120; otherwise the height is half the width, so a 240-pixel-wide
                // screen gives a 235x117 form.
                int width = Program.ScreenResolution.Width - 5;
                if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
                    Size = new Size(width, 120);
                else
                    Size = new Size(width, (int) (width/2.0));
            }
			else
				Size = new Size(Program.ScreenResolution.Width - 10, 240);
			
			// Integer halves of the leftover space center the form: a 235-wide form on a 240-wide
			// screen sits at x = 2.
			Location = new Point((Program.ScreenResolution.Width - Size.Width) / 2,
			                     (Program.ScreenResolution.Height - Size.Height) / 2);

            // A form factor other than the three tested leaves the label at its default location.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                label.Location = new Point(5, 30);
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
				label.Location = new Point(5, 70);
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
				label.Location = new Point(5, 70);
			
			label.Size = new Size(Size.Width - 20, 40);
			if(Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{
				// dx centers the pair of buttons plus the 8-pixel gap: on a 235-wide form, (235 -
				// 148) / 2 = 43.
				int dx = (Size.Width - (saveButton.Width + discardButton.Width + 8)) / 2;
				// Buttons sit 10 pixels above the bottom edge on QVGA and 20 pixels on the other
				// layouts, measured from the form's Size.
				saveButton.Location = new Point(dx, Size.Height - saveButton.Height - 10);
				discardButton.Location = new Point(saveButton.Right + 8, Size.Height - discardButton.Height - 10);
			}
			else
			{
				int dx = (Size.Width - (saveButton.Width + discardButton.Width + 15)) / 2;
				saveButton.Location = new Point(dx, Size.Height - saveButton.Height - 20);
				discardButton.Location = new Point(saveButton.Right + 15, Size.Height - discardButton.Height - 20);
			}
		}
	}
}
