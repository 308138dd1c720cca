/*
 * Turns a text firmware image made of '@' address lines, hex byte lines separated by spaces, and a
 * closing 'q' line into FirmwareDataBlock records. Radon1030RAMFile places each byte line at the
 * running address and lets the base class align the blocks. Radon1030File collects every byte
 * below a given checksum address into one zero-filled buffer while keeping a 16-bit byte sum and
 * the highest filled length. On 'q' it writes a four-byte length-and-checksum record that ends at
 * that address, then splits the buffer into 128-byte blocks. Byte lines that start at or above the
 * checksum address become their own blocks directly.
 */
using System;
using System.Text;
using BaseDevice.Common;

namespace Radon1030
{
    public class Radon1030RAMFile : FirmwareTextRecords
    {
        /// <summary>
        /// Address of the next data byte. Each '@' line sets it, and each data line advances it by
        /// its byte count.
        /// </summary>
        private uint m_u32CurrentAddress = 0;

        public Radon1030RAMFile(uint u32DatBlockSize = 128)
            :
            base(u32DatBlockSize)
        {
        }

        protected override void ProcessALine(string strDataLine)
        {
            if (strDataLine.StartsWith("@"))
            {
                string strAddress = strDataLine.Substring(1);
                // The text after '@' is read as hex, so '@8000' sets the address to 0x8000.
                m_u32CurrentAddress = Convert.ToUInt32(strAddress, 16);
            }
            else if (strDataLine.StartsWith("q"))
                return;
            else
            {
                string[] strLineHexs = strDataLine.Trim().Split(' ');
                byte[] u8LineBytes = new byte[strLineHexs.Length];
                for (int i = 0; i < strLineHexs.Length; i++)
                    u8LineBytes[i] = byte.Parse(strLineHexs[i], System.Globalization.NumberStyles.HexNumber);

                AddToAlignedBlockSize(new FirmwareDataBlock(0, m_u32CurrentAddress, u8LineBytes), 0);
                // Advancing here makes a data line with no new '@' continue right after the
                // previous line.
                m_u32CurrentAddress += (uint)u8LineBytes.Length;
            }
        }

    }

    public class Radon1030File : FirmwareTextRecords
    {
        private uint m_u32StartAddress = 0;
        private uint m_u32CurrentAddress = 0;
        /// <summary>
        /// Address of the last checksum byte. The length/checksum record fills this address and the
        /// three below it, and only data below it is buffered.
        /// </summary>
        private uint m_u32CheckSumAddress;

        private uint DATA_BLOCK_SIZE = 128;
        private ushort m_u16CheckSum = 0;
        /// <summary>
        /// Highest buffer index reached so far, so lines with gaps or out of order still give the
        /// full span. Being a ushort, it holds at most 65535.
        /// </summary>
        private ushort m_u16DataLength = 0;
        private byte[] m_internalBuffer = null;
        private uint m_u32CurrentIndex = 0;

        public Radon1030File(uint u32CheckSumLastByteAddress)
            : base(0)
        {
            m_u32CheckSumAddress = u32CheckSumLastByteAddress;
        }

