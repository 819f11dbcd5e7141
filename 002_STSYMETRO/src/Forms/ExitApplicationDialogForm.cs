/*
 * Asks the user whether to quit, offering three choices: minimize, exit or cancel. The constructor
 * creates and styles a label and three image buttons, and sizes the buttons for the device form
 * factor. OnLoad then sizes the dialog from the screen width, centers it, and lays the buttons out
 * in a centred row along the bottom. OnLoad reads the button widths, so the constructor's sizing
 * must come first. Each button closes the dialog and sets DialogResult to Yes for exit, No for
 * minimize and Cancel for cancel, which the caller must interpret.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ST.Common;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;

namespace ST.SYMETRO.Forms
{
    internal class ExitApplicationDialogForm : DialogFormBase
    {
        #region Class Implementation
        /// <summary>
        /// The parent MainForm is only handed to DialogFormBase; this class keeps no reference to
        /// it.
        /// </summary>
        public ExitApplicationDialogForm(MainForm parentForm)
            : base(parentForm)
        {
            // Create child controls
            minimizeButton = new Common.Controls.ImageButton();
            exitButton = new Common.Controls.ImageButton();
            cancelButton = new Common.Controls.ImageButton();
            label = new Common.Controls.AlignLabel();

            // Add child controls
            Controls.Add(minimizeButton);
            Controls.Add(exitButton);
            Controls.Add(cancelButton);
            Controls.Add(label);

            // Configure minimize button
            minimizeButton.NormalImage = Resources.Button_Normal_140x60;
            // All three buttons share the same 140x60 normal and pressed images, drawn with the
            // shared key color.
            minimizeButton.PressedImage = Resources.Button_Pressed_140x60;
            minimizeButton.KeyColor = PaintResources.KeyColor;
            minimizeButton.Font = PaintResources.MessageBoxFont;
            minimizeButton.BackColor = Color.White;
            minimizeButton.ForeColor = Color.White;
            minimizeButton.Text = Strings.Minimize;
            minimizeButton.Click += new EventHandler(minimizeButton_Click);

            // Configure exit button
            exitButton.NormalImage = Resources.Button_Normal_140x60;
            exitButton.PressedImage = Resources.Button_Pressed_140x60;
            exitButton.KeyColor = PaintResources.KeyColor;
            exitButton.Font = PaintResources.MessageBoxFont;
            exitButton.BackColor = Color.White;
            exitButton.ForeColor = Color.White;
            exitButton.Text = Strings.Exit;
            exitButton.Click += new EventHandler(exitButton_Click);

            // Configure cancel button
            cancelButton.NormalImage = Resources.Button_Normal_140x60;
            cancelButton.PressedImage = Resources.Button_Pressed_140x60;
            cancelButton.KeyColor = PaintResources.KeyColor;
            cancelButton.Font = PaintResources.MessageBoxFont;
            cancelButton.BackColor = Color.White;
            cancelButton.ForeColor = Color.White;
            cancelButton.Text = Strings.Cancel;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            // Calculate button sizes
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                // Quarter VGA
                minimizeButton.Width = 70;
                // On QVGA the buttons are 70x30, half the image's dimensions; VGA and WVGA both
                // use the full 140x60.
                minimizeButton.Height = 30;
                exitButton.Width = 70;
                exitButton.Height = 30;
                cancelButton.Width = 70;
                cancelButton.Height = 30;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
            {
                // VGA
                minimizeButton.Width = 140;
                minimizeButton.Height = 60;
                exitButton.Width = 140;
                exitButton.Height = 60;
                cancelButton.Width = 140;
                cancelButton.Height = 60;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
            {
                // WVGA
                minimizeButton.Width = 140;
                minimizeButton.Height = 60;
                exitButton.Width = 140;
                exitButton.Height = 60;
                cancelButton.Width = 140;
                // If FormFactor matches none of the three cases, the buttons keep their default
                // sizes, and OnLoad's layout uses those.
                cancelButton.Height = 60;
            }

            // Configure label
            label.VerticalTextAlign = VerticalContentAlignment.Center;
            label.HorizontalTextAlign = HorizontalContentAlignment.Middle;
            label.ForeColor = Color.Black;
            label.BackColor = Color.White;
            label.Font = PaintResources.MessageBoxFont;
            label.Text = Strings.Quit_The_Application_Question_Mark;
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Yes means the user chose to quit the application.
        /// </summary>
        private void exitButton_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Yes;
        }

        /// <summary>
        /// The minimize choice is reported as No, so the caller has to treat No as "minimize"
        /// rather than "stay open".
        /// </summary>
        private void minimizeButton_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.No;
        }

        /// <summary>
        /// Cancel leaves the application as it was.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Layout is done here, not in the constructor, so it runs after base.OnLoad has finished.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Calculate dialog size
            int width, minimizeButtonLocationX;
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                // Quarter VGA
                width = Program.ScreenResolution.Width - 5;

                // The height is 120 whatever the screen proportion; only the width depends on the
                // screen.
                if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
                {
                    // Square by aspect ratio
                    Size = new Size(width, 120);
                }
                else
                {
                    // Regular or wide
                    Size = new Size(width, 120);
                }
            }
            else
            {
                // VGA or WVGA
                width = Program.ScreenResolution.Width - 10;
                // VGA and WVGA trim 10 pixels from the screen width and use a fixed height of 240.
                // For example, a 480-wide screen gives a 470x240 dialog, which the next step
                // centers on the screen.
                Size = new Size(width, 240);
            }

            // Center dialog
            Location = new Point((Program.ScreenResolution.Width - Size.Width) / 2, (Program.ScreenResolution.Height - Size.Height) / 2);

            // Configure label
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                // Quarter VGA
                label.Location = new Point(5, 30);
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
            {
                // VGA
                label.Location = new Point(5, 70);
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
            {
                // WVGA
                label.Location = new Point(5, 70);
            }
            // With the label at x=5, a width of Size.Width - 20 leaves a 15-pixel right margin. On
            // a form factor none of the cases match, the label keeps its default location.
            label.Size = new Size(Size.Width - 20, 40);

            // Calculate child control locations
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                // Quarter VGA
                minimizeButtonLocationX = (Size.Width - (minimizeButton.Width + exitButton.Width + cancelButton.Width + 16)) / 2;
                // The extra 16 is two 8-pixel gaps between the buttons. For example, a 240-wide
                // screen gives a dialog 235 wide, and three 70-wide buttons plus 16 come to 226.
                // That puts minimize at x=(235-226)/2=4 and y=120-30-10=80. Each following button
                // starts 8 pixels after the previous Right.
                minimizeButton.Location = new Point(minimizeButtonLocationX, Size.Height - minimizeButton.Height - 10);
                exitButton.Location = new Point(minimizeButton.Right + 8, Size.Height - minimizeButton.Height - 10);
                cancelButton.Location = new Point(exitButton.Right + 8, Size.Height - minimizeButton.Height - 10);
            }
            else
            {
                // VGA and WVGA
                minimizeButtonLocationX = (Size.Width - (minimizeButton.Width + exitButton.Width + cancelButton.Width + 30)) / 2;
                // The extra 30 is two 15-pixel gaps. For example, a 470-wide dialog with three
                // 140-wide buttons gives x=(470-450)/2=10 and y=240-60-20=160. Any form factor
                // other than QVGA takes this branch.
                minimizeButton.Location = new Point(minimizeButtonLocationX, Size.Height - minimizeButton.Height - 20);
                exitButton.Location = new Point(minimizeButton.Right + 15, Size.Height - minimizeButton.Height - 20);
                cancelButton.Location = new Point(exitButton.Right + 15, Size.Height - minimizeButton.Height - 20);
            }
        }
        #endregion

        #region Child Controls
        /// <summary>
        /// These fields are protected, so derived dialogs can reach and restyle the controls.
        /// </summary>
        protected Common.Controls.ImageButton minimizeButton;
        protected Common.Controls.ImageButton exitButton;
        protected Common.Controls.ImageButton cancelButton;
        protected Common.Controls.AlignLabel label;
        #endregion
    }
}
