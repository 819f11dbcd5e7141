using System;
using System.Windows.Forms;

namespace ST.Common.Controls
{
    /// <summary>
    /// Control that raises one Click per tap: only when the press began on the control and the
    /// release lands inside it. The standard click handling is off, so a fast second tap is not
    /// swallowed as a double click but counts as a tap of its own.
    /// </summary>
    public class SmartClickingControl : Control
    {
        private bool pressedInside = false;

        public SmartClickingControl()
        {
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressedInside = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool tap = pressedInside && ClientRectangle.Contains(e.X, e.Y);
            pressedInside = false;
            base.OnMouseUp(e);
            if (tap)
            {
                OnClick(EventArgs.Empty);
            }
        }
    }
}
