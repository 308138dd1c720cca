/*
 * Wraps one process-wide LibUsbDotNet device notifier so that derived classes receive USB device
 * notices in their OnUSBDeviceNotify override and can republish them as OnCALLALIODeviceNotify
 * events through RaiseNotifier. Every instance hooks its handler onto the same static notifier
 * when it is constructed. Notices stay switched off until StartMonitoring enables the notifier,
 * and StopMonitoring switches it off again. The argument classes for device notices and for
 * firmware download progress, description and completion are declared alongside.
 */
using System;
using LibUsbDotNet.DeviceNotify;

namespace BaseDevice
{
    public abstract class USBNotifier
    {
        protected abstract void OnUSBDeviceNotify(object sender, DeviceNotifyEventArgs e);
        /// <summary>
        /// Static, so every instance shares one notifier, opened when the class is first used.
        /// Enabling or disabling it through any instance, or in any finalizer, changes delivery for
        /// all of them.
        /// </summary>
        static IDeviceNotifier m_UsbDeviceNotifier = DeviceNotifier.OpenDeviceNotifier();

        #region events
        public event CALLALIODeviceNotifyHandler OnCALLALIODeviceNotify;
        
        public delegate void CALLALIODeviceNotifyHandler(object sender, BaseDeviceNotifyArg args);
        #endregion

        public USBNotifier()
        {
            // Each new instance adds its own handler to the shared notifier, so with several live
            // instances each one is called for every notice.
            m_UsbDeviceNotifier.OnDeviceNotify +=
                new EventHandler<DeviceNotifyEventArgs>(OnUSBDeviceNotify);

            //disable until user choose
            m_UsbDeviceNotifier.Enabled = false;
        }

        /// <summary>
        /// The finalizer turns the shared notifier off and unhooks this instance's handler. A new
        /// delegate for the same method and target compares equal, so the removal matches the one
        /// added in the constructor.
        /// </summary>
        ~USBNotifier()
        {
            m_UsbDeviceNotifier.Enabled = false;
            m_UsbDeviceNotifier.OnDeviceNotify -=
                new EventHandler<DeviceNotifyEventArgs>(OnUSBDeviceNotify);
        }

        public void StartMonitoring()
        {
            m_UsbDeviceNotifier.Enabled = true;
        }

        public void StopMonitoring()
        {
            m_UsbDeviceNotifier.Enabled = false;
        }

        protected void RaiseNotifier(BaseDeviceNotifyArg arg)
        {
            // Copying the event into a local first means a subscriber removed on another thread
            // between the null check and the call cannot lead to invoking null.
            CALLALIODeviceNotifyHandler handler = this.OnCALLALIODeviceNotify;
            if (handler == null)
            {
                return;
            }
            handler(this, arg);
        }


    }

    /// <summary>
    /// The constructor is protected, so only derived argument types can be created and passed to
    /// RaiseNotifier. The event type is fixed at construction.
    /// </summary>
    public class BaseDeviceNotifyArg : EventArgs
    {
        private LibUsbDotNet.DeviceNotify.EventType m_eventType;
        
        public LibUsbDotNet.DeviceNotify.EventType EventType
        {
            get { return m_eventType; }
        }
        protected BaseDeviceNotifyArg(LibUsbDotNet.DeviceNotify.EventType eventType)
        {
            m_eventType = eventType;
        }
    }

    public class DownloadFirmwareProgressEventArg : EventArgs
    {
        public int CurrentStep
        {
            get;
            private set;
        }
        public int TotalStep
        {
            get;
            private set;
        }

        /// <summary>
        /// Argument order is total steps first, then the current step, which is the reverse of the
        /// property order above.
        /// </summary>
        public DownloadFirmwareProgressEventArg(int intTotalStep, int intCurrentStep)
        {
            CurrentStep = intCurrentStep;
            TotalStep = intTotalStep;
        }
    }

    public class DownloadFirmwareInfoEventArg : EventArgs
    { 
        public string EventDescription { 
            get; 
            private set;
        }

        public DownloadFirmwareInfoEventArg(string strEventDesc)
        {
            EventDescription = strEventDesc;
        }
    }
    public class DownloadFirmwareCompletedEventArgs : EventArgs
    {
        public bool Success { 
            get; 
            private set; 
        }
        public DownloadFirmwareCompletedEventArgs(bool blnSuccess)
        {
            Success = blnSuccess;
        }
    }
  
}
