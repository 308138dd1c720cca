using System;

namespace FenleLor
{
	/// <summary>
	/// <content><para>
	/// Command and message numbers used with RTF2PDF.DLL.
	/// </para></content>
	/// </summary>
    public class commands
	{
		// command base numbers
		internal const Int32 WMP_DLLBASE	= 1029; // equal to Windows message WM_USER+5
		/// <summary>
		/// Command bases sit above WM_USER (1024), so they cannot collide with the standard Windows
		/// messages; 1030 is WM_USER + 6.
		/// </summary>
		internal const Int32 WMP_EXCOMMAND	= 1030; // commands to execute
		internal const Int32 WMP_EDCOMMAND	= 1040; // editor commands with additional editor number
		internal const Int32 WMP_EDCOMMAND_COMINT	= 1046;
		internal const Int32 WMP_SYS_DETACH_DATA	= 1047;
		internal const Int32 WMP_SYS_ATTACH_DATA	= 1048;

		// Fenster msgs
		internal const Int32 MSGWPDLL_NOTIFY		= 1061;
		internal const Int32 MSGWPDLL_FOCUS			= 1062;	// kein return, wParam=0 bzw. other Window, lParam = hWnd
		// user interface commands after click on gui element, sent as notify:
		public const Int32 MSGID_CtrlSpaceKey		= 12;
		/// <summary>
		/// Notify IDs are a separate number space from the command numbers, so equal values in both
		/// lists do not conflict.
		/// </summary>
		public const Int32 MSGID_ShiftCtrlTab		= 13;
		internal const Int32 MSGID_Click			= 15;
		internal const Int32 MSGID_DblClick			= 16;
		internal const Int32 MSGID_QueryDrag_DoIt	= 25;
		internal const Int32 MSGID_QueryDrag_DontDoIt	= 26;
		public const Int32 MSGID_ChangeLastFileName	= 27;
		public const Int32 MSGID_ChangeModified		= 28;

		// command Types
		internal const Int32 WPDLL_SYS				= 10;
		/// <summary>
		/// Each command type is the first number of its group: data commands start at 101, GUI
		/// commands at 1001 and COM commands at 9000.
		/// </summary>
		internal const Int32 WPDLL_DATA				= 100;
		internal const Int32 WPDLL_GUI				= 1000;
		internal const Int32 WPDLL_COM				= 9000;

		// system commands
		internal const Int32 WPSYS_VERSION			= 13;
		internal const Int32 WPSYS_PDFVERSION		= 14;
		internal const Int32 WPSYS_POSSIBILITIES	= 15;	// return lParam = bit code for all supported features (editor modes etc.)
		internal const Int32 WPSYS_SETLICNAME		= 16;
		internal const Int32 WPSYS_SETLICKEY		= 17;
		internal const Int32 WPSYS_SETLICCODE		= 18;
		internal const Int32 WPSYS_SETLICFLAGS		= 19;
		internal const Int32 WPSYS_SETEVENTS		= 20;
		internal const Int32 WPSYS_ABOUTBOX			= 26;
		internal const Int32 WPSYS_CLEAR			= 27;	// remove all editor settings and free all memory (default state like after dll startup)
		internal const Int32 WPSYS_SETLANGUAGE		= 28;	// lParam: English = 0, German = 1
		internal const Int32 WPSYS_SETSPLITTERPOS	= 29;	// lParam: ratio
		internal const Int32 WPSYS_GETSHOWHINT		= 30;
		internal const Int32 WPSYS_SETSHOWHINT		= 31;	// show hint windows
		internal const Int32 WPSYS_SETBORDERWIDTH	= 33;	// sets the border width for all further objects
		internal const Int32 WPSYS_GETATTRHELPER	= 36;	// access to helper object to convert attribute strings to attribute structures
		internal const Int32 WPSYS_AddLicense		= 37;
		internal const Int32 WPSYS_WPAGETFLAGS		= 38;	// WPA: return the flag bits
		internal const Int32 WPSYS_WPASETFLAGS		= 39;	// WPA: set the flag bits lParam:means with all 1-bits
		internal const Int32 WPSYS_GETITEMLIST		= 40;	// return list of items
		internal const Int32 WPSYS_FLDLST_CLEAR		= 41;	// clears the field list lParam = 0 : Clear all, = 1 keep list but invalidate
		internal const Int32 WPSYS_FLDLST_ADD		= 42;	// add a field to the field list lParam = ptr to var of type FieldItemMap
		public const Int32 WPSYS_WPAppServerMode	= 43;	// tse AppServer
		public const Int32 WPSYS_SETMSGWINDOW		= 44;	// tse AppServer: Message window
		internal const Int32 WPSYS_SetQueryDragDoIt	= 45;	// tse AppServer
		internal const Int32 WPSYS_GETINTERFACE		= 47;	// return an interface pointer for object specified by lParam
		internal const Int32 WPSYS_GETEVENTINTERFACE= 48;	// sets a interface pointer to a COM event interface


