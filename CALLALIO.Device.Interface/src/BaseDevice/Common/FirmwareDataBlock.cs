using System;

namespace BaseDevice.Common
{
    /// <summary>
    /// A value type that holds a reference to its byte array, so a copy of the struct shares the
    /// same data bytes.
    /// </summary>
    public struct FirmwareDataBlock
    {
        /// <summary>
        /// A accessor for the Record Type
        /// </summary>
        public byte RecordType
        {
            get { return this.m_bRecordType; }
        }
        /// <summary>
        /// Gets the 32-bit address of this data record
        /// </summary>
        public uint Address
        {
            get { return this.m_u32Address; }
        }
        /// <summary>
        /// Gets an unsigned char array of the data of this record
        /// </summary>
        public byte[] DataBlock
        {
            get { return this.m_DataBytes; }
        }


        #region	Constructor(s)
        public FirmwareDataBlock( byte RecordType, uint u32Address, byte[] DataBytes)
        {
            this.m_bRecordType = RecordType;
            this.m_u32Address = u32Address;
            this.m_DataBytes = DataBytes;
        }
        #endregion

        #region	Member Data
        private byte m_bRecordType;
        private uint m_u32Address;
        private byte[] m_DataBytes;
        #endregion

    }
}
