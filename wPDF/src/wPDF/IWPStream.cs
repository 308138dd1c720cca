/*
 * COM interface imported by its GUID, so each call goes to an external COM stream object rather
 * than to C# code; DispId gives each method its dispatch number.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace wPDF
{
	[ComImport]
	[GuidAttribute("6E876673-C4DF-46B2-A6BF-0CD2EAD934B2")]
	[TypeLibType(4160)]
	public interface IWPStream
	{
		/// <summary>
		/// Both arguments are ref, so the COM object can replace the pointer and the maximum the
		/// caller passes in.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void MakeBuffer([In][Out] ref int DataPtr, [In][Out] ref int DataMax);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		int ReadData([In] int Len);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		int WriteData([In] int Len);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void Close();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		int Seek([In] int Offset, [In] int Origin);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		int GetSize();

		/// <summary>
		/// The BStr return value is marshalled into a managed string.
		/// </summary>
		[DispId(201)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetExceptionText();

		[DispId(202)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetHGlobal();
	}
}