		// data Steuerung
		internal const Int32 WPDLL_SET_INITXML		= 101;
		internal const Int32 WPDLL_GET_INITXML		= 102;
		internal const Int32 WPDLL_EDITORMODE		= 103;
		internal const Int32 WPDLL_EDITOREXTENSION	= 104;
		internal const Int32 WPDLL_XEDITMODE		= 105;
		internal const Int32 WPDLL_EDITOROPTION		= 106;	// Extensions, Toollist, ...
		internal const Int32 WPDLL_EDITORGUIPASSWD	= 107;	// each editor GUI can be password protected
		internal const Int32 WPDLL_EDITOR_SETLAYOUT	= 108;	// sets the editor highlighting mode
		internal const Int32 WPDLL_EDITORAPPENDIMGPACK	= 109;	// adds data blocks to hidden system memo
		internal const Int32 WPDLL_EDITORLOADXMLPACK	= 110;	// copies data block text to actual editor
		internal const Int32 WPDLL_EDITORLOADXMLFromIMGPack	= 111;	// make a wpaudit wizard step out of a pack
		internal const Int32 WPDLL_EDITORLOADXMLFromString	= 112;
		internal const Int32 WPDLL_EDITORSETXMLPATH = 113;	// lParam = true, load image data from file
		internal const Int32 WPDLL_EDITORSELECTXML	= 114;	// Select a specific step
		internal const Int32 WPDLL_EDITORSELECTXMLEd2= 115;	// and activate editor 0 or 1 there
		internal const Int32 WPDLL_DATA_GETSTRING	= 116;	// returns the  first lParam byte of an XML data element
		internal const Int32 WPDLL_DATA_GETSTRINGW	= 117;	// returns the  first lParam byte of an XML data element (unicode)
		internal const Int32 WPDLL_DATA_GETXML		= 118;	// returns an xml string of a particular object (editor, wpa, ...)
		internal const Int32 WPDLL_DATA_SETXML		= 119;	// sets an xml string into an object (editor, wpa, ...)
		internal const Int32 WPDLL_DATA_XMLUPDATE	= 121;
		internal const Int32 WPDLL_LOAD_BITMAP1		= 141;	// load default bitmap to memo1
		internal const Int32 WPDLL_LOAD_BITMAP2		= 142;	// load default bitmap to memo2
		internal const Int32 WPDLL_LOAD_WATERMARK	= 143;	// load default watermark
		internal const Int32 WPDLL_COM_CurrMemo		= 144;
		internal const Int32 WPDLL_COM_Memo1		= 145;
		internal const Int32 WPDLL_COM_Memo2		= 146;
		internal const Int32 WPDLL_COM_Report		= 147;
		// not recommended commands:
		public	const Int32 WPDLL_SetEDITORGUI		= 906;	// sets an additional support status for loading editor guis lParam = 1,2,4
		public	const Int32 WPDLL_SetCUSTOMSPELL_EVENT	= 907;	// sets to 1 to enable custom spell check event


		// GUI Steuerung
		internal const Int32 WPDLL_EDITORGUI		= 1001;	// Initialise or load an editor GUI to specified editor (wParam = editor)
		internal const Int32 WPDLL_EDITORGUILAYOUTMODE	= 1004;	// Initialise or load lParam = 0 : Set standard buttons, 1 : Set standard buttons for paragraph only (like small toolbar)
		internal const Int32 WPDLL_EDITOR_DISABLEOPTIONS	= 1006;	// wParam = Editor number, lParam = ID of WPA block 
		internal const Int32 WPDLL_EDITOR_ENABLEOPTIONS	= 1007;	// wParam = Editor number, lParam = ID of WPA block 


