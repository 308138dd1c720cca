namespace wPDF
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Runtime;
    using System.Drawing.Imaging;
    using System.Text;
    using System.IO;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using CymeTia;

    //
    // ==========================================================================
    // implements the basic pdf control
    // ==========================================================================
    //
    [Serializable()]
    [Description("Component	to be used as interface	to the DLL wPDFControl.DLL")]
    public class PDFControl : Component
    {

        #region class private data
        internal CustomwPDFWrap wPDFWrap			= null;     // Interface to version of wPDF to be used
        internal int            pdf_env             = 0;        // is instance of pdf processing is open
        protected int            pdf_is_open         = 0;        // is pdf procesing is open
        internal bool           page_is_open        = false;    // is current page processing open
        private int             pdf_page_count      = 0;        // number of pages processed so far
        private Rectangle       PageRect            = new Rectangle(0,0,595,842); // target PDF page mase
        private bool            PageIsLandscape     = false;				// flag for output mode
        private Hashtable       eventTable          = new Hashtable();//new PDF events
        private IntPtr          aReference			= new IntPtr(0);            // reference device to use  for font metrics
        private Graphics        aCanvas				= null;                     // Graphics object to draw on
        private Metafile        aMetafile			= null;                     // Metafile used for aCanvas
        private Bitmap          aPageBitmap			= null;                     // Bitmap used for aCanvas under Mono
        private static readonly bool RunsOnMono = Type.GetType("Mono.Runtime") != null;
        private IntPtr          RefCanvasHDC		= new IntPtr(0);		// our own canvas if none provided		
        private bool            aCanvasUsed			= false;                // was the aCanvas accessed
        private string          FCurrentFile;                               // target file of the open PDF
        private string          aFileName;
        private System.IO.Stream FCurrentStream;                            // target stream of the open PDF
        private string          aInputFileName;
        private ePage           aSize               = ePage.DinA4;
        private bool            aLandscape          = false;
        private string          aInfoAuthor;
        private string          aInfoDate;
        private string          aInfoModDate;
        private string          aInfoCreator        = "wPDF 3 by EvteMex Gmbh";
        private int             aPDFAMode;
        private int             aCidFonts;
        private string          aInfoProducer;
        private string          aInfoTitle;
        private string          aInfoSubject;
        private string          aInfoKeywords;
        private string          aUserPassword;
        private string          aOwnerPassword;
        private bool            aAutoLaunch         = false;
        private eEncoding       aEncoding           = eEncoding.Binary;
        private eTextCompression aTextCompression   = eTextCompression.FastDeflate;
        private eThumbnails     aThumbnails         = eThumbnails.Color;
        private eFontMode       aFontMode           = eFontMode.UseTTF;
        private ePageMode       aPageMode           = ePageMode.Default;
        private eInputFileMode  aInputFileMode      = eInputFileMode.IgnoreInput;
        private eJPEGCompressMode aJPEGCompressMode = eJPEGCompressMode.NoJPEG;
        private eDevMode        aDevMode            = eDevMode.ClipRectSupport;
        private string          aMergeFieldStart;
        private string          aDebugPath;
        private ePDFOptions     aPDFOptions         = ePDFOptions.CreateAutoLinks;
        private ePDFEncryption  aPDFEncryption;
        private ePDFSecurity    aPDFSecurity;
        private System.IO.Stream aStream;
        private uint            sLicNum;
        private string          sLicCode;
        private string          sLicName;
        #endregion

        #region new pdf document events
		[Category("No active page"), Description("Triggered before a	pdf document is	opened")]
		public event PDFEventHandler BeforeBeginDoc		
		{
			add { eventTable["BeforeBeginDoc"] = (PDFEventHandler)eventTable["BeforeBeginDoc"] + value; }
			remove { eventTable["BeforeBeginDoc"] = (PDFEventHandler)eventTable["BeforeBeginDoc"] - value; }
		}
		
		[Category("No active page"), Description("Triggered after a pdf document was	opened")]
		public event PDFEventHandler AfterBeginDoc		
		{
			add { eventTable["AfterBeginDoc"] = (PDFEventHandler)eventTable["AfterBeginDoc"] + value; }
			remove { eventTable["AfterBeginDoc"] = (PDFEventHandler)eventTable["AfterBeginDoc"] - value; }
		}
		
		[Category("No active page"), Description("Triggered before the pdf document is closed")]
		public event PDFEventHandler BeforeEndDoc		
		{
			add { eventTable["BeforeEndDoc"] = (PDFEventHandler)eventTable["BeforeEndDoc"] + value; }
			remove { eventTable["BeforeEndDoc"] = (PDFEventHandler)eventTable["BeforeEndDoc"] - value; }
		}
		
		[Category("No active page"), Description("Triggered after the pdf document was closed")]
		public event PDFEventHandler AfterEndDoc		
		{
			add { eventTable["AfterEndDoc"] = (PDFEventHandler)eventTable["AfterEndDoc"] + value; }
			remove { eventTable["AfterEndDoc"] = (PDFEventHandler)eventTable["AfterEndDoc"] - value; }
		}
        #endregion
        #region new pdf page events

		[Category("No active page"), Description("Triggered before a	pdf page is started")]
		public event PDFEventHandler BeforeStartPage	
		{
			add { eventTable["BeforeStartPage"] = (PDFEventHandler)eventTable["BeforeStartPage"] + value; }
			remove { eventTable["BeforeStartPage"] = (PDFEventHandler)eventTable["BeforeStartPage"] - value; }
		}
		
		[Category("PDF page is open"), Description("Triggered after a pdf page	has been opened")]
		public event PDFEventHandler AfterStartPage		
		{
			add { eventTable["AfterStartPage"] = (PDFEventHandler)eventTable["AfterStartPage"] + value; }
			remove { eventTable["AfterStartPage"] = (PDFEventHandler)eventTable["AfterStartPage"] - value; }
		}
		
		[Category("PDF page is open"), Description("Triggered before the pdf is finalized")]
		public event PDFEventHandler BeforeEndPage		
		{
			add { eventTable["BeforeEndPage"] = (PDFEventHandler)eventTable["BeforeEndPage"] + value; }
			remove { eventTable["BeforeEndPage"] = (PDFEventHandler)eventTable["BeforeEndPage"] - value; }
		}
		
		[Category("No active page"), Description("Triggered after the pdf page has been closed")]
		public event PDFEventHandler AfterEndPage		
		{
			add { eventTable["AfterEndPage"] = (PDFEventHandler)eventTable["AfterEndPage"] + value; }
			remove { eventTable["AfterEndPage"] = (PDFEventHandler)eventTable["AfterEndPage"] - value; }
		}
        #endregion

        #region Events delegate handlers
        public delegate void  PDFEventHandler           (Object Sender);
        public delegate void  PDFMessageEventHandler    (Object Sender, int Number, string Name); 
		[Category("Information"), Description("OnMessage informs about added fonts.")]
		public event  PDFMessageEventHandler            OnMessage
		{
			add { eventTable["OnMessage"] = (PDFMessageEventHandler)eventTable["OnMessage"] + value; }
			remove { eventTable["OnMessage"] = (PDFMessageEventHandler)eventTable["OnMessage"] - value; }
		}
		[Category("Information"), Description("OnError informs about not fatal errors")]
		public event  PDFMessageEventHandler            OnError
		{
			add { eventTable["OnError"] = (PDFMessageEventHandler)eventTable["OnError"] + value; }
			remove { eventTable["OnError"] = (PDFMessageEventHandler)eventTable["OnError"] - value; }
		}
        public delegate void  PDFGetTextEventHandler    (Object Sender, string Name, StringBuilder Value);
		[Category("MailMerge"), Description("Triggered after the text MergeFieldStart was found")]
        public event  PDFGetTextEventHandler            OnGetText
		{
			add { eventTable["OnGetText"] = (PDFGetTextEventHandler)eventTable["OnGetText"] + value; }
			remove { eventTable["OnGetText"] = (PDFGetTextEventHandler)eventTable["OnGetText"] - value; }
		}
		public delegate void  PDFNamedEventHandler      (Object Sender, string Name); 
		//the unique event handle which will be called by various events
		[Category("Generic"), Description("Triggered for all 'No active page'	and 'PDF page is open' events")]
		public event  PDFNamedEventHandler              OnNamedEvent
		{
			add { eventTable["NamedEvent"] = (PDFNamedEventHandler)eventTable["NamedEvent"] + value; }
			remove { eventTable["NamedEvent"] = (PDFNamedEventHandler)eventTable["NamedEvent"] - value; }
		}
		

        //called by DoMessage
        internal void CallEvent(string Name)   
        {
            // The generic named event always runs before the specific handler for the same name.
            if (eventTable["NamedEvent"]!=null) 
                (eventTable["NamedEvent"] as PDFNamedEventHandler)(this, Name);
            
            if (eventTable[Name]!=null) 
                (eventTable[Name] as PDFEventHandler)(this);
        }
        #endregion

		
        #region public basic properties
        [Description("Filename of new PDF file if not specified	in BeginDoc()")]
        [Category("Standard"), DefaultValue(null)]
        public string FileName	
		{
			get { return aFileName;} 
            set 
            {
			    aFileName = value;
                // The value is stored before the check, so setting it while a document is open
                // still changes the stored value even though an exception is thrown.
                CheckIfClosed();
            }
		}

        [Category("Standard"),DefaultValue(false)]
        [Description("Opens new	PDF file after creation")]
        public bool AutoLaunch	
		{
			get {return aAutoLaunch;} 
			set {aAutoLaunch = value;}
		}
        #endregion

        #region Properties (global/engine)


        [Category("PDF Options"),DefaultValue(eEncoding.Binary)]
        public eEncoding Encoding	
		{	
			get {return aEncoding;} 
			set 
            {
			    aEncoding = value;
                // SetIProp only forwards the value while an engine instance exists; otherwise
                // BeginDoc applies the stored value through SetAllProps.
                SetIProp(wPDFDefines.eIntProps.Encoding, Convert.ToInt32(value));
            }
		}

        [Category("PDF Options"), DefaultValue(eThumbnails.Monochrome)]
		public eThumbnails Thumbnails
		{
			get {return aThumbnails;} 
			set 
            {
			    aThumbnails = value;
			    SetIProp(wPDFDefines.eIntProps.Thumbnails, Convert.ToInt32(value));
            }
		}

        [Category("PDF Options"),DefaultValue(eFontMode.UseTTF)]
        public eFontMode FontMode	
		{
			get {return aFontMode;} 
			set 
            {
				aFontMode = value;
				SetIProp(wPDFDefines.eIntProps.FontMode,Convert.ToInt32(value));
            }
		}

		[Category("PDF Options"),DefaultValue(ePageMode.Default)]
        public ePageMode PageMode	
		{
			get {return aPageMode;} 
			set 
            {
				aPageMode = value;
				SetIProp(wPDFDefines.eIntProps.PageMode,Convert.ToInt32(value));
            }
		}
		
		[Category("PDF Options"),DefaultValue(eJPEGCompressMode.NoJPEG)]
        public eJPEGCompressMode JPEGCompressMode	
		{
			get {return aJPEGCompressMode;} 
			set 
            {
			    aJPEGCompressMode = value;
			    SetIProp(wPDFDefines.eIntProps.JPEGCompress,Convert.ToInt32(value));
            }
		}

        [Category("PDF Options"), DefaultValue(eTextCompression.FastDeflate)]
        public eTextCompression TextCompression	
		{
			get {return aTextCompression;} 
			set 
            {
                aTextCompression = value;
                SetIProp(wPDFDefines.eIntProps.TextCompression, Convert.ToInt32(value));
            }
		}

		[Category("PDF Options"),DefaultValue(0)]
		public int CidFonts 
		{
			get {return aCidFonts;} 
			set 
            {
                aCidFonts = value;
                SetIProp(wPDFDefines.eIntProps.CIDFONTMODE,aCidFonts);
            }
		}

		[Category("PDF Options"),DefaultValue(0)]
		public int PDFAMode 
		{
			get { return aPDFAMode;}
			set 
            {
                aPDFAMode = value;
                SetIProp(wPDFDefines.eIntProps.PDFAMODE,aPDFAMode);
            }
		}
        #endregion
        #region Properties (global/PDF modify)

        [Category("PDF Read Options"), DefaultValue(eInputFileMode.IgnoreInput)]
		public eInputFileMode InputFileMode	
		{
			get { return aInputFileMode;} 
			set 
            {
			    aInputFileMode = value;
                CheckIfClosed();
            }
        }

		[Category("PDF Read Options"),DefaultValue(null)]
        public string InputFileName	
		{
            set 
            {
			    aInputFileName = value;
                CheckIfClosed();
            }

			get {return aInputFileName;}
        }
        #endregion

        #region Properties (extra)

        [Category("Extra Options"),DefaultValue(eDevMode.Empty)]
        public eDevMode PDFMode 
		{
			get {return aDevMode;}
			set 
            {
			    aDevMode = value;
			    SetIProp(wPDFDefines.eIntProps.DevModes, Convert.ToInt32(value));
            }
		}

        [Category("Extra Options"),DefaultValue(ePDFOptions.Empty)]
        public ePDFOptions PDFOptions 
		{
			get {return aPDFOptions;} 
			set 
            {
                aPDFOptions = value;
                SetIProp(wPDFDefines.eIntProps.PDFOptions, Convert.ToInt32(aPDFOptions));
            }
		}

        [Category("Extra Options"),DefaultValue(null)]
        [Description("Trigger event OnGetText when this	string is found.")]
        public string MergeFieldStart 
		{
            set 
            {
                aMergeFieldStart = value;
                SetSProp(wPDFDefines.eStringProps.MergeFieldStart, aMergeFieldStart);
            }

            get {return aMergeFieldStart;}
        }

        [Category("Extra Options"),DefaultValue(null)]
        [Description("If a path has been provided any EMF data sent to the engine will be written into a file.")]
        public string DebugPath	
		{
            set 
            {
                aDebugPath = value;
                SetSProp(wPDFDefines.eStringProps.DebugPath, aDebugPath);
            }

            get {return aDebugPath;}
		}
        #endregion

        #region Properties (No active page)
		
        [Category("Default"),DefaultValue(ePage.DinA4)]
		public ePage DefaultSize 
		{
			get {return aSize;} 
			set {aSize = value;}
		}
		
        [Category("Default"), DefaultValue(false)]
        [Description("Orientation of PDF page if not specified in StartPage()")]
        public bool DefaultLandscape	
		{
			get {return aLandscape;} 
			set {aLandscape = value;}
		}

        [Category("Security"), DefaultValue(ePDFEncryption.Empty)]
        public ePDFEncryption PDFEncryption 
		{
			get {return aPDFEncryption;} 
			set 
            {
                aPDFEncryption = value;
                CheckIfClosed();
            }
		}

        [Category("Security"), DefaultValue(ePDFSecurity.Std40bit)]
		public ePDFSecurity PDFSecurity 
		{
			get {return aPDFSecurity;} 
			set 
            {
                aPDFSecurity = value;
                CheckIfClosed();
            }
		}

		[Category("Security"),DefaultValue(null)]
        public string UserPassword	
		{
			set
            {
                aUserPassword = value;
                CheckIfClosed();
            }

			get {return aUserPassword;}
        }

        [Category("Security"),DefaultValue(null)]
        public string OwnerPassword	
		{
			set 
            {
                aOwnerPassword = value;
                CheckIfClosed();
            }

            get {return aOwnerPassword;}
        }

        [Category("Info"),DefaultValue(null)]
        [Description("Modify author entry in PDF document information ")]
        public string InfoAuthor	
		{
			set 
            {
                aInfoAuthor = value;
                CheckIfClosed();
            }

			get {return aInfoAuthor;}
		}

		
		[Category("Info"),DefaultValue(null)]
        [Description("Modify date entry in PDF	document information ")]
        public string InfoDate	
		{
			set 
            {
                aInfoDate = value;
                CheckIfClosed();
            }

            get {return aInfoDate;}
        }

		[Category("Info"),DefaultValue(null)]
        [Description("Modify modification date	entry in PDF document information ")]
        public string InfoModDate	
		{
			set 
            {
                aInfoModDate = value;
                CheckIfClosed();
            }

			get {return aInfoModDate;}
		}

        [Category("Info")]
        [Description("This entry in PDF document information cannot be	changed.")]
        public string InfoCreator	
		{
			get {return aInfoCreator;}
		}

        [Category("Info"),DefaultValue(null)]
        [Description("Modify producer entry in	PDF document information ")]
        public string InfoProducer
		{
			set 
            {
                aInfoProducer = value;
                CheckIfClosed();
            }

			get {return aInfoProducer;}
		}
		
        [Category("Info"),DefaultValue(null)]
        [Description("Modify title entry in PDF document information ")]
        public string InfoTitle
		{
			set 
            {
                aInfoTitle = value;
                CheckIfClosed();
            }

			get {return aInfoTitle;}
		}

		
        [Category("Info"),DefaultValue(null)]
        [Description("Modify subject entry in PDF document information	")]
        public string InfoSubject
		{
			set 
            {
                aInfoSubject = value;
                CheckIfClosed();
            }

			get {return aInfoSubject;}
		}

        [Category("Info"),DefaultValue(null)]
        [Description("Modify keyword entry in PDF document information	")]
        public string InfoKeywords
		{
			set 
            {
                aInfoKeywords = value;
                CheckIfClosed();
            }

			get {return aInfoKeywords;}
		}
        #endregion

        #region public extended properties

        //
        // ========================================================
        //
        [Browsable(false)]
        public Graphics Canvas
        {
            get
            {
                // Reading Canvas needs an open page; the metafile is created on first access and
                // the page is flagged as drawn on.
                CheckForPage();
                NeedGraphic();
                aCanvasUsed = true;
                return aCanvas;
            }
        }
        #endregion

        #region internal properties
        [Browsable(false)]
        [DefaultValue(null)]
        public System.IO.Stream Stream
        {
            set {aStream = value;}
            get {return aStream;}
        }


        [Browsable(false)]
        internal IntPtr Reference
		{
            set {aReference = value;}
			get 
			{
			    // Without a device set through SetReferenceHDC, the screen device context from the
			    // constructor is used for font metrics.
			    if (aReference.ToInt32() == 0)
			        return RefCanvasHDC;
			    else
			        return aReference;
			}
		}

        // ========================================================
        /// <summary>
        /// Sets the HDC who will be used for font and device metrics; the device must be 
        /// alive during the lifetime of PDFControl.
        /// </summary>
        /// <param name="HDC">Device context handle (e.g. from Canvas.GetHDC())</param>
        public void SetReferenceHDC(IntPtr HDC)
        {
            aReference = HDC;
        }
		
		private float curr_x = 0;
		private float reset_y = 0;
		private float reset_x = 0;
		private float curr_y = 0;

		/// <summary>
		/// internal startup
		/// </summary>
        protected virtual void Init()
		{
            wPDFWrap = new wPDFControlWrap();
		}

		/// <summary>
		/// internally used
		/// </summary>
        protected virtual void InitEngine()
        {
            wPDFWrap.SetLicenseKey(sLicNum, sLicName, sLicCode);
        }
        #endregion

        #region "Constructor & destructor"
        /// <summary>
		/// basic constructor
		/// </summary>
		public PDFControl()
		{
			aFontMan = new FontManager();
			aTextFrame = new TextFrameManager();

			pdf_env  = 0;
			pdf_is_open = 0;
            page_is_open = false;
            pdf_page_count = 0;
            aMetafile = null;
            aCanvas = null;

            Init();
		    // A screen device context is kept for the whole lifetime of the control as the
		    // fallback reference device, and released in Dispose.
		    RefCanvasHDC = wWindowsWrap.GetDC(new IntPtr(0));
		    // Registering the control lets static engine callbacks find it by its engine id.
		    CallBackHandler.AddPDFControl(this);
		}


        /// <summary>
		/// basic destructor
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		    // The canvas and metafile are released before the engine is finalised, because they
		    // depend on the reference device context released below.
		    EndGraphic();
			if (pdf_env != 0)
			{
				//make sure no pdf is left open -  possibly data loss
				lock (SyncRoot)
				{
					// Finalising the engine discards a document that is still open, so data
					// written without EndDoc may be lost.
					wPDFWrap.FinalizeEngine(pdf_env);
					pdf_env = 0;
				}
			}
			// Unregistering stops engine callbacks from being routed to this disposed control.
			CallBackHandler.RemovePDFControl(this);
		
		    if (RefCanvasHDC.ToInt32()!=0)
		    {
		        // The screen device context taken in the constructor is released, because GetDC(0)
		        // handles must be returned.
		        wWindowsWrap.ReleaseDC(new IntPtr(0),RefCanvasHDC);
                RefCanvasHDC = new IntPtr(0);
            }

			base.Dispose(disposing);
		}
		#endregion

        #region internal support functions
        internal void SetAllProps()
        {
            SetIProp(wPDFDefines.eIntProps.Encoding, Convert.ToInt32(aEncoding));
            SetIProp(wPDFDefines.eIntProps.Thumbnails, Convert.ToInt32(aThumbnails));
            SetIProp(wPDFDefines.eIntProps.FontMode, Convert.ToInt32(aFontMode));
            SetIProp(wPDFDefines.eIntProps.PageMode, Convert.ToInt32(aPageMode));
            SetIProp(wPDFDefines.eIntProps.JPEGCompress, Convert.ToInt32(aJPEGCompressMode));
            SetIProp(wPDFDefines.eIntProps.TextCompression, Convert.ToInt32(aTextCompression));

            SetIProp(wPDFDefines.eIntProps.InputFileMode, Convert.ToInt32(aInputFileMode));
            SetSProp(wPDFDefines.eStringProps.InputFile, aInputFileName);
            SetIProp(wPDFDefines.eIntProps.DevModes, Convert.ToInt32(aDevMode));
            SetIProp(wPDFDefines.eIntProps.PDFOptions, Convert.ToInt32(aPDFOptions));
            SetIProp(wPDFDefines.eIntProps.Encryption, Convert.ToInt32(aPDFEncryption));
            SetIProp(wPDFDefines.eIntProps.Security, Convert.ToInt32(aPDFSecurity));
            SetSProp(wPDFDefines.eStringProps.Author, aInfoAuthor);
            SetSProp(wPDFDefines.eStringProps.Date, aInfoDate);
            SetSProp(wPDFDefines.eStringProps.ModDate, aInfoModDate);
            SetSProp(wPDFDefines.eStringProps.Producer, aInfoProducer);
            SetSProp(wPDFDefines.eStringProps.Title, aInfoTitle);
            SetSProp(wPDFDefines.eStringProps.Subject, aInfoSubject);
            SetSProp(wPDFDefines.eStringProps.Keywords, aInfoKeywords);
            SetSProp(wPDFDefines.eStringProps.MergeFieldStart, aMergeFieldStart);
            SetSProp(wPDFDefines.eStringProps.DebugPath, aDebugPath);
            SetSProp(wPDFDefines.eStringProps.UserPassword, aUserPassword);
            SetSProp(wPDFDefines.eStringProps.OwnerPassword, aOwnerPassword);
        }
        private void CheckIfClosed()
        {
            if (pdf_is_open>0)
                throw new PDFOpenException("operation	not possible after BeginDoc()");
        }
        private void CheckIfOpen()
        {
            if (pdf_is_open<=0) //must be open before
                throw new PDFNoPageException("PDF file has not been not opened - please use BeginDoc");
        }

        private void CheckForPage()
        {
            if (!(pdf_is_open>0 && page_is_open))
                throw new PDFNoPageException("page has not been not	created	- please use StartPage");
        }

        private void SetSProp(wPDFDefines.eStringProps Name, string Value)
        {
            if (pdf_env != 0)
                wPDFWrap.SetSProp(pdf_env, Convert.ToInt32(Name), Value);
        }
        private void SetIProp(wPDFDefines.eIntProps Name, int Value)
        {
            if (pdf_env!=0)
                wPDFWrap.SetIProp(pdf_env, Convert.ToInt32(Name),Value);
        }

	
		/// <summary>
        /// set a customization string property -  use only to ignore bugs 
		/// </summary>
        /// <remarks>use with caution; see also SetIProp</remarks>
        /// <param name="Name">WPDF_PDFSPROP_*</param>
        /// <param name="Value">any value</param>
        public void SetSProp(int Name, string Value)
		{
			if (pdf_env!=0)
                wPDFWrap.SetSProp(pdf_env, Name, Value);
		}
		
		/// <summary>
        /// set a customization integer property - use only to ignore bugs 
		/// </summary>
        /// <remarks>use with caution; see also SetSProp</remarks>
        /// Name: WPDF_PDFIPROP_*
		/// <param name="Name"></param>
		/// <param name="Value"></param>
        public void SetIProp(int Name, int Value)
		{
			if (pdf_env!=0)
                wPDFWrap.SetIProp(pdf_env, Name, Value);
		}

        private void SetCallback(wPDFDefines.eCallbackProps Name, CallBack Value)
        {
            if (pdf_env != 0)
                wPDFWrap.SetCallback(pdf_env, Convert.ToInt32(Name), Value);
        }



        internal void DoStreamOpen(string filename)
        {
        }

        internal void DoStreamClose(string filename)
        {
            if (FCurrentStream!=null)
                FCurrentStream.Flush();
		}

		/// <summary>
		/// internally used
		/// </summary>
        internal void DoStreamWrite(byte[] buffer)
        {
            if (FCurrentStream!=null)
                FCurrentStream.Write(buffer, 0, buffer.Length);
        }

        internal void DoError(int number, string Msg)
        {
            if (eventTable["OnError"] != null)
                (eventTable["OnError"] as PDFMessageEventHandler)(this, number, Msg);
        }

        internal void DoMessage(int number, string Msg)
        {
            if (eventTable["OnMessage"] != null)
                (eventTable["OnMessage"] as PDFMessageEventHandler)(this, number, Msg);
        }

        internal void DoGetText(string Fieldname)
        {
            StringBuilder aText;

            if (eventTable["OnGetText"] != null)
            {
                // The builder starts out holding the field name, and the engine gets new contents
                // only when a handler changed that text.
                aText = new StringBuilder(Fieldname);
                (eventTable["OnGetText"] as PDFGetTextEventHandler)(this, Fieldname, aText);
                // StringBuilder.Equals with a string argument compares object references, not
                // text.
                if (!aText.Equals(Fieldname))
                    SetSProp(wPDFDefines.eStringProps.MergeFieldContents, aText.ToString());
            }
        }

        /// <summary>
        /// set your license information
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Number"></param>
        /// <param name="Code"></param>
        /// <returns></returns>
        [Description("Use this function	to set your license information")]
        public bool SetLicense(string Name, string Code, uint Number)
        {
            // The license is also stored so InitEngine can apply it again to any engine instance
            // created later.
            CheckIfClosed();

            // ok - we need to still save the results in case a new DLL is loaded
            wPDFWrap.SetLicenseKey(Number, Name, Code);
            sLicNum = Number;
            sLicCode = Code;
            sLicName = Name;

            return true;
		}
        #endregion

        //
        // global intialization properties which MUST be set before opening any file
        // =============================================================================
        //
        #region   public global properties helper
        /// <summary>
        /// Use this function to provide a debug directory to store an EMF file for each page
        /// </summary>
        [Description("Use this function	to provide a debug directory to store an EMF file for each page")]
		public void SetDebugPath(string Directory)
		{
            SetSProp(wPDFDefines.eStringProps.DebugPath, Directory);
		}
        #endregion

        #region Open/Close PDF Document
        /// <summary>
        /// open a new PDF file using default options and output file
        /// </summary>
        [Description("Use this function	to start a new PDF file	using the filename set in property FileName")]
        public bool BeginDoc()
        {
            return BeginDoc(aFileName, aStream);
        }
        /// <summary>
        /// open in memory PDF in
        /// </summary>
        /// <remarks>use the Result[Buffer] property to read the Buffer. This funciton
        /// changes the value of events OnStreamOpen, OnStreamWrite, OnStreamClose.</remarks>
        [Description("Use this function	to start a new PDF which should be retrieved using Result or ResultBuffer")]
        public bool BeginDocMem()
        {
            return BeginDoc("memory", null);
        }
        /// <summary>
        /// open a new PDF file
        /// </summary>
        /// <param name="FileName">  
        /// target filename, if the filename is the string "memory" a memory PDF will be created;
        /// if not overwritten with FileName, the default file name (if any) is used
        /// </param>
        [Description("Use this function	to start a new PDF file	using give filename")]
        public bool BeginDoc(string FileName)
        {
            return BeginDoc(FileName, null);
        }
        /// <summary>
        /// open a new PDF file
        /// </summary>
        /// <param name="OutStream">
        /// optional output stream or null/empty to use a file as defined in FileName
        /// </param>
        [Description("Use this function	to start a new PDF stream (not a file)")]
        public bool BeginDoc(System.IO.Stream OutStream)
        {
            return BeginDoc("", OutStream);
        }
        /// <summary>
        /// internally used
        /// </summary>
        [Description("internally used")]
        internal bool BeginDoc(string FileName, System.IO.Stream OutStream)
        {
            NeedEngine();
            if (pdf_env == 0)
                return false;
            
            // pdf_is_open is a nesting counter: only the first BeginDoc opens the engine document,
            // and later calls only increment it so that matching EndDoc calls are needed before
            // the file is closed.
            if (pdf_is_open == 0)
            {
                //instance has pdf_is_open == 0 - so need to open it
                FCurrentFile = FileName;
                FCurrentStream = OutStream;

                // The stored properties are pushed to the engine here because the property setters
                // only forward values while an engine instance exists, and the engine may have
                // been created just now by NeedEngine.
                SetAllProps();

                //make sure we start with no open pages
                page_is_open = false;
                pdf_page_count = 0;
				EndGraphic();

                reset_x = 0;
                reset_y = 0;

                //make sure we started the PDF with success
                if (wPDFWrap.BeginDoc(pdf_env, FileName,FCurrentStream!=null))
                {
                    pdf_is_open++;
                }
            }
            else
            {
                //if we are already open then increment the counter
                pdf_is_open++;
            }
            // Returns false when the engine refused to open the document, because the counter then
            // stays at zero.
            return (pdf_is_open>0);
        }

		/// <summary>
		/// EndDoc closes a PDF file which has been opened with BeginDoc
		/// </summary>
		[Description("EndDoc closes a PDF file which has been opened with BeginDoc")]
        public void EndDoc()
        {
            NeedEngine();
            if ((pdf_env != 0) && (pdf_is_open > 0))
            {
                //close page if one was left open, while EndPage still sees the document open
                if ((pdf_is_open == 1) && page_is_open)
                    EndPage();

                //decrement the nesting level
                pdf_is_open--;

                //close PDF file if we are no longer nested
                if (pdf_is_open == 0)
                {
                    // close the PDF
                    wPDFWrap.EndDoc(pdf_env);
                    // The stream reference is dropped so later write callbacks from the engine
                    // cannot reach a stream that belonged to the finished document.
                    FCurrentStream = null;

                    // check whether need to open it
                    if (aAutoLaunch && (FCurrentFile != ""))
                    {
                        IntPtr Instance = new IntPtr(0);
                        wWindowsWrap.ShellExecute(Instance, "open", FCurrentFile, "", "", 1);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// start a new PDF page
        /// </summary>
        [Description("StartPage	starts a new page in a PDF file	opened with BeginDoc. Y	and Y are measured pt, this is 1 inch /	72")]
        public bool StartPage(int w, int h, bool landscape)
        {
            CheckIfOpen();
            if ((pdf_env != 0) && (pdf_is_open > 0))
            {
                // close previous page since if not it will be lost
                if (page_is_open)
                    EndPage();

                CallEvent("BeforeStartPage");

                // A zero or negative size falls back to the size of the previous page, which
                // starts as 595 x 842 pt.
                if (w <= 0) w = PageRect.Width;
                if (h <= 0) h = PageRect.Height;

                // Landscape is passed to the engine as a rotation of 90 degrees, not by swapping
                // width and height.
                wPDFWrap.StartPage(pdf_env, w,h,landscape?90:0);
                pdf_page_count++;
                PageRect.Width = w;
                PageRect.Height = h;
                PageIsLandscape = landscape;

                //mark that the page is open now - all following successcall are
                //to be considered to be within this page
                page_is_open = true;
                // Each new page restarts the TextOut position at the last position set by
                // TextOut(string,x,y).
                curr_x = reset_x;
                curr_y = reset_y;
                // A fresh metafile canvas is created for every page, so drawing on Canvas never
                // spills over into the next page.
                StartGraphic();
            }
            return page_is_open;
        }

		/// <summary>
		/// start a new page with size such that the image matches
		/// </summary>
		/// <param name="image">the image to match</param>
		/// <param name="ZoomValue">zoom mode e.g. 100 for 100%</param>
		/// <returns>success</returns>
		[Description("Starts a page to make that image exactly fit. You	can sepcify a zooming value")]
		public bool StartPage(Image image, int ZoomValue)
		{
			if (ZoomValue == 0)
				ZoomValue = 100;
			
			//Note: Metafils are scaled to 1/100 mm instead of pixel
			if (image is Metafile)
			{
				// Metafile PhysicalDimension is in 1/100 mm, so dividing by 100 gives mm, and 2540
				// converts to 1/100 inch before scaling to 72 pt per inch; for example 21000 units
				// (210 mm) at zoom 100 gives 21000/100*100/2540*72, about 595 pt.
				return StartPage((int)(image.PhysicalDimension.Width/100f  * ZoomValue/ 2540f * 72f), 
								(int)(image.PhysicalDimension.Height/100f* ZoomValue/ 2540f * 72f), 
								false);
			}
			else
			{
				// For bitmaps PhysicalDimension is in pixels*100/dpi style units, so this uses the
				// image resolution instead of the fixed 2540 factor; ZoomValue 100 keeps the
				// physical size, and 50 halves the page.
				return StartPage((int)(image.PhysicalDimension.Width/100f  * ZoomValue*72f / image.HorizontalResolution), 
								(int)(image.PhysicalDimension.Height/100f* ZoomValue*72f / image.VerticalResolution), 
								false);
			}
		}

		/// <summary>
		/// start a new PDF watermark having a name
		/// </summary>
		[Description("Starts a watermark with a	certain	page size and name")]
		public bool StartWatermark(string Name, int w, int h)
		{
			CheckIfOpen();
			if ((pdf_env != 0) && (pdf_is_open > 0))
			{
				// close previous page since if not it will be lost
				if (page_is_open)
					EndPage();
				// Watermarks share the page machinery: they set page_is_open and are closed by
				// EndPage, via EndWatermark.
				wPDFWrap.StartWatermark(pdf_env,Name,w,h);
                PageRect.Width = w;
                PageRect.Height = h;

				//mark that the page is open now - all following successcall are
				//to be considered to be within this page
				page_is_open = true;
				StartGraphic();
				curr_x = reset_x;
				curr_y = reset_y;
			}
			return page_is_open;
		}
		#region StartPage/StartWatermark

		/// <summary>
		/// start a new PDF page with a predefined page format
		/// </summary>
		[Description("Starts a page with a certain page	format")]
        public bool StartPage(ePage format, bool landscape)
        {
            int w = 595;
            int h = 842;
            //set the default format
            switch (format)
            {
                case ePage.Letter:
                    w = 612;
                    h = 792;
                    break;
                case ePage.Legal:
                    w = 612;
                    h = 1008;
                    break;
                case ePage.Executive:
                    w = 522;
                    h = 756;
                    break;
                case ePage.DinA3:
                    w = 842;
                    h = 1190;
                    break;
                case ePage.DinA4:
                    w = 595;
                    h = 842;
                    break;
                case ePage.DinA5:
                    w = 419;
                    h = 595;
                    break;
                case ePage.DinA6:
                    w = 297;
                    h = 419;
                    break;
            }
            return StartPage(w, h, landscape);
        }
        /// <summary>
        /// start a new PDF page using the DefaultPageSize
        /// </summary>
        [Description("Starts a page using the DefaultPageSize")]
        public bool StartPage()
        {
            return StartPage(aSize, aLandscape);
        }
		/// <summary>
		/// start a new PDF watermark having a name and a certain page size
		/// </summary>
		[Description("Starts a watermark with a	certain	page format and	name")]
        public bool StartWatermark(string Name, ePage format)
        {
            int w = 595;
            int h = 842;
            //set the default format
            switch (format)
            {
                case ePage.Letter:
                    w = 612;
                    h = 792;
                    break;
                case ePage.Legal:
                    w = 612;
                    h = 1008;
                    break;
                case ePage.Executive:
                    w = 522;
                    h = 756;
                    break;
                case ePage.DinA3:
                    w = 842;
                    h = 1190;
                    break;
                case ePage.DinA4:
                    w = 595;
                    h = 842;
                    break;
                case ePage.DinA5:
                    w = 419;
                    h = 595;
                    break;
                case ePage.DinA6:
                    w = 297;
                    h = 419;
                    break;
            }
            return StartWatermark(Name, w, h);
        }
		/// <summary>
        /// start a new PDF watermark having a name and using the DefaultPageSize
        /// </summary>
        [Description("Starts a watermark with the DafaultPageSize and a	certain	name")]
        public bool StartWatermark(string Name)
        {
            return StartWatermark(Name, aSize);
        }
		/// <summary>
		/// draw watermark
		/// </summary>
		[Description("Draws a watermark	with a certain name.")]
		public void DrawWatermark(string Name)
		{
			DrawWatermark(Name,0);
		}

		/// <summary>
		/// draw watermark
		/// </summary>
		[Description("Draws a watermark	with a certain name and	rotation as 0-90-180")]
        public void DrawWatermark(string Name, int Rotation)
        {
            if ((pdf_env != 0) && (pdf_is_open > 0) && page_is_open)
            {
                wPDFWrap.DrawWatermark(pdf_env, Name, Rotation);
            }
        }
		/// <summary>
		/// close watermark
		/// </summary>
		[Description("Closes a PDF watermark and writes	it")]
		public void EndWatermark()
		{
			// A watermark is finished exactly like a page, so the Canvas contents are transferred
			// into the watermark.
			EndPage();
        }
        #endregion

        /// <summary>
        /// transfer the drawing done on the Canvas into the current PDF page
        /// </summary>
        public void CloseCanvas()
        {
            if (page_is_open && aCanvasUsed && (aCanvas != null) && (aPageBitmap != null))
            {
                // Under Mono the page bitmap goes to the engine as JPEG, the way DrawImage passes
                // JPEG images.
                aCanvas.Flush();
                aCanvas.Dispose();
                aCanvas = null;
                MemoryStream ms = new MemoryStream();
                aPageBitmap.Save(ms, ImageFormat.Jpeg);
                wPDFWrap.DrawJPEG(pdf_env, 0, 0, PageRect.Width, PageRect.Height, aPageBitmap.Width, aPageBitmap.Height, ms.GetBuffer(), (int)ms.Length);
                aCanvasUsed = false;
                aPageBitmap.Dispose();
                aPageBitmap = null;
            }
            // The metafile is played into the page only when Canvas was touched; otherwise the
            // empty canvas and metafile are just released.
            else if (page_is_open && aCanvasUsed && (aCanvas != null))
            {
                // The resolution must be read before the Graphics object is disposed, and the
                // Graphics must be disposed before the metafile handle can be taken, because the
                // metafile is only complete once recording ends.
                int xres = (int)aCanvas.DpiX;
                int yres = (int)aCanvas.DpiY;
                aCanvas.Flush();
                aCanvas.Dispose();
                aCanvas = null;

                IntPtr hemf = aMetafile.GetHenhmetafile();
                // Engine integer property 21 is switched on only around DrawMetafile and switched
                // off again right after, so the mode does not affect later drawing.
                wPDFWrap.SetIProp(pdf_env, 21, 1);
                wPDFWrap.DrawMetafile(pdf_env, hemf, 0, 0, PageRect.Width, PageRect.Height, xres, yres);
                wPDFWrap.SetIProp(pdf_env, 21, 0);
                // GetHenhmetafile hands out a handle that the caller owns, so it is deleted here
                // after the engine used it.
                wWindowsWrap.DeleteEnhMetaFile(hemf);
                aCanvasUsed = false;
                aMetafile.Dispose();
                aMetafile = null;
            }
            else
            {
                if (aCanvas != null)
                {
                    aCanvas.Flush();
                    aCanvas.Dispose();
                    aCanvas = null;
                }
                if (aMetafile != null)
                {
                    aMetafile.Dispose();
                    aMetafile = null;
                }
                if (aPageBitmap != null)
                {
                    aPageBitmap.Dispose();
                    aPageBitmap = null;
                }
            }
        }

        /// <summary>
        /// close current PDF page
        /// </summary>
        [Description("Closes a PDF page	and writes it")]
        public void EndPage()
        {
            if ((pdf_env != 0) && (pdf_is_open > 0) && page_is_open)
            {
                // BeforeEndPage fires while the page and Canvas are still open, so handlers can
                // still draw on it.
                CallEvent("BeforeEndPage");
                // The Canvas must be written into the page before the engine page is ended,
                // otherwise that drawing is lost.
                CloseCanvas();
                EndGraphic();
                wPDFWrap.EndPage(pdf_env);
                page_is_open = false;
                CallEvent("AfterEndPage");
            }
        }

        public int InputPageCount()
        {
            return Command((int)wPDFDefines.eCommands.GetInputPageCount);
        }

        public bool InputPageSize(int number, ref int w, ref int h)
        {
            int r = Command((int)wPDFDefines.eCommands.GetInputPageSize, number);
            if (r == 0)
                return false;

            // The engine packs both page dimensions into one integer as w*10000+h, so a result of
            // 5950842 gives w=595 and h=842; a result of zero means the page size could not be
            // read and w and h are left unchanged.
            w = r / 10000;
            h = r % 10000;

            return true;
        }
        #region "DrawImage and related"
        /// <summary>
        /// draw PDF, BMP, GIF, TIFF, JPEG to fill current page
        /// </summary>
        /// <param name="FileName">filename or url of image</param>
        /// <returns>operation status is successfull</returns>
		public int DrawImage(string FileName)
		{
			using (Image AnyImage = Image.FromFile(FileName))
			{
				return DrawImage(AnyImage,0,0,0,0,100);
			}
		}
		/// <summary>
		/// draw PDF, BMP, GIF, TIFF, JPEG to fill current page
		/// </summary>
		/// <param name="FileName">filename or url of image</param>
		/// <param name="ZoomValue">optional ZoomValue (e.g. 100 for dit=1:1)</param>
		/// <returns>operation status is successfull</returns>
		public int DrawImage(string FileName, int ZoomValue)
		{
			Image AnyImage = Image.FromFile(FileName);
			try
			{
				if (!page_is_open && AnyImage is Metafile)
				{
					DrawMetafile(AnyImage as Metafile,0,0);
					return 0;
				}
				return DrawImage(AnyImage,0,0,0,0,ZoomValue);
			}
			finally
			{
				if (AnyImage!=null)
					AnyImage.Dispose();
			}
		}

		/// <summary>
		/// draw PDF, BMP, GIF, TIFF, JPEG to fill dest dimensions
		/// </summary>
		/// <param name="FileName">filename or url of image</param>
		/// <param name="Rect">destination rectangle in PDF</param>
		/// <returns>operation status is successfull</returns>
		public int DrawImage(string FileName, int x, int y, int w,  int h)
		{
			using (Image AnyImage = Image.FromFile(FileName))
			{
				return DrawImage(AnyImage, x, y, w, h, 0);
			}
		}

		/// <summary>
		/// draw .Net image type to fill current page
		/// </summary>
		/// <param name="image">System.Drawing.Image</param>
		/// <returns>operation status is successfull</returns>
		public int DrawImage(Image image)
		{
			return DrawImage(image, 0,0,0,0,0);
		}

		/// <summary>
		/// draw .Net image type to fill current page with a given zoom
		/// </summary>
		/// <param name="image">System.Drawing.Image</param>
		/// <param name="ZoomValue">optional ZoomValue (e.g. 100 for dit=1:1)</param>
		/// <returns>operation status is successfull</returns>
		public int DrawImage(Image image, int ZoomValue)
		{
			return DrawImage(image, 0,0,0,0,ZoomValue);
		}

		/// <summary>
		/// draw .Net image to a certain location in the page
		/// </summary>
		/// <param name="image">System.Drawing.Image</param>
		/// <param name="x">distance from left in pt</param>
		/// <param name="y">distance from top in pt</param>
		/// <param name="w">width of image in pt</param>
		/// <param name="h">height of image in pt</param>
		/// <returns>operation status is successfull</returns>
		public int DrawImage(Image image, int x, int y, int w, int h)
		{
			return DrawImage(image, x, y, w, h, 0);
		}

        //
        //Machine Independent metafile
        //
        /// <summary>
        /// draw a metafile to fill the current PDF page or new page
        /// </summary>
        [Description("Draws a metafile to fill the page")]
		public void DrawMetafile(Metafile metafile, int xres, int yres)	
		{
            CheckIfOpen();
			if ((pdf_env != 0) && (pdf_is_open > 0))
			{
                // When no page is open, a page sized to the metafile at 100% is opened and closed
                // around the drawing.
                bool b = !page_is_open; // check if we should restore/set page status                
                if (b)
                    StartPage(metafile,100);

                IntPtr hemf = metafile.GetHenhmetafile();
                try
                {
                    wPDFWrap.SetIProp(pdf_env, 21, 1); // Engine.Param[ParamPlayEngineMetafileMode]  = true;
                    wPDFWrap.DrawMetafile(pdf_env, hemf, 0, 0, PageRect.Width, PageRect.Height, xres, yres);
                    wPDFWrap.SetIProp(pdf_env, 21, 0); // Engine.Param[ParamPlayEngineMetafileMode]  = false;
                }  // reset engine imaging and close the PDF page if required
                finally
                {
                    wWindowsWrap.DeleteEnhMetaFile(hemf);
                    // When drawing into an existing page, the MetafileEscape command is sent
                    // instead of ending the page.
                    if (b) EndPage(); else Command((int)wPDFDefines.eCommands.MetafileEscape);
                }
            }
		}

        /// <summary>
        /// draw a metafile to fill the current PDF page or new page
        /// </summary>
        /// <remarks>resolution assumed to be the screen device resolution</remarks>
        [Description("Draws a metafile to fill the page	and assumes it to be created using screen resolution")]
        public void DrawMetafile(Metafile metafile)
        {
            DrawMetafile(metafile,
                wWindowsWrap.GetDeviceCaps(RefCanvasHDC, wWindowsDefines.eGetDeviceCaps.LOGPIXELSX), 
                wWindowsWrap.GetDeviceCaps(RefCanvasHDC,wWindowsDefines.eGetDeviceCaps.LOGPIXELSY));
        }

		/// <summary>
		/// helper function
		/// </summary>
		private int DrawImage(Image AnyImage, int x, int y, int w,  int h, int ZoomValue)
		{			
			int i =0;
			CheckIfOpen();
			if ((pdf_env != 0) && (pdf_is_open > 0))
			{
				if (AnyImage is Metafile)
				{
					try
					{
						// A nonzero zoom may open a page sized to the metafile; zoom 0 always
						// draws into the current page and requires one to be open.
						if (ZoomValue !=0)
						{
                            bool b = !page_is_open; // check if we should restore/set page status                
							if (b)
								StartPage(AnyImage,ZoomValue);

							IntPtr hemf = (AnyImage as Metafile).GetHenhmetafile();
							wPDFWrap.DrawMetafile(pdf_env, hemf, 0, 0, PageRect.Width , PageRect.Height, 0,0);
							wWindowsWrap.DeleteEnhMetaFile(hemf);
                            if (b) 
								EndPage();
						}
						else
						{	
							IntPtr hemf = (AnyImage as Metafile).GetHenhmetafile();
							wPDFWrap.DrawMetafile(pdf_env, hemf, 0, 0, PageRect.Width , PageRect.Height, 0, 0);
							wWindowsWrap.DeleteEnhMetaFile(hemf);
						}
					}
					finally
					{
						// Keeps the image reachable until the native calls that use its metafile
						// handle have returned.
						GC.KeepAlive(AnyImage);
					}
				}
				else if (AnyImage.RawFormat.Equals(ImageFormat.Jpeg))
				{
					//we have JPEG image this does not work with the fomrat undetermined bitmaps
					//so we create an own JPEG export; JPEG does not support Transparency for some time
                    bool b = !page_is_open; // check if we should restore/set page status                
					if (b)
					{
						if (ZoomValue !=0)
							StartPage(AnyImage,ZoomValue);
						else
							StartPage();
					}

					// JPEG images are re-encoded to JPEG and passed as bytes, so the engine gets
					// compressed data instead of a bitmap.
					MemoryStream ms = new MemoryStream();
					AnyImage.Save(ms, ImageFormat.Jpeg);
					// When w and h are both 0 the image fills the whole current page and x and y
					// are ignored.
					if ((w==0)&&(h==0))
						wPDFWrap.DrawJPEG(pdf_env,0,0,PageRect.Width, PageRect.Height, AnyImage.Width, AnyImage.Height, ms.GetBuffer(), (int)ms.Length);
					else	
						wPDFWrap.DrawJPEG(pdf_env,x,y,w, h, AnyImage.Width, AnyImage.Height, ms.GetBuffer(), (int)ms.Length);
					
                    if (b) 
						EndPage();
					//just to be sure we keep ms alive
					GC.KeepAlive(ms);
				}
				else
				{	
                    bool b = !page_is_open; // check if we should restore/set page status                
					if (b)
					{
						if (ZoomValue !=0)
							StartPage(AnyImage,ZoomValue);
						else
							StartPage();
					}

					// Anything that is neither a metafile nor a JPEG is cast to Bitmap; the GDI
					// bitmap handle from GetHbitmap is owned here and deleted after the draw.
					IntPtr HBitmap = (AnyImage as Bitmap).GetHbitmap();
					if ((w==0)&&(h==0))
						wPDFWrap.DrawBMP(pdf_env,0,0,PageRect.Width, PageRect.Height, HBitmap);
					else
						wPDFWrap.DrawBMP(pdf_env,x,y,w, h, HBitmap);
					wWindowsWrap.DeleteObject(HBitmap);
                    if (b) 
						EndPage();
					//just to be sure we keep the image alive
					GC.KeepAlive(AnyImage);
				}
			}
			return i;
		}
        #endregion

		/// <summary>
		/// draw a bitmap created using clone
		/// </summary>
		/// <param name="w">width of cloned bitmap</param>
		/// <param name="h">height of cloned bitmap</param>
		/// <param name="x">x location</param>
		/// <param name="y">y location</param>
		/// <param name="GraphicId">Id of bitmap as provided by CloneBitmap</param>
		public void DrawBitmapClone(int x, int y, int w, int h, int GraphicId)
		{
			CheckIfOpen();
			if ((pdf_env != 0) && (pdf_is_open > 0))
			{
				wPDFWrap.DrawBitmapClone(pdf_env, x, y, w, h, GraphicId);
			}
		}
		
		#region "EmbedData"
		/// <summary>
		/// embed e.g. a video in a PDF page. If running in Acrobat Reader 7.x or
		/// higher a window will be opened to preview the embedded data. The 
		/// process will be repeated on every page until the PDF closes; use
		/// wPDFCommands.Ecmd_DeleteEmbeddedData to remove the data.
		/// </summary>
		/// <param name="DataStream">StreamOpen, StreamClose and Read must all be available; Read will be called in blocks of up to 32768 bytes</param>
		/// <param name="X">left coordinate in pt</param>
		/// <param name="Y">From Page Top coordinate in pt</param>
		/// <param name="W">width in pt</param>
		/// <param name="H">height in pt</param>
		/// <param name="Params">Parameters as XML</param>
		/// <param name="Options">0</param>
		public void EmbedData(Stream DataStream, int X, int Y, int W, int H, string Params, int Options)
		{
			EmDataRec emparams = new EmDataRec();
			emparams.X = X;
			emparams.Y = Y;
			emparams.W = W;
			emparams.H = H;
	
			Stream2WPStream Wrap = new Stream2WPStream(DataStream);
			emparams.DataStream = Wrap;
			

			IntPtr ptr = new IntPtr(0);
			// The XML parameters are passed as a BSTR whose address is stored in the record; it is
			// freed only after the engine command has returned.
			if (Params != "")
			{
				ptr = Marshal.StringToBSTR(Params);
				emparams.ParamsW = ptr.ToInt32();
				emparams.ParamsLen = Params.Length;
			}
			wPDFWrap.ExecEmbCommand(pdf_env,Convert.ToInt32(wPDFDefines.eCommands.EmbedData), emparams);

			if (Params != "")
			{
				Marshal.FreeBSTR(ptr);
			}
			// The stream wrapper must stay alive until the engine has finished reading through it,
			// and is only closed afterwards.
			GC.KeepAlive(Wrap);
			Wrap.Close();
		}
		/// <summary>
		/// embed e.g. a video in a PDF page. If running in Acrobat Reader 7.x or
		/// higher a window will be opened to preview the embedded data. The 
		/// process will be repeated on every page until the PDF closes; use
		/// wPDFCommands.Ecmd_DeleteEmbeddedData to remove the data.
		/// </summary>
		/// <param name="DataPtr">Pointer to memory where the data is embedded</param>
		/// <param name="DataLen">Length of data</param>
		/// <param name="X">left coordinate in pt</param>
		/// <param name="Y">From Page Top coordinate in pt</param>
		/// <param name="W">width in pt</param>
		/// <param name="H">height in pt</param>
		/// <param name="Params">Parameters as XML</param>
		/// <param name="Options">0</param>
		public void EmbedDataMem(IntPtr DataPtr, int DataLen, int X, int Y, int W, int H, string Params, int Options)
		{
			EmDataRec emparams = new EmDataRec();
			emparams.X = X;
			emparams.Y = Y;
			emparams.W = W;
			emparams.H = H;

			emparams.DataPtr = DataPtr.ToInt32();
			emparams.DataLen = DataLen;

			wPDFWrap.ExecEmbCommand(pdf_env,Convert.ToInt32(wPDFDefines.eCommands.EmbedData), emparams);
		}

		#endregion

		#region "Colors"

		/// <summary>
		/// convert the .Net type color to a Borland type color integer
		/// </summary>
		/// <param name="aColor">some .NET color</param>
		/// <returns>Borland structure color value as used by most functions</returns>
		public int ToRGB(Color aColor)
		{
			// Packs the colour as red in the low byte, green in the next and blue in the third, so
			// Color.FromArgb(255,128,0) gives 0x0080FF.
			return (int)aColor.R | (int)(aColor.G<<8) | (int)(aColor.B<<16);
		}
		/// <summary>
		/// convert the .Net type color to a Borland type color integer
		/// </summary>
		/// <param name="aColor">some .NET color</param>
		/// <returns>Borland structure color value as used by most functions</returns>
		public int ColorToRGB(Color aColor)
		{
			return (int)aColor.R | (int)(aColor.G<<8) | (int)(aColor.B<<16);
		}
		#endregion

        #region FontManager and TextWrapping

		FontManager aFontMan;
		TextFrameManager aTextFrame;
        Rectangle aTextRect = new Rectangle(10,10,100,100);

        [Browsable(false)]
        public FontManager Font 
		{
			get {return aFontMan; }
		}

        [Browsable(false)]
        public TextFrameManager TextFrame
		{
			get {return aTextFrame; }
		}

		float curr_h = 0;
		
		/// <summary>
		/// Writes text to the current position
		/// </summary>
		/// <param name="Text">The string to output</param>
		[Description("Writes text using	the current Font at the	given position and defines the current position.")]
		public void TextOut(string Text, int x, int y)
		{
			curr_x = x;
			reset_x = x;
			curr_y = y;
			reset_y = y;
			TextOut(Text);
		}

		/// <summary>
		/// Writes using  the current Font, and advances the write position.
		/// Use '\n' to go to a new line and use TextOut(string, integer,
		/// integer) to set the write position first
		/// </summary>
		/// <param name="Text">The string you want to render</param>
		[Description("Writes text using	the current Font and advances the current position. Use	\\n to move to a new line and TextOut(string,x,y) to initialize	the write position.")]
		public void TextOut(string Text)
		{
			SizeF sz;
			// "\f" returns the write position to the last point set by TextOut(string,x,y), and
			// "\n" returns to that x and moves down by the height of the last written text.
			if (Text.Equals("\f"))
			{
				curr_x = reset_x;
				curr_y = reset_y;
			}
			else if (Text.Equals("\n"))
			{
				curr_x = reset_x;
				// curr_h is the height of the previous text, so a "\n" before any text is written
				// does not move down.
				curr_y += curr_h;
			}
			else
			{
				sz = Canvas.MeasureString(Text, aFontMan.Font);
				Canvas.DrawString(Text, aFontMan.Font, aFontMan.Brush, TextFrame.Left + curr_x, TextFrame.Top + curr_y);
				// The position advances by the measured width, so consecutive calls write text
				// side by side.
				curr_x += sz.Width;
				curr_h = sz.Height;
			}
		}
		
		/// <summary>
		/// Writes  at the given rectangle
		/// </summary>
		[Description("Writes text at the given rectangle using the current font.")]
		public void TextOut(string Text, int x, int y, int w, int h)
		{
			RectangleF Target = new RectangleF(x, y, w, h);
			Canvas.DrawString(Text, aFontMan.Font, aFontMan.Brush, Target);
		}    

        /// <summary>
        /// Use this object to change	the current writing mode used for the TextOut function.
        /// </summary>
        [Description("Use this object to change	the current writing mode used for the TextOut function.")]
        public class FontManager
        {
            private string	aName		= "Arial";
			private float	aSize		= 11;
			Font			aFont		= null;
			Brush			aBrush		= new SolidBrush(Color.Black);
			FontStyle		aStyle		= FontStyle.Regular;
			Color			aColor		= Color.Black;
			private byte	aCharSet	= 1;
			private bool	needupdate = true;
            /// <summary>
            /// name of the active font to be used for text output
            /// </summary>
            /// <example>PDF.Font.Name = "Arial"</example>
			public String Name
			{
				get { return aName; }
				set 
				{
					// A new Font is only built when a setting really changed, and it is built on
					// the next read of Font.
					if (!aName.Equals(value))
					{
						aName = value;
						needupdate = true;
					}
				}
			}
            /// <summary>
            /// Font size - default is accuracy between .1 pt 
            /// </summary>
            /// <example>PDF.Font.Size = 12</example>
            /// <remarks> measured in pt</remarks>
			public float Size
			{
				get { return aSize; }
				set 
				{
					if (aSize != value)
					{
						aSize = value;
						needupdate = true;
					}
				}
			}
			/// <summary>
			/// font style used for new fonts
			/// </summary>
			public FontStyle Style
			{
				get { return aStyle; }
				set 
				{
					if (aStyle != value)
					{
						aStyle = value;
						needupdate = true;
					}
				}
			}

			/// <summary>
			/// Font Character set
			/// </summary>
			public byte CharSet
			{
				get { return aCharSet; }
				set 
				{
					if (aCharSet != value)
					{
						aCharSet = value;
						needupdate = true;
					}
				}
			}
			/// <summary>
			/// Color used for new fonts
			/// </summary>
			public Color Color
			{
				get { return aColor; }
				set 
				{
					if (aColor != value)
					{
						aColor = value;
						// The colour only replaces the brush; the font does not need rebuilding.
						aBrush = new SolidBrush(aColor);
					}
				}
			}
			void Update()
			{
				// The size is in points because GraphicsUnit.Point is passed.
				aFont = new Font(aName, aSize, aStyle, GraphicsUnit.Point, aCharSet);			
				needupdate = false;
			}

            /// <summary>   
            /// the new active .Net font; pass in e.g. Graphics.Measure
            /// </summary>
			public Font Font
			{
				get 
				{
					if (needupdate)
						Update();
				
					return aFont; 
				}
			}
            /// <summary>   
            /// convenience .Net Brush to be use for TextOut
            /// </summary>
			public Brush Brush	
			{
				get { return aBrush; }
			}
		}
        /// <summary>
        /// Modify the left and top offset used by the TextOut function
        /// </summary>
        /// <remarks>
        /// Use this to simulate advanced text or simulate cr/lf beginning at a certain 
        /// position.</remarks>
		[Description("Modify the left and top offset used by the TextOut function")]
		public class TextFrameManager
		{
			float x;
			float y;
            /// <summary>   
            /// left starting position
            /// </summary>
			public float Left
			{
				get { return x; }
				set {x = value;}
			}

            /// <summary>   
            /// top starting position
            /// </summary>
			public float Top
			{
				get { return y; }
				set {y = value;}
			}
		}
		#endregion

        #region HyperLinks, Bookmarks and Outlines

		/// <summary>
		/// builds a llink to a certain location use http://.. to build web links
		/// </summary>
		[Description("Create a link to a certain location. For weblinks	use http://.. as bookmark")]
		public void Hyperlink(int x, int y, int w, int h, string BookMark)
		{
			WPWriteComment((int)wPDFDefines.eEscapes.HyperLink, x, y, w, h , BookMark, true);
		}
		
		/// <summary>
		/// builds a llink to a certain location use http://.. to build web links
		/// </summary>
		[Description("Create a link to a certain location. For weblinks	use http://.. as bookmark")]
		public void Hyperlink(Rectangle Rect, string BookMark)
		{
			WPWriteComment((int)wPDFDefines.eEscapes.HyperLink, Rect.Left, Rect.Top, Rect.Width, Rect.Height ,BookMark, true);
		}
		
		/// <summary>
		/// builds a bookmark at a certain locatio measured in pt
		/// </summary>
		[Description("Create a bookmark	(jump destination) at a	certain	location")]
		public void Bookmark(int x, int y, string BookMark)
		{
			WPWriteComment((int)wPDFDefines.eEscapes.Bookmark, x, y, 1, 1 ,BookMark, true);
		}
		
		/// <summary>
		/// builds a bookmark at a certain locatio measured in pt
		/// </summary>
		[Description("Create a bookmark	(jump destination) at a	certain	location")]
		public void Bookmark(Rectangle Rect, string BookMark)
		{
			WPWriteComment((int)wPDFDefines.eEscapes.Bookmark, Rect.Left, Rect.Top, Rect.Width, Rect.Height ,BookMark, true);
		}
		
		/// <summary>
		/// manage outlines
		/// </summary>
		[Description("The next outline entry should be the child of the	last.")]
		public void OutlineChild()
		{
			WPWriteComment((int)wPDFDefines.eEscapes.OutlineChild,0,0,0,0,null, false);
		}

		/// <summary>
		/// manage outlines
		/// </summary>
		[Description("The next outline entry should be appended	to the level of	the parent of the last.	(Can be	repeated)")]
		public void OutlineParent()
		{
			WPWriteComment((int)wPDFDefines.eEscapes.OutlineParent,0,0,0,0,null, false);
		}
		
		/// <summary>
		/// manage outlines
		/// </summary>
		[Description("The next outline entry should be appended	to LEVELS level	before the last	item.")]
		public void OutlineParent(int levels)
		{
			// Zero or negative levels send no parent escape.
			for (int i=0; i<levels; i++)
				OutlineParent();
		}

		/// <summary>
		/// Create a cutlines enty which leads to a bookmark
		/// </summary>
		/// <param name="Text">text to be displayed</param>
		/// <param name="Bookmark">destination</param>
		[Description("Create an	Outline	level as jump to a certain bookmark")]
		public void Outline(string Text, string Bookmark)
		{
			// The engine reads the text as "bookmark=caption"; an empty part before "=" makes the
			// entry point at the current page.
			WPWriteComment((int)wPDFDefines.eEscapes.OutlineEntry,0,0,0,0,Bookmark + "=" + Text, true);
		}

		/// <summary>
		/// Create an outline entry which leads to the current page
		/// </summary>
		[Description("Create an	Outline	level as jump to the current page")]
		public void Outline(string Text)
		{
			WPWriteComment((int)wPDFDefines.eEscapes.OutlineEntry,0,0,0,0,"=" + Text, true);
		}
		/// <summary>
		/// Create an outline entry which leads to a certain location on the current page
		/// </summary>
		[Description("Create an	Outline	level as jump to a certain location on the page	measured in pt")]
        public void Outline(int x, int y, string Text)
        {
            WPWriteComment((int)wPDFDefines.eEscapes.OutlineEntry, x, y, 0, 0, "=" + Text, true);
        }

        /// <summary>
        /// Create an outline entry which leads to a certain location on the current page
        /// </summary>
        [Description("Create an	Outline	level as jump to a certain location on the page	measured in pt")]
        public void Outline(Rectangle Rect, string Text)
        {
            WPWriteComment((int)wPDFDefines.eEscapes.OutlineEntry, Rect.Left, Rect.Top, Rect.Width, Rect.Height, "=" + Text, true);
        }

        #endregion

        #region Extended Commands/Results

        ///////////////////////////////////////////////////////////////
        // extended property management
        //
        public int Command(int id)
        {
            NeedEngine();
            if (pdf_env != 0)
                return wPDFWrap.ExecCommand(pdf_env, id, 0, null, 0);
            return 0;
        }

        public int Command(int id, int Value)
        {
            NeedEngine();
            if (pdf_env != 0)
                return wPDFWrap.ExecCommand(pdf_env, id, Value, null, 0);
            return 0;
        }

        public int Command(int id, string Text)
        {
            NeedEngine();
            if (pdf_env != 0)
                return wPDFWrap.ExecCommand(pdf_env, id, 0, Text, 0);
            return 0;
        }

        public Object GetInterface(int Id)
        {
            NeedEngine();
            if (pdf_env != 0)
                return new IntPtr(wPDFWrap.ExecCommand(pdf_env, Id, 0, null, 0));

            // Without an engine instance this returns a boxed int 0, not an IntPtr.
            return 0;
        }

        public int Command(int id, int Value, string Text)
        {
            NeedEngine();
            if (pdf_env != 0)
                return wPDFWrap.ExecCommand(pdf_env, id, Value, Text, 0);
            return 0;
        }

        public int Command(int id, int Value, IntPtr Buffer, int BufferLen)
        {
            NeedEngine();
            if (pdf_env != 0)
                return wPDFWrap.ExecXCommand(pdf_env, id, Value, Buffer, BufferLen);
            return 0;
        }

        public byte[] ResultBuffer
        {
            get
            {
                // The PDF size is read first so a buffer of the right size can be allocated; a
                // size of zero or less means no memory PDF exists and an empty array is returned.
                int iMemory = Command((int)wPDFDefines.eCommands.GetMemoryPDFSize, 0);

                if (!(iMemory>0))
                    return new byte[0];

    			byte[] aBytes	= new byte[iMemory];
                IntPtr ptr = Marshal.AllocCoTaskMem(iMemory);
                // The engine copies the PDF into the given buffer and returns the number of bytes
                // written, which is what is copied back.
                iMemory = Command((int)wPDFDefines.eCommands.GetMemoryPDFResult, ptr.ToInt32());
                Marshal.Copy(ptr,aBytes,0,iMemory);
                Marshal.FreeCoTaskMem(ptr);
                return aBytes;
            }
        }
        
        public string Result
        {
            get
            {
                int iMemory = Command((int)wPDFDefines.eCommands.GetMemoryPDFSize, 0);
                if (!(iMemory>0))
                    return "";

                // Here the engine is asked without a buffer and returns the address of its own PDF
                // data, read as ANSI text of the size from the previous command.
                IntPtr ptr = new IntPtr(Command((int)wPDFDefines.eCommands.GetMemoryPDFResult, 0));
                string pStr;
                pStr = Marshal.PtrToStringAnsi(ptr, 	iMemory );

                return pStr;
            }
        }
		
		/// Callback handler management
		/// --------------------------
        private static Object SyncRoot = new Object();
        #endregion

        private class CallBackHandler
        {
            private static ArrayList allctr = new ArrayList();
            /// <summary>
            /// The callback delegates are static fields so they stay reachable for as long as the
            /// native engine may call them.
            /// </summary>
            public static CallBack OnStreamOpen = new CallBack(DoStreamOpen);
            public static CallBack OnStreamWrite = new CallBack(DoStreamWrite);
            public static CallBack OnStreamClose = new CallBack(DoStreamClose);
            public static CallBack OnError = new CallBack(DoError);
            public static CallBack OnMessage = new CallBack(DoMessage);
            public static CallBack OnGetText = new CallBack(DoGetText);

            private static HandleRef handleDoStreamOpen	 = new HandleRef(OnStreamOpen, new IntPtr(0));
            private static HandleRef handleDoStreamWrite = new HandleRef(OnStreamWrite, new IntPtr(0));
            private static HandleRef handleDoStreamClose = new HandleRef(OnStreamClose, new IntPtr(0));
            private static HandleRef handleDoError		 = new HandleRef(OnError, new IntPtr(0));
            private static HandleRef handleDoMessage	 = new HandleRef(OnMessage, new IntPtr(0));
            private static HandleRef handleDoGetText	 = new HandleRef(OnGetText, new IntPtr(0));
            ~CallBackHandler()
            {
            }
            internal static void AddPDFControl(PDFControl Sender)
            {
                lock (allctr.SyncRoot)
                {
                    // Removing first keeps each control in the list only once when it is added
                    // again.
                    allctr.Remove(Sender);
                    allctr.Add(Sender);
                }
            }			
			
            internal static void RemovePDFControl(PDFControl Sender)
            {
                lock (allctr.SyncRoot)
                {
                    allctr.Remove(Sender);
                }
            }

            /// <summary>
            /// Native callbacks only pass the engine instance id, so this maps the id back to the
            /// control that owns it; null means the control was disposed or never registered.
            /// </summary>
            internal static PDFControl PDFControlByEnv(int env)
            {
                int i;
                lock (allctr.SyncRoot)
                {
                    for (i = 0; i < allctr.Count; i++)
                    {
                        if (((PDFControl)allctr[i]).pdf_env == env)
                            return (PDFControl)allctr[i];
                    }
                }
	
                return null;
            }
			
            private static void DoStreamOpen(int pdfenv, int number, IntPtr buffer, int bufsize)
            {
                PDFControl ctr = PDFControlByEnv(pdfenv);
                if (ctr != null)
                    ctr.DoStreamOpen(buffer.ToString());
            }
			
            private static void DoStreamClose(int pdfenv, int number, IntPtr buffer, int bufsize)
            {
                PDFControl ctr = PDFControlByEnv(pdfenv);
                if (ctr != null)
                    ctr.DoStreamClose(buffer.ToString());
            }
			
            private static void DoStreamWrite(int pdfenv, int number, IntPtr buffer, int bufsize)
            {
                PDFControl ctr = PDFControlByEnv(pdfenv);
                if (ctr != null)
                {
                    // The native buffer is only valid during the callback, so its bytes are copied
                    // into a managed array first.
                    byte[] bytes = new byte[bufsize];
                    Marshal.Copy(buffer, bytes, 0, bufsize);
                    ctr.DoStreamWrite(bytes);
                }
            }

            private static void DoError(int pdfenv, int number, IntPtr buffer, int bufsize)
	        {
                PDFControl ctr = PDFControlByEnv(pdfenv);
	
                if (ctr != null)
                    ctr.DoError(number, Marshal.PtrToStringAnsi(buffer));
            }
			
            private static void DoMessage(int pdfenv, int number, IntPtr buffer, int bufsize)
            {
                PDFControl ctr = PDFControlByEnv(pdfenv);
                if (ctr != null) 
                {
                    switch (number)
                    {
                        // Message number 1 re-sends all properties before BeforeBeginDoc fires, so
                        // values set in earlier handlers or setters reach the engine.
                        case 1:
                            ctr.SetAllProps();
                            ctr.CallEvent("BeforeBeginDoc");
                            break;
                        case 2:
                            ctr.CallEvent("AfterEndDoc");
                            break;
                        case 24:
                            ctr.CallEvent("AfterBeginDoc");
                            break;
                        case 25:
                            ctr.CallEvent("BeforeEndDoc");
                            break;
                        case 26:
                            // Message 26 marks the page open before AfterStartPage fires, so
                            // handlers can already draw on it.
                            ctr.page_is_open = true;
                            ctr.CallEvent("AfterStartPage");
                            break;
                        case 27:
                            break;
                        default:
                            // Any other message number is passed on to OnMessage together with its
                            // ANSI text.
                            string s = Marshal.PtrToStringAnsi(buffer);
                            ctr.DoMessage(number, s);
                            s = "";
                            break;
                    }
                }
            }
			
            private static void DoGetText(int pdfenv, int number, IntPtr buffer, int bufsize)
            {
                PDFControl	ctr = PDFControlByEnv(pdfenv);
                // The field name is read from the buffer before the control lookup, because the
                // buffer is only valid during the callback.
                string s = Marshal.PtrToStringAnsi(buffer);
                if (ctr != null)
                    ctr.DoGetText(s);
            }
        }

		#region Engine intialization
		private void NeedGraphic()
		{
			if (aMetafile==null && aPageBitmap==null)
			{
				if (RunsOnMono)
				{
					// A metafile canvas records nothing under Mono, so the page is drawn on a
					// bitmap of twice the page size in pt and handed to the engine as JPEG. Like
					// the screen-referenced metafile, whose resolution CloseCanvas hands to the
					// engine, one canvas unit is a pixel at 96 dpi, that is 72/96 pt.
					aPageBitmap = new Bitmap(PageRect.Width * 2, PageRect.Height * 2);
					aPageBitmap.SetResolution(96, 96);
					aCanvas = Graphics.FromImage(aPageBitmap);
					aCanvas.ScaleTransform(2 * 72f / 96, 2 * 72f / 96);
					// JPEG has no transparency, so the page bitmap starts white.
					aCanvas.Clear(Color.White);
				}
				else
				{
					//we must pass a pixel extent image here !
					aMetafile = new Metafile(Reference, PageRect, MetafileFrameUnit.Pixel, EmfType.EmfOnly,  "Created by wPDF for .NET - www.component-home.example");
					aCanvas = Graphics.FromImage(aMetafile);
				}
				// The canvas starts unused, so an untouched page canvas is not played into the
				// page.
				aCanvasUsed  = false;
			}
		}
        private void EndGraphic()
        {
            if (aCanvas != null)
            {
                aCanvas.Dispose();
                aCanvas = null;
            }
            if (aMetafile != null)
            {
                aMetafile.Dispose();
                aMetafile = null;
            }
            if (aPageBitmap != null)
            {
                aPageBitmap.Dispose();
                aPageBitmap = null;
            }
            aCanvasUsed = false;
        }
        private void StartGraphic()
		{
		    // Any canvas left over is disposed before a new one is created, so only one metafile
		    // exists per page.
		    EndGraphic();
			NeedGraphic();
		}
		/// <summary>
		/// creates the engine instance and registers the callbacks if not done yet
		/// </summary>
		internal virtual void NeedEngine()
		{
			// The engine instance is created lazily, once per control; the shared lock serialises
			// engine creation across all controls.
			if (pdf_env == 0)
			{
				lock (SyncRoot)
				{
					pdf_env = wPDFWrap.InitializeEngine();
					// The license is applied right after the engine is created and before any
					// callbacks are registered.
					InitEngine();
                    // listen self to callbacks from engine
                    SetCallback(wPDFDefines.eCallbackProps.OnStreamOpen, CallBackHandler.OnStreamOpen);
                    SetCallback(wPDFDefines.eCallbackProps.OnStreamWrite, CallBackHandler.OnStreamWrite);
                    SetCallback(wPDFDefines.eCallbackProps.OnStreamClose, CallBackHandler.OnStreamClose);
                    SetCallback(wPDFDefines.eCallbackProps.OnError, CallBackHandler.OnError);
                    SetCallback(wPDFDefines.eCallbackProps.OnMessage, CallBackHandler.OnMessage);
                    SetCallback(wPDFDefines.eCallbackProps.OnGetText, CallBackHandler.OnGetText);

                    // A new engine instance always starts with no open page and a page count of
                    // zero.
                    page_is_open = false;
					pdf_page_count = 0;
				}
			}
		}
        #endregion

        #region Helpers
		public void WPWriteComment(int Comm, int x, int y, int w, int h, string s, bool Enhanced)
		{
			byte [] buffer = null;
			StructCreator Struct = new StructCreator();
			int apos = 0;
			// The record is a sequence of integers: command, a marker that tells the enhanced
			// layout from the simple one, the rectangle as left, top, right and bottom, and then
			// the text length and the text.
			apos+=Struct.Append(Comm);
			if (Enhanced)
				apos+=Struct.Append(291102);
			else
				apos+=Struct.Append(120269);

			apos+=Struct.Append(x);
			apos+=Struct.Append(y);
			// The rectangle is stored as corners, so x=10,w=20 is written as 10 and 30.
			apos+=Struct.Append(x+w);
			apos+=Struct.Append(y+h);
			if (Enhanced)
			{
				// The enhanced layout has six extra integer slots, always written as zero here.
				apos+=Struct.Append(0);
				apos+=Struct.Append(0);
				apos+=Struct.Append(0);
				apos+=Struct.Append(0);
				apos+=Struct.Append(0);
				apos+=Struct.Append(0);
			}
			int textlen;
			if (s==null)
			{
				textlen = 0;
				apos+=Struct.Append(0);
			}
			else
			{
				if (Enhanced)
				{
					// The enhanced layout stores the text as UTF-16, so the length is given in
					// bytes: "abc" gives 6.
					textlen = s.Length *2;
					apos+=Struct.Append(textlen);
					apos+=Struct.AppendW(s);
				}
				else
				{
					textlen = s.Length;
					apos+=Struct.Append(textlen);			
					apos+=Struct.Append(s);			
				}
			}
			buffer = Struct.GetBytes();
			// The record goes into the page metafile as a comment, so this needs an open page and
			// is processed only when the Canvas is played into the page.
			Canvas.AddMetafileComment(buffer);
		}
        #endregion
    }

    #region Exceptions "PDFOpenException"
    /// <summary>
    /// Exception when operation is not possible because PDF has been opened
    /// </summary>
    public class PDFOpenException : InvalidOperationException
    {
        /// <summary>
        /// Pass message through
        /// </summary>
        public PDFOpenException(string Message) : base(Message)
        {
        }
    }
    /// <summary>
    /// Exception when operation is not possible because no page has been open
    /// </summary>
    public class PDFNoPageException : InvalidOperationException
    {
        /// <summary>
        /// Pass message through
        /// </summary>
        public PDFNoPageException(string Message) : base(Message)
        {
        }
    }
    #endregion
}
