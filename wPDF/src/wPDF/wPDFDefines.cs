namespace wPDF
{
	/// <summary>
	/// Declarations needed for COM interface.
	/// </summary>
	internal class wPDFDefines
	{
		/// <summary>
		/// The values are the property IDs the native engine expects, so each must stay unchanged.
		/// The gaps at 7, 9 and 16 to 19 are left unused.
		/// </summary>
		internal enum eIntProps 
		{
			Encoding          = 0x1,               // get/set var
			TextCompression   = 0x2,               // get/set var
			PageMode          = 0x3,               // get/set var
			FontMode          = 0x4,               // get/set var
			Encryption        = 0x5,               // get/set var
			InputFileMode     = 0x6,               // get/set var
			JPEGCompress      = 0x8,               // get/set var
			DevModes          = 0xa,				 // set var
			PDFOptions        = 0xb,               // get/set var
			Thumbnails        = 0xc,               // get/set var
			Security          = 0xd,               // get/set var
			OutlineCharset    = 0xe,               // get/set var
			_LICNumber		  = 0xf,		       // set var  = 15
			UseForAllSubsequent = 20,			// get/set var
			MetaIsDOTNETEMF = 21,
			CIDFONTMODE = 22,
			PDFAMODE = 23,
			DebugMemory = 24
		};
			
		/// <summary>
		/// IDs 1000 and 1001 are kept apart from the document properties from 1 to 16. Properties
		/// marked only "set" cannot be read back.
		/// </summary>
		internal enum eStringProps 
		{
			Author            = 0x1,               // get/set s
			Date              = 0x2,               // get s
			ModDate           = 0x3,               // get/set s
			Producer          = 0x4,               // get/set s
			Title             = 0x5,               // get/set s
			Subject           = 0x6,               // get/set s
			Keywords          = 0x7,               // get/set s
			Creator           = 0x8,               // get/set s
			IncludedFonts     = 0x9,               // get/set s
			ExcludedFonts     = 0xa,               // get/set s
			OwnerPassword     = 0xb,               // set s
			UserPassword      = 0xc,               // set s
			InputFile         = 0xd,               // set s
			MergeFieldStart   = 0xe,               // set s
			MergeFieldContents= 0xf,               // set s
			DebugPath		  = 0x10,				// =16
			_LICName		  =1000,	       // set s	=1000
			_LICCode	      =1001		       // set s	=1001
		};

		/// <summary>
		/// The numbering jumps from 4 to 24, and the native side expects these exact values.
		/// </summary>
		internal enum eMessageIDs 
		{
			BeforeBeginDoc         = 0x1,        // message ID
			AfterEndDoc            = 0x2,        // message ID
			EmbedFont              = 0x3,        // message ID
			InputPDFFile           = 0x4,        // message ID
			AfterBeginDoc		   = 24,
			BeforeEndDoc	 	   = 25,
			AfterStartPage		   = 26,
			BeforeEndPage		   = 27
		};

		/// <summary>
		/// Numbers the callback slots the engine calls, and OnGetText supplies the merge field
		/// data.
		/// </summary>
		internal enum eCallbackProps 
		{
			OnStreamOpen      = 0x1,               // string handling
			OnStreamWrite     = 0x2,               // stream output
			OnStreamClose     = 0x3,               // stream close
			OnError           = 0x4,               // error output
			OnMessage         = 0x5,               // message output
			OnGetText         = 0x6               // for MergeFields
		};

		/// <summary>
		/// Command IDs passed to ExecCommand.
		/// </summary>
		internal enum eCommands 
		{
			GetInputPageCount  = 0x1,
			GetInputPageSize   = 0x2,
			MetafileEscape     = 0x3,
			EmbedData          = 0x4,
			GetMemoryPDFSize   = 0x5,
			GetMemoryPDFResult = 0x6
		};

		/// <summary>
		/// Comment codes WPWriteComment puts into the page metafile.
		/// </summary>
		internal enum eEscapes 
		{
			HyperLink          = 0x1,
			Bookmark           = 0x2,
			OutlineChild       = 0x3,
			OutlineParent      = 0x4,
			OutlineEntry       = 0x5
		};

	};		
}
