/*
 * Output encoding choices, with Binary being 0 and so the default.
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("Encode the PDF to\tASCII or leave it as binary?")]
	public enum eEncoding
	{
		Binary,
		ASCII85,
		Hex
	}
}
