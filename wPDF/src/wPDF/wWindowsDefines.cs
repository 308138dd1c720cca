namespace wPDF
{
	/// <summary>
	/// Windows API constants used with wWindowsWrap.
	/// </summary>
	internal class wWindowsDefines
	{
		/// <summary>
		/// Index values for GetDeviceCaps.
		/// </summary>
		internal class eGetDeviceCaps
		{
			public const int LOGPIXELSX = 88;
			public const int LOGPIXELSY = 90;
		}
	}
}
