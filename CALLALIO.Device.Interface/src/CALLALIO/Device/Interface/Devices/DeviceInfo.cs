/*
 * Holds the identifying details of one connected device: description, location ID, vendor and
 * product IDs, and serial number. These fields are filled by the constructor, and afterwards only
 * the vendor and product IDs can be changed.
 */
using System;

namespace CALLALIO.Device.Interface.Devices
{
    /// <summary>
    /// Being a struct, an element read from a DeviceCollectionList is a copy. A changed VendorID or
    /// ProductID must be written back to the list. A default instance has null strings and zero
    /// IDs.
    /// </summary>
    public struct DeviceInfo
    {

        #region Attributes
        private string m_strDescription;
        private UInt32 m_uLocationId;
        private string m_strSerialNumber;
        private ushort m_uVendorID;
        private ushort m_uProductID; 
        #endregion

        #region Properties
        public string Description
        {
            get { return m_strDescription; }
        }
        public UInt32 LocationId
        {
            get { return m_uLocationId; }
        }
        public string SerialNumber
        {
            get { return m_strSerialNumber; }
        }
        public UInt16 VendorID
        {
            get { return m_uVendorID; }
            set { m_uVendorID = value; }
        }
        public ushort ProductID 
        {
            get { return m_uProductID; }
            set { m_uProductID = value; }
        } 
        #endregion

        #region Methods

        public DeviceInfo(string strDesc, UInt32 uLocId, ushort uVendorID, ushort uProdID, string strSerNum)
        {
            m_strDescription = strDesc;
            m_uLocationId = uLocId;
            m_strSerialNumber = strSerNum;
            m_uProductID = uProdID;
            m_uVendorID = uVendorID;
        } 
        #endregion
    }
}
