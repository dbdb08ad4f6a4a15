/*
 * Declares a parameterless, void delegate type for callbacks that take no arguments.
 */
namespace Common
{
	public delegate void Load();
}
