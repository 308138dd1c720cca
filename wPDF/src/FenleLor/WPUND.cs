/*
 * Underline kinds numbered from 1, so Dotted is 2 and curlyunderline is 18; default(WPUND), which
 * is 0, names no member.
 */
using System;

namespace FenleLor
{
	public enum WPUND
	{
		Standard = 1,
		Dotted,
		Dashed,
		Dashdotted,
		Dashdotdotted,
		Double,
		Heavywave,
		Longdashed,
		Thick,
		Thickdotted,
		Thickdashed,
		Thickdashdotted,
		Thickdashdotdotted,
		Thicklongdashed,
		Doublewave,
		WordUnderline,
		wave,
		curlyunderline
	}
}
