using System.Runtime.InteropServices;

namespace GalteTia.Device.Interface.Common
{
    /// <summary>
    /// Struct used for byte swapping and data conversion.
    /// https://social.msdn.microsoft.com/Forums/en-US/8d2b28e2-589a-48c8-a4a8-00ae810964cc/building-unions-in-c-structlayout?forum=csharpgeneral
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ByteConverterType
    {
        // 8 bytes (64 bits)
        [FieldOffset(0)]
        public byte byte1;

        /// <summary>
        /// Every field shares storage from offset 0, so writing one width and reading another
        /// reinterprets the same bytes.
        /// </summary>
        [FieldOffset(1)]
        public byte byte2;

        [FieldOffset(2)]
        public byte byte3;

        [FieldOffset(3)]
        public byte byte4;

        [FieldOffset(4)]
        public byte byte5;

        [FieldOffset(5)]
        public byte byte6;

        [FieldOffset(6)]
        public byte byte7;

        [FieldOffset(7)]
        public byte byte8;

        // 2 bytes (16 bits)
        [FieldOffset(0)]
        public ushort ushort1;

        /// <summary>
        /// On a little-endian machine ushort1 is byte1 low and byte2 high; for example byte1 0x34
        /// and byte2 0x12 read as 0x1234.
        /// </summary>
        [FieldOffset(2)]
        public ushort ushort2;

        [FieldOffset(4)]
        public ushort ushort3;

        [FieldOffset(6)]
        public ushort ushort4;

        // 2 bytes (16 bits)
        [FieldOffset(0)]
        public short short1;

        [FieldOffset(2)]
        public short short2;

        [FieldOffset(4)]
        public short short3;

        [FieldOffset(6)]
        public short short4;

        // 4 bytes (32 bits)
        [FieldOffset(0)]
        public int int1;

        [FieldOffset(4)]
        public int int2;

        // 4 bytes (32 bits)
        [FieldOffset(0)]
        public uint uint1;

        [FieldOffset(4)]
        public uint uint2;

        // 4 bytes (32 bits)
        [FieldOffset(0)]
        public float float1;

        [FieldOffset(4)]
        public float float2;

        // 8 bytes (64 bits)
        [FieldOffset(0)]
        public double double1;

        // 8 bytes (64 bits)
        [FieldOffset(0)]
        public long long1;

        // 8 bytes (64 bits)
        [FieldOffset(0)]
        public ulong ulong1;

        /// <summary>
        /// The flag sits at offset 8, outside the overlapped 8 bytes, so byte swaps and Zero leave
        /// it untouched.
        /// </summary>
        [FieldOffset(8)]
        public bool BigEndian;

        /// <summary>
        /// Set to default Byte Convert Type values
        /// </summary>
        public void SetToDefault()
        {
            this.Zero();
            this.BigEndian = false;
        }

        /// <summary>
        /// Zero all numbers.
        /// </summary>
        public void Zero()
        {
            // Clearing both ints covers all 8 shared bytes, so every overlapping field reads as
            // zero afterwards.
            int1 = 0;
            int2 = 0;
        }

        /// <summary>
        /// Change from bigEndian to little Endian and vice versa
        /// </summary>
        public void ChangeEndianShort()
        {
            // Swaps inside each 2-byte pair, reversing each of the four 16-bit values in place; 4-
            // and 8-byte views do not end up fully reversed.
            byte temp = byte1;
            byte1 = byte2;
            byte2 = temp;

            temp = byte3;
            byte3 = byte4;
            byte4 = temp;

            temp = byte5;
            byte5 = byte6;
            byte6 = temp;

            temp = byte7;
            byte7 = byte8;
            byte8 = temp;

            // The flag only toggles, so it stays right only if it matched the data before the
            // swap.
            BigEndian = !BigEndian;
        }

        /// <summary>
        /// Change from bigEndian to little Endian and vice versa
        /// </summary>
        public void ChangeEndian()
        {
            // Reverses the bytes inside each 4-byte half; for example bytes 01 02 03 04 become 04
            // 03 02 01, so int1, uint1 and float1 each flip order.
            byte temp = byte1;
            byte1 = byte4;
            byte tmp2 = byte2;
            byte2 = byte3;
            byte3 = tmp2;
            byte4 = temp;

            temp = byte5;
            byte5 = byte8;
            tmp2 = byte6;
            byte6 = byte7;
            byte7 = tmp2;
            byte8 = temp;

            // Running this swap and then ChangeEndianShort toggles the flag twice, leaving it back
            // where it started.
            BigEndian = !BigEndian;
        }

        /// <summary>
        /// Test if the ByteConverterType is currently big Endian.
        /// </summary>
        /// <returns></returns>
        public bool IsBigEndian()
        {
            return BigEndian;
        }

        /// <summary>
        /// Test if the ByteConverterType is currently little Endian.
        /// </summary>
        /// <returns></returns>
        public bool IsLittleEndian()
        {
            return !BigEndian;
        }
    }
}
