/*
 * Fills a settings tab with one label that covers the whole page and shows, centered, the program
 * title and version and, after a blank line, the authorship text.
 */
using System.Drawing;
using System.Windows.Forms;
using ST.Common.Controls;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Views.SettingsViewTabs
{
    /// <summary>
    /// Settings tab with the program's title, version and authorship.
    /// </summary>
    public class AboutTabPage : TabPageCtrl
    {
        private Label aboutLabel;

        public AboutTabPage()
        {
            Text = Strings.About;
            BackColor = Color.White;

            aboutLabel = new Label();
            aboutLabel.Font = PaintResources.MessageBoxFont;
            aboutLabel.ForeColor = Color.Black;
            aboutLabel.TextAlign = ContentAlignment.MiddleCenter;
            // Filling the page and centering the text keeps the block in the middle of the tab at
            // any size.
            aboutLabel.Dock = DockStyle.Fill;
            aboutLabel.Text = string.Format("{0}\n{1}\n\n{2}", Program.ProgramTitle, Program.Version, Strings.Free_Software_Developed_By);
            Controls.Add(aboutLabel);
        }
    }
}
