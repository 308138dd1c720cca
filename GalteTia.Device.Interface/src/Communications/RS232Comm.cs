/// \file    RS232Comm.cs
/// \brief   This file implements the CRS232Comm class.

#region Using Directives

using System;
using System.IO.Ports;

using GalteTia.Device.Interface.Common;
#endregion

namespace GalteTia.Device.Interface.Communications
{
    /// <summary>
    /// Implements an RS232 Comm Interface.
    /// </summary>
    public class RS232Comm : IComm
    {
        /// <summary>
        /// Gets or sets the Status property.
        /// Ref implementation of IComm Status property.
        /// </summary>
        private ReadStatus mStatus;
        /// <summary>
        /// Holds the result of the last Read or ReadByte. Each of those calls resets it to OK
        /// before reading, so check it right after the call that set it.
        /// </summary>
        public ReadStatus Status
        {
            get
            {
                return mStatus;
            }
            set
            {
                mStatus = value;
            }
        }

        /// <summary>
        /// Decides how SendReceive gathers a reply after a command is written. Both constructors
        /// create one, so it is never null unless a caller replaces it.
        /// </summary>
        public CommProtocol PortProtocol;
        /// <summary>
        /// Gets or sets the FrameLength property.
        /// Ref implementation of IComm FrameLength property. Applys to FrameComm/RS485 ports.
        /// </summary>
        private uint mFrameLength;
        /// <summary>
        /// SendReceive sets this to the length of the frame it just received. It is zero when the
        /// reply came back empty.
        /// </summary>
        public uint FrameLength
        {
            get
            {
                return mFrameLength;
            }
            set
            {
                mFrameLength = value;
            }
        }

        /// <summary>
        /// These store the communications port settings.
        /// Each is exposed with Public Get/Set Properties
        /// </summary>
        protected SerialPort m_SerialPort;
        /// <summary>
        /// These port settings pass straight through to the SerialPort, with no copy kept here.
        /// SerialPort refuses to change PortName while the port is open.
        /// </summary>
        public string PortName
        {
            get
            {
                return this.m_SerialPort.PortName;
            }
            set
            {
                this.m_SerialPort.PortName = value;
            }
        }
        public int BaudRate
        {
            get
            {
                return this.m_SerialPort.BaudRate;
            }
            set
            {
                this.m_SerialPort.BaudRate = value;
            }
        }
        public Parity Parity
        {
            get
            {
                return this.m_SerialPort.Parity;
            }
            set
            {
                this.m_SerialPort.Parity = value;
            }
        }
        public int DataBits
        {
            get
            {
                return this.m_SerialPort.DataBits;
            }
            set
            {
                this.m_SerialPort.DataBits = value;
            }
        }
        public StopBits StopBits
        {
            get
            {
                return this.m_SerialPort.StopBits;
            }
            set
            {
                this.m_SerialPort.StopBits = value;
            }
        }
        /// <summary>
        /// Maps between the SerialPort handshake and ePortHandshake. The getter reports RS232None
        /// for any value it does not recognise. The setter ignores enum values outside the four
        /// listed, and the port keeps its previous handshake.
        /// </summary>
        public ePortHandshake Handshake
        {
            get
            {
                switch (m_SerialPort.Handshake)
                {
                    case System.IO.Ports.Handshake.None:
                        return ePortHandshake.RS232None;
                    case System.IO.Ports.Handshake.RequestToSend:
                        return ePortHandshake.RS232RequestToSend;
                    case System.IO.Ports.Handshake.RequestToSendXOnXOff:
                        return ePortHandshake.RS232RequestToSendXOnXOff;
                    case System.IO.Ports.Handshake.XOnXOff:
                        return ePortHandshake.RS232XOnXOff;
                    default:
                        return ePortHandshake.RS232None;
                }
            }
            set
            {
                switch (value)
                {
                    case ePortHandshake.RS232None:
                        m_SerialPort.Handshake = System.IO.Ports.Handshake.None;
                        break;
                    case ePortHandshake.RS232RequestToSend:
                        m_SerialPort.Handshake = System.IO.Ports.Handshake.RequestToSend;
                        break;
                    case ePortHandshake.RS232RequestToSendXOnXOff:
                        m_SerialPort.Handshake = System.IO.Ports.Handshake.RequestToSendXOnXOff;
                        break;
                    case ePortHandshake.RS232XOnXOff:
                        m_SerialPort.Handshake = System.IO.Ports.Handshake.XOnXOff;
                        break;
                }
            }
        }
        public int ReadTimeout
        {
            get
            {
                return this.m_SerialPort.ReadTimeout;
            }
            set
            {
                this.m_SerialPort.ReadTimeout = value;
            }
        }
        public int WriteTimeout
        {
            get
            {
                return this.m_SerialPort.WriteTimeout;
            }
            set
            {
                this.m_SerialPort.WriteTimeout = value;
            }
        }

