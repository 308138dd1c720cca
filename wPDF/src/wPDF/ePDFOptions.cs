/*
 * Flags with a single real bit, so a value is either Empty (0) or CreateAutoLinks (1) unless
 * undefined bits are set.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace wPDF
{
	[Description("Options to process input to PDF engine")]
	[Flags]
	[Editor(typeof(CymeTia.EnumFlagsEd), typeof(UITypeEditor))]
	public enum ePDFOptions
	{
		[Description("No special processing active")]
		Empty = 0x0,

		[Description("Create links for text items which\tstart with 'http://'")]
		CreateAutoLinks = 0x1
	}
}
