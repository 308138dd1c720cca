/*
 * Wraps one editor of an RTF2PDF parent and forwards most calls to an IWPMemoInt COM interface.
 * Memo gets that interface once from the parent's Command method, turns the returned pointer into
 * a typed wrapper and caches it, and nearly every member then goes through Memo. Sub-interfaces
 * such as the current paragraph, the attributes, the page size and the print parameters are
 * fetched lazily and kept in private fields. LabelDef, DefaultAttr and GetObjAtXY instead release
 * their previous object and store a new one on each call. ReleaseInts, which Dispose also calls,
 * releases every cached interface and clears the fields, so later reads fetch them again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System.Security.Permissions;

namespace wPDF
{
    using FenleLor;


    /// <summary>
    /// Wraps one embedded editor of the RTF2PDF parent. Interfaces fetched from the editor are
    /// cached in the fields below and are released only by ReleaseInts or Dispose, so callers must
    /// not release the objects they get back.
    /// </summary>
    public class IWPEditor : IDisposable
    {
        /// <summary>
        /// Supplies the memo interface pointer through its Command method. This class never
        /// releases or disposes it.
        /// </summary>
        private RTF2PDF Parent;  
        /// <summary>
        /// Set at construction and read only by Memo, where it chooses which parent command returns
        /// the interface pointer.
        /// </summary>
        private int Editor;

        /// <summary>
        /// Root interface of the editor. Every cached field below is fetched through it, and
        /// ReleaseInts clears it along with them, so the next Memo call asks the parent for a new
        /// pointer.
        /// </summary>
        private IWPMemoInt aMemo;
        private IWPTextCursor aTextCursor;

        /// <summary>
        /// Lazy caches, one for each property of the same name. Each keeps its object from the
        /// first read until ReleaseInts, so repeated reads return the same wrapper.
        /// </summary>
        private IWPParInterface aCurrPar;
        private IWPAttrInterface aCurrParAttr;
        private IWPAttrInterface aCurrAttr;
        private IWPAttrInterface aCurrSelAttr;
        private IWPParInterface aCurrStyle;
        private IWPAttrInterface aCurrStyleAttr;
        private IWPPageSize aPageSize;
        private IWPTextObj aCurrObj;
        private IWPTextObj aCurrSelObj;
        /// <summary>
        /// Shared by every SpecialTextAttr call, whatever selector is passed.
        /// </summary>
        private IWPCharacterAttr aSpecialTextAttr;
        private IWPPrintParameter aPrintParameter;
        private IWPDataBlock aActiveText;

        private IWPReportBand aCurrBand;
        private IWPReportBand aCurrGroup;

        /// <summary>
        /// Holds only the most recent GetObjAtXY result, which the next call releases.
        /// </summary>
        private IWPTextObj aCurrOpenObj;
        private IWPPageSizeList aPageSizeList;
        /// <summary>
        /// These two are replaced on every read of DefaultAttr and LabelDef. ChangedRTFData also
        /// releases them before RTF data is added, selected or deleted.
        /// </summary>
        private IWPAttrInterface aDefaultAttr;
        private IWPLabelDef aLabelDef;

        #region private
         [DllImport("user32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
           protected static extern WPErrNr SendMessage (IntPtr hWnd, int msg, int size, out TCOMEditDataCommand rec);

        #endregion


        /// <summary>
        /// No COM call is made here. The memo interface is fetched lazily, so a parent that cannot
        /// supply it yet only shows up when a member is first used.
        /// </summary>
        public IWPEditor(RTF2PDF Parent, int Editor)
        {
            this.Parent = Parent;
            this.Editor = Editor;

            aMemo = null;
            aTextCursor = null;
        }

        /// <summary>
        /// Releases every cached interface. The parent editor itself is not released here.
        /// </summary>
        public void Dispose()
        {
            // ReleaseInts nulls every field it releases, so a second Dispose finds nothing to
            // release and does nothing.
            ReleaseInts();
        }

        /// <summary>
        /// Marshal.ReleaseComObject decrements the reference count of each runtime callable
        /// wrapper. The null checks skip caches that were never filled. The fields are cleared
        /// afterwards, so each getter and Memo fetches again instead of handing out a released
        /// wrapper. Objects that callers received before this call should not be used after it.
        /// </summary>
        internal void ReleaseInts()
        {
            if (aMemo != null)
                Marshal.ReleaseComObject(aMemo);
            if (aTextCursor != null)
                Marshal.ReleaseComObject(aTextCursor);
            if (aCurrPar != null)
                Marshal.ReleaseComObject(aCurrPar);
            if (aCurrParAttr != null)
                Marshal.ReleaseComObject(aCurrParAttr);
            if (aCurrAttr != null)
                Marshal.ReleaseComObject(aCurrAttr);
            if (aCurrSelAttr != null)
                Marshal.ReleaseComObject(aCurrSelAttr);
            if (aCurrStyle != null)
                Marshal.ReleaseComObject(aCurrStyle);
            if (aCurrStyleAttr != null)
                Marshal.ReleaseComObject(aCurrStyleAttr);
            if (aPageSize != null)
                Marshal.ReleaseComObject(aPageSize);
            if (aCurrObj != null)
                Marshal.ReleaseComObject(aCurrObj);
            if (aCurrSelObj != null)
                Marshal.ReleaseComObject(aCurrSelObj);
            if (aSpecialTextAttr != null)
                Marshal.ReleaseComObject(aSpecialTextAttr);
            if (aPrintParameter != null)
                Marshal.ReleaseComObject(aPrintParameter);
            if (aActiveText != null)
                Marshal.ReleaseComObject(aActiveText);
            if (aCurrBand != null)
                Marshal.ReleaseComObject(aCurrBand);
            if (aCurrGroup != null)
                Marshal.ReleaseComObject(aCurrGroup);
            if (aCurrOpenObj != null)
                Marshal.ReleaseComObject(aCurrOpenObj);
            if (aPageSizeList != null)
                Marshal.ReleaseComObject(aPageSizeList);
            if (aDefaultAttr != null)
                Marshal.ReleaseComObject(aDefaultAttr);
            if (aLabelDef != null)
                Marshal.ReleaseComObject(aLabelDef);
            // Clearing comes after all releases. A released wrapper left in a field would be
            // returned by its getter and could throw InvalidComObjectException when used.
            aMemo = null; aTextCursor = null; aCurrPar = null; aCurrParAttr = null; aCurrAttr = null;
            aCurrSelAttr = null; aCurrStyle = null; aCurrStyleAttr = null; aPageSize = null; aCurrObj = null;
            aCurrSelObj = null; aSpecialTextAttr = null; aPrintParameter = null; aActiveText = null; aCurrBand = null;
            aCurrGroup = null; aCurrOpenObj = null; aPageSizeList = null; aDefaultAttr = null; aLabelDef = null;
        }

        /// <summary>
        /// Nearly every member calls this, so it is the one place where the parent is asked for the
        /// interface.
        /// </summary>
        internal IWPMemoInt Memo()
        {
            // The parent returns the interface pointer as a 32-bit int, which is wrapped in an
            // IntPtr before conversion.
            int ptr;

            // A zero pointer from Command leaves aMemo null, so the next call asks the parent
            // again instead of caching a failure.
            if (aMemo == null)
            {
                // Editor 1 selects command 1301. Any other value selects 1302.
                ptr = Parent.Command(Editor == 1 ? 1301 : 1302);
                // Marshal.GetTypedObjectForIUnknown turns the raw IUnknown pointer into a managed
                // wrapper typed as IWPMemoInt.
                if (ptr!=0)
                    aMemo = (IWPMemoInt) Marshal.GetTypedObjectForIUnknown(new IntPtr(ptr), typeof(IWPMemoInt));
            }
            // This can be null when the parent returned 0. The forwarding members dereference it
            // directly and then throw NullReferenceException.
            return aMemo;
        }

        /// <summary>
        /// The cursor is fetched once and reused. It is released by ReleaseInts.
        /// </summary>
        public IWPTextCursor TextCursor
        {
            get
            {
                if (aTextCursor == null)
                    aTextCursor = Memo().TextCursor;
                return aTextCursor;
            }
        }

        /// <summary>
        /// Called before RTF data is added, selected or deleted. It releases the cached default
        /// attribute and label definition. The DefaultAttr and LabelDef getters fetch a new object
        /// on every read anyway.
        /// </summary>
        private void ChangedRTFData()
        {
            if (aDefaultAttr != null)
                Marshal.ReleaseComObject(aDefaultAttr);
            if (aLabelDef != null)
                Marshal.ReleaseComObject(aLabelDef);
            aDefaultAttr = null;
            aLabelDef = null;
        }

        public Int32 FindHeader(Int32 Range, string Name)
        {
            return Memo().FindHeader(Range, Name);
        }

        public void GetXY(Int32 Mode, ref Int32 X, ref Int32 Y)
        {
            // X and Y are passed by reference, so the memo call can read them and overwrite them.
            // Mode is forwarded unchanged.
            Memo().GetXY(Mode, ref X, ref Y);
        }

        //*********************************************************************************************
        // ********** - - - Bitmaps and MetafileImg^s
         public Boolean SavePageAsMetafile(int PageNr, string filename, int Options, int BackgroundColor)
        {
            // BackgroundColor is already a packed int in this overload. The Color overload below
            // builds that int with ColorToRGB.
            return Memo().SavePageAsMetafile(PageNr, filename, Options, BackgroundColor);
        }
        /// <summary>
        /// Packs the colour as 0x00BBGGRR and drops alpha. For example, R=0x12, G=0x34, B=0x56
        /// gives 0x563412.
        /// </summary>
        public int ColorToRGB(Color aColor)
        {
            // Each component is 0 to 255 and gets its own byte, so the result is never negative
            // and at most 0xFFFFFF.
            return ((aColor.R) | (aColor.G << 8) | (aColor.B << 16));
        }
         public Boolean SavePageAsMetafile(int PageNr, string filename, int Options, Color BackgroundColor)
        {
            // Alpha is dropped. A half-transparent red, Color.FromArgb(128, 255, 0, 0), is sent as
            // 0x0000FF, the same value as opaque red.
            return Memo().SavePageAsMetafile(PageNr, filename, Options, ColorToRGB(BackgroundColor));
        }
        //******************************************************************************************
        //                                ***  Variables   ***

        public string GetRTFVariable(string Name)
        {
            return Memo().GetRTFVariable(Name);
        }
        public void SetRTFVariable(string Name, string Value)
        {
            Memo().SetRTFVariable(Name, Value);
        }


        //****************************************************************
        //                    ***  Styles   ***
        public void SelectStyle(string StyleName)
        {
            Memo().SelectStyle(StyleName);
        }

        public void DeleteStyle(string StyleName)
        {
            Memo().DeleteStyle(StyleName);
        }

        /// <summary>
        /// This uses the same lazy pattern as the other cached getters. The first read stores the
        /// memo's object, and later reads return that object without asking the memo again.
        /// </summary>
        public IWPParInterface CurrPar
        {
            get
            {
                if (aCurrPar == null)
                    aCurrPar = Memo().CurrPar;
                return aCurrPar;
            }
        }

        public IWPAttrInterface CurrParAttr
        {
            get
            {
                if (aCurrParAttr == null)
                    aCurrParAttr = Memo().CurrParAttr;
                return aCurrParAttr;
            }
        }

        public IWPAttrInterface CurrAttr
        {
            get
            {
                if (aCurrAttr == null)
                    aCurrAttr = Memo().CurrAttr;
                return aCurrAttr;
            }
        }

        public IWPAttrInterface CurrSelAttr
        {
            get
            {
                if (aCurrSelAttr == null)
                    aCurrSelAttr = Memo().CurrSelAttr;
                return aCurrSelAttr;
            }
        }

        public IWPParInterface CurrStyle
        {
            get
            {
                if (aCurrStyle == null)
                    aCurrStyle = Memo().CurrStyle;
                return aCurrStyle;
            }
        }

        public IWPAttrInterface CurrStyleAttr
        {
            get
            {
                if (aCurrStyleAttr == null)
                    aCurrStyleAttr = Memo().CurrStyleAttr;
                return aCurrStyleAttr;
            }
        }



        //************************************


        public string Text
        {
            get
            {
                // Text is not cached. Every read and write of it goes straight to the memo
                // interface.
                return Memo().Text;
            }
            set
            {
                Memo().Text = value;
            }
        }

        public string SelText
        {
            get
            {
                return Memo().SelText;
            }
            set
            {
                Memo().SelText = value;
            }
        }

        //****************************************************************

        public string TextReadFormat
        {
            get
            {
                return Memo().TextReadFormat;
            }
            set
            {
                Memo().TextReadFormat = value;
            }
        }

        public string TextWriteFormat
        {
            get
            {
                return Memo().TextWriteFormat;
            }
            set
            {
                Memo().TextWriteFormat = value;
            }
        }

        public Int32 SetBProp(BPropSel Group, Int32 ID, Int32 Value)
        {
            return Memo().SetBProp(Group, ID, Value);
        }

        //***************************************************************

        public Boolean LoadFromFile(String filename, Boolean Insert, String FormatStr)
        {
            // Insert chooses between inserting and replacing the content, and FormatStr is passed
            // to the editor unchanged.
            return Memo().LoadFromFile(filename, Insert, FormatStr);
        }

        public Boolean LoadFromFile(String filename)
        {
            // Replaces the content (Insert=false) and lets the editor pick the format ("AUTO").
            return Memo().LoadFromFile(filename, false, "AUTO");
        }

        public Boolean SaveToFile(String filename, Boolean OnlySelection, String FormatStr)
        {
            return Memo().SaveToFile(filename, OnlySelection, FormatStr);
        }

        /// <summary>
        /// Saves the whole content, not only the selection, and lets the editor choose the format
        /// with "AUTO".
        /// </summary>
        public Boolean SaveToFile(String filename)
        {
           return Memo().SaveToFile(filename, false, "AUTO");
        }

        public Boolean LoadFromStream(Object Stream, Boolean Insert, String FormatStr)
        {
            // A .NET Stream is wrapped in Stream2WPStream before it is handed to the editor. Any
            // other object is passed through unchanged.
            if (Stream is System.IO.Stream)
                return Memo().LoadFromStream(new Stream2WPStream((System.IO.Stream)Stream), Insert, FormatStr);
            // Any object that is not a System.IO.Stream, including null, reaches the editor
            // unchanged.
            return Memo().LoadFromStream(Stream, Insert, FormatStr);
        }

        public Boolean SaveToStream(Object Stream, Boolean OnlySelection, String FormatStr)
        {
            // This uses the same wrapping as LoadFromStream, applied to the output stream.
            if (Stream is System.IO.Stream)
                return Memo().SaveToStream(new Stream2WPStream((System.IO.Stream)Stream), OnlySelection, FormatStr);
            return Memo().SaveToStream(Stream, OnlySelection, FormatStr);
        }

        public Boolean LoadFromString(String Data, Boolean Insert, String FormatStr)
        {
            return Memo().LoadFromString(Data, Insert, FormatStr);
        }

        public String SaveToString(Boolean OnlySelection, String FormatStr)
        {
            return Memo().SaveToString(OnlySelection, FormatStr);
        }

        public void ReformatAll(Boolean InitAll, Boolean Repaint)
        {
            Memo().ReformatAll(InitAll, Repaint);
        }
        public void ReformatAll()
        {
            // Reformats without reinitialising and repaints afterwards.
            Memo().ReformatAll(false, true);
        }

        public void Clear(Boolean KeepHeaderFooter, Boolean KeepStyles)
        {
            Memo().Clear(KeepHeaderFooter, KeepStyles);
        }

        public void ClearBody()
        {            
            // Removes the body text while keeping headers, footers and styles.
            Memo().Clear(true, true);
        }

        public IWPPageSize PageSize
        {
            get
            {
                if (aPageSize == null)
                    aPageSize = Memo().PageSize;
                return aPageSize;
            }
        }

        public void Reformat()
        {
            Memo().Reformat();
        }

        public IWPTextObj CurrObj
        {
            get
            {
                if (aCurrObj == null)
                    aCurrObj = Memo().CurrObj;
                return aCurrObj;
            }
        }

        public IWPTextObj CurrSelObj
        {
            get
            {
                if (aCurrSelObj == null)
                    aCurrSelObj = Memo().CurrSelObj;
                return (IWPTextObj) (aCurrSelObj);
            }
        }

        /// <summary>
        /// Only the first call fetches an interface. Later calls keep that same object and send
        /// TextCommand 10 to point it at the newly requested special text.
        /// </summary>
        public IWPCharacterAttr SpecialTextAttr(SpecialTextSel Select)
        {
            if (aSpecialTextAttr == null)
                aSpecialTextAttr = Memo().SpecialTextAttr(Select);
            else
                Memo().TextCommand(10 /* Special */, (int)Select, 0);
            return aSpecialTextAttr;
        }

        public void CopyToClipboard()
        {
            Memo().CopyToClipboard();
        }

        public void CutToClipboard()
        {
            Memo().CutToClipboard();
        }

        public void PasteFromClipboard()
        {
            Memo().PasteFromClipboard();
        }

        public void AppendOtherText(Int32 Mode)
        {
            Memo().AppendOtherText(Mode);
        }

        public void DeletePage(Int32 PageNr)
        {
            Memo().DeletePage(PageNr);
        }

        public void DeleteParWithCondition(Int32 Condition)
        {
            Memo().DeleteParWithCondition(Condition);
        }

        public void DeleteTrailingSpaces(Boolean EmptyFields)
        {
            Memo().DeleteTrailingSpaces(EmptyFields);
        }

        public void DeleteLeadingSpace(Boolean EmptyFields, Boolean InFirstPar)
        {
            Memo().DeleteLeadingSpace(EmptyFields, InFirstPar);
        }

        public void MergeText(string FieldName)
        {
            Memo().MergeText(FieldName);
        }

        public string LastFileName
        {
            get
            {
                return Memo().LastFileName;
            }
            set
            {
                Memo().LastFileName = value;
            }
        }

        public void Tables_WidthPC(Boolean Enable)
        {
            Memo().Tables_WidthPC(Enable);
        }

        public void Tables_WidthFixed()
        {
            Memo().Tables_WidthFixed();
        }

        public Boolean wpaProcess(String wpaName, String param)
        {
            return Memo().wpaProcess(wpaName, param);
        }

        public Int32 SetIProp(Int32 ID, Int32 Value)
        {
            return Memo().SetIProp(ID,Value);
        }

        public Int32 TextCommand(Int32 ComID, Int32 paramA, Int32 paramB)
        {
            return Memo().TextCommand(ComID, paramA, paramB);
        }

        /// <summary>
        /// The second command parameter is always 0.
        /// </summary>
        public Int32 TextCommand(Int32 ComID, Int32 Param)
        {
            return Memo().TextCommand(ComID, Param, 0);
        }

        public void DebugShowParProps()
        {
            Memo().DebugShowParProps();
        }

        public void RTFDataAdd(string Name, string Caption)
        {
            // The caches are dropped before the data set changes, so DefaultAttr and LabelDef do
            // not keep objects fetched for the previous RTF data.
            ChangedRTFData();
            Memo().RTFDataAdd(Name, Caption);
        }

        public Boolean RTFDataSelect(string Name)
        {
            ChangedRTFData();
            return Memo().RTFDataSelect(Name);
        }

        public void RTFDataDelete(string Name)
        {
            ChangedRTFData();
            Memo().RTFDataDelete(Name);
        }

        public IWPDataBlock BlockFind(DataBlockKind Kind, DataBlockRange Range, string Name, Int32 SectionID)
        {
          // Unlike the cached properties, the returned block is neither stored nor released by
          // this class.
          return Memo().BlockFind(Kind, Range, Name, SectionID);
        }

        public IWPDataBlock BlockAdd(DataBlockKind Kind, DataBlockRange Range, string Name, Int32 SectionID)
        {
            return Memo().BlockAdd(Kind, Range, Name, SectionID);
        }

        /// <summary>
        /// Returns false when BlockAdd returns null. Otherwise the new block becomes the text being
        /// worked on, and its interface is released at once because only that side effect is
        /// wanted.
        /// </summary>
        public bool BlockAddAndWorkOn(DataBlockKind Kind, DataBlockRange Range, string Name, Int32 SectionID)
        {
            IWPDataBlock block = Memo().BlockAdd(Kind, Range, Name, SectionID);
            if (block==null)
                return false;
            block.WorkOnText = true;
            // The wrapper is released only after WorkOnText has been set through it.
            Marshal.ReleaseComObject(block);
            return true;
        }

        public IWPDataBlock BlockAppend(DataBlockKind Kind)
        {
            return Memo().BlockAppend(Kind);
        }

        public IWPPrintParameter PrintParameter
        {
            get
            {
                if (aPrintParameter == null)
                    aPrintParameter = Memo().PrintParameter;
                return aPrintParameter;
            }
        }

        public IWPDataBlock ActiveText
        {
            get
            {
                // If ActiveText was read before BlockAddAndWorkOn or RTFDataSelect, it keeps
                // returning that earlier block until ReleaseInts clears the cache.
                if (aActiveText == null)
                    aActiveText = Memo().ActiveText;
                return aActiveText;
            }
        }

        public string TextCommandStr(Int32 ComID, Int32 param, string StrParam)
        {
            return Memo().TextCommandStr(ComID, param, StrParam);
        }

        public void EnumParagraphs(Boolean OnlyActiveText, Int32 EventParam)
        {
           // Nothing is returned. EventParam is passed through unchanged.
           Memo().EnumParagraphs(OnlyActiveText, EventParam);
        }

        public void EnumSelParagraphs(Boolean OnlyCompletePars, Boolean ControlParsToo, Int32 EventParam)
        {
            Memo().EnumSelParagraphs(OnlyCompletePars, ControlParsToo, EventParam);
        }

        public void EnumParStyles(Int32 EventParam)
        {
            Memo().EnumParStyles(EventParam);
        }

        public Int32 EnumTextObj(TextObjTypes ObjType, Boolean OnlyActiveText, string NameStartsWith, Int32 EventParam)
        {
            // Returns the memo's Int32 result. ObjType, OnlyActiveText, NameStartsWith and
            // EventParam are forwarded as given.
            return Memo().EnumTextObj(ObjType, OnlyActiveText, NameStartsWith, EventParam);
        }

        public int PtrCommand(int PtrComID, int PtrValue, int param, string StrParam)
        {
            return Memo().PtrCommand(PtrComID, PtrValue, param, StrParam);
        }

        public void EnumParSiblings(Boolean FromStart, Int32 EventParam)
        {
            Memo().EnumParSiblings(FromStart,  EventParam);
        }

        public void Statistic(Int32 Mode, out Int32 Pages, out Int32 Paragraphs, out Int32 Lines, out Int32 Tables, out Int32 Rows, out Int32 Images, out Int32 Words, out Int32 Letters, out Int32 Characters)
        {
            // All nine counts are out parameters assigned by the memo call. Mode is forwarded
            // unchanged.
            Memo().Statistic( Mode, out Pages, out Paragraphs, out Lines, out Tables, out Rows, out Images, out Words, out Letters, out Characters);
        }

        public void wpaSetFlags(Int32 Start, Int32 Count, String AllFlags)
        {
            Memo().wpaSetFlags(Start, Count, AllFlags);
        }

        /// <summary>
        /// Only the most recent hit is kept. The object returned by the previous call is released
        /// here, so it must not be used after calling this again.
        /// </summary>
        public IWPTextObj GetObjAtXY(Int32 X, Int32 Y, Int32 TypeMask, Int32 Mode)
        {
            if (aCurrOpenObj!=null)
                Marshal.ReleaseComObject(aCurrOpenObj);

            // A null result is stored too, so the next call has nothing to release.
            aCurrOpenObj = Memo().GetObjAtXY(X, Y, TypeMask, Mode);
            return aCurrOpenObj;
        }

        public int GetMouseXY(out Int32 PageNr, out Int32 PageX, out Int32 PageY)
        {
            // Returns the memo's int result and fills PageNr, PageX and PageY through out
            // parameters.
            return Memo().GetMouseXY( out PageNr, out PageX, out PageY);
        }
    
        public bool GetPosAtXY([In] Int32 X, [In] Int32 Y, [In] Int32 Mode, out Int32 CPPos)
        {
            // CPPos is an out parameter set by the memo, and the bool result is returned as is.
            return Memo().GetPosAtXY(X, Y, Mode, out CPPos);
        }

        public IWPNumberStyle GetNumberStyle(Int32 ID, Int32 Mode, Int32 Level)
        {
            // Not cached. Each call returns whatever the memo supplies for ID, Mode and Level, and
            // the caller holds that object.
            return Memo().GetNumberStyle(ID, Mode, Level);
        }

        public IWPLabelDef LabelDef
        {
            get
            {
                // The previous label definition is released and a new one is fetched on every
                // read. An earlier result becomes invalid once this property is read again.
                if (aLabelDef!=null)
                    Marshal.ReleaseComObject(aLabelDef);
                aLabelDef = Memo().LabelDef;
                return aLabelDef;
            }
        }


        public void RTFDataAppendTo(string Name, int Options)
        {
            // Unlike RTFDataAdd, RTFDataSelect and RTFDataDelete, this does not call
            // ChangedRTFData first, so the cached default attribute and label definition stay in
            // place.
            Memo().RTFDataAppendTo(Name, Options);
        }





        //****************************************************************

        public Boolean LoadFromVar(Object Data, Boolean Insert, String FormatStr)
        {
            return Memo().LoadFromVar(Data, Insert, FormatStr);
        }

        public Boolean LoadFromVar(Object Data)
        {
            // Replaces the content (Insert false) and lets the editor detect the format with
            // "AUTO", like LoadFromFile(filename).
            return Memo().LoadFromVar(Data, false, "AUTO");
        }

        public Object SaveToVar(Boolean OnlySelection, String FormatStr)
        {
            return Memo().SaveToVar(OnlySelection, FormatStr);
        }

        public Object SaveToVar()
        {
            // The default format here is "RTF", unlike the other parameterless load and save
            // overloads, which use "AUTO".
            return Memo().SaveToVar(false, "RTF");
        }

        /// <summary>
        /// The value from the editor is returned as a raw handle. Its ownership is not managed by
        /// this wrapper.
        /// </summary>
        public IntPtr GetPageAsMetafile(Int32 PageNr, Int32 Options)
        {
            return (IntPtr) Memo().GetPageAsMetafile(PageNr, Options);
        }

        public IWPPageSizeList PageSizeList
        {
            get
            {
                // Unlike the property-based caches, this one calls the PageSizeList method of the
                // memo interface on the first read only.
                if (aPageSizeList==null)
                    aPageSizeList = Memo().PageSizeList();
                return aPageSizeList;
            }
        }

        public IWPAttrInterface TextAttr
        {
            get
            {
                // A nonzero result from TextCommand 11 selects the selection attributes, otherwise
                // the attributes at the cursor. Both branches share their cache with CurrSelAttr
                // and CurrAttr, so all three can return the same object.
                if (Memo().TextCommand(11, 0,0)!=0)
                {
                    if (aCurrSelAttr == null)
                        aCurrSelAttr = Memo().CurrSelAttr;
                    return aCurrSelAttr;
                }
                else
                {
                    if (aCurrAttr == null)
                        aCurrAttr = Memo().CurrAttr;
                    return aCurrAttr;
                }
            }
        }

        public Boolean SelectFirstParGlobal()
        {
            return Memo().SelectFirstParGlobal();
        }

        public IWPAttrInterface DefaultAttr
        {
            get
            {
                // This works the same way as LabelDef: each read releases the previous default
                // attribute object before fetching a new one.
                if (aDefaultAttr != null)
                    Marshal.ReleaseComObject(aDefaultAttr);
                aDefaultAttr = Memo().DefaultAttr;
                return aDefaultAttr;
            }
        }

    }
}
