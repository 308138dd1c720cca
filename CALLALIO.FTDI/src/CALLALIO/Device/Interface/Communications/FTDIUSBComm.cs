/*
 * Wraps the FTDI D2XX driver as a serial-style port and turns the driver's receive notifications
 * into a blocking Read. Opening a port through any of the four Open methods registers an
 * auto-reset event with the driver and starts a high-priority receive thread. Each time the driver
 * signals, that thread moves all pending bytes into a per-instance queue and signals a second
 * event, which Read waits on while it drains the queue. The queue is shared by the two threads and
 * guarded by locking the queue itself. Close clears the thread's loop flag, wakes the thread, and
 * joins it before the driver handle is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using FTDIDevice;

namespace CALLALIO.Device.Interface.Communications
{
    /// <summary>
    /// CommClass is used by device to comm. with serial port
    /// This module is used for FTDI comm vendor api
    /// </summary>
    public class FTDIUSBComm : FTD2XX_NET.FTDI, IComm
    {
        #region Internal DataMember
        /// <summary>
        /// Line settings cached for the getters; the data-bit, stop-bit and parity fields are
        /// always sent to the driver together because SetDataCharacteristics takes all three at
        /// once.
        /// </summary>
        private int m_intBaudRate = 9600;
        private byte m_bDataBit = 8;
        private byte m_bStopbit = 0;
        private byte m_bParity = 0;
        private Handshake m_FlowControl = Handshake.None;
        /// <summary>
        /// Both timeouts are in milliseconds and are sent as a pair, since SetTimeouts takes read
        /// and write together.
        /// </summary>
        private int m_intReadTimeOut = 1000;
        private int m_intWriteTimeOut = 1000;
        /// <summary>
        /// Each FTDIUSBComm instance has its own receive queue, so two open adapters never mix
        /// their bytes.
        /// </summary>
        private Queue<byte> m_queueInternalBuffer = new Queue<byte>();

        /// <summary>
        /// Handed to the driver for receive-character notification; the driver sets it, and Close
        /// also sets it to wake the receive thread.
        /// </summary>
        private EventWaitHandle m_ReceiveEvent = null;
        /// <summary>
        /// Set by the receive thread after it queues new bytes, so that a blocked Read can look at
        /// the queue again.
        /// </summary>
        private EventWaitHandle m_ReadEvent = null;
        /// <summary>
        /// Loop flag for the receive thread; Close clears it, and StartReadingThread sets it again
        /// before starting a new thread.
        /// </summary>
        private bool m_IsWait = true;
        private Thread m_ReadingThread = null;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor, set up the object
        /// </summary>
        public FTDIUSBComm()
        {
            m_IsWait = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Counts only the bytes the receive thread has already queued, not those still held by the
        /// driver.
        /// </summary>
        public int BufferLength
        {
            get
            {
                return m_queueInternalBuffer.Count;
            }
        }

        /// <summary>
        /// BaudRate
        /// </summary>
        public int BaudRate
        {
            get
            {
                return m_intBaudRate;
            }
            // The cached value is stored before the driver call, so it is kept even if SetBaudRate
            // does not succeed.
            set
            {
                m_intBaudRate = value;
                SetBaudRate((uint)value);
            }
        }

        /// <summary>
        /// DataBits
        /// </summary>
        public int DataBits
        {
            get
            {
                return m_bDataBit;
            }
            // Only 7 or 8 is accepted; any other value throws before the driver is touched, so the
            // cached value stays unchanged.
            set
            {
                if (value == 7)
                    m_bDataBit = 7;
                else if (value == 8)
                    m_bDataBit = 8;
                else
                    throw new ArgumentException("Invalid Databit. Must be 7 or 8");

                FTD2XX_NET.FTDI.FT_STATUS status = SetDataCharacteristics(m_bDataBit, m_bStopbit, m_bParity);

                if (FTD2XX_NET.FTDI.FT_STATUS.FT_OK != status)
                    throw (new Exception(String.Format("Cannot set DataBits. FT_STATUS = {0}", status)));

            }
        }

        /// <summary>
        /// Parity
        /// it the type of parity to use during transmission
        /// </summary>
        public Parity Parity
        {
            // Any stored code that is not even, odd, mark or space is reported as Parity.None.
            get
            {
                if (m_bParity == FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_EVEN)
                    return Parity.Even;
                else if (m_bParity == FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_ODD)
                    return Parity.Odd;
                else if (m_bParity == FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_MARK)
                    return Parity.Mark;
                else if (m_bParity == FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_SPACE)
                    return Parity.Space;
                else
                    return Parity.None;
            }
            // Every value other than Even, Odd, Mark or Space, including None, maps to the
            // driver's no-parity code.
            set
            {
                if (value == Parity.Even)
                    m_bParity = FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_EVEN;
                else if (value == Parity.Odd)
                    m_bParity = FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_ODD;
                else if (value == Parity.Mark)
                    m_bParity = FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_MARK;
                else if (value == Parity.Space)
                    m_bParity = FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_SPACE;
                else
                    m_bParity = FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_NONE;

                FTD2XX_NET.FTDI.FT_STATUS status = SetDataCharacteristics(m_bDataBit, m_bStopbit, m_bParity);

                if (FTD2XX_NET.FTDI.FT_STATUS.FT_OK != status)
                    throw (new Exception(String.Format("Cannot set Parity. FT_STATUS = {0}", status)));
            }
        }

        /// <summary>
        /// StopBits
        /// </summary>
        public StopBits StopBits
        {
            // Only the one-stop-bit code reads back as One; every other stored code is reported as
            // Two.
            get
            {
                StopBits stopBit;

                if (m_bStopbit == FTD2XX_NET.FTDI.FT_STOP_BITS.FT_STOP_BITS_1)
                    stopBit = StopBits.One;
                else
                    stopBit = StopBits.Two;

                return stopBit;
            }
            set
            {
                // One and Two are the only accepted values; OnePointFive or None throw before the
                // driver is called, leaving the cached value unchanged.
                if (value == StopBits.One)
                    m_bStopbit = FTD2XX_NET.FTDI.FT_STOP_BITS.FT_STOP_BITS_1;
                else if (value == StopBits.Two)
                    m_bStopbit = FTD2XX_NET.FTDI.FT_STOP_BITS.FT_STOP_BITS_2;
                else
                    throw new ArgumentException("Invalid Stopbit. Must be One or Two");

                FTD2XX_NET.FTDI.FT_STATUS status = SetDataCharacteristics(m_bDataBit, m_bStopbit, m_bParity);

                if (FTD2XX_NET.FTDI.FT_STATUS.FT_OK != status)
                    throw(new Exception( String.Format("Cannot set StopBits. FT_STATUS = {0}", status)));
            }
        }

        /// <summary>
        /// FlowControl;
        /// one of the Handshake values
        /// The default value is None
        /// </summary>
        public Handshake FlowControl
        {
            get
            {
                return m_FlowControl;
            }
            // Maps the Handshake value to a driver flow-control code; any value not listed falls
            // to no flow control.
            set
            {
                ushort f_ctl;

                switch (value)
                {
                    case Handshake.RequestToSend:
                        f_ctl = FTD2XX_NET.FTDI.FT_FLOW_CONTROL.FT_FLOW_RTS_CTS;
                        break;
                    case Handshake.RequestToSendXOnXOff:
                        f_ctl = FTD2XX_NET.FTDI.FT_FLOW_CONTROL.FT_FLOW_DTR_DSR;
                        break;
                    case Handshake.XOnXOff:
                        f_ctl = FTD2XX_NET.FTDI.FT_FLOW_CONTROL.FT_FLOW_XON_XOFF;
                        break;
                    default:
                        f_ctl = FTD2XX_NET.FTDI.FT_FLOW_CONTROL.FT_FLOW_NONE;
                        break;
                }

                // Set XON and XOFF characters, X-OFF = CTRL + 'S', X-ON = CTRL + 'Q'
                SetFlowControl(f_ctl, 0x11, 0x13);
                // The cached value is updated only after SetFlowControl has been called, and its
                // status is not checked.
                m_FlowControl = value;
 
            }
        }
        /// <summary>
        /// Name of the port to use (ex."COM1")
        /// </summary>
        public String PortName
        {
            get
            {
                String strPortName;

                // Asks the driver each time; the name is not cached here.
                GetCOMPort(out strPortName);

                return strPortName;
            }
            // The driver chooses the port, so a set value is only logged and then discarded.
            set
            {
                System.Diagnostics.Debug.WriteLine("Warning: FTDI does not support setting Port Name");
               // ignore
            }
        }

        /// <summary>
        /// ReadTimeout
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return m_intReadTimeOut;
            }
            // The write timeout is resent along with the new read timeout, because both go in one
            // call.
            set
            {
                m_intReadTimeOut = value;
                FTD2XX_NET.FTDI.FT_STATUS status = SetTimeouts((uint)m_intReadTimeOut, (uint)m_intWriteTimeOut);

                if (FTD2XX_NET.FTDI.FT_STATUS.FT_OK !=  status)
                    throw(new Exception( String.Format("Cannot set FTDI port ReadTimeout. FT_STATUS = {0}", status)));
            }
        }

        /// <summary>
        /// WriteTimeout
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return m_intWriteTimeOut;
            }
            // The read timeout is resent along with the new write timeout for the same reason.
            set
            {
                m_intWriteTimeOut = value;
                FTD2XX_NET.FTDI.FT_STATUS status = SetTimeouts((uint)m_intReadTimeOut, (uint)m_intWriteTimeOut);

                if (FTD2XX_NET.FTDI.FT_STATUS.FT_OK != status)
                    throw(new Exception( String.Format("Cannot set FTDI port WriteTimeOut. FT_STATUS = {0}", status)));
            }
        }

        /// <summary>
        /// return if the port is open or not
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return base.IsOpen;
            }

        }
        #endregion

        #region Public Function

        /// <summary>
        /// open the port (no parameter for port)
        /// </summary>
        public FTD2XX_NET.FTDI.FT_STATUS OpenByDescription(String strDesc)
        {
            // Closing first stops the old receive thread and disposes its events before the handle
            // is reopened; the other three Open methods follow the same steps.
            if (IsOpen)
                Close();

            FTD2XX_NET.FTDI.FT_STATUS Rtn = base.OpenByDescription(strDesc);
            // The receive thread is started only on FT_OK; on failure the status is returned and
            // nothing reads from the device.
            if (Rtn == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                StartReadingThread();

            return Rtn;
        }

        /// <summary>
        /// open the port (no parameter for port)
        /// </summary>
        public FTD2XX_NET.FTDI.FT_STATUS OpenByIndex(UInt32 uIndex)
        {
            // Same sequence as OpenByDescription, but the device is chosen by its enumeration
            // index.
            if (IsOpen)
                Close();

            FTD2XX_NET.FTDI.FT_STATUS Rtn = base.OpenByIndex(uIndex);
            if (Rtn == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                StartReadingThread();

            return Rtn;
        }

        /// <summary>
        /// open the port (no parameter for port)
        /// </summary>
        public FTD2XX_NET.FTDI.FT_STATUS OpenByLocation(UInt32 uLocation)
        {
            // Same sequence again, with the device chosen by its USB location id, which the device
            // list reports as LocId.
            if (IsOpen)
                Close();

            FTD2XX_NET.FTDI.FT_STATUS Rtn = base.OpenByLocation(uLocation);
            if (Rtn == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                StartReadingThread();

            return Rtn;
        }
 
        /// <summary>
        /// open the port (no parameter for port)
        /// </summary>
        public FTD2XX_NET.FTDI.FT_STATUS OpenBySerialNumber(string strSerialnumber)
        {
            // Same sequence again, with the device chosen by serial number.
            if (IsOpen)
                Close();

            FTD2XX_NET.FTDI.FT_STATUS Rtn = base.OpenBySerialNumber(strSerialnumber);
            if (Rtn == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                StartReadingThread();

            return Rtn;
        }

        /// <summary>
        /// SendCommand
        /// </summary>
        /// <param name="DataCommand">byte array for Command</param>
        public void Send(byte[] DataCommand)
        {
            // A null array throws here instead of being passed to the driver.
            if (DataCommand == null)
                throw new ArgumentNullException("Data Command is NULL!!");

            UInt32 u32BytesSent = 0;

            int i32BytesToSend = DataCommand.Length;

            // A single write call; Send does not retry if the driver reports fewer bytes than
            // requested.
            FTD2XX_NET.FTDI.FT_STATUS status = Write(DataCommand, i32BytesToSend, ref u32BytesSent);

            if (FTD2XX_NET.FTDI.FT_STATUS.FT_OK != status)
            {
                // A closed port is reported as InvalidOperationException so callers can tell it
                // apart from other driver failures.
                if( FTD2XX_NET.FTDI.FT_STATUS.FT_DEVICE_NOT_OPENED == status )
                    throw new InvalidOperationException("Port did not open yet");
                else
                    throw (new Exception(String.Format("Unable to write to port. FT_STATUS = {0}", status)));
            }

            // A partial write counts as failure. For example, sending 10 bytes with 7 reported
            // throws with "Send10/Sent7".
            if ((long)u32BytesSent < i32BytesToSend)
                throw (new Exception(String.Format("Unable to send all bytes to port (Send{0}/Sent{1})", i32BytesToSend, u32BytesSent)));

        }
                
        /// <summary>
        /// ReadData
        /// </summary>
        /// <param name="OutBuffer">byte arry to store incoming data</param>
        /// <param name="intBytesToRead">number of bytes to read</param>
        /// <returns></returns>
        public int Read(byte[] OutBuffer, int intBytesToRead)
        {
            // Drains the receive queue, waiting in 50 ms slices. Gives up after 30 waits that
            // receive no event (about 1.5 s in total), regardless of ReadTimeout. Returns the
            // count read, which may be short.
            int i32BytesRead = 0;
            // Only counts waits that end without an event, so a steady trickle of data keeps Read
            // looping until the requested count arrives.
            int i32TimeoutExpiredCount = 0;

            do
            {
                // The lock is shared with the receive thread, which enqueues under the same lock.
                lock (m_queueInternalBuffer)
                {
                    // Takes whatever is queued, up to what is still wanted. For example, with 10
                    // requested, 4 already read and 9 queued, it takes 6.
                    int intBytesAvailable = Math.Min(intBytesToRead - i32BytesRead, m_queueInternalBuffer.Count);
                    for (int j = 0; j < intBytesAvailable; j ++)
                    {
                        // Writes start at OutBuffer index 0, so the caller's array must hold at
                        // least intBytesToRead bytes.
                        OutBuffer[i32BytesRead] = m_queueInternalBuffer.Dequeue();
                        i32BytesRead++;
                    }
                }
                if (intBytesToRead <= i32BytesRead)
                    break;
                else
                {
                    // Wait for receiving event.
                    if( m_ReadEvent.WaitOne(50) == false )
                        i32TimeoutExpiredCount++;
                }
            }
            while (i32TimeoutExpiredCount < 30);

            // Logs the count of empty waits only when more than 3 occurred.
            System.Diagnostics.Debug.WriteLineIf(i32TimeoutExpiredCount > 3, i32TimeoutExpiredCount);

            return i32BytesRead;
        }

        /// <summary>
        /// Uses the same wait loop as Read, so it gives up after about 1.5 s without data.
        /// </summary>
        public byte ReadByte()
        {
            byte[] ByteArray = new byte[1];

            // A short read means no byte arrived, and it is turned into a TimeoutException.
            if (Read(ByteArray, 1) < 1)
                throw (new TimeoutException("Timeout while attempt to read a byte from USB Serial buffer"));

            return ByteArray[0];
        }

        /// <summary>
        /// Close the port
        /// </summary>
        public void Close()
        {
            // Clearing m_IsWait before Set makes the receive thread leave its loop; waiting for it
            // ends it before the port can be opened again.
            if (m_ReceiveEvent != null)
            {
                // The flag must be cleared before Set; otherwise the woken thread would read again
                // and wait for the next event instead of exiting.
                m_IsWait = false;
                m_ReceiveEvent.Set();
                // Joining means the thread has already disposed and nulled both events before
                // base.Close runs.
                m_ReadingThread?.Join();
            }

            // Runs even when no receive thread was started, so a port that never opened can still
            // be closed.
            base.Close();
        }

        /// <summary>
        /// Purge flushes all connection, and the bytes already moved into the receive queue
        /// </summary>
        public void Purge()
        {
            // Clears the driver's receive and transmit buffers first, then the queue, so bytes
            // already moved by the receive thread are dropped as well.
            base.Purge(FTD2XX_NET.FTDI.FT_PURGE.FT_PURGE_RX | FTD2XX_NET.FTDI.FT_PURGE.FT_PURGE_TX);
            lock (m_queueInternalBuffer)
            {
                m_queueInternalBuffer.Clear();
            }
        }
        #endregion

        #region Data Receive
        /// <summary>
        /// Runs until Close. Each wake-up reads everything the driver holds into the receive queue.
        /// </summary>
        private void ReadRX_EventThread()
        {
            // Each pass blocks until the driver signals received data or Close sets the event.
            while (m_IsWait)
            {
                m_ReceiveEvent.WaitOne();

                // The flag is checked again after waking, because Close uses the same event to
                // signal shutdown.
                if (m_IsWait)
                {
                    UInt32 u32RxByteAvailable = 0;
                    // Reads exactly what the driver reports as pending; when that is zero the
                    // buffer is empty and nothing is queued.
                    GetRxBytesAvailable(ref u32RxByteAvailable);

                    byte[] RxBuffer = new byte[u32RxByteAvailable];
                    UInt32 u32RxByteRead = 0;
                    // The read status is not checked; only the reported byte count decides whether
                    // anything is queued.
                    FTD2XX_NET.FTDI.FT_STATUS status = Read(RxBuffer, u32RxByteAvailable, ref u32RxByteRead);

                    if (u32RxByteRead != 0)
                    {
                        // Bytes are enqueued in arrival order under the queue lock that Read and
                        // Purge also take.
                        lock (m_queueInternalBuffer)
                        {
                            for (int i = 0; i < u32RxByteRead; i++)
                            {
                                m_queueInternalBuffer.Enqueue(RxBuffer[i]);
                            }
                        }

                        // Notify the waiting thread
                        m_ReadEvent.Set();

                    }
                }
                else
                {
                    // Disposed here on the receive thread, before Close returns.
                    m_ReceiveEvent.Close();
                    // Nulling the field lets a later Close skip the shutdown steps; the loop then
                    // ends because m_IsWait is false.
                    m_ReceiveEvent = null;
                    m_ReadEvent.Close();
                    m_ReadEvent = null;
                }
            }
        }

        /// <summary>
        /// Called after each successful open; creates a fresh pair of events, because the previous
        /// receive thread disposed its own.
        /// </summary>
        private void StartReadingThread()
        {
            // Resets the device to 8 data bits with stop-bit and parity codes 0, which are the
            // same codes the cached fields start with.
            SetDataCharacteristics(8, 0, 0);

            // Auto-reset means each signal releases a single waiter and then clears itself.
            m_ReceiveEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
            m_ReadEvent = new EventWaitHandle(false, EventResetMode.AutoReset);

            // The driver sets m_ReceiveEvent whenever a character is received.
            FTD2XX_NET.FTDI.FT_STATUS status = SetEventNotification( FTD2XX_NET.FTDI.FT_EVENTS.FT_EVENT_RXCHAR, m_ReceiveEvent);

            if (status == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                Thread dataReceive = m_ReadingThread = new Thread(ReadRX_EventThread);
                dataReceive.Name = "FTDI_ReadingThread";
                dataReceive.Priority = ThreadPriority.Highest;
                // Must be set before Start, because a previous Close left it false and the new
                // thread would exit at once.
                m_IsWait = true;
                dataReceive.Start();
            }
            else
            {
                // The port stays open in this case, but no receive thread runs.
                throw new Exception(String.Format("Unable to set FTDI event notification. FT_STATUS = {0}", status));
            }
        }
        #endregion
    }
}
