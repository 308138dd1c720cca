using System;
using System.IO.Ports;
using System.Linq;


namespace CALLALIO.Device.Interface.Communications
{
	/// <summary>
	/// This is the transport shared by serial and USB links. CommProtocol depends on Read, ReadByte
	/// and Send.
	/// </summary>
	public interface IComm
	{
		/// <summary>
		/// The baudrate of the communication
		// Valid baud rate is (110, 300, 600, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200)
		/// </summary>
		Int32 BaudRate { get; set; }

		/// <summary>
		/// 1 may be reduced to 0, This value should be in range [5..8] 
		/// when parity is specified
		/// </summary>
		Int32 DataBits { get; set; }

		/// <summary>
		/// The parity, we support 4 kind of parities
		/// System.Parity: Even, Mask, None, Odd, Space
		/// </summary>
		Parity Parity { get; set; }

		/// <summary>
		/// Set the stopbit, 3 types of stopbit
		/// StopBits: 0, 1, 1.5, 2
		/// </summary>
		StopBits StopBits { get; set; }

		/// <summary>
		/// A COM port string, in this version we only try to search until found the string %COMXX%
		/// XX = 1..20
		/// The USB port string
		/// </summary>
		string PortName { get; set; }

		/// <summary>
		/// The flow control, 2 stop bits, this version do not support h/w and full duplex pins 
		/// </summary>
		Handshake FlowControl { get; set; }

		/// <summary>
		/// The receiving timeout interval, in miliseconds
		/// </summary>
		Int32 ReadTimeout { get; set; }

		/// <summary>
		/// The sending timeout interval, in miliseconds
		/// </summary>
		Int32 WriteTimeout { get; set; }

		/// <summary>
		/// True when the port is open, and vice versa
		/// </summary>
		bool IsOpen { get; }

		/// <summary>
		/// Number of bytes available in the receiving buffer
		/// </summary>
		int BufferLength { get; }

		
		/// <summary>
		/// Send a byte array to the communication port
		/// </summary>
		/// <param name="DataCommand"></param>
		void Send(byte[] DataCommand);

		/// <summary>
		/// Receive bytes from communication port
		/// </summary>
		/// <param name="OutBuffer">Output byte array buffer</param>
		/// <returns>Total number of bytes received from device</returns>
		/// <exception cref="ArgumentException">OutBuffer is null</exception>
		int Read(byte[] OutBuffer, int intBytesToRead);

		/// <summary>
		/// Receive a byte in current communications port
		/// </summary>
		/// <returns>Byte that is read from current port</returns>
		byte ReadByte();

		/// <summary>
		/// Close the current port
		/// </summary>
		void Close();

		/// <summary>
		/// Clear the sending and receiving buffer
		/// </summary>
		void Purge();
	}


}
