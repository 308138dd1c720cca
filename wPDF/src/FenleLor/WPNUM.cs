/*
 * Numbering styles with explicit, non-contiguous values (1 to 8, 15, 16, 19, 23, 24); none of them
 * is 0.
 */
namespace FenleLor
{
	public enum WPNUM
	{
		ARABIC = 1,
		ARABIC0 = 23,
		BULLET = 24,
		CHAR = 16,
		CIRCLE = 19,
		LO_LETTER = 5,
		LO_ORDINAL = 6,
		LO_ROMAN = 3,
		ORDINAL_TEXT = 8,
		Text = 7,
		UP_LETTER = 4,
		UP_ROMAN = 2,
		WIDECHAR = 15
	}
}
