/*
 * Same names as WPSTY, numbered as bit positions: HIDDEN is 6 here, matching 0x40 = 1 << 6 there.
 */
namespace FenleLor
{
	public enum WPWRT
	{
		BOLD,
		ITALIC,
		UNDERLINE,
		STRIKEOUT,
		SUPERSCRIPT,
		SUBSCRIPT,
		HIDDEN,
		UPPERCASE,
		_BIT9,
		LOWERCASE,
		NOPROOF,
		DBLSTRIKEOUT,
		_BIT13,
		PROTECTED,
		_BIT15
	}
}
