/// <summary>
/// Holds a single shared string constant for the digit zero.
/// </summary>
public struct MiscStr {
	public const string strZero = "0";
}
