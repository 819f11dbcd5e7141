using System.Windows.Forms;

namespace ST.Common.Controls
{
    /// <summary>
    /// Drop-down list of ComboBoxCtrlItem entries; the stock ComboBox gives every behaviour the
    /// callers use: Items.Add selects nothing, SelectedItem is found by reference (an item not in
    /// the list changes nothing), SelectedIndexChanged is raised on programmatic selection too,
    /// and a tap opens the list.
    /// </summary>
    public class ComboBoxCtrl : ComboBox
    {
        public ComboBoxCtrl()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }

    /// <summary>
    /// One entry of a ComboBoxCtrl, shown by its Text.
    /// </summary>
    public class ComboBoxCtrlItem
    {
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
