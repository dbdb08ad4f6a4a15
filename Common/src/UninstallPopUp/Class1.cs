/*
 * Declares an empty public class with only a default constructor.
 */
namespace UninstallPopUp
{
	public class Class1
	{
		public Class1()
		{
		}
	}
}
