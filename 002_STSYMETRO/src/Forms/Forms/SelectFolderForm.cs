/*
 * Folder browser built on DialogFormBase. Setting DirectoryPath normalises the path and refills
 * the list through ShowFolders; a tap in the list sets DirectoryPath again, so navigation is a
 * chain of setter calls that rebuild the list each time. OK and Cancel just close with the
 * matching DialogResult, and OnLoad sizes the form to the screen and stacks the controls.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ST.Common.Controls;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;

namespace ST.SYMETRO.Forms.Forms
{
    /// <summary>
    /// Lets the user walk the folder tree from DirectoryPath: a tap on a sub-folder opens it, ".."
    /// goes up. OK returns the shown folder in DirectoryPath, ending with the separator.
    /// </summary>
    internal class SelectFolderForm : DialogFormBase
    {
        /// <summary>
        /// List entry for moving to the parent folder, compared by value in the selection handler.
        /// </summary>
        private const string Up = "..";
        private ImageButton okButton;
        private ImageButton cancelButton;
        private Label titleLabel;
        private Label pathLabel;
        private ListBox folderList;
        /// <summary>
        /// Once set, always a full path ending with the directory separator.
        /// </summary>
        private string directoryPath;

        public SelectFolderForm(MainForm parentForm)
            : base(parentForm)
        {
            okButton = new ImageButton();
            cancelButton = new ImageButton();
            titleLabel = new Label();
            pathLabel = new Label();
            folderList = new ListBox();

            Controls.Add(okButton);
            Controls.Add(cancelButton);
            Controls.Add(titleLabel);
            Controls.Add(pathLabel);
            Controls.Add(folderList);

            foreach (ImageButton button in new ImageButton[] { okButton, cancelButton })
            {
                button.NormalImage = Resources.Button_Normal_140x60;
                button.PressedImage = Resources.Button_Pressed_140x60;
                button.KeyColor = PaintResources.KeyColor;
                button.Font = PaintResources.MessageBoxFont;
                button.BackColor = Color.White;
                button.ForeColor = Color.White;
                // QVGA screens get half-size buttons.
                button.Size = Program.FormFactor == Program.DeviceFormFactor.QVGA ? new Size(70, 30) : new Size(140, 60);
            }
            okButton.Text = Strings.Ok;
            okButton.Click += new EventHandler(okButton_Click);
            cancelButton.Text = Strings.Cancel;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            titleLabel.Font = PaintResources.MessageBoxBoldFont;
            titleLabel.Text = Strings.Select_Directory;
            pathLabel.Font = PaintResources.MessageBoxFont;
            folderList.Font = PaintResources.MessageBoxFont;
            folderList.SelectedIndexChanged += new EventHandler(folderList_SelectedIndexChanged);
        }

        public string DirectoryPath
        {
            get { return directoryPath; }
            set
            {
                string path = Path.GetFullPath(value);
                // Example: "\Storage\Maps" becomes "\Storage\Maps\"; a path already ending in the
                // separator is kept as it is.
                directoryPath = path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
                ShowFolders();
            }
        }

        private void ShowFolders()
        {
            pathLabel.Text = directoryPath;
            folderList.BeginUpdate();
            folderList.Items.Clear();
            // The parent is looked up on the path without its trailing separator; a root has none,
            // so no ".." entry is offered there.
            if (Directory.GetParent(directoryPath.TrimEnd(Path.DirectorySeparatorChar)) != null)
                folderList.Items.Add(Up);
            // A folder that doesn't exist is still shown, listing only ".." if it has a parent.
            if (Directory.Exists(directoryPath))
            {
                string[] folders = Directory.GetDirectories(directoryPath);
                // Ordinal, case-insensitive sorting gives an order that doesn't depend on culture
                // or on the order the file system returns.
                Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
                foreach (string folder in folders)
                    folderList.Items.Add(Path.GetFileName(folder));
            }
            folderList.EndUpdate();
        }

        private void folderList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null SelectedItem, as with no selection, is ignored.
            string name = folderList.SelectedItem as string;
            if (name == null)
                return;
            // Setting DirectoryPath rebuilds the list from inside this handler. Example: in
            // "\Temp\" a tap on "Maps" sets "\Temp\Maps", which the setter turns into
            // "\Temp\Maps\"; a tap on ".." there trims to "\Temp\Maps" and moves to its parent
            // "\Temp", which gets its separator back.
            DirectoryPath = name == Up
                ? Directory.GetParent(directoryPath.TrimEnd(Path.DirectorySeparatorChar)).FullName
                : directoryPath + name;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Example with a 480x640 screen, margin 10 and 140x60 buttons: the form is 470x480 at
            // (5, 80), OK sits at (85, 410), Cancel at (245, 410), and the list fills the space
            // between the path line and the buttons.
            int margin = Program.FormFactor == Program.DeviceFormFactor.QVGA ? 5 : 10;
            Size = new Size(Program.ScreenResolution.Width - margin, Program.ScreenResolution.Height * 3 / 4);
            Location = new Point((Program.ScreenResolution.Width - Size.Width) / 2, (Program.ScreenResolution.Height - Size.Height) / 2);
            int lineHeight = pathLabel.Font.Height + margin;
            // Title and path each take one font height plus a margin, starting below the header
            // area that headerHeight reserves.
            titleLabel.Bounds = new Rectangle(margin, headerHeight + margin, Size.Width - 2 * margin, lineHeight);
            pathLabel.Bounds = new Rectangle(margin, titleLabel.Bottom, Size.Width - 2 * margin, lineHeight);
            okButton.Location = new Point(Size.Width / 2 - okButton.Width - margin, Size.Height - okButton.Height - margin);
            cancelButton.Location = new Point(Size.Width / 2 + margin, okButton.Top);
            folderList.Bounds = new Rectangle(margin, pathLabel.Bottom + margin, Size.Width - 2 * margin, okButton.Top - pathLabel.Bottom - 2 * margin);
        }
    }
}
