/*
 * Character style bit flags, one bit each from 0x1 to 0x4000, combined with bitwise OR, e.g. BOLD
 * | ITALIC = 0x3.
 */
using System;

namespace FenleLor
{
	[Flags]
	public enum WPSTY
	{
		BOLD = 0x1,
		ITALIC = 0x2,
		UNDERLINE = 0x4,
		STRIKEOUT = 0x8,
		SUPERSCRIPT = 0x10,
		SUBSCRIPT = 0x20,
		HIDDEN = 0x40,
		UPPERCASE = 0x80,
		_BIT9 = 0x100,
		LOWERCASE = 0x200,
		NOPROOF = 0x400,
		DBLSTRIKEOUT = 0x800,
		_BIT13 = 0x1000,
		PROTECTED = 0x2000,
		_BIT15 = 0x4000
	}
}
