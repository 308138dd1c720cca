/*
 * RTF2PDF drives a text-to-PDF engine by issuing numeric command codes through the inherited
 * Command method, with RTF text as input. The constructor builds an Events object, an IUnknown
 * pointer for it, two editor wrappers and a page-settings accessor. InitEngine then hands that
 * pointer to the engine and checks that the RTF commands exist. Export, Print and PrintSecond open
 * a PDF document only when none is open and close only what they opened. Three interface
 * properties fetch COM pointers on first use and cache them. Stream2WPStream lets the engine read
 * or write a .NET Stream: the engine calls MakeBuffer first, then moves data with ReadData and
 * WriteData, then calls Close.
 */
namespace wPDF
{
using System;
using System.ComponentModel;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Timers;
using System.Runtime.InteropServices;

	[Description("This component is used as interface to the DLL wRTF2PDF"), Serializable()]
	public class RTF2PDF : PDFControl
	{
		/// <summary>
		/// Wrappers for editor 1 and editor 2, created in the constructor; Dispose calls
		/// ReleaseInts on both, so neither may be null at that point.
		/// </summary>
		private IWPEditor cMemo1;
		private IWPEditor cMemo2;
		/// <summary>
		/// Null until the matching property (PdfCreator, Report, AttrHelper) is first read; after
		/// that the cached interface is returned without issuing the command again.
		/// </summary>
		private FenleLor.IWPPdfCreator aPDFCreator;
		private FenleLor.IWPReport aReport;
		private FenleLor.IWPAttrInterface aAttrHelper;

		/// <summary>
		/// iEvents holds a COM reference to fEvents from Marshal.GetIUnknownForObject. InitEngine
		/// passes it to the engine with command 20, and Dispose releases it exactly once.
		/// </summary>
		protected Events fEvents = null;
		protected IntPtr iEvents;
		public int EventEditor;

		/// <summary>
		/// Each public event only adds or removes handlers on an internal delegate field, so code
		/// elsewhere in the assembly can raise it. The field stays null while no handler is
		/// attached, so it must be checked before invoking.
		/// </summary>
		internal ErrorEvent eOnError = null;
		[Description("This event is fired when an error happens, for example a missing file or wrong parameters."),
		 Category("Data")]
		public event ErrorEvent OnError 
		{
			add {eOnError += value;}
			remove {eOnError -= value;}
		}

		internal FieldGetTextEvent eOnFieldGetText = null;
		[Description("Triggered by the Mailmerge and CreateReport method for each field. Modify the property Contents.StringValue to set the field data."),
		 Category("Reporting")]
		public event FieldGetTextEvent OnFieldGetText 
		{
			add {eOnFieldGetText += value;}
			remove {eOnFieldGetText -= value;}
		}

		internal ReportStateEvent eOnReportState = null;
		[Description("This event is triggered by the reporting engine aftre CreateReport was called. Abort should be set to false to process a band, to true to abort the process"), 
		Category("Reporting")]
		public event ReportStateEvent OnReportState 
		{
			add {eOnReportState += value;}
			remove {eOnReportState -= value;}
		}
		
		internal ObjectGetTextEvent eOnTextObjectGetText = null;
		[Description("This event is used for custom objects. This objects are created with InputObject, i.e. WPDLLInt1.CurrMemo.TextCursor.InputObject(TextObjTypes.wpobjTextObject,\"SOMEFIELD\",\"\",0 );In this event the property Params can be modified to display this text ihe editor."),
		 Category("Behavior")] 
		public event ObjectGetTextEvent OnTextObjectGetText 
		{
			add {eOnTextObjectGetText += value;}
			remove {eOnTextObjectGetText -= value;}
		}

		internal InitializeParEvent eOnInitializePar = null;
		[Description("This event makes it possinble to preprocess a paragraph before it is formatted.This makes is possible to implement syntax highlighting"), 
		 Category("Format")]
		public event InitializeParEvent OnInitializePar 
		{
			add {eOnInitializePar += value;}
			remove {eOnInitializePar -= value;}
		}

