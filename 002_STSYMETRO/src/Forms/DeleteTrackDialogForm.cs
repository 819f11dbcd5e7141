/*
 * Modal Yes/No confirmation that asks whether the current track should be deleted, shown over the
 * main form. The constructor builds and styles two image buttons and a centered label, sizing the
 * buttons by form factor. OnLoad then sizes the form from the screen width, centers it and lays
 * out the label and buttons, and it relies on the button sizes already set in the constructor.
 * Each button closes the form and leaves DialogResult as Yes or No for the caller to read.
 */
using System;
using System.Drawing;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;
using ST.Common.Controls;

namespace ST.SYMETRO.Forms
{
    /// <summary>
    /// "Delete current track" dialog box
    /// </summary>
    internal class DeleteTrackDialogForm : DialogFormBase
    {
        ImageButton okButton;
        ImageButton cancelButton;
        AlignLabel label;

        /// <summary>
        /// Dialog form constructor
        /// </summary>
        /// <param name="parentForm"></param>
        public DeleteTrackDialogForm(MainForm parentForm)
            : base(parentForm)
        {
            okButton = new ImageButton();
            cancelButton = new ImageButton();
            label = new AlignLabel();

            Controls.Add(okButton);
            Controls.Add(cancelButton);
            Controls.Add(label);

            // Both buttons share the same normal and pressed bitmaps; only the text and click
            // handler differ.
            okButton.NormalImage = Resources.Button_Normal_140x60;
            okButton.PressedImage = Resources.Button_Pressed_140x60;
            okButton.KeyColor = PaintResources.KeyColor;
            okButton.Font = PaintResources.MessageBoxFont;
            okButton.BackColor = Color.White;
            okButton.ForeColor = Color.White;
            okButton.Text = Strings.Yes;
            okButton.Click += new EventHandler(okButton_Click);

            cancelButton.NormalImage = Resources.Button_Normal_140x60;
            cancelButton.PressedImage = Resources.Button_Pressed_140x60;
            cancelButton.KeyColor = PaintResources.KeyColor;
            cancelButton.Font = PaintResources.MessageBoxFont;
            cancelButton.BackColor = Color.White;
            cancelButton.ForeColor = Color.White;
            cancelButton.Text = Strings.No;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            // QVGA gets half-size 70x30 buttons; VGA and WVGA get 140x60. Any other form factor
            // keeps the ImageButton's default size, and OnLoad still centers whatever size it
            // finds.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                okButton.Width = 70;
                okButton.Height = 30;
                cancelButton.Width = 70;
                cancelButton.Height = 30;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
            {
                okButton.Width = 140;
                okButton.Height = 60;
                cancelButton.Width = 140;
                cancelButton.Height = 60;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
            {
                okButton.Width = 140;
                okButton.Height = 60;
                cancelButton.Width = 140;
                cancelButton.Height = 60;
            }

            // Text is centered both ways inside the label's fixed 40-pixel height set in OnLoad.
            label.VerticalTextAlign = Common.VerticalContentAlignment.Center;
            label.HorizontalTextAlign = Common.HorizontalContentAlignment.Middle;

            label.ForeColor = Color.Black;
            label.BackColor = Color.White;

            label.Font = PaintResources.MessageBoxFont;
            label.Text = Strings.Delete_This_Track_Question_Mark;
        }

        /// <summary>
        /// Click on the ok button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Yes is the only result that confirms deletion; the caller distinguishes it from No.
            Close();
            DialogResult = System.Windows.Forms.DialogResult.Yes;
        }

        /// <summary>
        /// Click on the cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = System.Windows.Forms.DialogResult.No;
        }

        /// <summary>
        /// Load window handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Base loading runs first, then this method overrides size and position.
            base.OnLoad(e);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                // QVGA: screen width minus 5 and height 120, and both proportion branches give the
                // same size. Other form factors: width minus 10 and height 240.
                int w = Program.ScreenResolution.Width - 5;

                if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
                {
                    Size = new Size(w, 120);
                }
                else
                {
                    Size = new Size(w, 120);
                }                
            }
            else
            {
                int w = Program.ScreenResolution.Width - 10;
                Size = new Size(w, 240);
            }

            // Centers on screen; for a 480x640 screen the size is 470x240, so Location =
            // ((480-470)/2, (640-240)/2) = (5, 200).
            Location = new Point(
                (Program.ScreenResolution.Width - Size.Width) / 2, (Program.ScreenResolution.Height - Size.Height) / 2);

            // Label top is 30 on QVGA and 70 on VGA and WVGA; other form factors keep the default
            // location.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                label.Location = new Point(5, 30);
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
            {
                label.Location = new Point(5, 70);
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
            {
                label.Location = new Point(5, 70);
            }

            label.Size = new Size(Size.Width - 20, 40);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                // QVGA example: a 240-wide screen gives width 235; the buttons span 70+70+8 = 148,
                // so x = 87/2 = 43 by integer division, y = 120-30-10 = 80, and cancel starts at
                // 43+70+8 = 121.
                int x = (Size.Width - (okButton.Width + cancelButton.Width + 8)) / 2;
                okButton.Location = new Point(x, Size.Height - okButton.Height - 10);
                cancelButton.Location = new Point(okButton.Right + 8, Size.Height - okButton.Height - 10);
            }
            else
            {
                // Example with width 470: the buttons span 140+140+16 = 296, so x = 87, y =
                // 240-60-20 = 160, and cancel starts at 87+140+16 = 243.
                int x = (Size.Width - (okButton.Width + cancelButton.Width + 16)) / 2;
                okButton.Location = new Point(x, Size.Height - okButton.Height - 20);
                cancelButton.Location = new Point(okButton.Right + 16, Size.Height - okButton.Height - 20);
            }
        }
    }
}
