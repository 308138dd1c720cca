/*
 * Image compression choices: NoJPEG is 0, and the five JPEG levels are 1 to 5.
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("Switch on\tand modify JPEG\tcompression for\timages (Default: 'NoJPEG' for deflate compression)")]
	public enum eJPEGCompressMode
	{
		NoJPEG,
		JPEG_10,
		JPEG_25,
		JPEG_50,
		JPEG_75,
		JPEG_100
	}
}
