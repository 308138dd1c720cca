/*
 * Default page size choices numbered 0 (Letter) to 6 (DinA6).
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("Default pages size if not\tspecified directly in StartPage")]
	public enum ePage
	{
		Letter,
		Legal,
		Executive,
		DinA3,
		DinA4,
		DinA5,
		DinA6
	}
}
