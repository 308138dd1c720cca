using System;

namespace CALLALIO.Device.Interface.Communications
{
    /// <summary>
    /// Frame check values used by CommProtocol. Each covers the first u16Length bytes of the
    /// buffer.
    /// </summary>
    public static class PacketVerifyType
    {
        /// <summary>
        /// 8-bit sum of the bytes (protocols One to Three).
        /// </summary>
        public static byte CalculateChecksum(byte[] Buffer, UInt16 u16Length)
        {
            byte bSum = 0;
            for (int i = 0; i < u16Length; i++)
            {
                bSum += Buffer[i];
            }
            return bSum;
        }

        /// <summary>
        /// 16-bit sum of the bytes (protocol Five).
        /// </summary>
        public static short CalculateChecksum16(byte[] Buffer, UInt16 u16Length)
        {
            ushort u16Sum = 0;
            for (int i = 0; i < u16Length; i++)
            {
                u16Sum += Buffer[i];
            }
            return (short)u16Sum;
        }

        /// <summary>
        /// CRC-16 CCITT, polynomial 0x1021, start value 0x1D0F (protocol Four).
        /// </summary>
        public static ushort Do_CRC16_CCITT(byte[] Buffer, UInt16 u16Length)
        {
            ushort u16Crc = 0x1D0F;
            for (int i = 0; i < u16Length; i++)
            {
                u16Crc ^= (ushort)(Buffer[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    u16Crc = (u16Crc & 0x8000) != 0 ? (ushort)((u16Crc << 1) ^ 0x1021) : (ushort)(u16Crc << 1);
                }
            }
            return u16Crc;
        }
    }
}