		internal LoadExtStringEvent eOnLoadExtString = null;
		[Description("This event is triggered when the HTML reader finds a linked stylesheet in the text. It is used to load the stylesheet data from a certain URL."), 
		 Category("Data")] 
		public event LoadExtStringEvent OnLoadExtString 
		{
			add {eOnLoadExtString += value;}
			remove {eOnLoadExtString -= value;}
		}
		
		internal LoadExtImageEvent eOnLoadExtImage = null;
		[Description("This event is triggered when the HTML or RTF reader finds a linked image in the text. It is used to load the image data from a certain URL."), 
		 Category("Data")] 
		public event LoadExtImageEvent OnLoadExtImage 
		{
			add {eOnLoadExtImage += value;}
			remove {eOnLoadExtImage -= value;}
		}		

		internal BeforeSaveImageEvent eOnBeforeSaveImage = null;
		[Description("This event happens before an image is saved. So an image file can be generated."), 
		 Category("Data")] 
		public event BeforeSaveImageEvent OnBeforeSaveImage 
		{
			add {eOnBeforeSaveImage += value;}
			remove {eOnBeforeSaveImage -= value;}
		}
		
		internal AfterSaveImageEvent eOnAfterSaveImage = null;
		[Description("This event happens after an image was saved. Image files can be cleaned up."), 
		 Category("Data")] 
		public event AfterSaveImageEvent OnAfterSaveImage 
		{
			add {eOnAfterSaveImage += value;}
			remove {eOnAfterSaveImage -= value;}
		}

		internal PaintWatermarkEvent eOnPaintWatermark = null;
		[Description("This event allows it to paint to the background of the pages."), 
		 Category("Behavior")]
		public event PaintWatermarkEvent OnPaintWatermark 
		{
			add {eOnPaintWatermark += value;}
			remove {eOnPaintWatermark -= value;}
		}

		internal GetSpecialTextEvent eOnGetSpecialText = null;
		[Description("This event makes it possible to select certain header and footer for certain pages."), 
		 Category("Format")]
		public event GetSpecialTextEvent OnGetSpecialText 
		{
			add {eOnGetSpecialText += value;}
			remove {eOnGetSpecialText -= value;}
		}

		internal MeasurePageEvent eOnMeasurePage = null;
		[Description("This event makes it possible to set the width/height of the pages individually. You need to set property Changed to true to activate the changes."), 
		 Category("Format")]
		public event MeasurePageEvent OnMeasurePage 
		{
			add {eOnMeasurePage += value;}
			remove {eOnMeasurePage -= value;}
		}
		
		internal EnumParOrStyleEvent eOnEnumParOrStyle = null;
		[Description("This event is used by Memo.EnumParStyles and Memo.EnumParagraphs and Memo.EnumParSiblings"), 
		 Category("General")]
		public event EnumParOrStyleEvent OnEnumParOrStyle 
		{
			add {eOnEnumParOrStyle += value;}
			remove {eOnEnumParOrStyle -= value;}
		}

		internal EnumTextObjEvent eOnEnumTextObj = null;
		[Description("This event is used be Memo.EnumTextObj"), 
		 Category("General")]
		public event EnumTextObjEvent OnEnumTextObjEvent 
		{
			add {eOnEnumTextObj += value;}
			remove {eOnEnumTextObj -= value;}
		}

		internal EnumDataBlocksEvent eOnEnumDataBlocks = null;
		[Description("This event is used by Memo.EnumDataBlocks"), 
		 Category("General")]
		public event EnumDataBlocksEvent OnEnumDataBlocks 
		{
			add {eOnEnumDataBlocks += value;}
			remove {eOnEnumDataBlocks -= value;}
		}

		internal CreateNewCellEvent eOnCreateNewCell = null;
		[Description("This event is used by Memo.AddTable and IWPFieldContents.AddTable if EventParam was passed as a value != 0."), 
		 Category("General")]
		public event CreateNewCellEvent OnCreateNewCell 
		{
			add {eOnCreateNewCell += value;}
			remove {eOnCreateNewCell -= value;}
		}

