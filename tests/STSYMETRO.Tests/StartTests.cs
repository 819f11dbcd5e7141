/*
 * Starts the whole program through Helpers.RunProgram and checks its first screen: the main form's
 * client size, the dash view shown by default and the bottom panel's button bar.
 */
using System.Linq;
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
            // The callback copies values out and returns true; the asserts run only after
            // RunProgram returns.
            Helpers.RunProgram(form =>
            {
                clientSize = form.ClientSize;
                dashVisible = form.MainPanel.DashView.Visible;
                BottomPanel bottom = form.Controls.OfType<BottomPanel>().Single();
                bottomButtons = bottom.Controls.OfType<ST.Common.Controls.ButtonBar>().Single().Buttons.Count;
                return true;
            });

            Assert.Equal(new System.Drawing.Size(480, 800), clientSize);
            Assert.True(dashVisible);
            Assert.Equal(5, bottomButtons);
        }
    }
}
