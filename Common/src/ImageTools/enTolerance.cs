/*
 * Names four tolerance levels backed by integer values from 0 up to 160.
 */
namespace ImageTools
{
	public enum enTolerance
	{
		High   = 160,
		Medium = 100,
		Low    = 50,
		None   = 00
	}
}