		internal ReadFormulaVarEvent eOnReadFormulaVar = null;
		[Description("This event is triggered to read a floating point data field which is referenced in a formula using the field('name') function during report creation"), 
		 Category("Reporting")]
		public event ReadFormulaVarEvent OnReadFormulaVar 
		{
			add {eOnReadFormulaVar += value;}
			remove {eOnReadFormulaVar -= value;}
		}

		
		/// <summary>
		/// Supplies the wrapper object the base class works with; this control always uses
		/// wRTF2PDFWrap.
		/// </summary>
		protected override void Init()
		{
			wPDFWrap = new wRTF2PDFWrap();
		}
		
		
		/// <summary>
		/// The order matters: the event object is registered first (command 20), then command 1000
		/// runs with its result ignored. A zero from command 1001 means the engine lacks the
		/// RTF2PDF command set, and that aborts initialization with an exception.
		/// </summary>
		protected override void InitEngine()
		{
			// 20= SetObject
			Command(20, (int)iEvents);
			
			Command(1000);
			
			if (Command(1001) == 0)
				throw(new Exception("The loaded PDF engine does not support RTF2PDF commands"));
		}
		/// <summary>
		/// Defaults to editor 1.
		/// </summary>
		internal int ActiveEditor = 1;
		
		/// <summary>
		/// fEvents must exist before GetIUnknownForObject is called; the pointer taken here keeps a
		/// COM reference that Dispose balances with Marshal.Release.
		/// </summary>
		public RTF2PDF()
		{
			aRTFPage = new CRTFPage(this);
			fEvents = new Events(this);
			iEvents = Marshal.GetIUnknownForObject(fEvents);
			cMemo1 = new IWPEditor(this,1);
			cMemo2 = new IWPEditor(this,2);
		}
		
		internal override void NeedEngine()
		{
			base.NeedEngine();
		}
		
		/// <summary>
		/// Command(20, 0) detaches the event object from the engine before the pointer is released.
		/// GC.KeepAlive keeps fEvents reachable until after that call. Zeroing iEvents makes a
		/// repeated Dispose skip the Release.
		/// </summary>
		protected override void Dispose(bool Disposing)
		{
			Command(20, 0);
			GC.KeepAlive(fEvents);
			if (iEvents != IntPtr.Zero)
			{
				Marshal.Release(iEvents);
				iEvents = IntPtr.Zero;
			}
			fEvents=null;
			cMemo1.ReleaseInts();
			cMemo2.ReleaseInts();

			base.Dispose(Disposing);
		}

		/// <summary>
		/// LoadRTF and the other load, append and save methods below turn the engine's integer
		/// reply into a bool: any nonzero reply counts as success.
		/// </summary>
		[Description("Loads a RTF file")]
		public bool LoadRTF(string FileName)
		{
			return (Command(1002, FileName) != 0);
		}

		[Description("Loads RTF from a string")]
		public bool LoadRTFString(string RTFFormat)
		{
			return (Command(1030, RTFFormat) != 0);
		}

		[Description("Appends RTF from a string")]
		public bool AppendRTFString(string RTFFormat)
		{
			return (Command(1031, RTFFormat) != 0);
		}

		[Description("Saves the RTF file")]
		public bool SaveRTF(string FileName)
		{
			return (Command(1006, FileName) != 0);
		}

		[Description("Appends RTF file to the data stored in the RTF Engine")]
		public bool AppendRTF(string FileName)
		{
			return (Command(1003, FileName) != 0);
		}

		/// <summary>
		/// Mailmerge calls go together: MergePrepare turns field markers into insert points, then
		/// MergeExec fills them. Neither returns a status.
		/// </summary>
		[Description("Converts <fieldnames> in the loaded RTF data into the special fields (insertpoints) which can be used for mailmerge.")]
		public void MergePrepare()
		{
			Command(1004);
		}

		[Description("Starts the mailmerge process. Please note that you can execute this, write a PDF file and execute it again without having to reload the RTF data! The data is retrieved using the OnGetText event procedure.")]
		public void MergeExec()
		{
			Command(1005);
		}

