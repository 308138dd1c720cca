/*
 * Flags that tune the PDF engine at a low level; as a [Flags] enum any members can be ORed
 * together, and the Editor attribute lets a property grid edit the value as a set of flags through
 * EnumFlagsEd.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace wPDF
{
	/// <summary>
	/// Zero here equals Empty, so a property left at its default has no option set.
	/// </summary>
	[DefaultValue(0)]
	[Editor(typeof(CymeTia.EnumFlagsEd), typeof(UITypeEditor))]
	[Flags]
	[Description("Certain low level\toptions\tof the PDF-Engine")]
	public enum eDevMode
	{
		[Description("No special engine\toptions\tactive")]
		Empty = 0x0,

		[Description("Do not interpret BITBLT as Fillrect")]
		NoBITBLTFillRect = 0x1,

		[Description("Don't fill rectangles and\tpathes")]
		NeverFill = 0x2,

		[Description("Don't fill with white brush")]
		WhiteBrushIsTransparent = 0x4,

		[Description("Try to position each char\texactly")]
		ExactTextPositioning = 0x8,

		[Description("Ignore clipping for text output (TextRect)")]
		NoTextRectClipping = 0x10,

		[Description("Use Clipping rects and regions (Default)")]
		ClipRectSupport = 0x20,

		[Description("Alternative way to work with worlds")]
		DontStackWorldModifications = 0x40,

		[Description("Do not measure text placement")]
		DontAdjustTextSpacing = 0x80,

		[Description("Do not crop bitmaps")]
		DontCropBitmaps = 0x100,

		[Description("Allow transparent\tmask for monochrome bitmaps")]
		AllowTransparentBit = 0x200,

		[Description("Always increase resolution of PDF\tcanvas (Default=AUTO)")]
		AlwaysHighResPDF = 0x400,

		[Description("Never increase resolution\tof PDF canvas (Default=AUTO)")]
		NeverHighResPDF = 0x800,

		[Description("Drawing mode")]
		DrawingMode = 0x1000,

		/// <summary>
		/// 0x1FFF is the OR of all thirteen single-bit members, 0x1 through 0x1000.
		/// </summary>
		[Description("All options")]
		All = 0x1FFF
	}
}
