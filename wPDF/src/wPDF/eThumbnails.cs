/*
 * Chooses whether thumbnails are made, in color or monochrome.
 */
using System.ComponentModel;

namespace wPDF
{
	[Description("Activate thumbnails")]
	public enum eThumbnails
	{
		None,
		Color,
		Monochrome,
		/// <summary>
		/// Alias with the same value as Color.
		/// </summary>
		ThumbNail = Color
	}
}
