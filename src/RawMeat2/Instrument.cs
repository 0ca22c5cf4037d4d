/*
 * Defines an empty Instrument class with only a parameterless constructor.
 */
namespace RawMeat2
{
	public class Instrument
	{
		public Instrument()
		{
		}
	}
}
