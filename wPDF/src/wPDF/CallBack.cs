/*
 * Internal callback receiving two ints plus an unmanaged buffer pointer and its size.
 */
using System;

namespace wPDF
{
	internal delegate void CallBack(int pdfenv, int number, IntPtr buffer, int bufsize);
}
