namespace FenleLor 
{
	/// <summary>
	/// Exception raised from Rich Text Object when it fails to get an interface that is mandatory for proper operation.
	/// </summary>
	public class EWPCanntoGetInterface : System.Exception
	{
		/// <summary>
		/// The text becomes the exception's Message.
		/// </summary>
		public EWPCanntoGetInterface(string text) : base(text)
		{
		
		}
	}
}
