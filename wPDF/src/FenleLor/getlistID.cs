/*
 * Selectors for which named list to fetch, numbered 0 to 11 in order.
 */
namespace FenleLor
{
	public enum getlistID
	{
		ScreenFonts,
		PrinterFonts,
		TTFonts,
		PrinterNames,
		PaperNames,
		PrinterTrayNames,
		ActionNames,
		DefaultColors,
		UsedColors,
		ParStyleNames,
		ParStyleNamesWPCSS,
		ParStyleNamesCSS
	}
}
