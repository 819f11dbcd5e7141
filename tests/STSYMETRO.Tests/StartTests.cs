using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;
using Xunit;

// The program's classes share static state (Settings, Program) and one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace STSYMETRO.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainShowsTheDashAndTheBottomBarFillingTheScreen()
        {
            System.Drawing.Size clientSize = System.Drawing.Size.Empty;
            bool dashVisible = false;
            int bottomButtons = 0;
            EventHandler idle = null;
            idle = delegate
            {
                if (Program.MainForm == null || !Program.MainForm.Visible)
                    return;
                Application.Idle -= idle;
                clientSize = Program.MainForm.ClientSize;
                dashVisible = Program.MainForm.MainPanel.DashView.Visible;
                BottomPanel bottom = Program.MainForm.Controls.OfType<BottomPanel>().Single();
                bottomButtons = bottom.Controls.OfType<ST.Common.Controls.ButtonBar>().Single().Buttons.Count;
                Program.MainForm.Close();
            };
            Application.Idle += idle;

            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            Assert.Equal(new System.Drawing.Size(480, 800), clientSize);
            Assert.True(dashVisible);
            Assert.Equal(5, bottomButtons);
        }
    }
}
