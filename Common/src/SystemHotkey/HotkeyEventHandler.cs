/*
 * Declares the hotkey callback signature, passing the integer identifier of the triggering hotkey.
 */
namespace SystemHotkey {
	public delegate void HotkeyEventHandler(int HotkeyID);
}
