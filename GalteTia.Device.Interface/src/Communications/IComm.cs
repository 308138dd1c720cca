using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Communications
{
    /// <summary>
    /// The transport a device talks through: RS232Comm or USBCommFTDI. CommProtocol reads frames
    /// through ReadByte and Read and checks Status after each call.
    /// </summary>
    public interface IComm
    {
        /// <summary>
        /// Result of the last Read or ReadByte.
        /// </summary>
        ReadStatus Status { get; set; }

        /// <summary>
        /// Length of the frame the last SendReceive returned.
        /// </summary>
        uint FrameLength { get; set; }

        string PortName { get; set; }
        int BaudRate { get; set; }
        int ReadTimeout { get; set; }
        int WriteTimeout { get; set; }
        bool IsOpen { get; }

        void Open();
        void Close();
        bool Write(byte[] cBuf);
        int Read(byte[] OutBuffer, int BytesToRead);
        byte ReadByte();

        /// <summary>
        /// Writes a command and returns the reply frame the port protocol receives.
        /// </summary>
        byte[] SendReceive(byte[] command);
    }
}
