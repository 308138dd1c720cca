/*
 * Font handling choices numbered 0 to 5 in declaration order, so inserting a member renumbers the
 * later ones.
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("Select embedding of fonts\t(increases PDF size)")]
	public enum eFontMode
	{
		/// <summary>
		/// UseTTF is 0, the value an unset field of this type holds.
		/// </summary>
		[Description("Use true type fonts but do not embed")]
		UseTTF,

		[Description("Use true type fonts and embed all")]
		EmbedTTF,

		[Description("Use true type fonts but only embed symbol\tfonts (suggested)")]
		EmbedSymbolTTF,

		[Description("Dont use TTF fonts (not suggested)")]
		DontUseTTF,

		[Description("Embed TTF\tfonts but only the current charset (255\tchar)")]
		EmbedTTFSubsetCharset,

		[Description("Embed TTF\tfonts but only the actually used chars")]
		EmbedTTFSubsetUsedChar
	}
}
