/*
 * Holds three signed limits decoded from a device byte block. Construction zeroes them through
 * Default. Copy later overwrites all three from fixed offsets, optionally reversing the byte order
 * of each 4-byte field before a ByteConverterType assembles it.
 */
namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Container for Error Limits
    /// </summary>
    public class ErrorLimits
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorLimits()
        {
            Default();
        }
        /// <summary>
        /// Radial error limit
        /// </summary>
        public int RError { get; set; }
        /// <summary>
        /// Angle error limit
        /// </summary>
        public int AngleError { get; set; }
        /// <summary>
        /// Z error limit
        /// </summary>
        public int ZError { get; set; }
        /// <summary>
        /// Set limits to 0
        /// </summary>
        public void Default()
        {
            RError = 0;
            AngleError = 0;
            ZError = 0;
        }
        /// <summary>
        /// Copies a byte array into into internal variables
        /// </summary>
        /// <param name="InData">Byte array read from the 3DS</param>
        /// <param name="ChangeEndian">Indicates to reverse the bytes</param>
        public void Copy(byte[] InData, bool ChangeEndian)
        {
            // Each limit comes from a 4-byte field: R from bytes 4-7, Angle from 8-11 and Z from
            // 12-15, while bytes 0-3 are never read. A block shorter than 16 bytes throws
            // IndexOutOfRangeException part way through, leaving the limits read before it already
            // changed.
            Common.ByteConverterType ByteType = new Common.ByteConverterType();
            if (ChangeEndian == true)
            {
                // SetToDefault is called before every field, so each limit starts from the same
                // converter state.
                ByteType.SetToDefault();
                // Reversed order puts the field's last byte into byte1, so bytes 04 05 06 07 at
                // offsets 4-7 are fed as 07 06 05 04.
                ByteType.byte1 = InData[7];
                ByteType.byte2 = InData[6];
                ByteType.byte3 = InData[5];
                ByteType.byte4 = InData[4];
                RError = ByteType.int1;

                ByteType.SetToDefault();
                ByteType.byte1 = InData[11];
                ByteType.byte2 = InData[10];
                ByteType.byte3 = InData[9];
                ByteType.byte4 = InData[8];
                AngleError = ByteType.int1;

                ByteType.SetToDefault();
                ByteType.byte1 = InData[15];
                ByteType.byte2 = InData[14];
                ByteType.byte3 = InData[13];
                ByteType.byte4 = InData[12];
                ZError = ByteType.int1;
            }
            else
            {
                ByteType.SetToDefault();
                // Unchanged order maps offsets 4-7 onto byte1-byte4 as they stand.
                ByteType.byte1 = InData[4];
                ByteType.byte2 = InData[5];
                ByteType.byte3 = InData[6];
                ByteType.byte4 = InData[7];
                RError = ByteType.int1;

                ByteType.SetToDefault();
                ByteType.byte1 = InData[8];
                ByteType.byte2 = InData[9];
                ByteType.byte3 = InData[10];
                ByteType.byte4 = InData[11];
                AngleError = ByteType.int1;

                ByteType.SetToDefault();
                ByteType.byte1 = InData[12];
                ByteType.byte2 = InData[13];
                ByteType.byte3 = InData[14];
                ByteType.byte4 = InData[15];
                ZError = ByteType.int1;
            }
        }
    }
}