		// COM Steuerung
		internal const Int32 WPDLL_COM_REFORMAT		= 9000;
		internal const Int32 WPDLL_COM_TEXT_CLEAR	= 9015;
		internal const Int32 WPDLL_COM_TEXT_CLEARBODY	= 9016;
		internal const Int32 WPDLL_COM_TEXT_BACKUP	= 9017;
		internal const Int32 WPDLL_COM_TEXT_RESTORE	= 9018;
		internal const Int32 WPDLL_COM_TEXT_BEGINENDPRINT	= 9021;
		internal const Int32 WPDLL_COM_TEXT_PRINT	= 9022;	// Print RTF to printer, MB_PAR(p) = printer name, MB_2STR(s1) = Druckexport AFhp
		internal const Int32 WPDLL_COM_TEXT_SELECTPRINTER	= 9023;	// Diese Funktion liefert ein memzuteilendes Handle in lParam auf das DEVMODE
		internal const Int32 WPDLL_COM_TEXT_PRINTDIA	= 9024;
		internal const Int32 WPDLL_COM_TEXT_DIALOG	= 9025;
		internal const Int32 WPDLL_COM_TEXT_LOADFILE	= 9026;
		internal const Int32 WPDLL_COM_TEXT_SAVEFILE	= 9027;
		internal const Int32 WPDLL_COM_TEXT_LOADSTR	= 9028;
		internal const Int32 WPDLL_COM_TEXT_SAVESTR	= 9029;
		internal const Int32 WPDLL_COM_CurrPar		= 9039;	// Current Paragraph Communication
		internal const Int32 WPDLL_COM_CurrParAttr	= 9040;	// Current Paragraph Attribute Communication
		internal const Int32 WPDLL_COM_CurrAttr		= 9041;	// Current Attribut Communication
		internal const Int32 WPDLL_COM_CurrSelAttr	= 9042;	// Current Selection Attribut Communication
		internal const Int32 WPDLL_COM_CurrTextstyle = 9043;	// Current Textstyle Communication
		internal const Int32 WPDLL_COM_CurrTextstyleAttr	= 9044;	// Current Textstyle Attribute Communication
		internal const Int32 WPDLL_COM_GetPageSize	= 9045;
		internal const Int32 WPDLL_COM_GetCurrObj	= 9046;	// Access to the current Text Object
		internal const Int32 WPDLL_COM_GetCurrSelObj=9047;
		internal const Int32 WPDLL_COM_SpecialTextAttr	= 9048;	// Change of special text object attributes
		internal const Int32 WPDLL_COM_SELECTEDITOR	= 9050;
		internal const Int32 WPDLL_COM_MERGETEXT	= 9052;	// MergeText requires memory block with transfer format!
		internal const Int32 WPDLL_COM_ProcessWPA	= 9056;	// process a particular wpa block: MB_PAR(p) = first block name MB_2STR(s1) = first variable/value pair ...
		internal const Int32 WPDLL_COM_CheckWPA		= 9057;	// check a particular wpa block: MB_PAR(p) = first block name MB_2STR(s1) = first variable/value pair ...
		internal const Int32 WPDLL_COM_TextCursor	= 9062;
		internal const Int32 WPDLL_COM_PDFCreator	= 9063;
		internal const Int32 WPDLL_COM_TextAttr		= 9064;
		internal const Int32 WPDLL_COM_GetIDWPA		= 9065;
		internal const Int32 WPDLL_COM_GetExceptionList	= 9066;	// returns the Exception list of System memo
		internal const Int32 WPDLL_COM_GetMAPI		= 9067;	// returns the MAPI object
		internal const Int32 WPDLL_COM_GetSPELL		= 9068;
		internal const Int32 WPDLL_COM_CreateReport	= 9111;	// create a new report, returns NULL or the Microsoft Word Range object
		internal const Int32 WPDLL_COM_GETINTERFACE	= 9112;	// return some interface
		internal const Int32 WPDLL_COM_PROTECTEDTEXT= 9119;	// Get and set text protection
		public  const Int32 WPDLL_COM_SPELLCTRL		= 9500;	// returns IWPSpellCtrl interface Interface to the Spell checker 
		/// <summary>
		/// The array must hold 20 Int32 values, 80 bytes, because the engine reads that many
		/// through the pointer.
		/// </summary>
		public  const Int32 WPDLL_COM_DialogBackground = 9501;	// lParam = pointer to Int32 array of size 20 with color settings
		public  const Int32 WPDLL_COM_ToolbarDesign	= 9502;	// wParam
		public  const Int32 WPDLL_COM_ToolBarColorFrom	= 9503;	// wParam
		public  const Int32 WPDLL_COM_ToolBarColorTo	= 9504;	// wParam
		public  const Int32 WPDLL_COM_SetHorzBack	= 9505;
		public  const Int32 WPDLL_COM_SetVertBack	= 9506;
	
	
		/// <summary>
		/// Values passed as State to OnReportState; 2, 4 and 7 are not defined here, so a handler
		/// must tolerate other numbers.
		/// </summary>
		public const Int32 REP_BeforeProcessGroup	= 0;	// after band param prep
		public const Int32 REP_PrepareText			= 1;	// after band param prep
		public const Int32 REP_PrepareHeader		= 3;	// before header process
		public const Int32 REP_AfterProcessGroupData= 5;	// after processing all bands of a group
		public const Int32 REP_PrepareFooter		= 6;	// before footer processing
		public const Int32 REP_AfterProcessGroup	= 8;	// after processing of one group
	}
}
