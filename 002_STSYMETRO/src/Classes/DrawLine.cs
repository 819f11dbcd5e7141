/*
 * Holds two integer coordinate pairs, X1/Y1 and X2/Y2, as settable properties.
 */
namespace ST.SYMETRO.Classes
{
	public class DrawLine
	{
		public int X1
		{
			get;
			set;
		}

		public int Y1
		{
			get;
			set;
		}
		
		public int X2
		{
			get;
			set;
		}

		public int Y2
		{
			get;
			set;
		}
	}
}
