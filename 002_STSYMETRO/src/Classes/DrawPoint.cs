/*
 * Holds a single integer X/Y coordinate pair as settable properties.
 */
namespace ST.SYMETRO.Classes
{
	public class DrawPoint
	{
		public int X
		{
			get;
			set;
		}
		
		public int Y
		{
			get;
			set;
		}
	}
}
