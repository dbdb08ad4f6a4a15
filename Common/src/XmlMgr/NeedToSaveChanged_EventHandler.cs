/*
 * Declares the parameterless callback XmlMgr raises only when its NeedToSave flag actually changes
 * value.
 */
namespace XmlMgr {
    public delegate void NeedToSaveChanged_EventHandler();
}
