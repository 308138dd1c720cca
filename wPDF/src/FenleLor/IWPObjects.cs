using System;
using System.Runtime.InteropServices;

namespace FenleLor
{
	/// <summary>
	/// Interfaces of the RTF engine objects that RTF2PDF, IWPEditor and Events pass on.
	/// </summary>
	public interface IWPTextCursor { }
	public interface IWPParInterface { }
	public interface IWPAttrInterface { }
	public interface IWPPageSize { }
	public interface IWPTextObj { }
	public interface IWPCharacterAttr { }
	public interface IWPPrintParameter { }
	public interface IWPReportBand { }
	public interface IWPPageSizeList { }
	public interface IWPLabelDef { }
	public interface IWPNumberStyle { }
	public interface IWPFieldContents { }
	public interface IWPTextWriter { }
	public interface IWPMeasurePageParam { }
	public interface IWPPdfCreator { }
	public interface IWPReport { }

	public interface IWPDataBlock
	{
		bool WorkOnText { set; }
	}

	/// <summary>
	/// Image data the engine reads through Image2Picture.
	/// </summary>
	public interface IWPPicture
	{
		Int32 GetDataType();
		Int32 GetDataLen();
		void GetData([In] IntPtr Buffer, [In] Int32 BufferSize);
		bool DataSaveStream([In] IntPtr Stream);
		Int32 ScanlineWidth();
		Int32 ScanlineCount();
		Int32 HorizontalResolution();
		Int32 VerticalResolution();
		Int32 PixelFormat();
	}

	public enum SpecialTextSel { }

	public enum TextObjTypes
	{
		wpobjTextObject
	}

	/// <summary>
	/// Record filled by the editor window through SendMessage.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct TCOMEditDataCommand { }
}
