/*
 * Encryption and permission flags to OR together, e.g. EcryptionEnabled | EnablePrinting |
 * EnableCopying = 0x1 | 0x2 | 0x8 = 0xB.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace wPDF
{
	[Editor(typeof(CymeTia.EnumFlagsEd), typeof(UITypeEditor))]
	[Flags]
	[Description("Activate and modify encryption and protection")]
	public enum ePDFEncryption
	{
		/// <summary>
		/// Unlike eDevMode, no DefaultValue attribute is given here; Empty is simply the zero
		/// value.
		/// </summary>
		[Description("Security not activated")]
		Empty = 0x0,

		[Description("Activate Encryption and Protection")]
		EcryptionEnabled = 0x1,

		[Description("Document may be printed")]
		EnablePrinting = 0x2,

		[Description("Document may be changed")]
		EnableChanging = 0x4,

		[Description("Text may be copied")]
		EnableCopying = 0x8,

		[Description("Forms may\tbe changed")]
		EnableForms = 0x10,

		[Description("Only low res printing (with EnablePrinting and 128 bit)")]
		LowQualityPrintOnly = 0x20,

		[Description("Revert permission flags")]
		SecRevertFlags = 0x40
	}
}
