/*
 * Converts numbers to and from byte arrays by passing straight through to System.BitConverter, so
 * the byte order is the host's native one, least significant byte first on a little-endian host.
 * It keeps no state and adds no checks of its own.
 */
using System;
using System.Text;

namespace CALLALIO.Device.Interface.Common
{
    /// <summary>
    /// A Little Endian BitConverter object.
    /// </summary>
    public class LittleEndianBitConverter : EndianBitConverter
    {
        #region Convert To Bytes
        /// <summary>
        /// On a little-endian host, 0x1234 is returned as {0x34, 0x12}; on a big-endian host the
        /// same call returns {0x12, 0x34}.
        /// </summary>
        public byte[] GetBytes(UInt16 value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(Int16 value)
        {
            return System.BitConverter.GetBytes(value);
        }
        public byte[] GetBytes(UInt32 value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(Int32 value)
        {
            return System.BitConverter.GetBytes(value);
        }
        public byte[] GetBytes(UInt64 value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(Int64 value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(float value)
        {
            return System.BitConverter.GetBytes(value);
        }

        public byte[] GetBytes(double value)
        {
            return System.BitConverter.GetBytes(value);
        }
        #endregion

        #region Convert From Bytes
        /// <summary>
        /// Range checks come from System.BitConverter: a null array throws ArgumentNullException, a
        /// startIndex outside the array throws ArgumentOutOfRangeException, and too few bytes after
        /// startIndex throw ArgumentException.
        /// </summary>
        public UInt16 ToUInt16(byte[] value, Int32 startIndex)
        {
            return System.BitConverter.ToUInt16(value, startIndex);
        }

        public Int16 ToInt16(byte[] value, Int32 startIndex)
        {
            return System.BitConverter.ToInt16(value, startIndex);
        }
        public UInt32 ToUInt32(byte[] value, Int32 startIndex)
        {
            return System.BitConverter.ToUInt32(value, startIndex);
        }

        public Int32 ToInt32(byte[] value, Int32 startIndex)
        {
            return System.BitConverter.ToInt32(value, startIndex);
        }
        public UInt64 ToUInt64(byte[] value, Int32 startIndex)
        {
            return System.BitConverter.ToUInt64(value, startIndex);
        }

        public Int64 ToInt64(byte[] value, Int32 startIndex)
        {
            return System.BitConverter.ToInt64(value, startIndex);
        }

        /// <summary>
        /// Decodes the four bytes at startIndex as an IEEE 754 single in native byte order.
        /// </summary>
        public float ToFloat(byte[] value, int startIndex)
        {
            return System.BitConverter.ToSingle(value, startIndex);
        }

        public double ToDouble(byte[] value, Int32 startIndex)
        {
            return System.BitConverter.ToDouble(value, startIndex);
        }
        #endregion

    }
}
