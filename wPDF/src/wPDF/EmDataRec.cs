/*
 * Value struct pairing an IWPStream with int data, geometry (X, Y, W, H), parameter and option
 * fields.
 */
namespace wPDF
{
	public struct EmDataRec
	{
		public IWPStream DataStream;
		
		public int DataPtr;
		public int DataLen;
		public int X;
		
		public int Y;
		public int W;
		public int H;
		public int Params;
		
		public int ParamsW;
		public int ParamsLen;
		public int Options;
		public int Reserved;
	}
}
