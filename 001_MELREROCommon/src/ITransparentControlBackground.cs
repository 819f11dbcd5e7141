/*
 * Lets a parent supply an image that children paint behind themselves.
 */
using System.Drawing;

namespace ST.Common
{
	public interface ITransparentControlBackground
	{
		Image BackgroundImage { get; }
	}
}
