/*
 * Declares horizontal and vertical alignment choices for placing content.
 */
using System.Windows.Forms;

namespace ST.Common
{
	public enum HorizontalContentAlignment
	{
		Left,
		Middle,
		Right,
	}
	public enum VerticalContentAlignment
	{
		Top,
		Center,
		Bottom,
	}
}
