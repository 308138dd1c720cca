namespace FenleLor
{
	/// <summary>
	/// ComImport with this Guid makes the runtime treat the interface as an existing COM interface,
	/// so casting a COM object to it queries for this IID; the dual type lets calls bind either
	/// through the vtable or by the DispId values.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)]
	[System.Runtime.InteropServices.Guid("6E876673-C4DF-46B2-A6BF-0CD2EAD934B2")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface IWPStream
	{
		/// <summary>
		/// Early-bound calls follow the COM vtable in declaration order, so reordering these
		/// members breaks them; both arguments are passed by reference, so the callee can overwrite
		/// the caller's values.
		/// </summary>
		[System.Runtime.InteropServices.DispId(1)]
			void MakeBuffer([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref int DataPtr, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref int DataMax);
		[System.Runtime.InteropServices.DispId(2)]
			int ReadData([System.Runtime.InteropServices.In] int Len);
		[System.Runtime.InteropServices.DispId(3)]
			int WriteData([System.Runtime.InteropServices.In] int Len);
		[System.Runtime.InteropServices.DispId(4)]
			void Close();
		[System.Runtime.InteropServices.DispId(5)]
			int Seek([System.Runtime.InteropServices.In] int Offset, [System.Runtime.InteropServices.In] int Origin);
		[System.Runtime.InteropServices.DispId(6)]
			int GetSize();
		/// <summary>
		/// The marshaler converts the returned BSTR to a managed string and frees the BSTR.
		/// </summary>
		[System.Runtime.InteropServices.DispId(201)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			string GetExceptionText();
		[System.Runtime.InteropServices.DispId(202)]
			int GetHGlobal();
	}
}
