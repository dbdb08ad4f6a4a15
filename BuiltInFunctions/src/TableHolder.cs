/*
 * Holds one Hashtable, shared through a static field.
 */
using System.Collections;

internal class TableHolder
{
	internal static Hashtable Table;
}
