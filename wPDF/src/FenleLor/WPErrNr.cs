/*
 * Error and status codes numbered implicitly from 0 in declaration order, so errNoError is 0 and
 * errLast is 30; inserting a member renumbers every later one.
 */
namespace FenleLor
{
	public enum WPErrNr
	{
		errNoError,
		errNoErrorReturnInt,
		errNoErrorReturnName,
		errNoErrorReturnBuffer2,
		errNoErrorDataStrReturn,
		errNoErrorHGLOBALReturn,
		errNoErrorInterfaceReturn,
		errNoErrorExtReturn,
		/// <summary>
		/// Members 0 to 7 all share the errNoError prefix; the remaining codes start here at 8.
		/// </summary>
		errDialogIsOpen,
		errMessage,
		errExceptionMsg,
		errParamIsNULL,
		errParamBufferUnexpected,
		errParamNotExpected,
		errSParamNotExpected,
		errIOExceptionMsg,
		errEditorIsNotInitialized,
		errNotImplemented,
		errCommandIDtooLarge,
		errDontFindCommand,
		errFileNotFound,
		errEntryNotFound,
		errIllegalParameter,
		errUnknownPropertyId,
		errPropertyNotSelected,
		errNoStyleSelected,
		errCannotFindStyle,
		errThereIsNoCurrentBlock,
		errXMLDataNotLoaded,
		errEditorNotInCorrectState,
		errLast
	}
}
