/*
 * Turns USB plug and unplug notifications into FTDI-specific arrival and removal events, keyed by
 * the location id the D2XX driver reports. StartMonitoring records the location ids of devices
 * already attached, so only later changes are reported. On each notification for a device
 * interface with vendor id 0x0403, the handler compares the driver's current list with the
 * recorded ids, updates the record, and raises an FTDINotifyEventArgs through RaiseNotifier.
 * StopMonitoring clears the record.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using LibUsbDotNet.DeviceNotify;

namespace FTDIDevice
{
    /// <summary>
    /// for now, only detect FT2XX device
    /// </summary>
    public class FTDIDeviceNotify : BaseDevice.USBNotifier
    {
        private const int FTDI_VENDOR_ID = 0x0403;
        /// <summary>
        /// Location ids currently believed attached; entries with id 0 are never stored.
        /// </summary>
        private List<uint> m_CurrentFTDIDevLocIdList = new List<uint>();
        #region Public Functions
        public void StartMonitoring()
        {
            // The base monitoring is started before the list is seeded, and the seed skips entries
            // whose id is still 0.
            base.StartMonitoring();

            // Intitiate current FTDI device list
            FTD2XX_NET.FTDI FTDIdev = new FTD2XX_NET.FTDI();
            UInt32 count = 0;
            if( FTDIdev.GetNumberOfDevices(ref count) == FTD2XX_NET.FTDI.FT_STATUS.FT_OK && count > 0 )
            {
                FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] FTDIDevInfoList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[count];
                GetFTDIDeviceList(FTDIdev, FTDIDevInfoList);

                foreach(FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE node in FTDIDevInfoList)
                {
                    if (node.LocId != 0)
                    {
                        m_CurrentFTDIDevLocIdList.Add(node.LocId);
                    }
                }
            }
        }

        public void StopMonitoring()
        {
            base.StopMonitoring();

            m_CurrentFTDIDevLocIdList.Clear();
        }

        #endregion

        // Override Event Handler
        protected override void OnUSBDeviceNotify(object sender, DeviceNotifyEventArgs e)
        {
           // Notifications that are not device interfaces, or that come from another vendor, are
           // ignored.
           if ((e.Device != null) && (e.DeviceType == LibUsbDotNet.DeviceNotify.DeviceType.DeviceInterface) && (e.Device.IdVendor == FTDI_VENDOR_ID))
            {
                FTD2XX_NET.FTDI FTDIdev = new FTD2XX_NET.FTDI();
                UInt32 count = 0;
                // The array is sized from this count; the arrival and removal branches fill it
                // separately.
                if (FTDIdev.GetNumberOfDevices(ref count) == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] FTDIDevInfoList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[count];

                    if (e.EventType == EventType.DeviceArrival )
                    {
                        GetFTDIDeviceList(FTDIdev, FTDIDevInfoList);

                        foreach (FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE node in FTDIDevInfoList)
                        {
                            // Only ids that are not yet recorded raise an arrival, so a repeated
                            // notification for a known device stays silent.
                            if (node.LocId != 0 && m_CurrentFTDIDevLocIdList.Contains(node.LocId) == false)
                            {
                                m_CurrentFTDIDevLocIdList.Add(node.LocId);
                                RaiseNotifier(new FTDINotifyEventArgs(node.Description, node.LocId, node.SerialNumber, e.EventType));
                            }
                        }

                    }
                    else if (e.EventType == EventType.DeviceRemoveComplete)
                    {
                        // With no devices left, every recorded id is reported as removed and the
                        // record is emptied.
                        if (count == 0)
                        {
                            foreach (UInt32 u32DevLocId in m_CurrentFTDIDevLocIdList)
                            {
                                RaiseNotifier(new FTDINotifyEventArgs("", u32DevLocId, "", e.EventType));
                            }
                            m_CurrentFTDIDevLocIdList.Clear();
                        }
                        else
                        {
                            // Uses GetDeviceList directly rather than the retry helper.
                            FTDIdev.GetDeviceList(FTDIDevInfoList);
                            foreach (UInt32 u32DevLocId in m_CurrentFTDIDevLocIdList)
                            {
                                bool bFound = false;
                                foreach (FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE node in FTDIDevInfoList)
                                {
                                    if (u32DevLocId == node.LocId)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                // Only the first missing id is reported per notification; the
                                // break is also needed because removing from the list while the
                                // foreach is still running would throw.
                                if (bFound == false)
                                {
                                    RaiseNotifier(new FTDINotifyEventArgs("", u32DevLocId, "", e.EventType));
                                    m_CurrentFTDIDevLocIdList.Remove(u32DevLocId);
                                    break;
                                }
                            }
                        }
                    }
                }
           }
        }

        /// <summary>
        /// Re-reads the list while any entry still has location id 0, sleeping 1 ms between tries,
        /// for at most 2000 tries. A failed GetDeviceList call leaves bRetry false and ends the
        /// loop at once.
        /// </summary>
        private static void GetFTDIDeviceList(FTD2XX_NET.FTDI ftdiDevice, FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] FTDIDevList)
        {
            int retry = 0;
            bool bRetry;

            do
            {
                bRetry = false;

                if (ftdiDevice.GetDeviceList(FTDIDevList) == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    foreach (FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE node in FTDIDevList)
                    {
                        if (node.LocId == 0)
                        {
                            bRetry = true;
                            break;
                        }
                    }

                    Thread.Sleep(1);
                    retry++;
                }
            } while (bRetry && retry < 2000);
        }
    }


    /// <summary>
    /// Carries the description, location id and serial number of a device; removal events raised
    /// here leave description and serial number empty.
    /// </summary>
    public class FTDINotifyEventArgs : BaseDevice.BaseDeviceNotifyArg
    {
        private string m_strDesc;
        private UInt32 m_LocID;
        private string m_strSerialNumber;


        public string DeviceDescription
        {
            get
            {
                return m_strDesc;
            }
        }

        public UInt32 LocID
        {
            get
            {
                return m_LocID;
            }
        }

        public string SerialNumber
        {
            get
            {
                return m_strSerialNumber;
            }
        }

        public FTDINotifyEventArgs(String strDesc, UInt32 uLocID, string strSerialNum, EventType eventType)
            : base(eventType)
        {
            m_strDesc = strDesc;
            m_LocID = uLocID;
            m_strSerialNumber = strSerialNum;
        }
    }
}
