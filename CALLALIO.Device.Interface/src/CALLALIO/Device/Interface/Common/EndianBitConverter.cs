using System;

namespace CALLALIO.Device.Interface.Common
{
    /// <summary>
    /// This fixes the byte order of multibyte values; CommProtocol picks big-endian or
    /// little-endian by protocol. Implementations must return arrays in wire order so CommProtocol
    /// can copy index 0 first.
    /// </summary>
    public interface EndianBitConverter
    {
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(UInt16 value);
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(Int16 value);
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(UInt32 value);
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(Int32 value);
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(UInt64 value);
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(Int64 value);
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(float value);
        /// <summary>
        /// Retrieves a byte array representing all the bytes in value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The bytes in the correct order with the correct endianness</returns>
        byte[] GetBytes(double value);

        /// <summary>
        /// Convert the value in the array to a UInt16
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        UInt16 ToUInt16(byte[] value, int startIndex = 0);
        /// <summary>
        /// Convert the value in the array to an Int16
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        Int16 ToInt16(byte[] value, int startIndex = 0);
        /// <summary>
        /// Convert the value in the array to a UInt32
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        UInt32 ToUInt32(byte[] value, int startIndex = 0);
        /// <summary>
        /// Convert the value in the array to an Int32
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        Int32 ToInt32(byte[] value, int startIndex = 0);
        /// <summary>
        /// Convert the value in the array to a UInt64
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        UInt64 ToUInt64(byte[] value, int startIndex = 0);
        /// <summary>
        /// Convert the value in the array to an Int64
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        Int64 ToInt64(byte[] value, int startIndex = 0);
        /// <summary>
        /// Convert the value in the array to a float
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        float ToFloat(byte[] value, int startIndex = 0);
        /// <summary>
        /// Convert the value in the array to a double
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="startIndex"></param>
        /// <returns>The converted value</returns>
        double ToDouble(byte[] value, int startIndex = 0);
    }
}
