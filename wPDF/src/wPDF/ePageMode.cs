/*
 * Initial viewer display choices, numbered 0 (Default) to 3 (FullScreen).
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("Change the way the PDF file is initially displayed")]
	public enum ePageMode
	{
		Default,
		Outlines,
		Thumbnails,
		FullScreen
	}
}
