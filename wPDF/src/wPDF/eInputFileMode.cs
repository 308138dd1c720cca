/*
 * Ways to treat an input PDF, numbered 0 (IgnoreInput) to 3.
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("How should the PDF file 'InputFile' be processed?")]
	public enum eInputFileMode
	{
		IgnoreInput,
		AppendToInput,
		ConvertInputToWatermark,
		UseInputAsWatermark
	}
}
