/*
 * Base control whose Shown and Hidden hooks do nothing until overridden.
 */
using System.Windows.Forms;

namespace ST.Common.Controls
{
    public class TabPageCtrl:Control
    {
        public virtual void Shown()
        {

        }

        public virtual void Hidden()
        {

        }

    }
}
