/// <summary>
/// Upper-case HTML tag names shared across the scripts.
/// </summary>
public struct Html {
	public const string FRAMESET = "FRAMESET";
	public const string IFRAME = "IFRAME";
	public const string FRAME = "FRAME";
	public const string FORM = "FORM";
	public const string INPUT = "INPUT";
	public const string BUTTON = "BUTTON";
	public const string ANCHOR = "A";
	public const string SELECT = "SELECT";
	public const string TEXTAREA = "TEXTAREA";
	public const string IMG = "IMG";
	public const string AREA = "AREA";
	public const string BODY = "BODY";

	/// <summary>
	/// Lower-case values of the input element's type attribute.
	/// </summary>
	public struct InputTypes {
		public const string Button = "button";		// 	<input type="button">  		Defines a clickable button
		public const string Submit = "submit";		//	<input type="submit">  		Defines a submit button (for submitting forms)
		public const string Password = "password";		//	<input type="password">  	Defines a password field
		public const string Text = "text";		//	<input type="text">  		Defines a single-line text field
		public const string Radio = "radio";		//	<input type="radio">  		Defines a radio button (for selecting one of many choices)
		public const string CheckBox = "checkbox";		//	<input type="checkbox">  	Defines a checkbox
	}
}
