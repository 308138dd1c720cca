/*
 * Declares the callback contract whose methods receive numbers, strings or FenleLor interface
 * objects, and hand results back only through ref and out parameters. An implementer must give
 * every method a body, since none has a default.
 */
using System;
using System.Runtime.InteropServices;
using FenleLor;

namespace wPDF
{
	/// <summary>
	/// Event sink the engine calls; Events implements it for RTF2PDF.
	/// </summary>
	public interface IPDFControlEvents
	{
		void OnStreamOpen(Int32 Number, string Text);
		void OnStreamWrite();
		void OnStreamClose();
		void OnMessage(Int32 Number, string Text);
		void OnGetText(Int32 Number, string Text);
		void OnFieldGetText(Int32 Editor, string FieldName, IWPFieldContents Contents);
		/// <summary>
		/// The MarshalAs attribute marshals Band as an interface pointer, and Abort is by
		/// reference, so a value the handler assigns is seen by the caller.
		/// </summary>
		void OnReportState(string Name, Int32 State, [MarshalAs(UnmanagedType.Interface)] IWPReportBand Band, ref bool Abort);
		void OnError(Int32 Number, string Text);
		void OnTextObjectGetText(Int32 Editor, Int32 CurrPage, IWPTextObj Obj);
		void OnInitializePar(Int32 Editor, IWPParInterface Paragraph);
		/// <summary>
		/// DataStream is typed object, so its runtime type is whatever the caller passes; Ok
		/// returns the handler's answer by reference.
		/// </summary>
		void OnLoadExtString(Int32 Editor, string LoadPath, string URL, object DataStream, ref bool Ok);
		void OnLoadExtImage(Int32 Editor, string LoadPath, string URL, IWPTextObj TextObj, ref bool Ok);
		void OnBeforeSaveImage(Int32 Editor, IWPTextWriter Writer, IWPTextObj TextObject, ref bool DontSave);
		void OnPaintWatermark(Int32 Editor, Int32 Mode, Int32 DC, Int32 x, Int32 y, Int32 X1, Int32 Y1, Int32 Xres, Int32 Yres);
		/// <summary>
		/// SelectedID is by reference, so the handler can both read the incoming value and replace
		/// it.
		/// </summary>
		void OnGetSpecialText(Int32 Editor, Int32 PageNr, Int32 Kind, ref Int32 SelectedID);
		void OnMeasurePage(Int32 Editor, Int32 PageNr, IWPMeasurePageParam Size);
		void OnAfterSaveImage(Int32 Editor, IWPTextObj TextObj);
		void OnEnumParOrStyle(Boolean IsControlPar, Int32 StartPos, Int32 Count, IWPParInterface ParText, IWPAttrInterface ParAttr, Int32 EventParam, ref bool Abort);
		void OnEnumTextObj(TextObjTypes ObjType, string Name, string Command, IWPTextObj Obj, Int32 EventParam, ref bool Abort);
		void OnEnumDataBlocks(IWPDataBlock DataBlock, Int32 EventParam);
		void OnCreateNewCell(Int32 ColNr, Int32 RowNr, IWPParInterface CellText, IWPAttrInterface CellAttr, Int32 EventParam, ref bool AbortAtRowEnd);
		/// <summary>
		/// Value is an out parameter, so every implementation must assign it before returning, even
		/// for a Name it does not handle.
		/// </summary>
		void OnReadFormulaVar(string Name, IWPReportBand BandContext, Int32 CountInGroup, out double Value);
	}
}