        /// <summary>
        /// Gets the IsOpen property.
        /// Ref implementation of IComm IsOpen property.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this.m_SerialPort.IsOpen;
            }
        }

        /// <summary>
        /// Gets the BytesToRead property.
        /// Ref implementation of IComm BytesToRead property.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                return this.m_SerialPort.BytesToRead;
            }
        }
        /// <summary>
        /// Open() is responsible for establishing a connection, using the parameters
        /// provided by the Public Properties.
        /// </summary>
        public void Open()
        {
            // Calling Open on a port that is already open does nothing. Any failure to open is
            // rethrown as DeviceFailException, with the original exception as the inner exception.
            if (!this.m_SerialPort.IsOpen)
                try
                {
                    this.m_SerialPort.Open();
                }
                catch (Exception e)
                {
                    DeviceFailException ex = new DeviceFailException(e.Message, e);
                    throw (ex);
                }
        }

        /// <summary>
        /// Closes the connection to the device.
        /// </summary>
        public void Close()
        {
            // Locks on the same object as SendReceive and Send, so Close waits until an exchange
            // in progress has finished.
            lock (this)
            { // make sure port close is not called while
                // sendreceive is being used
                this.fContinue = false;
                try
                {
                    // Pending bytes in both buffers are dropped before the port closes. SerialPort
                    // throws when a buffer is discarded on a closed port, so calling Close twice
                    // raises DeviceFailException.
                    this.m_SerialPort.DiscardOutBuffer();
                    this.m_SerialPort.DiscardInBuffer();
                    this.m_SerialPort.Close();
                }
                catch (Exception e)
                {
                    DeviceFailException ex = new DeviceFailException(e.Message, e);
                    throw (ex);
                }
            }
        }

        /// <summary>
        /// SetDefaultParameters() initializes the properties of the device.
        /// This function will not establish a connection, it only prepares
        /// the device so the Open() function will create the new connection.
        /// </summary>
        public void SetDefaultParameters()
        {
            // The defaults are 115200 baud, 8 data bits, no parity, 1 stop bit, no handshake, and
            // 1000 ms read and write timeouts. PortName is left as it is and must be set
            // separately.
            this.BaudRate = 115200;
            this.Parity = Parity.None;
            this.DataBits = 8;
            this.StopBits = StopBits.One;
            this.Handshake = ePortHandshake.RS232None;
            this.ReadTimeout = 1000;
            this.WriteTimeout = 1000;
        }

        /// <summary>
        /// RS232Comm() constructors.
        /// Default Constructor sets the member variables to the default.
        /// </summary>
        public RS232Comm()
        {
            // Leaves the SerialPort at its own defaults. Call SetDefaultParameters to apply this
            // class's settings.
            this.m_SerialPort = new System.IO.Ports.SerialPort();
            PortProtocol = new CommProtocol();
        }
        /// <summary>
        /// RS232Comm() constructors.
        /// Constructors allow for some properties of the port to initialized
        /// at the time of construction.
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="baudRate"></param>
        public RS232Comm(string portName, int baudRate)
        {
            // Only the port name and baud rate are set here. Other settings keep the SerialPort
            // defaults.
            this.m_SerialPort = new System.IO.Ports.SerialPort(portName, baudRate);
            PortProtocol = new CommProtocol();
        }

        /// <summary>
        /// Write() sends the provided array of bytes out the port.
        /// </summary>
        /// <param name="cBuf">Bytes to Send.</param>
        /// <returns>Success</returns>
        public bool Write(byte[] cBuf)
        {
            try
            {
                // Writing to a closed port goes through the same DeviceFailException path as a
                // failed write.
                if(!m_SerialPort.IsOpen)
                    throw new Exception("RS232Comm.Write() Exception: No Port is Open");
                m_SerialPort.Write(cBuf, 0, cBuf.Length);
            }
            catch (Exception e)
            {
                DeviceFailException ex = new DeviceFailException(e.Message, e);
                throw (ex);
            }
            // This method only ever returns true. A failure always arrives as an exception instead
            // of a false result.
            return true;
        }
        /// <summary>
        /// Read() reads bytes from the port, for the specified length.
        /// The bytes are copied into the OutBuffer (pass by reference).
        /// The number of bytes read is returned by the function.
        /// </summary>
        /// <param name="OutBuffer"></param>
        /// <param name="BytesToRead"></param>
        /// <returns>Bytes Read</returns>
        public int Read(byte[] OutBuffer,
                        int BytesToRead)
        {
            // Read never throws for the cases caught below. It sets Status and returns 0 instead,
            // so check Status whenever the result is 0.
            int intBytesRead = 0;
            // Default for TimeOut
            mStatus = ReadStatus.OK;

            // Read the <BytesToRead> bytes from the port
            try
            {
                // SerialPort.Read may return fewer bytes than requested, as soon as any bytes are
                // available. The caller must loop to fill the whole buffer.
                intBytesRead = this.m_SerialPort.Read(OutBuffer,
                                                        0,
                                                        BytesToRead);
            }
            catch (System.TimeoutException)
            {
                mStatus = ReadStatus.PortTimeOut;
            }
            catch (System.InvalidOperationException)
            {
                mStatus = ReadStatus.PortNotOpen;
            }
            catch (System.ArgumentNullException)
            {
                mStatus = ReadStatus.BadParameter;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // This catch must stay ahead of ArgumentException, because
                // ArgumentOutOfRangeException derives from it. Swapping the order would make this
                // branch unreachable.
                mStatus = ReadStatus.BytesToReadZero;
            }
            catch (System.ArgumentException)
            {
                mStatus = ReadStatus.BytesToReadGreaterThanBuffer;
            }
            return intBytesRead;
        }
        /// <summary>
        /// ReadByte() reads a single bytes from the port.
        /// Read Status is set to indicate failure .
        /// </summary>
        /// <returns>
        /// Byte
        /// </returns>
        public byte ReadByte()
        {
            // On any caught failure this returns 0. A real zero byte can only be told apart from a
            // failure by checking Status.
            byte Buffer = 0;
            // Default for TimeOut
            this.mStatus = ReadStatus.OK;

            // Read the <BytesToRead> bytes from the port
            try
            {
                Buffer = (byte)(this.m_SerialPort.ReadByte());
            }
            catch (System.TimeoutException)
            {
                this.mStatus = ReadStatus.PortTimeOut;
            }
            catch (System.InvalidOperationException)
            {
                this.mStatus = ReadStatus.PortNotOpen;
            }
            catch (System.ArgumentNullException)
            {
                this.mStatus = ReadStatus.BadParameter;
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // This catch is kept ahead of ArgumentException because
                // ArgumentOutOfRangeException derives from it.
                this.mStatus = ReadStatus.BytesToReadZero;
            }
            catch (System.ArgumentException)
            {
                this.mStatus = ReadStatus.BytesToReadGreaterThanBuffer;
            }
            return Buffer;
        }

        /// <summary>
        /// SendReceive() sends num bytes to the device (port).
        /// Returns the bytes received from the device, 
        /// depending on the active PortProtocol.
        /// </summary>
        /// <param name="command"></param>
        /// <returns>
        /// Array of bytes. Length 0 if send or receive operations fail.
        /// </returns>
        public byte[] SendReceive(byte[] command)
        {
            // The lock serialises whole exchanges, so two threads cannot interleave a command with
            // another thread's reply.
            lock (this)
            {
                byte[] retResult = new byte[0];
                // While fContinue is true, this returns an empty array without writing anything.
                // Close sets fContinue to false.
                if (this.fContinue == true) return retResult;

                // A write failure escapes as DeviceFailException, because Write never returns
                // false. In that case FrameLength is not updated.
                if (this.Write(command))
                {
                    retResult = this.PortProtocol.ReceiveFrame(this);
                    this.FrameLength = (uint)retResult.Length;
                }
                return retResult;
            }
        }
        /// <summary>
        /// Send() sends num bytes to the device (port).
        /// Returns true if send is successful.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool Send(byte[] command)
        {
            // Shares the SendReceive lock, so a bare send cannot land in the middle of another
            // exchange.
            lock (this)
            {
                bool retResult = false;

                retResult = this.Write(command);

                return retResult;
            }
        }

        protected bool fContinue;
        /// <summary>
        /// Gets the DriverVersion property.
        /// Ref implementation of the IComm DriverVersion property.
        /// RS232 does not have a Driver like the FTD2XX/FTDUSB.
        /// </summary>
        public string DriverVersion
        {
            get
            {
                // A serial port has no driver version to report, so this is always an empty
                // string.
                return "";
            }
        }
    };
}
