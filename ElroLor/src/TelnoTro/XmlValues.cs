// for xml saving
namespace ElroLor.TelnoTro
{
    /// <summary>
    /// Holds only constants, so code reads them as XmlValues.Font and the like, without an
    /// instance.
    /// </summary>
    public struct XmlValues
    {
        public const string Font = "font";
        public const string Style = "style";
        public const string ID = "id";
        public const string ALT = "alt";
    }
}
