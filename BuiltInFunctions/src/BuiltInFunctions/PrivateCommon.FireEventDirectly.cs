using mshtml;

namespace BuiltInFunctions
{
	public partial class PrivateCommon
	{
		/// <summary>
		/// Fires the named event ("OnFocus", "OnChange", ...) on the element at once, on the
		/// caller's thread. Returns whether the element accepted the event.
		/// </summary>
		private static bool FireEventDirectly(IHTMLElement html, string strEventToFire)
		{
			object eventObj = null;
			return ((IHTMLElement3)html).FireEvent(strEventToFire, ref eventObj);
		}
	}
}