		/// <summary>
		/// MergeBackup (1007) and MergeRestore (1008) form a pair; restore brings back what the
		/// last backup stored.
		/// </summary>
		[Description("writes the RTF data to an intern data storage. To restore it use the procedure MergeRestore.")]
		public void MergeBackup()
		{
			Command(1007);
		}
		[Description("Restores text saved with MergeBackup()")]
		public void MergeRestore()
		{
			Command(1008);
		}

		[Description("Define how many pages should be printed on one PDF page side by side. The standard is 1 to print one RTF page on one PDF page. 2 would print 2 RTF pages on one PDF pages and also double the width of the PDF page.")]
		public void SetColumns(int Value)
		{
			Command(1020, Value);
		}
		
		[Description("Start the RTF to PDF conversion. During the conversion process the callbacks are executed to let you fill in graphics if you need to. This makes it possible to create a watermark on each page.")]
		public bool Export()
		{
			bool oldopened = (pdf_is_open>0);
			bool Result = false;
			if (!oldopened)
			{
				bool ok = BeginDoc();
				if (!ok)
					throw(new Exception("Cannot open PDF file"));
			}
			try
			{	 Result = Command(1100, "")>0;	}
			finally
			{
				if (!oldopened) EndDoc();
			}
			return Result;
		}

		[Description("Start the RTF to PDF conversion. During the conversion process the callbacks are executed to let you fill in graphics if you need to. This makes it possible to create a watermark on each page.")]
		public bool Export(string OutputFileName)
		{
			bool oldopened = (pdf_is_open>0);
			bool Result = false;
			if (!oldopened) BeginDoc(OutputFileName);
			try
			{	Result = Command(1100, OutputFileName)!=0;	}
			finally 
			{
				if (!oldopened) EndDoc();
			}
			return Result;
		}

		[Description("Sets the zoom value for the RTF to PDF conversion. It can be used to shrink or enlarge the text.\r\n"+
			"To print 2 A4 pages on one A3 page use columns=2, Rotation=90, zoom=100. \r\n"+
			"To print 2 A4 pages on one A4 page use zoom=50!")]
		public void SetZoom(int Value)
		{
			Command(1022, Value);
		}

		[Description("Changes the rotation of the PDF page.  To print landscape use the value 90.")]
		public void SetRotation(int Value)
		{
			Command(1021, Value);
		}



		/// <summary>
		/// Each property maps to one command code: the getter sends -1 and returns the reply, the
		/// setter sends the new value. Setting a value of -1 therefore sends the same call as
		/// reading.
		/// </summary>
		[Description("Use this property to read and change the page information of the loaded RTF file")]
		public class CRTFPage 
		{
			internal RTF2PDF Parent;
			public CRTFPage(RTF2PDF aParent)
			{
				Parent = aParent;
			}
			public int PageWidth
			{
				get {return Parent.Command(1010, -1);}
				set {Parent.Command(1010, value);}
			}
			public int PageHeight
			{
				get {return Parent.Command(1011, -1);}
				set {Parent.Command(1011, value);}
			}
			public int MarginLeft
			{
				get {return Parent.Command(1012, -1);}
				set {Parent.Command(1012, value);}
			}
			public int MarginRight
			{
				get {return Parent.Command(1013, -1);}
				set {Parent.Command(1013, value);}
			}
			public int MarginTop
			{
				get {return Parent.Command(1014, -1);}
				set {Parent.Command(1014, value);}
			}
			public int MarginBottom
			{
				get {return Parent.Command(1015, -1);}
				set {Parent.Command(1015, value);}
			}
		}
		/// <summary>
		/// Created in the constructor, so RTFPage never returns null.
		/// </summary>
		private CRTFPage aRTFPage;

		[Browsable(false)]
		public CRTFPage RTFPage
		{
			get {return aRTFPage;}
		}

