/*
 * Text stream compression choices, numbered 0 (None) to 3 (FastDeflate).
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("How should the text information in the PDF file be processed?")]
	public enum eTextCompression
	{
		None,
		Deflate,
		Runlength,
		FastDeflate
	}
}
