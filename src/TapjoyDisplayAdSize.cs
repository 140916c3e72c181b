/* --------------------------------------------------
 * NOTE:
 * If you get a compilation error here then you are
 * creating enums in two different places for some
 * reason.  For example, if you are changing this
 * enum you should be doing that in the ENUMS excel
 * sheet in Tools.  If you are creating a new enum
 * then create it in the ENUMS excel sheet in Tools
 *
 * DO NOT EDIT THIS DIRECTLY!!!
 * --------------------------------------------------
 */
using System.ComponentModel;

/* NOTES FOR DEVELOPER:
 * If you are editing this because you made changes to the ENUMS excel sheet
 * then you mustMake sure to also make changes to the code that uses this
 * enumeration.  Either place code into the TapjoyManager.cs file or into
 * another file that can be referenced in .cs code and not .jslib code.
 */

/* NOTES FOR QA:
 * If you see compilation errors here then you are editing the wrong file
 * There are THREE places this gets edited: the ENUMS excel sheet, the code
 * that uses the enumeration in TapjoyManager.cs (or possibly another file),
 * and in the jslib where the values are mapped.
 */

public enum TapjoyDisplayAdSize
{
	[Description("320x50")]
	SIZE_320X50,
	[Description("640x100")]
	SIZE_640X100,
	[Description("768x90")]
	SIZE_768X90,
}
