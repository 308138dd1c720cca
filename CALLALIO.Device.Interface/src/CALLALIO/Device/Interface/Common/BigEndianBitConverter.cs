/*
 * Converts numbers to and from byte arrays with the byte order reversed relative to
 * System.BitConverter, which works in the host's native order; on a little-endian host this gives
 * most significant byte first. Each GetBytes asks System.BitConverter for the native bytes and
 * copies them into a new array back to front. Each To method copies the bytes at startIndex back
 * to front into a scratch array and then lets System.BitConverter decode that. No state is kept
 * between calls.
 */
using System;
using System.Text;

namespace CALLALIO.Device.Interface.Common
{
    /// <summary>
    /// A Big Endian BitConverter object.
    /// </summary>
    public class BigEndianBitConverter : EndianBitConverter
    {
        #region Convert To Bytes
        /// <summary>
        /// On a little-endian host, 0x1234 comes back from System.BitConverter as {0x34, 0x12} and
        /// is returned as {0x12, 0x34}.
        /// </summary>
        public byte[] GetBytes(UInt16 value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[2];
            result[0] = temp[1];
            result[1] = temp[0];
            return result;
        }

        /// <summary>
        /// Signed values swap the same two bytes of their two's complement form, so -2 (0xFFFE)
        /// becomes {0xFF, 0xFE} on a little-endian host.
        /// </summary>
        public byte[] GetBytes(Int16 value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[2];
            result[0] = temp[1];
            result[1] = temp[0];
            return result;
        }

        /// <summary>
        /// All four bytes are reversed end to end, not swapped in pairs: 0x12345678 goes from
        /// {0x78, 0x56, 0x34, 0x12} to {0x12, 0x34, 0x56, 0x78} on a little-endian host.
        /// </summary>
        public byte[] GetBytes(UInt32 value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[4];
            result[0] = temp[3];
            result[1] = temp[2];
            result[2] = temp[1];
            result[3] = temp[0];
            return result;
        }

        public byte[] GetBytes(Int32 value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[4];
            result[0] = temp[3];
            result[1] = temp[2];
            result[2] = temp[1];
            result[3] = temp[0];
            return result;
        }

        /// <summary>
        /// Same pattern over eight bytes, where index i of the result takes index 7 - i of the
        /// native bytes.
        /// </summary>
        public byte[] GetBytes(UInt64 value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[8];
            result[0] = temp[7];
            result[1] = temp[6];
            result[2] = temp[5];
            result[3] = temp[4];
            result[4] = temp[3];
            result[5] = temp[2];
            result[6] = temp[1];
            result[7] = temp[0];
            return result;
        }

        public byte[] GetBytes(Int64 value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[8];
            result[0] = temp[7];
            result[1] = temp[6];
            result[2] = temp[5];
            result[3] = temp[4];
            result[4] = temp[3];
            result[5] = temp[2];
            result[6] = temp[1];
            result[7] = temp[0];
            return result;
        }

        /// <summary>
        /// Floating point values are reversed as their raw IEEE 754 bit pattern, so the result
        /// round-trips through ToFloat of this class.
        /// </summary>
        public byte[] GetBytes(Single value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[4];
            result[0] = temp[3];
            result[1] = temp[2];
            result[2] = temp[1];
            result[3] = temp[0];
            return result;
        }

        public byte[] GetBytes(double value)
        {
            byte[] temp = System.BitConverter.GetBytes(value);
            byte[] result = new byte[8];
            result[0] = temp[7];
            result[1] = temp[6];
            result[2] = temp[5];
            result[3] = temp[4];
            result[4] = temp[3];
            result[5] = temp[2];
            result[6] = temp[1];
            result[7] = temp[0];
            return result;
        }
        #endregion

        #region Convert From Bytes
        /// <summary>
        /// Reads value[startIndex] as the high byte: {0x12, 0x34} at index 0 is copied as {0x34,
        /// 0x12} and decoded as 0x1234 on a little-endian host. The caller must supply at least two
        /// bytes from startIndex, or the array indexing throws IndexOutOfRangeException before
        /// System.BitConverter is reached.
        /// </summary>
        public UInt16 ToUInt16(byte[] value, Int32 startIndex)
        {
            byte[] temp = new byte[sizeof(UInt16)] { value[startIndex + 1], value[startIndex + 0] };
            return System.BitConverter.ToUInt16(temp, 0);
        }

        public Int16 ToInt16(byte[] value, Int32 startIndex)
        {
            byte[] temp = new byte[sizeof(Int16)] { value[startIndex + 1], value[startIndex + 0] };
            return System.BitConverter.ToInt16(temp, 0);
        }

        /// <summary>
        /// Reads four bytes from startIndex back to front; if fewer than four bytes are left, the
        /// array index throws IndexOutOfRangeException.
        /// </summary>
        public UInt32 ToUInt32(byte[] value, Int32 startIndex)
        {
            byte[] temp = new byte[sizeof(UInt32)] { value[startIndex + 3], value[startIndex + 2], value[startIndex + 1], value[startIndex + 0] };
            return System.BitConverter.ToUInt32(temp, 0);
        }

        public Int32 ToInt32(byte[] value, Int32 startIndex)
        {
            byte[] temp = new byte[sizeof(Int32)] { value[startIndex + 3], value[startIndex + 2], value[startIndex + 1], value[startIndex + 0] };
            return System.BitConverter.ToInt32(temp, 0);
        }

        public UInt64 ToUInt64(byte[] value, Int32 startIndex)
        {
            byte[] temp = new byte[sizeof(UInt64)] { value[startIndex + 7],  value[startIndex + 6], value[startIndex + 5], 
                value[startIndex + 4], value[startIndex + 3], value[startIndex + 2], value[startIndex + 1], value[startIndex + 0]};
            return System.BitConverter.ToUInt64(temp, 0);
        }

        public Int64 ToInt64(byte[] value, Int32 startIndex)
        {
            byte[] temp = new byte[sizeof(Int64)] { value[startIndex + 7],  value[startIndex + 6], value[startIndex + 5], 
                value[startIndex + 4], value[startIndex + 3], value[startIndex + 2], value[startIndex + 1], value[startIndex + 0]};
            return System.BitConverter.ToInt64(temp, 0);
        }

        /// <summary>
        /// The four bytes are reordered as a raw bit pattern and only then decoded as an IEEE 754
        /// single, so the swap itself does no numeric rounding.
        /// </summary>
        public float ToFloat(byte[] value, int startIndex)
        {
            byte[] temp = new byte[sizeof(Single)] { value[startIndex + 3], value[startIndex + 2], value[startIndex + 1], value[startIndex + 0] };
            return System.BitConverter.ToSingle(temp, 0);
        }

        public double ToDouble(byte[] value, Int32 startIndex)
        {
            byte[] temp = new byte[sizeof(Double)] { value[startIndex + 7], value[startIndex + 6], value[startIndex + 5], 
                value[startIndex + 4], value[startIndex + 3], value[startIndex + 2], value[startIndex + 1], value[startIndex + 0]};
            return System.BitConverter.ToDouble(temp, 0);
        }
        #endregion

    }
}
