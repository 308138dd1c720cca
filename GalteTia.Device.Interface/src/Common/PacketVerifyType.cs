using System;

namespace GalteTia.Device.Interface.Common
{
    /// <summary>
    /// Checksums the frame variants carry: an 8-bit sum (variants 1-3), a 16-bit sum (variant 5)
    /// and the CRC-16 CCITT of variant 4. The sums are the ones the CALLALIO frames use.
    /// </summary>
    public class PacketVerifyType
    {
        public byte CalculateChecksum(byte[] Buffer, ushort Length)
        {
            return CALLALIO.Device.Interface.Communications.PacketVerifyType.CalculateChecksum(Buffer, Length);
        }

        public Int16 CalculateChecksum16(byte[] Buffer, ushort Length)
        {
            return CALLALIO.Device.Interface.Communications.PacketVerifyType.CalculateChecksum16(Buffer, Length);
        }

        public UInt16 Do_CRC16_CCITT(byte[] Buffer, ushort Length)
        {
            return CALLALIO.Device.Interface.Communications.PacketVerifyType.Do_CRC16_CCITT(Buffer, Length);
        }
    }
}
