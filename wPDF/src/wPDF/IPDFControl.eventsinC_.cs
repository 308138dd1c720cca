/*
 * Receives the native control's event callbacks and forwards each one to the matching delegate
 * field on the RTF2PDF instance given to the constructor, passing that instance as the sender. A
 * callback whose delegate is null only does its cleanup. After the delegate returns, handlers with
 * interface arguments release those COM wrappers with Marshal.ReleaseComObject, so subscribers may
 * use them only during the call and must not store them. By-reference flags such as Abort, Ok and
 * DontSave are passed through, so a subscriber's change reaches the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using FenleLor;

namespace wPDF
{
	public class Events : IPDFControlEvents
	{
		protected RTF2PDF ThisWPDLLInt;
		protected System.IO.MemoryStream myStream;

		public Events(RTF2PDF aWPDLLInt)
		{
			this.ThisWPDLLInt = aWPDLLInt;
		}

		/* this event is trigged when a new "Stream" is opened (Printing to File etc.) */
		public void OnStreamOpen(Int32 Number, string Text)
		{
		}
		/* this event is trigged when a data is written to a "Stream" (Printing to File etc.) */
		public void OnStreamWrite()
		{
		}
		/* this event is trigged when an already opened "Stream" is closed (Printing to File etc.) */
		public void OnStreamClose()
		{
		}
		/// <summary>
		/// Message and text notifications, like the stream events above, are accepted and ignored.
		/// </summary>
		public void OnMessage(Int32 Number, string Text)
		{
		}
		public void OnGetText(Int32 Number, string Text)
		{
		}
		public void OnFieldGetText(Int32 Editor, string FieldName, FenleLor.IWPFieldContents Contents)
		{
			if (this.ThisWPDLLInt.eOnFieldGetText != null)
			{
				this.ThisWPDLLInt.eOnFieldGetText(this.ThisWPDLLInt, Editor, FieldName, Contents);
			}
			// Runs whether or not a subscriber exists, so the wrapper is released on every call.
			Marshal.ReleaseComObject(Contents);
		}
		public void OnReportState(string Name, Int32 State, [MarshalAs(UnmanagedType.Interface)] FenleLor.IWPReportBand Band, ref bool Abort)
		{
			if (this.ThisWPDLLInt.eOnReportState != null)
			{
				this.ThisWPDLLInt.eOnReportState(this.ThisWPDLLInt, Name, State, Band, ref Abort);
			}
			Marshal.ReleaseComObject(Band);
		}
		public void OnError (Int32 Number, string Text)
		{
			if (this.ThisWPDLLInt.eOnError != null)
			{
				// The second argument is always 0 here; only the error number and text come from
				// the caller.
				this.ThisWPDLLInt.eOnError(this.ThisWPDLLInt, 0, Number, Text);
			}
		}
		public void OnTextObjectGetText(Int32 Editor, Int32 CurrPage, FenleLor.IWPTextObj Obj)
		{
			if (this.ThisWPDLLInt.eOnTextObjectGetText != null)
			{
				this.ThisWPDLLInt.eOnTextObjectGetText(this.ThisWPDLLInt, Editor, CurrPage, Obj);
			}
			Marshal.ReleaseComObject(Obj);
		}
		public void OnInitializePar(Int32 Editor, FenleLor.IWPParInterface Paragraph)
		{
			if (this.ThisWPDLLInt.eOnInitializePar != null)
			{
				this.ThisWPDLLInt.eOnInitializePar(this.ThisWPDLLInt, Editor, Paragraph);
			}
			Marshal.ReleaseComObject(Paragraph);
		}
		public void OnLoadExtString(Int32 Editor, string LoadPath, string URL, object DataStream, ref bool Ok)
		{
			if (this.ThisWPDLLInt.eOnLoadExtString != null)
			{
				this.ThisWPDLLInt.eOnLoadExtString(this.ThisWPDLLInt, Editor, LoadPath, URL, DataStream, ref Ok);
			}
			Marshal.ReleaseComObject(DataStream);

		}
		public void OnLoadExtImage(Int32 Editor, string LoadPath, string URL, FenleLor.IWPTextObj TextObj, ref bool Ok)
		{
			if (this.ThisWPDLLInt.eOnLoadExtImage != null)
			{
				this.ThisWPDLLInt.eOnLoadExtImage(this.ThisWPDLLInt, Editor, LoadPath, URL, TextObj, ref Ok);
			}
			Marshal.ReleaseComObject(TextObj);
		}
		public void OnBeforeSaveImage(Int32 Editor, FenleLor.IWPTextWriter Writer, FenleLor.IWPTextObj TextObject, ref bool DontSave)
		{
			if (this.ThisWPDLLInt.eOnBeforeSaveImage != null)
			{
				this.ThisWPDLLInt.eOnBeforeSaveImage(this.ThisWPDLLInt, Editor, Writer, TextObject, ref DontSave);
			}
			Marshal.ReleaseComObject(Writer);
			// Both wrappers are released after the subscriber returns, whatever it set in
			// DontSave.
			Marshal.ReleaseComObject(TextObject);
		}

		public void OnPaintWatermark(Int32 Editor, Int32 Mode, Int32 DC, Int32 x, Int32 y, Int32 X1, Int32 Y1, Int32 Xres, Int32 Yres)
		{
			if (this.ThisWPDLLInt.eOnPaintWatermark != null)
			{
				// Any exception from creating the Graphics or from the subscriber is swallowed, so
				// a failing watermark handler never propagates back to the native caller.
				try
				{
					// The device context arrives as a 32-bit handle value and is wrapped into a
					// Graphics; setting the Pixel page unit makes drawing units device pixels.
					Graphics g = Graphics.FromHdc(new IntPtr(DC));
					g.PageUnit = GraphicsUnit.Pixel;
					this.ThisWPDLLInt.eOnPaintWatermark(this.ThisWPDLLInt, Editor, Mode, g, x, y, X1, Y1, Xres, Yres);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// No interface arguments here, so nothing is released; SelectedID goes back to the caller
		/// as the subscriber leaves it.
		/// </summary>
		public void OnGetSpecialText(Int32 Editor, Int32 PageNr, Int32 Kind, ref Int32 SelectedID)
		{
			if (this.ThisWPDLLInt.eOnGetSpecialText != null)
			{
				// The raw Kind number is cast to DataBlockKind unchecked, so values outside the
				// enum reach the subscriber as undefined members.
				this.ThisWPDLLInt.eOnGetSpecialText(this.ThisWPDLLInt, Editor, PageNr, (DataBlockKind)Kind, ref SelectedID);
			}
		}
		public void OnMeasurePage(Int32 Editor, Int32 PageNr, IWPMeasurePageParam Size)
		{
			if (this.ThisWPDLLInt.eOnMeasurePage != null)
			{
				this.ThisWPDLLInt.eOnMeasurePage(this.ThisWPDLLInt, Editor, PageNr, Size);
			}
			Marshal.ReleaseComObject(Size);
		}
		public void OnAfterSaveImage(Int32 Editor, FenleLor.IWPTextObj TextObj)
		{
			if (this.ThisWPDLLInt.eOnAfterSaveImage != null)
			{
				this.ThisWPDLLInt.eOnAfterSaveImage(this.ThisWPDLLInt, Editor, TextObj);
			}
			Marshal.ReleaseComObject(TextObj);
		}

		public void OnEnumParOrStyle(Boolean IsControlPar,Int32 StartPos, Int32 Count, FenleLor.IWPParInterface ParText, FenleLor.IWPAttrInterface ParAttr, Int32 EventParam, ref bool Abort)
		{
			if (this.ThisWPDLLInt.eOnEnumParOrStyle != null)
			{
				this.ThisWPDLLInt.eOnEnumParOrStyle(this.ThisWPDLLInt, IsControlPar, StartPos, Count, ParText, ParAttr, EventParam, ref Abort);
			}
			Marshal.ReleaseComObject(ParText);
			Marshal.ReleaseComObject(ParAttr);
		}
		public void OnEnumTextObj(FenleLor.TextObjTypes ObjType, string Name, string Command, FenleLor.IWPTextObj Obj, Int32 EventParam, ref bool Abort)
		{
			if (this.ThisWPDLLInt.eOnEnumTextObj != null)
			{
				this.ThisWPDLLInt.eOnEnumTextObj(this.ThisWPDLLInt, ObjType, Name, Command, Obj, EventParam, ref Abort);
			}
			Marshal.ReleaseComObject(Obj);
		}
		public void OnEnumDataBlocks(FenleLor.IWPDataBlock DataBlock, Int32 EventParam)
		{
			if (this.ThisWPDLLInt.eOnEnumDataBlocks != null)
			{
				this.ThisWPDLLInt.eOnEnumDataBlocks(this.ThisWPDLLInt, DataBlock, EventParam);
			}
			Marshal.ReleaseComObject(DataBlock);
		}
		public void OnCreateNewCell(Int32 ColNr, Int32 RowNr, FenleLor.IWPParInterface CellText, FenleLor.IWPAttrInterface CellAttr, Int32 EventParam, ref bool AbortAtRowEnd)
		{
			if (this.ThisWPDLLInt.eOnCreateNewCell != null)
			{
				this.ThisWPDLLInt.eOnCreateNewCell(this.ThisWPDLLInt, ColNr, RowNr, CellText, CellAttr, EventParam, ref AbortAtRowEnd);
			}
			Marshal.ReleaseComObject(CellAttr);
			Marshal.ReleaseComObject(CellText);
		}
		public void OnReadFormulaVar(string Name, FenleLor.IWPReportBand BandContext, Int32 CountInGroup, out double Value)
		{
			// An out parameter must be assigned on every path, so without a subscriber the caller
			// receives 0.
			Value = 0;
			if (this.ThisWPDLLInt.eOnReadFormulaVar != null)
			{
				this.ThisWPDLLInt.eOnReadFormulaVar(this.ThisWPDLLInt, Name, BandContext, CountInGroup, out Value);
			}
			Marshal.ReleaseComObject(BandContext);
		}
	}
}