        protected override void ProcessALine(string strDataLine)
        {
            if (strDataLine.StartsWith("@"))
            {
                string strAddress = strDataLine.Substring(1);
                m_u32CurrentAddress = Convert.ToUInt32(strAddress, 16);
                //check start new line array
                if (m_internalBuffer == null &&
                    m_u32CheckSumAddress > m_u32CurrentAddress)
                {
                    // Only the first '@' below the checksum address fixes the buffer start. Later
                    // '@' lines only move the write index relative to that start.
                    m_u32StartAddress = m_u32CurrentAddress;
                    // The buffer runs from the start up to, but not including, the checksum
                    // address. For example, start 0x8000 and checksum 0x8FFF give 0xFFF bytes.
                    m_internalBuffer = new byte[m_u32CheckSumAddress - m_u32StartAddress];
                    for(int i = 0; i < m_internalBuffer.Length; i++)
                        m_internalBuffer[i] = 0;
                    m_u16CheckSum = 0;
                    m_u16DataLength = 0;
                    m_u32CurrentIndex = 0;
                }
                else
                    m_u32CurrentIndex = m_u32CurrentAddress -m_u32StartAddress;
            }
            else if (strDataLine.StartsWith("q"))
            {
                //add checkSum
                byte[] u8Check = new byte[4];
                // BitConverter uses the host byte order, so on a little-endian host the record
                // reads length low, length high, checksum low, checksum high.
                byte[] u8DataLength = BitConverter.GetBytes(m_u16DataLength);
                byte[] u16Checksum = BitConverter.GetBytes(m_u16CheckSum);
                u8Check[0] = u8DataLength[0];
                u8Check[1] = u8DataLength[1];
                u8Check[2] = u16Checksum[0];
                u8Check[3] = u16Checksum[1];
                // Starting the record at the checksum address minus 3 puts its fourth byte on the
                // checksum address.
                Add(new FirmwareDataBlock(0,m_u32CheckSumAddress - 3, u8Check));
                //pack buffer to block
                PackBufferToBlock();
            }
            else
            {
                string[] strLineHexs = strDataLine.Trim().Split(' ');
                byte[] u8LineBytes = new byte[strLineHexs.Length];
                for (int i = 0; i < strLineHexs.Length; i++)
                {
                    u8LineBytes[i] = byte.Parse(strLineHexs[i], System.Globalization.NumberStyles.HexNumber);
                    // The test uses the line's start address, so a whole line counts toward the
                    // sum if it begins below the checksum address. The ushort sum wraps past
                    // 65535.
                    if (m_u32CurrentAddress < m_u32CheckSumAddress)
                        m_u16CheckSum += u8LineBytes[i];
                }
                if (m_u32CurrentAddress < m_u32CheckSumAddress)
                {
                    Array.Copy(u8LineBytes, 0, m_internalBuffer, m_u32CurrentIndex, u8LineBytes.Length);
                    m_u32CurrentIndex += (uint)u8LineBytes.Length;
                    m_u32CurrentAddress += (uint)u8LineBytes.Length;
                    m_u16DataLength = (ushort)Math.Max(m_u16DataLength, m_u32CurrentIndex);
                }
                else
                {
                    Add(new FirmwareDataBlock(0, m_u32CurrentAddress, u8LineBytes));
                    m_u32CurrentAddress += (uint)u8LineBytes.Length;
                }
            }
        }

        private void PackBufferToBlock()
        {
            
            //split data in block
            uint u32CurrentAddress = m_u32StartAddress;
            uint u32CurrentIndex = 0;
            // With a length of 300, this loop emits blocks at start and start+128, leaving index
            // 256 for the 44-byte remainder below.
            while (u32CurrentIndex + DATA_BLOCK_SIZE <= m_u16DataLength)
            {
                byte[] u8DataBlock = new byte[DATA_BLOCK_SIZE];
                Array.Copy(m_internalBuffer, u32CurrentIndex, u8DataBlock, 0, DATA_BLOCK_SIZE);
                Add(new FirmwareDataBlock(0,u32CurrentAddress, u8DataBlock));
                u32CurrentIndex += DATA_BLOCK_SIZE;
                u32CurrentAddress += DATA_BLOCK_SIZE;
            }
            //last
            int iHasRemain = (int)(m_u16DataLength % DATA_BLOCK_SIZE);
            if (iHasRemain > 0)
            {
                byte[] u8DataBlock = new byte[iHasRemain];
                Array.Copy(m_internalBuffer, u32CurrentIndex, u8DataBlock, 0, iHasRemain);
                Add(new FirmwareDataBlock(0, u32CurrentAddress, u8DataBlock));
            }
            // Clearing the buffer lets a later '@' below the checksum address begin a new buffer.
            m_internalBuffer = null;
            GC.Collect();
        }
    }
}
