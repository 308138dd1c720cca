/*
 * Key strength choice: Std40bit is 0, the default, and High128bit is 1.
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("Change security level (40/128 bit)")]
	public enum ePDFSecurity
	{
		Std40bit,
		High128bit
	}
}
