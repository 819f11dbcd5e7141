/*
 * Extends DrawPoint by attaching a string Name to its coordinates.
 */
namespace ST.SYMETRO.Classes
{
	public class NamedDrawPoint : DrawPoint
	{
		public string Name
		{
			get;
			set;
		}
	}
}
