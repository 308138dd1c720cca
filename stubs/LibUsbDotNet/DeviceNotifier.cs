// Stand-in for LibUsbDotNet's USB device notifier (LibUsbDotNet.DeviceNotify). It holds only the
// members this program calls. There is no USB bus behind it: while Enabled it polls the folder of
// simulated FTDI devices (FTD2XX_NET.FTDI.SimulatedDevicesFolder) and reports each *.txt file
// that appears as a DeviceArrival and each one that goes as a DeviceRemoveComplete, for the FTDI
// vendor id 0x0403. Events are raised on the synchronization context (UI thread) that was
// current when the notifier was enabled, else on a pool thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace LibUsbDotNet.DeviceNotify
{
    public enum DeviceType
    {
        DeviceInterface = 5
    }

    public enum EventType
    {
        CustomEvent = 0x8006,
        DeviceArrival = 0x8000,
        DeviceRemoveComplete = 0x8004,
        DeviceTypeSpecific = 0x8005
    }

    public class UsbDeviceNotifyInfo
    {
        internal UsbDeviceNotifyInfo(int idVendor)
        {
            IdVendor = idVendor;
        }

        public int IdVendor { get; private set; }
    }

    public class DeviceNotifyEventArgs : EventArgs
    {
        internal DeviceNotifyEventArgs(UsbDeviceNotifyInfo device, DeviceType deviceType, EventType eventType)
        {
            Device = device;
            DeviceType = deviceType;
            EventType = eventType;
        }

        public UsbDeviceNotifyInfo Device { get; private set; }
        public DeviceType DeviceType { get; private set; }
        public EventType EventType { get; private set; }
    }

    public interface IDeviceNotifier
    {
        bool Enabled { get; set; }
        event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }

    public static class DeviceNotifier
    {
        public static IDeviceNotifier OpenDeviceNotifier()
        {
            return new FolderDeviceNotifier();
        }
    }

    internal class FolderDeviceNotifier : IDeviceNotifier
    {
        private const int FTDI_VENDOR_ID = 0x0403;
        private const int POLL_MS = 250;

        private readonly object m_Lock = new object();
        private Timer m_Timer;
        private SynchronizationContext m_Context;
        private HashSet<string> m_Known = new HashSet<string>();

        public event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;

        public bool Enabled
        {
            get { return m_Timer != null; }
            set
            {
                lock (m_Lock)
                {
                    if (value && m_Timer == null)
                    {
                        m_Context = SynchronizationContext.Current;
                        m_Known = Snapshot();
                        m_Timer = new Timer(Poll, null, POLL_MS, POLL_MS);
                    }
                    else if (!value && m_Timer != null)
                    {
                        m_Timer.Dispose();
                        m_Timer = null;
                    }
                }
            }
        }

        private static HashSet<string> Snapshot()
        {
            string folder = FTD2XX_NET.FTDI.SimulatedDevicesFolder;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new HashSet<string>();
            }
            return new HashSet<string>(Directory.GetFiles(folder, "*.txt"));
        }

        private void Poll(object state)
        {
            List<DeviceNotifyEventArgs> events = new List<DeviceNotifyEventArgs>();
            lock (m_Lock)
            {
                if (m_Timer == null)
                {
                    return;
                }
                HashSet<string> now = Snapshot();
                foreach (string file in m_Known.Where(f => !now.Contains(f)))
                {
                    events.Add(Args(EventType.DeviceRemoveComplete));
                }
                foreach (string file in now.Where(f => !m_Known.Contains(f)))
                {
                    events.Add(Args(EventType.DeviceArrival));
                }
                m_Known = now;
            }
            foreach (DeviceNotifyEventArgs e in events)
            {
                if (m_Context != null)
                {
                    m_Context.Post(_ => Raise(e), null);
                }
                else
                {
                    Raise(e);
                }
            }
        }

        private static DeviceNotifyEventArgs Args(EventType eventType)
        {
            // Every event carries the FTDI vendor id and nothing else, whatever file came or went;
            // LibUsbDotNet reports the ids of the device that actually arrived or was removed.
            return new DeviceNotifyEventArgs(new UsbDeviceNotifyInfo(FTDI_VENDOR_ID), DeviceType.DeviceInterface, eventType);
        }

        private void Raise(DeviceNotifyEventArgs e)
        {
            EventHandler<DeviceNotifyEventArgs> handler = OnDeviceNotify;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