		[Description("Start the RTF to PDF conversion from editor #1")]
		public int Print()
		{
			bool oldopened = (pdf_is_open>0);
			int Result = -1;
			if (!oldopened)
			{
				bool ok = BeginDoc();
				if (!ok)
					throw(new Exception("Cannot open PDF file"));
			}
			try
			{	 Result = Command(1305, "");	}
			finally
			{
				if (!oldopened) EndDoc();
			}
			return Result;
		}

		[Description("Start the RTF to PDF conversion from editor #2")]
		public int PrintSecond()
		{
			bool oldopened = (pdf_is_open>0);
			int Result = -1;
			if (!oldopened)
			{
				bool ok = BeginDoc();
				if (!ok)
					throw(new Exception("Cannot open PDF file"));
			}
			try
			{	 Result = Command(1306, "");	}
			finally
			{
				if (!oldopened) EndDoc();
			}
			return Result;
		}

		/// <summary>
		/// Always throws, so the interface properties below never return null. They either return a
		/// wrapped interface or raise EWPCanntoGetInterface.
		/// </summary>
		internal void _NotDefinedInterface(string text)
		{
			throw new FenleLor.EWPCanntoGetInterface("The Interface "+text+" cannot be accessed.\nPossibly the RTF2PDF license is missing!");
		} 


		public IWPEditor Memo
		{
			get
			{return cMemo1;}			
		}

		public IWPEditor Memo2
		{
			get
			{return cMemo2;}
		}

		/// <summary>
		/// Command 1303 returns an interface pointer as an int. A nonzero pointer is wrapped with
		/// GetTypedObjectForIUnknown and cached, and zero throws. Report (1304) and AttrHelper
		/// (1307) follow the same steps.
		/// </summary>
		public FenleLor.IWPPdfCreator PdfCreator
		{
			get
			{
				if (aPDFCreator==null)
				{
					int iface = Command(1303);
					if (iface!=0)
						aPDFCreator = (FenleLor.IWPPdfCreator)Marshal.GetTypedObjectForIUnknown((IntPtr)iface, typeof(FenleLor.IWPPdfCreator));
					else
						_NotDefinedInterface("PdfCreator");
				}
				return aPDFCreator;
			}
		}

		public FenleLor.IWPReport Report
		{
			get
			{
				if (aReport==null)
				{
					int iface = Command(1304);
					if (iface!=0)
						aReport = (FenleLor.IWPReport)Marshal.GetTypedObjectForIUnknown((IntPtr)iface, typeof(FenleLor.IWPReport));
					else
						_NotDefinedInterface("Report");
				}
				return aReport;
			}
		}

		public FenleLor.IWPAttrInterface AttrHelper
		{
			get
			{
				if (aAttrHelper==null)
				{
					int iface = Command(1307);
					if (iface!=0)
						aAttrHelper = (FenleLor.IWPAttrInterface)Marshal.GetTypedObjectForIUnknown((IntPtr)iface, typeof(FenleLor.IWPAttrInterface));
					else
						_NotDefinedInterface("AttrHelper");
				}
				return aAttrHelper;
			}
		}

		/// <summary>
		/// Always goes through editor 1, whatever ActiveEditor holds.
		/// </summary>
		public FenleLor.IWPTextCursor TextCursor
		{
			get 
			{
				return cMemo1.TextCursor;
			}
		}

		#region Delegates
			
		/// <summary>
		/// Parameters passed by ref (Abort, Ok, DontSave, SelectedID, AbortAtRowEnd) and the out
		/// Value in ReadFormulaVarEvent carry the handler's decision or result back to the caller.
		/// </summary>
		public delegate void ErrorEvent(System.Object Sender, int Group, int Nr, string Msg);

