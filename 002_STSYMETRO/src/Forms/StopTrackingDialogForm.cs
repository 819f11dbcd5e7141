using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Forms
{
    /// <summary>
    /// Asked when Stop is pressed while recording: the three-button exit dialog with its own
    /// texts. Yes stops the track, No begins the next lap and Cancel keeps recording.
    /// </summary>
    internal class StopTrackingDialogForm : ExitApplicationDialogForm
    {
        public StopTrackingDialogForm(MainForm parentForm)
            : base(parentForm)
        {
            minimizeButton.Text = Strings.Next_Lap;
            exitButton.Text = Strings.Stop;
            cancelButton.Text = Strings.Continue;
            label.Text = Strings.Finish_Tracking_Or_Begin_The_Next_Lap_Question_Mark;
        }
    }
}
