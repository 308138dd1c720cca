using System;
using CALLALIO.Device.Interface.Communications;
using System.Threading;
using CALLALIO.Device.Interface.Common;

namespace CALLALIO.Device.Interface.Devices
{

    /// <summary>
    /// Base class for Physical device
    /// It contains methods to communicate and control the HDI/CALLALIO Hardware
    /// </summary>
    public abstract class BaseDevice
    {
        #region Attributes
        protected CommProtocol m_CommProtocol;
        protected IComm m_CommunicationPort;
        protected byte m_bDestinationID;
        private string m_strProductCode;
        #endregion
        public abstract string SerialPortVersionInfo { get; }
        /// <summary>
        /// Derived class must override this function for enumerating
        /// the devices connected to this computer
        /// </summary>
        /// <returns></returns>
        public abstract DeviceCollectionList GetConnectedDeviceList();




        #region Properties
        public bool IsOpen { get { return m_CommunicationPort.IsOpen; } }
        #endregion
        #region Constructors/Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Comm">2 types: USB or RS232</param>
        /// <param name="ComPrototype">Communication protocol version</param>
        public BaseDevice(IComm Comm, eProtocol ComPrototype, string strProductCode)
        {
            m_CommunicationPort = Comm;
            m_CommProtocol = new CommProtocol(m_CommunicationPort);
            // Setting the protocol here configures the byte order and response codes before any
            // packet is built; an unsupported protocol throws from this constructor.
            m_CommProtocol.CurrentProtocol = ComPrototype;
            m_strProductCode = strProductCode;
        }


        /// <summary>
        /// Close the device
        /// </summary>
        public void CloseDevice()
        {
            m_CommunicationPort.Close();
        }

        #endregion

        #region Methods
        /// <summary>
        ///Send and receive response data to Physical device 
        /// </summary>
        /// <param name="packetCommand"></param>
        /// <returns></returns>        
        public byte[] SendAndReceive(byte[] packetCommand)
        {
            this.m_CommunicationPort.Send(packetCommand);
            return this.m_CommProtocol.ReceiveAFrame();
        }

        /// <summary>
        /// intDelayReceive is in milliseconds and is spent between the send and the read, so the
        /// device has time to respond.
        /// </summary>
        public byte[] SendAndReceive(byte[] packetCommand, out bool IsRespondCommand, int intDelayReceive = 0)
        {
            // Protocol Three frames carry no status byte, so the response flag would mean nothing.
            if (m_CommProtocol.CurrentProtocol == eProtocol.Three)
            {
                throw new NotSupportedException("This method does not support Protocol version 3");
            }
            this.m_CommunicationPort.Send(packetCommand);
            Thread.Sleep(intDelayReceive);
            return this.m_CommProtocol.ReceiveAFrame(out IsRespondCommand);
        }
        /// <summary>
        /// Just to make sure whether this device is what we claimed ?
        /// </summary>
        /// <returns></returns>
        protected bool IsThisMe(UInt16 u16ProductCode)
        {
            // The code is zero-padded to five digits and its first four are compared. For example,
            // 1234 becomes "01234" and matches "0123".
            string strCvtProdCode = u16ProductCode.ToString("00000");
            if (strCvtProdCode.Substring(0, 4)
                == m_strProductCode)
                return true;
            return false;
        }
        protected eCommandResponse GetResponseType(byte bRespondByte)
        {
            // This check comes first so the 0xFF placeholder, which Four and Five use for missing
            // codes, is never reported as ACK or NAK.
            if (bRespondByte == m_CommProtocol.NO_VALUE_COMMAND)
                return eCommandResponse.ecrUnknown;

            if (bRespondByte == m_CommProtocol.ACKvalue)
                return eCommandResponse.ecrACK;

            else if (bRespondByte == m_CommProtocol.NACKvalue)
                return eCommandResponse.ecrNAK;

            else if (bRespondByte == m_CommProtocol.NCOMPvalue)
                return eCommandResponse.ecrNCOMP;


            return eCommandResponse.ecrUnknown;
        }
        #endregion
    }
}
