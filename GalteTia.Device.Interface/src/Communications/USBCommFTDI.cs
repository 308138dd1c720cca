using System;
using System.Collections.Specialized;
using System.IO.Ports;
using CALLALIO.Device.Interface.Communications;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Communications
{
    /// <summary>
    /// IComm over an FTDI USB serial chip. Opening, the line settings and reading come from
    /// FTDIUSBComm; this class adds the read status, the framed SendReceive and the device list.
    /// </summary>
    public class USBCommFTDI : FTDIUSBComm, IComm
    {
        /// <summary>
        /// How OpenDevice picks the device: by description, index in the device list, or (OpenEx)
        /// the WhichOne-th device carrying the description WhichOneString.
        /// </summary>
        public enum eOpenBy
        {
            OpenEx
        }

        public enum eFlowControl
        {
            Off = 0
        }

        /// <summary>
        /// Builds the frames sent and receives the replies of SendReceive.
        /// </summary>
        public CommProtocol PortProtocol;

        /// <summary>
        /// The attached FTDI devices, filled by GetConnectedUSBDevices.
        /// </summary>
        public FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[0];

        private ReadStatus mStatus;
        private uint mFrameLength;
        private int mReadTimeout = 1000;
        private int mWriteTimeout = 1000;
        private eFlowControl mFlowControl = eFlowControl.Off;
        private byte mLatency = 16;
        private eOpenBy mOpenBy = eOpenBy.OpenEx;
        private int mWhichOne;
        private string mWhichOneString = "";

        public USBCommFTDI()
        {
            PortProtocol = new CommProtocol();
        }

        public USBCommFTDI(uint baudRate)
            : this()
        {
            BaudRate = (int)baudRate;
        }

        public ReadStatus Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }

        public uint FrameLength
        {
            get { return mFrameLength; }
            set { mFrameLength = value; }
        }

        /// <summary>
        /// Timeouts are kept here and given to the driver whenever the port is open, so they may
        /// be set before OpenDevice.
        /// </summary>
        public new int ReadTimeout
        {
            get { return mReadTimeout; }
            set { mReadTimeout = value; ApplyTimeouts(); }
        }

        public new int WriteTimeout
        {
            get { return mWriteTimeout; }
            set { mWriteTimeout = value; ApplyTimeouts(); }
        }

        public new eFlowControl FlowControl
        {
            get { return mFlowControl; }
            set
            {
                base.FlowControl = Handshake.None;
                mFlowControl = value;
            }
        }

        /// <summary>
        /// The chip's latency timer in milliseconds.
        /// </summary>
        public byte Latency
        {
            get { return mLatency; }
            set
            {
                mLatency = value;
                SetLatency(value);
            }
        }

        /// <summary>
        /// Opens the chosen device. Returns false when no attached device matches.
        /// </summary>
        public bool OpenDevice(eOpenBy OpenBy, int WhichOne, string WhichOneString)
        {
            FTD2XX_NET.FTDI.FT_STATUS status = FTD2XX_NET.FTDI.FT_STATUS.FT_DEVICE_NOT_FOUND;

            mOpenBy = OpenBy;
            mWhichOne = WhichOne;
            mWhichOneString = WhichOneString;

            switch (OpenBy)
            {
                case eOpenBy.OpenEx:
                    // WhichOne counts only the devices that carry the description, as in a
                    // GetDeviceDescriptors list filtered to that description.
                    GetConnectedUSBDevices();
                    int match = 0;
                    for (uint i = 0; i < ftdiDeviceList.Length; i++)
                    {
                        if ((ftdiDeviceList[i].Description ?? "").Trim() == (WhichOneString ?? "").Trim())
                        {
                            if (match++ == WhichOne)
                            {
                                status = OpenByIndex(i);
                                break;
                            }
                        }
                    }
                    break;
            }

            if (status == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                ApplyTimeouts();
                return true;
            }
            return false;
        }

        private void ApplyTimeouts()
        {
            if (IsOpen)
            {
                base.ReadTimeout = mReadTimeout;
                base.WriteTimeout = mWriteTimeout;
            }
        }

        /// <summary>
        /// Opens the device the last OpenDevice chose again (the first attached device if none).
        /// </summary>
        public void Open()
        {
            if (!IsOpen && !OpenDevice(mOpenBy, mWhichOne, mWhichOneString))
            {
                throw new DeviceFailException("USBCommFTDI.Open() Exception: device not found");
            }
        }

        /// <summary>
        /// Reads up to BytesToRead bytes; Status is PortTimeOut when fewer arrive in time.
        /// </summary>
        public new int Read(byte[] OutBuffer, int BytesToRead)
        {
            int intBytesRead = 0;
            mStatus = ReadStatus.OK;

            if (!IsOpen)
            {
                mStatus = ReadStatus.PortNotOpen;
            }
            else if (OutBuffer == null)
            {
                mStatus = ReadStatus.BadParameter;
            }
            else if (BytesToRead <= 0)
            {
                mStatus = ReadStatus.BytesToReadZero;
            }
            else if (BytesToRead > OutBuffer.Length)
            {
                mStatus = ReadStatus.BytesToReadGreaterThanBuffer;
            }
            else
            {
                intBytesRead = base.Read(OutBuffer, BytesToRead);
                if (intBytesRead == 0)
                    mStatus = ReadStatus.PortTimeOut;
            }
            return intBytesRead;
        }

        /// <summary>
        /// Reads one byte; on failure returns 0 and Status tells why.
        /// </summary>
        public new byte ReadByte()
        {
            byte[] Buffer = new byte[1];
            Read(Buffer, 1);
            return Buffer[0];
        }

        public bool Write(byte[] cBuf)
        {
            try
            {
                Send(cBuf);
            }
            catch (Exception e)
            {
                DeviceFailException ex = new DeviceFailException(e.Message, e);
                throw (ex);
            }
            return true;
        }

        /// <summary>
        /// Writes the command and returns the reply frame; FrameLength is its length.
        /// </summary>
        public byte[] SendReceive(byte[] command)
        {
            lock (this)
            {
                byte[] retResult = new byte[0];

                if (this.Write(command))
                {
                    retResult = this.PortProtocol.ReceiveFrame(this);
                    this.FrameLength = (uint)retResult.Length;
                }
                return retResult;
            }
        }

        /// <summary>
        /// Fills ftdiDeviceList with the attached FTDI devices and returns how many there are.
        /// </summary>
        public int GetConnectedUSBDevices()
        {
            UInt32 devcount = 0;

            if (GetNumberOfDevices(ref devcount) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                devcount = 0;
            }
            ftdiDeviceList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[devcount];
            if (devcount > 0 && GetDeviceList(ftdiDeviceList) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                ftdiDeviceList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[0];
            }
            return ftdiDeviceList.Length;
        }

        /// <summary>
        /// Adds the description of each attached FTDI device to DeviceList.
        /// </summary>
        public void GetDeviceDescriptors(ref StringCollection DeviceList)
        {
            GetConnectedUSBDevices();
            foreach (FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE node in ftdiDeviceList)
            {
                DeviceList.Add(node.Description);
            }
        }
    }
}
