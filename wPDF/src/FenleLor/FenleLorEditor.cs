/*
 * Defines the option, mode, kind and identifier enumerations for the editor code; none holds state
 * or logic. Five plain enums number their members from 0 in declaration order. DialogID gives each
 * member an explicit number. The four marked [Flags] give each member its own bit, so several
 * settings can travel together in one integer. Because most values are positional or fixed bits,
 * reordering or renumbering members changes the number each name converts to.
 */
namespace FenleLor
{
    using System;

    #region public enum AutoZoom
    /// <summary>
    /// No member has an explicit value, so wpAutoZoomOff is 0 and is also default(AutoZoom); adding
    /// new members at the end keeps the existing numbers.
    /// </summary>
    public enum AutoZoom{
        wpAutoZoomOff,                          //  = 0,
        wpAutoZoomWidth,                        //  = 1,
        wpAutoZoomFullPage,                     //  = 2,
        wpAutoZoomAdjustColumnCount,            //  = 3,
        wpAutoZoomAsManyAsPossibleInRow	        //  = 4
    };
    #endregion
    #region public enum BPropSel
    /// <summary>
    /// Numbering is positional: wpClipboardOptions is 12 because twelve members come before it, and
    /// inserting a member above it would shift it and every later value by one.
    /// </summary>
    public enum BPropSel{
        wpVarBOptions,                          //  = 0,
        wpEditOptions,                          //  = 1,
        wpEditOptionsEx,                        //  = 2,
        wpProtectProp,                          //  = 3,
        wpClickableCodes,                       //  = 4,
        wpWriteObjectMode,                      //  = 5,
        wpViewOptions,                          //  = 6,
        wpViewOptionsEx,                        //  = 7,
        wpFormatOptions,                        //  = 8,
        wpFormatOptionsEx,                      //  = 9,
        wpAcceptFilesOptions,                   //  = 10,
        wpPrintOptions,                         //  = 11,
        wpClipboardOptions                      //  = 12
    };
    #endregion
    #region public enum DataBlockKind
    /// <summary>
    /// Two naming groups share one numbering sequence: the wpIs members take 0 to 6 and the dbk
    /// members continue from 7, so adding a member to the first group would renumber every dbk
    /// value.
    /// </summary>
    public enum DataBlockKind{
        wpIsBody,                               //  = 0,
        wpIsHeader,                             //  = 1,
        wpIsFooter,                             //  = 2,
        wpIsFootnote,                           //  = 3,
        wpIsLoadedBody,                         //  = 4,
        wpIsDeleted,                            //  = 5,
        wpIsOwnerSelected,                      //  = 6
        dbkBMP,                                 //  = 7,
        dbkEMF,                                 //  = 8,
        dbkGIF,                                 //  = 9,
        dbkICO,                                 //  = 10,
        dbkJPG,                                 //  = 11,
        dbkPNG,                                 //  = 12,
        dbkEMBED_BMP,                           //  = 13,
        dbkWMF,                                 //  = 14,
        dbkTIFF                                 //  = 15
    };
    #endregion
    #region public enum DataBlockRange
    /// <summary>
    /// Numbering is positional from 0 to 9; wpraNotOnFirstPage is 9 only because it is declared
    /// last, not because it sits next to wpraOnFirstPage (3).
    /// </summary>
    public enum DataBlockRange{
        wpraOnAllPages,                         //  = 0,
        wpraOnOddPages,                         //  = 1,
        wpraOnEvenPages,                        //  = 2,
        wpraOnFirstPage,                        //  = 3,
        wpraOnLastPage,                         //  = 4,
        wpraNotOnFirstAndLastPages,             //  = 5,
        wpraNotOnLastPage,                      //  = 6,
        wpraNamed,                              //  = 7,
        wpraIgnored,                            //  = 8,
        wpraNotOnFirstPage,			            //  = 9
    };
    #endregion
    #region public enum DialogID - read only
    /// <summary>
    /// Every member is assigned explicitly, so declaration order has no effect. The 40 values are
    /// distinct and cover 1 to 40, which leaves default(DialogID), 0, without a name. A new entry
    /// needs an unused number such as 41.
    /// </summary>
    public enum DialogID{
        Bullet                  = 14,  // wpddBULLET
        BulletOutlines          = 15,  // wpddBULLETOUTLINE
        DocInfo                 = 35,  // wpddDOCINFO
        DocVariable             = 36,  // wpddDOCVARIABLE
        ExportToPDF             = 22,  // wpddEXPORTPDF
        ExportToWord            = 21,  // wpddEXPORTWORD
        Find                    = 3,   // wpddFIND
        INSBookmark             = 29,  // wpddINSBOOKMARK
        INSFields               = 30,  // wpddINSFIELDS
        INSGRAPHIC              = 25,  // wpddINSGPRAPHIC
        INSGRAPHICLINK          = 26,  // wpddINSGRAPHICLINK
        INSHyperlink            = 28,  // wpddINSHYPERLINK
        INSSymbol               = 23,  // wpddINSSYMBOL
        INSTable                = 24,  // wpddINSTABLE
        INSTextBox              = 27,  // wpddINSTEXTBOX
        MessageBox              = 39,  // wpddMESSAGEBOX
        OneStyle                = 18,  // wpddONESTYLE
        Open                    = 5,   // wpddOPEN
        PageProp                = 9,   // wpddPAGEPROP
        PagePropPaperNames      = 10,  // wpddPAGEPROP_PAPERNAMES
        PagePropPaperTray       = 40,  // wpddPAGEPROP_PAPERTRAYS = 40
        ParagraphBorder         = 16,  // wpddPARAGRAPHBORDER
        ParagraphProp           = 12,  // wpddPARAGRAPHPROP
        PDFProperties           = 32,  // wpddPDFPROPERTIES
        Preview                 = 8,   // wpddPREVIEW
        Print                   = 1,   // wpddPRINT
        PrintBooklet            = 34,  // wpddPRINTBOOKLET
        PrinterSetup            = 2,   // wpddPRINTHERSETUP
        PrintLabels             = 33,  // wpddPRINTLABELS
        Replace                 = 4,   // wpddREPLACE
        ReportBands             = 31,  // wpddREPORTBANDS
        Save                    = 6,   // wpddSAVE
        SaveAs                  = 7,   // wpddSAVEAS
        SectionProp             = 11,  // wpddSECTIONPROP
        Spellcheck              = 19,  // wpddSPELLCHECK
        SpellOptions            = 20,  // wpddSPELLCHECKOPTIONS
        StyleSheet              = 17,  // wpddSTYLESHEET
        Tabstops                = 13,  // wpddTABSTOPS
        WPAbout                 = 37,  // wpddWPABOUT
        WPDebug                 = 38   // wpddWPDEBUG
    };
    #endregion
    #region public enum EditorDisableOpt
	/// <summary>
	/// Each member is a single bit, so options combine with OR and are tested with AND: wpoptNoEdit
	/// | wpoptNoCopy is 17, and (opts &amp; wpoptNoCopy) != 0 checks one of them. No member uses
	/// 256.
	/// </summary>
	[Flags]
    public enum EditorDisableOpt{
        wpoptNoEdit                 = 1,
        wpoptNoSelect               = 2,
        wpoptNoFileDrop             = 4,
        wpoptNoDragDrop             = 8,
        wpoptNoCopy                 = 16,
        wpoptNoPaste                = 32,
        wpoptNoPasteIMG             = 64,
        wpoptNoPasteRTF             = 128,
        wpoptNoEditHeader           = 512,
        wpoptNoResizeImages         = 1024,
        wpoptNoResizeTables         = 2048,
        wpoptNoResizeColumns        = 4096,
        wpoptNoResizeRows           = 8192
    };
    #endregion
    #region public enum EditorEnableOpt
	/// <summary>
	/// The members are single bits from 1 to 64; the four wpoptDropImg members are separate bits,
	/// so the type itself allows more than one of them to be set at once.
	/// </summary>
	[Flags]
    public enum EditorEnableOpt{
        wpoptDropImgCreatesLinkedImage		= 1,
        wpoptDropImgCreatesMovableParObject	= 2,
        wpoptDropImgCreatesMovablePageObject= 4,
        wpoptDropImgCreatesNoWrapImage		= 8,
        wpoptFormularMode					= 16,
        wpoptAllowCreateTableInTable		= 32,
        wpoptShowSpecialChars               = 64
    };
    #endregion
    #region public enum EditorGUI
	/// <summary>
	/// The members are bit flags from 1 to 1024; ToString on a combined value lists the set names,
	/// so wpguiRuler | wpguiGutter (34) prints "wpguiRuler, wpguiGutter".
	/// </summary>
	[Flags]
    public enum EditorGUI{
        wpguiDontSet= 1,
        wpguiRuler=2,
        wpguiVertScrollBar=4,
        wpguiHorzScrollBar=8,
        wpguiVertRuler=16,
        wpguiGutter=32,
        wpguiPanelV1=64,
        wpguiPanelV2=128,
        wpguiPanelH1=256,
        wpguiPanelH2=512,
        wpguiUnitsAreInch=1024
    };
    #endregion
    #region public enum EditorMode
    /// <summary>
    /// The values are consecutive numbers, not bits, so OR-ing two of them gives another member:
    /// wpmodDoubleEditor | wpmodSplitEditor is 3, which is wpmodSplitThumbnails.
    /// </summary>
    public enum EditorMode{
        wpmodSingleEditor,			// = 0
        wpmodDoubleEditor,			// = 1
        wpmodSplitEditor,			// = 2
        wpmodSplitThumbnails		// = 3
    };
    #endregion
    #region public enum EditorXMode
	/// <summary>
	/// Eight single-bit members from 1 to 128, so any combination fits in the low byte; for
	/// example, wpmodexToolbar | wpmodexTables is 9.
	/// </summary>
	[Flags]
    public enum EditorXMode{
        wpmodexToolbar              = 1,	// = 1
        wpmodexToolbarLG            = 2,	// = 2
        wpmodexSpellcheck           = 4,	// = 4
        wpmodexTables               = 8,	// = 8
        wpmodexPDFExport            = 16,	// = 16
        wpmodexReporting			= 32,	// = 32
        wpmodexPremium			    = 64,	// = 64
        wpmodexServer			    = 128	// = 128
    };
    #endregion
}
