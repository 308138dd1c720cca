using System;
using System.Runtime.InteropServices;

namespace wPDF
{
	#region wRTF2PDF
	/// <summary>
	/// wPDF engine SDK Functions for handling RTF files
	/// using Win32 API.
	/// </summary>
	internal class wRTF2PDFDLL
	{
		/// <summary>
		/// This library exports the same entry-point names as the PDF control library, so the two
		/// import classes match one for one and differ only in this name.
		/// </summary>
		private const string DLLNAME = "wRTF2PDF03.DLL";
		/// <summary>
		/// Sets license key and registration name. This function must be
		/// called immediately after the program start.
		/// </summary>
		/// <param name="Number">If Number is equal to 0, a limited version of the library will be registered.
		/// You can download this free limited version from the Internet, but in this case the wPDF engine
		/// can work with only Evaluation database (see documentation on the wPDF control).
		/// </param>
		/// <param name="Name">Name of registration.</param>
		/// <param name="Code">License key.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_SetLicenseKey", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int SetLicenseKey( uint Number, String Name, String Code );
		/// <summary>
		/// This function initializes database and creates engine session.
		/// The function returns  a handle to the engine. If return value
		/// is &lt;0 , it means database error.
		/// </summary>
		/// <returns>The function returns  a handle to the engine. If return value
		/// is &lt;0 , it means database error.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_Initialize", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int InitializeEngine( );
		/// <summary>
		/// Finalizes engine session and database .
		/// Frees all resources and memory allocated by the engine.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_Finalize", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void FinalizeEngine( int env );
		/// <summary>
		/// Begins the new document.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="fileName">A file name with extension (see WPDF_SetIProp with
		/// wpOutputSelect parameter).</param>
		/// <param name="UseStream">Must be always true.</param>
		/// <returns>Returns true if the document is accepted.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_BeginDoc", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern bool BeginDoc( int env, String fileName, bool UseStream );
		/// <summary>
		/// Finishes the current document.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_EndDoc", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void EndDoc( int env );
		/// <summary>
		/// Start new page for current document with specified width and height.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="Width">Page width (in current Geometry unit).</param>
		/// <param name="Height">Page height (in current Geometry unit).</param>
		/// <param name="Rotation">Page rotation in degrees ( zero value is portrait orientation).</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_StartPageEx", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void StartPage( int env, int Width, int Height, int Rotation );
		/// <summary>
		/// Finishes the current page.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_EndPage", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void EndPage( int env );
		/// <summary>
		/// Starts a named watermark.
		/// Watermark drawing is ordinary drawing in special watermark buffer.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="Name">Watermark name.</param>
		/// <param name="Width">Watermark width (in current Geometry unit).</param>
		/// <param name="Height">Watermark height (in current Geometry unit).</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_StartWatermarkEx", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void StartWatermark( int env, String Name, int Width, int Height );
		/// <summary>
		/// Ends the current watermark.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_EndWatermark", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void EndWatermark( int env );
		/// <summary>
		/// Draws watermark defined by StartWatermark and EndWatermark.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="Name">Watermark name.</param>
		/// <param name="Rotation">Watermark rotation in degrees.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_DrawWatermark", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void DrawWatermark( int env, String Name, int Rotation );
		/// <summary>
		/// Obsolete function - do not use it
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <returns></returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_DC", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern IntPtr GetDC( int env );
		/// <summary>
		/// Draws graphic file named MetaFileName.
		/// Specified image will be scaled to Width and Height.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="meta">Handle of the graphic image.</param>
		/// <param name="x">Target rectangle (in current Geometry unit).</param>
		/// <param name="y">Target rectangle (in current Geometry unit).</param>
		/// <param name="w">Target rectangle (in current Geometry unit).</param>
		/// <param name="h">Target rectangle (in current Geometry unit).</param>
		/// <param name="xres">Horizontal resolution of the source image (in pixels per inch). 
		/// If xres is equal to -1, then standard Windows Metafile resolution is used ( = 2540).</param>
		/// <param name="yres">Vertical resolution of the source image (in pixels per inch).
		/// If yres is equal to -1, then standard Windows Metafile resolution is used ( = 2540).</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_DrawMetafileEx", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void DrawMetafile( int env, IntPtr meta, int x, int y, int w, int h, int xres, int yres );
		/// <summary>
		/// Draws image stored in global memory buffer.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="meta_h_global">Handle of the source buffer.</param>
		/// <param name="buflen">Length of the source buffer (in bytes).</param>
		/// <param name="x">Left coordinate of the target rectangle (in current Geometry unit).</param>
		/// <param name="y">Bottom coordinate of the target rectangle (in current Geometry unit).</param> 
		/// <param name="w">Width of the target rectangle (in current Geometry unit).</param>
		/// <param name="h">Height of the target rectangle (in current Geometry unit).</param>
		/// <param name="xres">Horizontal resolution of the source image (in pixels per inch). 
		/// If xres is equal to -1, then standard Windows Metafile resolution is used ( = 2540).</param>
		/// <param name="yres">Vertical resolution of the source image (in pixels per inch). 
		/// If yres is equal to -1, then standard Windows Metafile resolution is used ( = 2540).</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_DrawMetafileBuf", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void DrawMetafileBuf( int env, IntPtr meta_h_global, int buflen, int x, int y, int w, int h, int xres, int yres );
		/// <summary>
		/// Draws BMP from Windows Handle.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="x">Target rectangle (in current Geometry unit).</param>
		/// <param name="y">Target rectangle (in current Geometry unit).</param> 
		/// <param name="w">Target rectangle (in current Geometry unit).</param>
		/// <param name="h">Target rectangle (in current Geometry unit).</param>
		/// <param name="BitmapHandle">Handle of the source bitmap.</param>
		/// <returns>A bitmap identifier for the loaded image. If this identifier = 0, the DLL cannot load the picture.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_DrawBMP", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int DrawBMP( int env, int x, int y, int w, int h, IntPtr BitmapHandle );
		/// <summary>
		/// Draws JPEG from internal buffer.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="x">Target rectangle (in current Geometry unit).</param>
		/// <param name="y">Target rectangle (in current Geometry unit).</param> 
		/// <param name="w">Target rectangle (in current Geometry unit).</param>
		/// <param name="h">Target rectangle (in current Geometry unit).</param>
		/// <param name="jpeg_w">Actual width of the JPEG image (in pixels).</param>
		/// <param name="jpeg_h">Actual height of the JPEG image (in pixels).</param>
		/// <param name="buffer">Pointer to the buffer with uncompressed image pixels (24 bits per pixel).</param>
		/// <param name="buflen">Buffer length (in bytes).</param>
		/// <returns>A bitmap identifier for the loaded image. If this identifier is equal to 0, the
		/// DLL cannot load the picture.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_DrawJPEG", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int DrawJPEG( int env, int x, int y, int w, int h, int jpeg_w, int jpeg_h, byte[] buffer, int buflen );
		/// <summary>
		/// Draws bitmap or JPEG picture from file.
		/// Bitmap file must have .BMP extension, JPEG file - .JPG or JPEG
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="x">Target rectangle (in current Geometry unit).</param>
		/// <param name="y">Target rectangle (in current Geometry unit).</param> 
		/// <param name="w">Target rectangle (in current Geometry unit).</param>
		/// <param name="h">Target rectangle (in current Geometry unit).</param>
		/// <param name="FileName">Source image file.</param>
		/// <returns>A bitmap identifier for the loaded image. If this identifier = 0, the DLL cannot load the picture.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_DrawBitmapFile", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int DrawBitmapFile( int env, int x, int y, int w, int h, String FileName );
		/// <summary>
		/// Draws currently loaded bitmap or JPEG.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="x">Target rectangle (in current Geometry unit).</param>
		/// <param name="y">Target rectangle (in current Geometry unit).</param> 
		/// <param name="w">Target rectangle (in current Geometry unit).</param>
		/// <param name="h">Target rectangle (in current Geometry unit).</param>
		/// <param name="BitmapID">Bitmap identifier for the loaded image</param>
		/// <returns>Always returns 0.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_DrawBitmapClone", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int DrawBitmapClone( int env, int x, int y, int w, int h, int BitmapID );
		/// <summary>
		/// Sets string properties.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="id">Defines what exactly has to be set (see the list below).</param>
		/// <param name="Value">String value.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_SetSProp", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void SetSProp( int env, int id, String Value );
		/// <summary>
		/// Sets integer properties.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="id">Defines what exactly has to be set (see the list below).</param>
		/// <param name="Value">Integer value.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_SetIProp", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void SetIProp( int env, int id, int Value );
		/// <summary>
		/// Sets application callbacks.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="id">Defines what callback has to be set (see the list below)</param>
		/// <param name="PDFCallback">Pointer to the callback function.</param>
		[DllImport( DLLNAME, EntryPoint="WPDF_SetCallback", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern void SetCallback( int env, int id, CallBack PDFCallback );
		/// <summary>
		/// Executes the command defined by id.
		/// Zero value is returned if the function has not been executed successfully.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="id">Command Id.</param>
		/// <param name="Value">Additional integer value.</param>
		/// <param name="Text">Additional ANSI text buffer.</param>
		/// <param name="TextLen">Length of the string buffer Text.</param>
		/// <returns>Zero value is returned if the function has not been executed successfully.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_ExecCommand", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int ExecCommand( int env, int id, int Value, String Text, int TextLen );

		/// <summary>
		/// Executes the command defined by id.
		/// Zero value is returned if the function has not been executed successfully.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="id">Command Id.</param>
		/// <param name="Value">Additional integer value.</param>
		/// <param name="Buffer">Output Buffer.</param>
		/// <param name="BufferLen">Length of the string buffer Text.</param>
		/// <returns>Zero value is returned if the function has not been executed successfully.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_ExecCommand", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int ExecXCommand( int env, int id, int Value, IntPtr Buffer, int BufferLen );

		/// <summary>
		/// Executes the command defined by id.
		/// Zero value is returned if the function has not been executed successfully.
		/// </summary>
		/// <param name="env">Engine environment.</param>
		/// <param name="id">Command Id.</param>
		/// <param name="Value">Additional integer value.</param>
		/// <param name="data">EmData.</param>
		/// <param name="BufferLen">Length of the struct .</param>
		/// <returns>Zero value is returned if the function has not been executed successfully.</returns>
		[DllImport( DLLNAME, EntryPoint="WPDF_ExecCommand", ExactSpelling=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall )]
		public static extern int ExecEmbCommand( int env, int id, int Value, EmDataRec data, int BufferLen );

	}
	#endregion //wRTF2PDF

	#region wRTF2PDFWrap
	/// <summary>
	/// wPDF.NET PDF and Preview control SDK Functions.
	/// </summary>
	internal class wRTF2PDFWrap : CustomwPDFWrap
	{
		/// <summary>
		/// Each member forwards directly to the matching import in wRTF2PDFDLL, so a handle from
		/// this library's InitializeEngine must only be used with this wrapper and never with
		/// wPDFControlWrap.
		/// </summary>
		public override int SetLicenseKey( UInt32 Number, String Name, String Code )
		{
			return wRTF2PDFDLL.SetLicenseKey( Number, Name, Code );
		}
		/// <summary>
		/// The returned value is the env handle for the other calls; a negative value signals a
		/// database error.
		/// </summary>
		public override int InitializeEngine( )
		{
			return wRTF2PDFDLL.InitializeEngine( );
		}
		public override void FinalizeEngine( int env )
		{
			wRTF2PDFDLL.FinalizeEngine( env );
		}
		public override bool BeginDoc( int env, String fileName, bool UseStream )
		{
			return wRTF2PDFDLL.BeginDoc( env, fileName, UseStream );
		}
		public override void EndDoc( int env )
		{
			wRTF2PDFDLL.EndDoc( env );
		}
		public override void StartPage( int env, int Width, int Height, int Rotation )
		{
			wRTF2PDFDLL.StartPage( env, Width, Height, Rotation );
		}
		public override void EndPage( int env )
		{
			wRTF2PDFDLL.EndPage( env );
		}
		public override void StartWatermark( int env, String Name, int Width, int Height )
		{
			wRTF2PDFDLL.StartWatermark( env, Name, Width, Height );
		}
		public override void EndWatermark( int env )
		{
			wRTF2PDFDLL.EndWatermark( env );
		}
		public override void DrawWatermark( int env, String Name, int Rotation )
		{
			wRTF2PDFDLL.DrawWatermark( env, Name, Rotation );
		}
		public override IntPtr GetDC( int env )
		{
			return wRTF2PDFDLL.GetDC( env );
		}
		public override void DrawMetafile( int env, IntPtr meta, int x, int y, int w, int h, int xres, int yres )
		{
			wRTF2PDFDLL.DrawMetafile( env, meta, x, y, w, h, xres, yres );
		}
		public override void DrawMetafileBuf( int env, IntPtr meta_h_global, int buflen, int x, int y, int w, int h, int xres, int yres )
		{
			wRTF2PDFDLL.DrawMetafileBuf( env, meta_h_global, buflen, x, y, w, h, xres, yres );
		}
		public override int DrawBMP( int env, int x, int y, int w, int h, IntPtr BitmapHandle )
		{
			return wRTF2PDFDLL.DrawBMP( env, x, y, w, h, BitmapHandle );
		}
		public override int DrawJPEG( int env, int x, int y, int w, int h, int jpeg_w, int jpeg_h, byte[] buffer, int buflen )
		{
			return wRTF2PDFDLL.DrawJPEG( env, x, y, w, h, jpeg_w, jpeg_h, buffer, buflen );
		}
		public override int DrawBitmapFile( int env, int x, int y, int w, int h, String FileName )
		{
			return wRTF2PDFDLL.DrawBitmapFile( env, x, y, w, h, FileName );
		}
		public override int DrawBitmapClone( int env, int x, int y, int w, int h, int BitmapID )
		{
			return wRTF2PDFDLL.DrawBitmapClone( env, x, y, w, h, BitmapID );
		}
		public override void SetSProp( int env, int id, String Value )
		{
			wRTF2PDFDLL.SetSProp( env, id, Value );
		}
		public override void SetIProp( int env, int id, int Value )
		{
			wRTF2PDFDLL.SetIProp( env, id, Value );
		}
		/// <summary>
		/// The delegate has to be kept alive by the caller while the engine may still call it,
		/// because only a native pointer to it is kept.
		/// </summary>
		public override void SetCallback( int env, int id, CallBack PDFCallback )
		{
			wRTF2PDFDLL.SetCallback( env, id, PDFCallback );
		}
		public override int ExecCommand( int env, int id, int Value, String Text, int TextLen )
		{
			return wRTF2PDFDLL.ExecCommand( env, id, Value, Text, TextLen );
		}
		public override int ExecXCommand( int env, int id, int Value, IntPtr Buffer, int BufferLen )
		{
			return wRTF2PDFDLL.ExecXCommand( env, id, Value, Buffer, BufferLen );
		}
		/// <summary>
		/// The integer value is fixed at zero and the length comes from Marshal.SizeOf of the
		/// structure as marshalled.
		/// </summary>
		public override int ExecEmbCommand( int env, int id, EmDataRec data )
		{
			return wRTF2PDFDLL.ExecEmbCommand( env, id, 0, data, Marshal.SizeOf( data ) );
		}
	} // wRTF2PDFWrap
	#endregion
}