		public delegate void FieldGetTextEvent(System.Object Sender, int Editor, string FieldName, FenleLor.IWPFieldContents Contents);
		public delegate void LoadTextEvent(System.Object Sender, int Editor, string Filename);
		public delegate void ReportStateEvent(System.Object Sender, string Name, int State, FenleLor.IWPReportBand Band, ref bool Abort);
		public delegate void ObjectGetTextEvent(System.Object Sender, int Editor, int PageNr, FenleLor.IWPTextObj TextObj);
		public delegate void InitializeParEvent(System.Object Sender, int Editor, FenleLor.IWPParInterface Paragraph);
		public delegate void LoadExtStringEvent(System.Object Sender, int Editor, string LoadPath, string URL, Object DataStream, ref bool Ok);
		public delegate void LoadExtImageEvent(System.Object Sender, int Editor, string LoadPath, string URL, FenleLor.IWPTextObj TextObj, ref bool Ok);
		public delegate void BeforeSaveImageEvent(System.Object Sender, int Editor, FenleLor.IWPTextWriter Writer, FenleLor.IWPTextObj TextObject, ref bool DontSave);
		public delegate void AfterSaveImageEvent(System.Object Sender, int Editor, FenleLor.IWPTextObj TextObj);
		public delegate void PaintWatermarkEvent(System.Object Sender, int Editor, int Mode, Graphics Canvas, float X, float Y, float X1, float Y1, float Xres, float Yres);
		public delegate void GetSpecialTextEvent(System.Object Sender, int Editor, int PageNr, FenleLor.DataBlockKind Kind, ref int SelectedID);
		public delegate void MeasurePageEvent(System.Object Sender, int Editor, int PageNr, FenleLor.IWPMeasurePageParam Size);
		public delegate void EnumParOrStyleEvent(System.Object Sender, bool IsControlPar, int StartPos, int Count, FenleLor.IWPParInterface ParText, FenleLor.IWPAttrInterface ParAttr, int EventParam, ref bool Abort);
		public delegate void EnumTextObjEvent(System.Object Sender, FenleLor.TextObjTypes ObjType, string Name, string Command, FenleLor.IWPTextObj Obj, int EventParam, ref bool Abort);
		public delegate void EnumDataBlocksEvent(System.Object Sender, FenleLor.IWPDataBlock DataBlock, int EventParam);
		public delegate void CreateNewCellEvent(System.Object Sender, int ColNr, int RowNr, FenleLor.IWPParInterface CellText, FenleLor.IWPAttrInterface CellAttr, int EventParam, ref bool AbortAtRowEnd);
		public delegate void ReadFormulaVarEvent(System.Object Sender, string FieldName, FenleLor.IWPReportBand BandContext, int CountInGroup, out double Value);
		#endregion		
	}



	/// <summary>
	/// Adds no data of its own; the message goes straight to Exception.
	/// </summary>
	public class PDFFileInUseException : Exception
	{
		public PDFFileInUseException(string text):base(text)
		{}
	}

