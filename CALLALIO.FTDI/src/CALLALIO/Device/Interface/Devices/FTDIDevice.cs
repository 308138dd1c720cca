/*
 * Abstract base for devices that reach their hardware through FTDIUSBComm, which it passes to
 * BaseDevice when constructed. Each member casts m_CommunicationPort back to FTDIUSBComm to call
 * driver functions: one lists the attached FTDI devices, one reports driver and library versions,
 * and one opens a device by description, serial number or location.
 */
using System;
using System.IO.Ports;

using CALLALIO.Device.Interface.Communications;
using CALLALIO.Device.Interface.Common;

namespace CALLALIO.Device.Interface.Devices
{
    public abstract class FTDIDevice : BaseDevice
    {
        #region Member Variables
        protected UInt32 m_u32CurrentConnectedDeviceLocation = 0;

        #endregion

        #region Constructor

        protected FTDIDevice(eProtocol ComPrototype, String strProductCode)
            :base(new FTDIUSBComm(), ComPrototype, strProductCode)
        { 
        
        }
        #endregion

        #region Properties
        /// <summary>
        /// Needs an open port; if GetDriverVersion fails, the string still builds, with an empty
        /// description and both versions 0.
        /// </summary>
        public override String SerialPortVersionInfo
        {
            get
            {
                FTDIUSBComm commPort = m_CommunicationPort as FTDIUSBComm;

                if (commPort.IsOpen)
                {
                    UInt32 u32DriverVersion = 0, u32LibVersion = 0;
                    String strPortDesc = String.Empty;
                    if (commPort.GetDriverVersion(ref u32DriverVersion) == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    {
                        commPort.GetLibraryVersion(ref u32LibVersion);
                        commPort.GetDescription(out strPortDesc);
                    }
                    return String.Format("FTDI {0}, Driver version {1}, Library Version {2}", strPortDesc, u32DriverVersion, u32LibVersion);
                }
                else
                    return "Port must be open before get version";
            }
        }
        #endregion

        #region Update Functions
        /// <summary>
        /// Returns an empty list when the driver call fails or reports no devices. Each entry
        /// carries the description, location id, vendor id, product id and serial number.
        /// </summary>
        public override DeviceCollectionList GetConnectedDeviceList()
        {
            UInt32 u32Count = 0;
            DeviceCollectionList connectedDevice = new DeviceCollectionList();
            FTDIUSBComm commPort = m_CommunicationPort as FTDIUSBComm;

            if( commPort.GetNumberOfDevices(ref u32Count) == FTD2XX_NET.FTDI.FT_STATUS.FT_OK && u32Count > 0)
            {
                FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] FTDIDevInfoNode = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[u32Count];
                commPort.GetDeviceList(FTDIDevInfoNode);
                foreach (FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE node in FTDIDevInfoNode)
                {
                    // node.ID packs the vendor id in the high half and the product id in the
                    // low half. For example, ID 0x04036001 is vendor 0x0403, product 0x6001.
                    connectedDevice.Add(new DeviceInfo(   
                                        node.Description, 
                                        node.LocId,
                                        (UInt16)((node.ID >> 16) & 0xFFFF),
                                        (UInt16)(node.ID & 0xFFFF), node.SerialNumber));
                }
            }

            return connectedDevice;
        }
        #endregion

        #region Protected Functions

        /// <summary>
        /// Picks one way to open the device: a non-empty description wins, then a non-empty serial
        /// number, and otherwise the location. Any status other than FT_OK throws with the key and
        /// status.
        /// </summary>
        protected void OpenFTDIDevice(String strDesc, String strSerialNum, UInt32 uLocation)
        {

            // An exact type match, so a subclass of FTDIUSBComm is rejected too.
            if (m_CommunicationPort.GetType() == typeof(FTDIUSBComm))
            {
                FTDIUSBComm commPort = m_CommunicationPort as FTDIUSBComm;
                
                // Try to open port
                if (String.IsNullOrEmpty(strDesc) == false)
                {
                    FTD2XX_NET.FTDI.FT_STATUS result = commPort.OpenByDescription(strDesc);

                    if (result != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    {
                        throw new Exception(String.Format("Unable to open FTDI device by Description {0}. FT_STATUS = {1}", strDesc, result));
                    }
                }
                else if (String.IsNullOrEmpty(strSerialNum) == false)
                {
                    FTD2XX_NET.FTDI.FT_STATUS result = commPort.OpenBySerialNumber(strSerialNum);

                    if (result != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    {
                        throw new Exception(String.Format("Unable to open FTDI device by Serial Number {0}. FT_STATUS = {1}", strSerialNum, result));
                    }
                }
                else
                {
                    // Used when both strings are null or empty; a location of 0 is passed to the
                    // driver unchanged.
                    FTD2XX_NET.FTDI.FT_STATUS result = commPort.OpenByLocation(uLocation);

                    if (result != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    {
                        throw new Exception(String.Format("Unable to open FTDI device by Location {0}. FT_STATUS = {1}", uLocation, result));
                    }
                }

                // Set the latency timer
                commPort.SetLatency(0x04);
            }
            else //Do NOT allow
            {
                throw new NotSupportedException("OpenFTDIDevice() only support FTDI USB port. Your application is using something else");
            }
        }
        #endregion
    }
}
