/*
 * Holds constant image names, each equal to its own identifier, and builds an IMG tag that names
 * one image.
 */
namespace ElroLor.CalriRen
{
    public class TreeImageNames
    {
        public const string Ell = "Ell";
        public const string Eye = "Eye";
        public const string Line = "Line";
        public const string Minus = "Minus";
        public const string MinusWithBottom = "MinusWithBottom";
        public const string MinusWithTop = "MinusWithTop";
        public const string MinusWithTopBottom = "MinusWithTopBottom";
        public const string Plus = "Plus";
        public const string PlusWithBottom = "PlusWithBottom";
        public const string PlusWithTop = "PlusWithTop";
        public const string PlusWithTopBottom = "PlusWithTopBottom";
        public const string REll = "REll";
        public const string Tee = "Tee";
        public static string CreateTreeImage(string NameOFImage)
        {
            // The name fills both attributes: CreateTreeImage(Plus) returns <IMG Name="Plus"
            // id="Plus"/>.
            return "<IMG Name=\"" + NameOFImage + "\" id=\"" + NameOFImage + "\"/>";
        }
    }
}