	/// <summary>
	/// P/Invoke declarations for Windows device-context, GDI cleanup and shell calls. ShellExecute
	/// is bound explicitly to the ANSI entry point ShellExecuteA, matching the Ansi CharSet.
	/// </summary>
	internal class wWindowsWrap
	{
		[DllImport("user32.DLL", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
		public static extern IntPtr GetDC(IntPtr handle);
		[DllImport("gdi32.DLL", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
		public static extern int GetDeviceCaps(IntPtr DC, int Index);
		[DllImport("gdi32.DLL", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
		public static extern int DeleteEnhMetaFile(IntPtr hMeta);
		[DllImport("gdi32.DLL", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
		public static extern int DeleteObject(IntPtr hObject);
		[DllImport("user32.DLL", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
		public static extern IntPtr ReleaseDC(IntPtr handle, IntPtr dc);
		[DllImport("shell32.DLL", EntryPoint="ShellExecuteA", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
		public static extern IntPtr ShellExecute(IntPtr HWND, string Operation, string FileName, string Parameters, string Directory, int ShowCmd);
	}

	/// <summary>
	/// Adapts a .NET Stream to IWPStream. Data passes through an unmanaged buffer that the engine
	/// reads or fills, and a managed byte array of the same size is used for the Stream calls.
	/// </summary>
	public class Stream2WPStream : IWPStream
	{
		/// <summary>
		/// The caller keeps ownership of myStream; Close only drops the reference and never closes
		/// the stream.
		/// </summary>
		private Stream myStream;
		private int buflen;
		/// <summary>
		/// buffer and charbuf are both allocated with buflen+16 bytes in MakeBuffer, so copies
		/// between them stay within bounds.
		/// </summary>
		private IntPtr buffer;
		private byte[] charbuf;
		/// <summary>
		/// Holds the message of the last exception caught in ReadData or WriteData, null until one
		/// occurs.
		/// </summary>
		private string FLastException;
				
		/// <summary>
		/// Uses a default buffer size of 32768 bytes.
		/// </summary>
		public Stream2WPStream(Stream stream)
		{
			myStream = stream;
			buflen = 32768;
		}
		
		/// <summary>
		/// A requested size below 1024 is raised to 1024; for example, 500 gives 1024.
		/// </summary>
		public Stream2WPStream(Stream stream, int Buflen)
		{
			myStream = stream;
			buflen = Buflen;
			if (buflen<1024) buflen = 1024;
		} 

		/// <summary>
		/// DataMax comes in as the engine's requested size and goes out as the size granted. If it
		/// exceeds buflen and is below 0x100000, buflen grows to it: buflen 32768 with a request of
		/// 50000 gives 50000. A larger request only raises buflen to at least 0x32000, so a request
		/// of 2,000,000 gets 204800 back. DataPtr receives the buffer address as an int.
		/// </summary>
		public void MakeBuffer(ref int DataPtr, ref int DataMax)
		{
			if (DataMax > buflen)
				if (DataMax < 0x100000) 
					buflen = DataMax; 
				else
					if (buflen<0x032000) buflen = 0x032000;
			buffer = Marshal.AllocCoTaskMem(buflen+16);
			charbuf = new Byte[buflen+16];
			DataPtr = (int)buffer;
			DataMax = buflen;
		}

		/// <summary>
		/// Frees the unmanaged buffer and sets buflen to 0. Later reads and writes then fail and
		/// return -1, because myStream is null.
		/// </summary>
		public void Close()
		{
			Marshal.FreeCoTaskMem(buffer);
			buflen = 0;
			myStream = null;
		}

		/// <summary>
		/// Reads up to Len bytes into charbuf and copies only the bytes actually read into the
		/// unmanaged buffer. It returns that count, which is 0 at end of stream. Len larger than
		/// buflen+16 makes Read throw. Any exception is stored and reported as -1.
		/// </summary>
		public int ReadData(int Len)
		{
			try
			{
				int Result = myStream.Read(charbuf, 0, Len);
				Marshal.Copy(charbuf, 0, buffer, Result);
				return Result;
			}
			catch (Exception e)
			{
				FLastException = e.Message;
				return -1;
			}
		}
		
		/// <summary>
		/// The engine has already placed Len bytes in the unmanaged buffer; they are copied to
		/// charbuf and written to the stream. It returns Len on success and -1, with the message
		/// stored, on any exception.
		/// </summary>
		public int WriteData(int Len)
		{
			try
			{
				Marshal.Copy(buffer, charbuf, 0, Len);
				myStream.Write(charbuf, 0, Len);
				return Len;
			}
			catch (Exception e)
			{
				FLastException = e.Message;
				return -1;
			}
		}

		/// <summary>
		/// Origin is cast to SeekOrigin (0 Begin, 1 Current, 2 End) and the new position is cast to
		/// int. Unlike ReadData and WriteData, exceptions are not caught here.
		/// </summary>
		public int Seek(int Offset, int Origin)
		{
			return (int)myStream.Seek(Offset, (SeekOrigin)Origin);
		}

		/// <summary>
		/// The stream length is cast to int; a stream that cannot report its length throws here.
		/// </summary>
		public int GetSize()
		{
			return (int)myStream.Length;
		}

		public string GetExceptionText()
		{
			return FLastException;
		}

		/// <summary>
		/// Always returns 0; this adapter offers no global memory handle.
		/// </summary>
		public int GetHGlobal()
		{
			return 0;
		}
	}
}
