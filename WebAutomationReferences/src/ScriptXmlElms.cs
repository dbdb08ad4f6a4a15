/*
 * Defines the fixed name strings for a script's elements and attributes and for recorded HTML
 * elements, grouped into nested structs that act only as namespaces. None of the structs has
 * fields, so an instance carries no data. ScriptXmlElm covers the script body (members,
 * parameters, sections, functions and values) and ArrayListXml the list wrappers. HtmlElementXml
 * describes an element, with one nested struct per tag kind plus location, frame and pop-up
 * details. Because each value is const, the compiler copies it into every assembly that uses it,
 * so changing one means rebuilding those assemblies.
 */
using System;

public struct ScriptXmlElms
{
    /// <summary>
    /// BASE_NODE is the only constant outside a nested struct, so it is reached as
    /// ScriptXmlElms.BASE_NODE. Every other constant needs its struct path, for example
    /// ScriptXmlElms.ScriptXmlElm.Title.
    /// </summary>
    public const string BASE_NODE = "Script";

	public struct ArrayListXml
	{
		public const string ArrayListItems = "ArrayListItems";
		public const string ArrayListItem = "ArrayListItem";
	}

	public struct ScriptXmlElm
	{
		//Root node begin
		public const string Title = "Title";
		public const string AppVersion = "ApplicationVersion";

		//Main script element begin
		public const string Members = "members";

		public const string Parameters = "Parameters";

		public const string Globals = "Globals";

		//Members and Parameters begin
		public const string Variable = "Variable";
		public const string Scriptlet = "Scriptlet";
		public const string Ref = "Ref";

		//Governing all types, ie: Action, Function, Comment, etc.
		public const string Section = "Section";

		//Sections begin
		public const string Action = "Action";
		public const string Comment = "Comment";
		public const string Return = "Return";
		public const string Function = "Function";

		//Function Attributes
		public const string DllName = "DllName";
		public const string NameSpace = "NameSpace";
		public const string Class = "Class";
		public const string Display = "Display";
		public const string FunctionName = "FunctionName";

		//Members,Parms and Values need these properties in common
		public const string Parm = "Parm";
		public const string ValueStruct = "ValueStruct";

		public const string Name = "Name";

		// Members & Functions
		public const string RunOnce = "RunOnce";

		//Value
		public const string Alt = "Alt";
		public const string Format = "Format";
		/// <summary>
		/// objFormat and objType keep their lowercase prefix in the value too, so they are
		/// different strings from Format and Type.
		/// </summary>
		public const string objFormat = "objFormat";
		public const string Type = "Type";
		public const string objType = "objType";
		public const string FormatType = "FormatType";
		public const string Special = "Special";
		public const string Extract = "Extract";
	    public const string Store = "Store";

        // ParmStruct
	    public const string VariableName = "VariableName";
	    public const string From = "From";
	    public const string Empty = "Empty";

        // FunctionStruct
	    public const string FunctionType = "FunctionType";

        // Conditional statment
	    public const string Conditional = "Conditional";

	    /// <summary>
	    /// This is the same string as HtmlElementXml.ImageString, so comparing text against either
	    /// constant gives the same result.
	    /// </summary>
	    public const string ImageString = "ImageString";

        public const string Group = "Group";
	}

	public struct HtmlElementXml
	{
		/// <summary>
		/// The tag-kind constants in the nested structs below are uppercase (ANCHOR, AREA, BUTTON,
		/// FORM, IMAGE, INPUT, SELECT, TEXTAREA), while attribute names are PascalCase.
		/// </summary>
		public const string HtmlElementStruct = "HtmlElementStruct";
		//HtmlElement values
		public const string TagName = "TagName";
		public const string ID = "ID";
		public const string InnerText = "InnerText";
		public const string Quantity = "Quantity";
		public const string IdenticalIndex = "IdenticalIndex";
		public const string TotalIdenticalIndex = "TotalIdenticalIndex";
		public const string ImageString = "ImageString";
		public const string ImageBuffer = "ImageBuffer";
		public const string BrowserID = "BrowserID";

		public struct AnchorXml
		{
			public const string Anchor = "ANCHOR";
			public const string Href = "Href";
		}

		public struct AreaXml
		{
			public const string Area = "AREA";
			public const string Hash = "Hash";
			public const string Alt = "Alt";
			public const string Coords = "Coords";
			public const string Href = "Href";
		}

		public struct ButtonXml
		{
			public const string Button = "BUTTON";
			public const string Name = "Name";
			public const string Value = "Value";
			public const string Type = "Type";
		}

		public struct FormXml
		{
			public const string FORM = "FORM";
			public const string Name = "Name";
			public const string Action = "Action";
		}
		/// <summary>
		/// FromXml holds the same three strings as FormXml, so either struct yields identical text
		/// for the FORM element.
		/// </summary>
		public struct FromXml
		{
			public const string Form = "FORM";
			public const string Name = "Name";
			public const string Action = "Action";
		}

		public struct ImageXml
		{
			public const string Image = "IMAGE";
			public const string Src = "Src";
			public const string Alt = "Alt";
		}
		
		public struct InputXml
		{
			public const string Input = "INPUT";
			public const string Name = "Name";
			public const string Value = "Value";
			public const string Type = "Type";
			public const string Alt = "Alt";
			public const string Src = "Src";

			public struct ImgTypeXml
			{
				/// <summary>
				/// Img is mixed case, unlike the uppercase tag values of the enclosing structs.
				/// </summary>
				public const string Img = "Img";
				public const string Src = "Src";
			}
		}

		public struct LocationXml
		{
			public const string Location = "Location";
			public const string SourceIndex = "SourceIndex";
			public const string TagNameSourceIndex = "TagNameSourceIndex";
			public const string WithinAFrame = "WithinAFrame";
			public const string TotalFrames = "TotalFrames";
			public const string URL = "URL";
			public const string CausesAPopUp = "CausesAPopUp";

			public struct FramesXml
			{
				public const string Frames = "Frames";
				public const string Frame = "Frame";
				public const string FrameName = "FrameName";
				public const string FrameIndex = "FrameIndex";
			}

			public struct PopUpsXml
			{
				public const string PopUps = "PopUps";
				public const string PopUp = "PopUp";
				public const string Title = "Title";
			}
		}

		//<SELECT>
        public struct SelectXml
        {
            public const string Select = "SELECT";
            public const string Name = "Name";
            /// <summary>
            /// The constant names differ from their values. SelectedOption is "Option",
            /// SelectedValue is "Value" and SelectedIndex is "Index", so the text produced is the
            /// short form.
            /// </summary>
            public const string SelectedOption = "Option";
            public const string SelectedValue = "Value";
            public const string SelectedIndex = "Index";
            public const string TotalSelectable = "TotalSelectable";
        }

        public struct TextAreaXml
        {
            public const string TextArea = "TEXTAREA";
            public const string Name = "Name";
            public const string Value = "Value";
            public const string Type = "Type";
        }
	}
}
