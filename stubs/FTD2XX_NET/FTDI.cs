// Stand-in for the FTDI D2XX driver wrapper (FTD2XX_NET). It holds only the members this
// program calls. There is no USB hardware behind it: every *.txt file in SimulatedDevicesFolder
// is one attached device, answered by the SimulatedDevice class its "type:" line names
// (see SimulatedDevice.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace FTD2XX_NET
{
    public class FTDI
    {
        #region Enums and constants
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_IO_ERROR,
            FT_INVALID_PARAMETER = 6
        }

        public enum FT_DEVICE
        {
            FT_DEVICE_232R = 5
        }

        public class FT_STOP_BITS
        {
            public const byte FT_STOP_BITS_1 = 0x00;
            public const byte FT_STOP_BITS_2 = 0x02;
        }

        public class FT_PARITY
        {
            public const byte FT_PARITY_NONE = 0x00;
            public const byte FT_PARITY_ODD = 0x01;
            public const byte FT_PARITY_EVEN = 0x02;
            public const byte FT_PARITY_MARK = 0x03;
            public const byte FT_PARITY_SPACE = 0x04;
        }

        public class FT_FLOW_CONTROL
        {
            public const ushort FT_FLOW_NONE = 0x0000;
            public const ushort FT_FLOW_RTS_CTS = 0x0100;
            public const ushort FT_FLOW_DTR_DSR = 0x0200;
            public const ushort FT_FLOW_XON_XOFF = 0x0400;
        }

        public class FT_PURGE
        {
            public const byte FT_PURGE_RX = 0x01;
            public const byte FT_PURGE_TX = 0x02;
        }

        public class FT_EVENTS
        {
            public const uint FT_EVENT_RXCHAR = 0x00000001;
        }

        public class FT_DEVICE_INFO_NODE
        {
            public uint Flags;
            public FT_DEVICE Type;
            public uint ID;
            public uint LocId;
            public string SerialNumber;
            public string Description;
            public IntPtr ftHandle;
        }
        #endregion

        /// <summary>
        /// USB vendor and product id every simulated device reports (FT232R).
        /// </summary>
        private const uint SimulatedDeviceID = 0x04036001;

        private static string s_strSimulatedDevicesFolder;

        /// <summary>
        /// Folder whose *.txt files are the attached devices. Defaults to the environment
        /// variable FTD2XX_SIMULATED_DEVICES; null or a missing folder means nothing is attached.
        /// </summary>
        public static string SimulatedDevicesFolder
        {
            get { return s_strSimulatedDevicesFolder ?? Environment.GetEnvironmentVariable("FTD2XX_SIMULATED_DEVICES"); }
            set { s_strSimulatedDevicesFolder = value; }
        }

        private SimulatedDevice m_Device;
        private EventWaitHandle m_RxEvent;
        private uint m_u32EventMask;

        public FTDI()
        {
        }

        public bool IsOpen
        {
            get { return m_Device != null; }
        }

        #region Enumeration
        public FT_STATUS GetNumberOfDevices(ref UInt32 devcount)
        {
            devcount = (uint)SimulatedDevice.AttachedFiles().Length;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            string[] files = SimulatedDevice.AttachedFiles();
            if (devicelist.Length < files.Length)
            {
                return FT_STATUS.FT_INVALID_PARAMETER;
            }
            for (int i = 0; i < files.Length; i++)
            {
                SimulatedDevice device = SimulatedDevice.Get(files[i]);
                devicelist[i] = new FT_DEVICE_INFO_NODE();
                devicelist[i].Type = FT_DEVICE.FT_DEVICE_232R;
                devicelist[i].ID = SimulatedDeviceID;
                devicelist[i].LocId = device.LocId;
                devicelist[i].SerialNumber = device.SerialNumber;
                devicelist[i].Description = device.Description;
                devicelist[i].Flags = device.OpenCount > 0 ? 1u : 0u;
            }
            return FT_STATUS.FT_OK;
        }
        #endregion

        #region Open and close
        public FT_STATUS OpenByIndex(UInt32 index)
        {
            string[] files = SimulatedDevice.AttachedFiles();
            return Attach(index < files.Length ? SimulatedDevice.Get(files[index]) : null);
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            return Attach(SimulatedDevice.Find(d => d.SerialNumber == serialnumber));
        }

        public FT_STATUS OpenByDescription(string description)
        {
            return Attach(SimulatedDevice.Find(d => d.Description == description));
        }

        public FT_STATUS OpenByLocation(UInt32 location)
        {
            return Attach(SimulatedDevice.Find(d => d.LocId == location));
        }

        private FT_STATUS Attach(SimulatedDevice device)
        {
            if (device == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }
            if (m_Device != null)
            {
                Close();
            }
            m_Device = device;
            m_Device.Open();
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            if (m_Device == null)
            {
                return FT_STATUS.FT_INVALID_HANDLE;
            }
            m_Device.Close();
            m_Device = null;
            m_RxEvent = null;
            return FT_STATUS.FT_OK;
        }
        #endregion

        #region Line settings (accepted, nothing to set on a simulated line)
        /// <summary>
        /// Baud rate, data format, flow control, timeouts and latency are all ignored here, while
        /// the real driver applies them to the chip, so the timeouts never bound a Read; each
        /// setter only reports whether a device is open.
        /// </summary>
        public FT_STATUS SetBaudRate(UInt32 BaudRate)
        {
            return Status();
        }

        public FT_STATUS SetDataCharacteristics(byte DataBits, byte StopBits, byte Parity)
        {
            return Status();
        }

        public FT_STATUS SetFlowControl(UInt16 FlowControl, byte Xon, byte Xoff)
        {
            return Status();
        }

        public FT_STATUS SetTimeouts(UInt32 ReadTimeout, UInt32 WriteTimeout)
        {
            return Status();
        }

        public FT_STATUS SetLatency(byte Latency)
        {
            return Status();
        }

        /// <summary>
        /// Only the receive bit has an effect, dropping queued reply bytes; a transmit purge does
        /// nothing here, unlike the real driver, which also empties its transmit buffer.
        /// </summary>
        public FT_STATUS Purge(UInt32 purgemask)
        {
            if (m_Device != null && (purgemask & FT_PURGE.FT_PURGE_RX) != 0)
            {
                m_Device.ClearReply();
            }
            return Status();
        }

        public FT_STATUS SetEventNotification(UInt32 eventmask, EventWaitHandle eventhandle)
        {
            m_u32EventMask = eventmask;
            m_RxEvent = eventhandle;
            return Status();
        }

        private FT_STATUS Status()
        {
            return m_Device == null ? FT_STATUS.FT_DEVICE_NOT_OPENED : FT_STATUS.FT_OK;
        }
        #endregion

        #region Data transfer
        /// <summary>
        /// Hands the bytes to the device, which queues its reply at once.
        /// </summary>
        public FT_STATUS Write(byte[] dataBuffer, Int32 numBytesToWrite, ref UInt32 numBytesWritten)
        {
            return Write(dataBuffer, (uint)numBytesToWrite, ref numBytesWritten);
        }

        public FT_STATUS Write(byte[] dataBuffer, UInt32 numBytesToWrite, ref UInt32 numBytesWritten)
        {
            numBytesWritten = 0;
            if (m_Device == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            if (!m_Device.IsAttached)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
            byte[] data = new byte[numBytesToWrite];
            Array.Copy(dataBuffer, data, numBytesToWrite);
            m_Device.Write(data);
            numBytesWritten = numBytesToWrite;
            // The real driver signals this event from its own thread when bytes arrive; the stub
            // sets it inside Write on the caller's thread, and only if the reply queue holds bytes
            // once the write returns.
            if (m_RxEvent != null && (m_u32EventMask & FT_EVENTS.FT_EVENT_RXCHAR) != 0 && m_Device.ReplyCount > 0)
            {
                m_RxEvent.Set();
            }
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Returns at once with the reply bytes queued so far (at most numBytesToRead).
        /// </summary>
        public FT_STATUS Read(byte[] dataBuffer, UInt32 numBytesToRead, ref UInt32 numBytesRead)
        {
            numBytesRead = 0;
            if (m_Device == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            numBytesRead = m_Device.Read(dataBuffer, numBytesToRead);
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetRxBytesAvailable(ref UInt32 RxQueue)
        {
            RxQueue = m_Device == null ? 0 : m_Device.ReplyCount;
            return Status();
        }
        #endregion

        #region Device information
        public FT_STATUS GetDescription(out string Description)
        {
            Description = m_Device == null ? string.Empty : m_Device.Description;
            return Status();
        }

        public FT_STATUS GetCOMPort(out string ComPortName)
        {
            // The real wrapper looks the port name up in Windows; here it is made from LocId, e.g.
            // LocId 107 gives 107 % 100 + 3 = 10, so "COM10".
            ComPortName = m_Device == null ? string.Empty : "COM" + (m_Device.LocId % 100 + 3);
            return Status();
        }

        /// <summary>
        /// The stand-in is driver and library in one: both report its assembly version, packed
        /// as major, minor and build bytes.
        /// </summary>
        public FT_STATUS GetDriverVersion(ref UInt32 DriverVersion)
        {
            DriverVersion = StandInVersion();
            return Status();
        }

        public FT_STATUS GetLibraryVersion(ref UInt32 LibraryVersion)
        {
            LibraryVersion = StandInVersion();
            return FT_STATUS.FT_OK;
        }

        private static uint StandInVersion()
        {
            Version version = typeof(FTDI).Assembly.GetName().Version;
            return (uint)((version.Major << 16) | (version.Minor << 8) | version.Build);
        }
        #endregion
    }
}
