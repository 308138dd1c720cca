using System;

namespace GalteTia.Device.Interface.Common
{
    /// <summary>
    /// Checksums the frame variants carry: an 8-bit sum (variants 1-3), a 16-bit sum (variant 5)
    /// and the CRC-16 CCITT of variant 4.
    /// </summary>
    public class PacketVerifyType
    {
        /// <summary>
        /// Sum of the first Length bytes, wrapping at 8 bits.
        /// </summary>
        public byte CalculateChecksum(byte[] Buffer, ushort Length)
        {
            byte Sum = 0;
            for (int i = 0; i < Length; i++)
            {
                Sum += Buffer[i];
            }
            return Sum;
        }

        /// <summary>
        /// Sum of the first Length bytes, wrapping at 16 bits.
        /// </summary>
        public Int16 CalculateChecksum16(byte[] Buffer, ushort Length)
        {
            Int16 Sum = 0;
            for (int i = 0; i < Length; i++)
            {
                Sum += Buffer[i];
            }
            return Sum;
        }

        /// <summary>
        /// CRC-16 CCITT (polynomial 0x1021, start value 0x1D0F, no final xor) of the first Length
        /// bytes, most significant bit first.
        /// </summary>
        public UInt16 Do_CRC16_CCITT(byte[] Buffer, ushort Length)
        {
            UInt16 Crc = 0x1D0F;
            for (int i = 0; i < Length; i++)
            {
                Crc ^= (UInt16)(Buffer[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((Crc & 0x8000) != 0)
                        Crc = (UInt16)((Crc << 1) ^ 0x1021);
                    else
                        Crc = (UInt16)(Crc << 1);
                }
            }
            return Crc;
        }
    }
}
