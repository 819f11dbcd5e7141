/*
 * Full-screen prompt with a caption above a single-line text box and OK and Cancel menu items. The
 * caller sets LabelText and InputText before showing it and reads InputText back after an OK
 * result; each menu item sets DialogResult, turns the soft input panel off and closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ST.SYMETRO.Classes;
using Microsoft.WindowsCE.Forms;

namespace ST.SYMETRO.Forms
{
    class TextInputForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem okMenu;
        private System.Windows.Forms.MenuItem cancelMenu;
        private System.Windows.Forms.TextBox inputTextBox;
        private System.Windows.Forms.Label textLabel;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

        public TextInputForm() {
            InitializeComponent();
        }

        public string LabelText {
            set { textLabel.Text = value; }
        }

        public string InputText {
            get { return inputTextBox.Text; }
            set { inputTextBox.Text = value; }        
        }
        #region Crap
        private void cancelMenu_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            inputPanel.Enabled = false;
            Close();
        }

        private void okMenu_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            inputPanel.Enabled = false;
            Close();
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.okMenu = new System.Windows.Forms.MenuItem();
            this.cancelMenu = new System.Windows.Forms.MenuItem();
            this.inputTextBox = new System.Windows.Forms.TextBox();
            this.textLabel = new System.Windows.Forms.Label();
            // 
            // okMenu
            // 
            this.okMenu.Text = Strings.Ok;
            this.okMenu.Click += new System.EventHandler(this.okMenu_Click);
            // 
            // cancelMenu
            // 
            this.cancelMenu.Text = Strings.Cancel;
            this.cancelMenu.Click += new System.EventHandler(this.cancelMenu_Click);
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.okMenu);
            this.mainMenu.MenuItems.Add(this.cancelMenu);
            // 
            // inputTextBox
            // 
            this.inputTextBox.Multiline = false;
            this.inputTextBox.Font = PaintResources.MessageBoxFont;
            // 
            // textLabel
            // 
            this.textLabel.Font = PaintResources.MessageBoxFont;
            // 
            // TextInputForm
            // 
            this.ControlBox = false;
            this.Text = "GPS Sport Tracker";
            // Full screen, as the device shows it; the resize lays out the label and the box.
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = new Rectangle(Point.Empty, Program.ScreenResolution);
            
            this.Menu = this.mainMenu;
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.inputTextBox);
        }

        /// <summary>
        /// The input panel comes up with the form, and the preset text is selected so typing
        /// replaces it.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            inputPanel.Enabled = true;
            inputTextBox.Focus();
            inputTextBox.SelectAll();
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);

            // Caption and box share the width less a margin on each side: 10 px on QVGA with the
            // box 30 px below the caption's top, or 20 px and 60 px otherwise.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                textLabel.Size = new Size(ClientSize.Width - 20, 20);
                textLabel.Location = new Point(10, 10);

                inputTextBox.Size = new Size(ClientSize.Width - 20, 20);
                inputTextBox.Location = new Point(10, 40);
            }
            else {
                textLabel.Size = new Size(ClientSize.Width - 40, 40);
                textLabel.Location = new Point(20, 20);

                inputTextBox.Size = new Size(ClientSize.Width - 40, 40);
                inputTextBox.Location = new Point(20, 80);
            }
        }
        #endregion
    }
}
