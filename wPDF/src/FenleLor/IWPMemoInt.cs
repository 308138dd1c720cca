/*
 * Declares the editor contract of the RTF engine: text and selection access, loading and saving in
 * named formats, paragraph and attribute cursors, data blocks, enumeration calls, clipboard
 * commands and page rendering. It carries no code of its own; every member is answered by
 * whichever engine object implements it. Many members take integer IDs, modes or options whose
 * meaning belongs to the engine, so the signatures fix only the types exchanged.
 */
using System;

namespace FenleLor
{
	/// <summary>
	/// Interface of one editor of the RTF engine, as IWPEditor uses it.
	/// </summary>
	public interface IWPMemoInt
	{
		Int32 FindHeader(Int32 Range, string Name);
		/// <summary>
		/// X and Y are passed by reference, so the caller's values go in and the results come back
		/// in the same variables.
		/// </summary>
		void GetXY(Int32 Mode, ref Int32 X, ref Int32 Y);
		Boolean SavePageAsMetafile(int PageNr, string filename, int Options, int BackgroundColor);
		string GetRTFVariable(string Name);
		void SetRTFVariable(string Name, string Value);
		void SelectStyle(string StyleName);
		void DeleteStyle(string StyleName);
		IWPParInterface CurrPar { get; }
		IWPAttrInterface CurrParAttr { get; }
		IWPAttrInterface CurrAttr { get; }
		IWPAttrInterface CurrSelAttr { get; }
		IWPParInterface CurrStyle { get; }
		IWPAttrInterface CurrStyleAttr { get; }
		IWPTextCursor TextCursor { get; }
		string Text { get; set; }
		string SelText { get; set; }
		string TextReadFormat { get; set; }
		string TextWriteFormat { get; set; }
		Int32 SetBProp(BPropSel Group, Int32 ID, Int32 Value);
		/// <summary>
		/// Loading and saving come in file, stream, string and variant forms, the variant pair
		/// being LoadFromVar and SaveToVar. Every form takes a format string, and all but
		/// SaveToString and SaveToVar report a Boolean rather than returning the data.
		/// </summary>
		Boolean LoadFromFile(String filename, Boolean Insert, String FormatStr);
		Boolean SaveToFile(String filename, Boolean OnlySelection, String FormatStr);
		Boolean LoadFromStream(Object Stream, Boolean Insert, String FormatStr);
		Boolean SaveToStream(Object Stream, Boolean OnlySelection, String FormatStr);
		Boolean LoadFromString(String Data, Boolean Insert, String FormatStr);
		String SaveToString(Boolean OnlySelection, String FormatStr);
		void ReformatAll(Boolean InitAll, Boolean Repaint);
		void Clear(Boolean KeepHeaderFooter, Boolean KeepStyles);
		IWPPageSize PageSize { get; }
		void Reformat();
		IWPTextObj CurrObj { get; }
		IWPTextObj CurrSelObj { get; }
		IWPCharacterAttr SpecialTextAttr(SpecialTextSel Select);
		Int32 TextCommand(Int32 ComID, Int32 paramA, Int32 paramB);
		void CopyToClipboard();
		void CutToClipboard();
		void PasteFromClipboard();
		void AppendOtherText(Int32 Mode);
		void DeletePage(Int32 PageNr);
		void DeleteParWithCondition(Int32 Condition);
		void DeleteTrailingSpaces(Boolean EmptyFields);
		void DeleteLeadingSpace(Boolean EmptyFields, Boolean InFirstPar);
		void MergeText(string FieldName);
		string LastFileName { get; set; }
		void Tables_WidthPC(Boolean Enable);
		void Tables_WidthFixed();
		Boolean wpaProcess(String wpaName, String param);
		Int32 SetIProp(Int32 ID, Int32 Value);
		void DebugShowParProps();
		void RTFDataAdd(string Name, string Caption);
		Boolean RTFDataSelect(string Name);
		void RTFDataDelete(string Name);
		/// <summary>
		/// BlockFind and BlockAdd take the same key of kind, range, name and section id, while
		/// BlockAppend needs only a kind.
		/// </summary>
		IWPDataBlock BlockFind(DataBlockKind Kind, DataBlockRange Range, string Name, Int32 SectionID);
		IWPDataBlock BlockAdd(DataBlockKind Kind, DataBlockRange Range, string Name, Int32 SectionID);
		IWPDataBlock BlockAppend(DataBlockKind Kind);
		IWPPrintParameter PrintParameter { get; }
		IWPDataBlock ActiveText { get; }
		string TextCommandStr(Int32 ComID, Int32 param, string StrParam);
		/// <summary>
		/// These enumeration calls return nothing, and EnumTextObj returns only an Int32, so the
		/// items they visit are not handed back by the call itself; EventParam is passed through
		/// with them.
		/// </summary>
		void EnumParagraphs(Boolean OnlyActiveText, Int32 EventParam);
		void EnumSelParagraphs(Boolean OnlyCompletePars, Boolean ControlParsToo, Int32 EventParam);
		void EnumParStyles(Int32 EventParam);
		Int32 EnumTextObj(TextObjTypes ObjType, Boolean OnlyActiveText, string NameStartsWith, Int32 EventParam);
		int PtrCommand(int PtrComID, int PtrValue, int param, string StrParam);
		void EnumParSiblings(Boolean FromStart, Int32 EventParam);
		/// <summary>
		/// One call fills all nine counts for the given Mode.
		/// </summary>
		void Statistic(Int32 Mode, out Int32 Pages, out Int32 Paragraphs, out Int32 Lines, out Int32 Tables, out Int32 Rows, out Int32 Images, out Int32 Words, out Int32 Letters, out Int32 Characters);
		void wpaSetFlags(Int32 Start, Int32 Count, String AllFlags);
		IWPTextObj GetObjAtXY(Int32 X, Int32 Y, Int32 TypeMask, Int32 Mode);
		/// <summary>
		/// Returns an int and reports the page and the position on that page through out
		/// parameters.
		/// </summary>
		int GetMouseXY(out Int32 PageNr, out Int32 PageX, out Int32 PageY);
		/// <summary>
		/// The Boolean result comes with the text position written to CPPos.
		/// </summary>
		bool GetPosAtXY(Int32 X, Int32 Y, Int32 Mode, out Int32 CPPos);
		IWPNumberStyle GetNumberStyle(Int32 ID, Int32 Mode, Int32 Level);
		IWPLabelDef LabelDef { get; }
		void RTFDataAppendTo(string Name, int Options);
		Boolean LoadFromVar(Object Data, Boolean Insert, String FormatStr);
		Object SaveToVar(Boolean OnlySelection, String FormatStr);
		Int32 GetPageAsMetafile(Int32 PageNr, Int32 Options);
		IWPPageSizeList PageSizeList();
		Boolean SelectFirstParGlobal();
		IWPAttrInterface DefaultAttr { get; }
	}
}
