/*
 * Holds one decoded measurement update from a device. It has two parallel channels of totals,
 * update counts, buckets, bucket charge, pulse sizes and timed values, plus a shared timer, pulse
 * count, timed flag and status byte. A caller creates the object with a measurement mode and
 * passes a received byte array to Copy. Copy picks the low-current or high-sensitivity decoder for
 * that mode; each decoder reads fixed offsets, byte-reversed or in array order, and then adds the
 * fields of an optional offset update. The older CopyType2 decoder reads a shorter layout with
 * narrower fields and applies no offset. Afterwards the flag properties test and change bits of
 * the status byte, the overflow properties read rail values that only the high-sensitivity decoder
 * fills, and Header and Text render the fields as one tab-separated row.
 */
namespace GalteTia.Device.Interface.Devices
{
    using GalteTia.Device.Interface.Common;

    /// <summary>
    /// Mutable holder: every counter has a public getter and setter, and a decode or Default
    /// overwrites the fields it touches while leaving the others as they were.
    /// </summary>
    public class PCEUpdate
    {
        public const byte UpdateSize = 74;
        /// <summary>
        /// Raw timer count in 100 µs ticks, held as decimal so the millisecond and second
        /// conversions divide without integer truncation.
        /// </summary>
        decimal m_decPCETimer;
        long m_lChannel0TotalMeasurement;
        /// <summary>
        /// After every decode this starts equal to the raw channel 0 total; in this class it moves
        /// away from it only through its setter or through ApplyUpdateOffset adding an offset whose
        /// corrected total differs from its raw one.
        /// </summary>
        long m_lChannel0TotalMeasurementCorrected;
        /// <summary>
        /// Filled from 2 bytes by CopyType2 and from 4 bytes by both type 3 decoders.
        /// </summary>
        uint m_uiChannel0NumberOfUpdates;
        int m_iChannel0NumberOfBuckets;
        /// <summary>
        /// Like the update count, filled from 2 bytes by CopyType2 and from 4 bytes by the type 3
        /// decoders.
        /// </summary>
        uint m_uiChannel0NumberOfUpdatesBucketCharge;

        long m_lChannel1TotalMeasurement;
        long m_lChannel1TotalMeasurementCorrected;
        uint m_uiChannel1NumberOfUpdates;
        int m_iChannel1NumberOfBuckets;
        uint m_uiChannel1NumberOfUpdatesBucketCharge;

        /// <summary>
        /// Single pulse count shared by both channels, read from 4 bytes in every layout.
        /// </summary>
        uint m_uiPulseCount;
        long m_lChannel0PulseSize;
        long m_lChannel1PulseSize;

        /// <summary>
        /// The timed values are filled only by the low-current decoder; the other decoders leave
        /// them unchanged.
        /// </summary>
        int m_iChannel0_TimedMeasurement;
        int m_iChannel1_TimedMeasurement;
        /// <summary>
        /// Set only by the low-current decoder, from byte 76.
        /// </summary>
        bool m_bTimedMeasure;
        /// <summary>
        /// Bit field read and changed through the flag properties below; both type 3 decoders
        /// replace it with byte 77, while CopyType2 leaves it unchanged.
        /// </summary>
        byte m_byteStatusFlag;
        /// <summary>
        /// Rail values are filled only by the high-sensitivity decoder and read only by the
        /// overflow properties; ApplyUpdateOffset does not add to them and Text does not print
        /// them.
        /// </summary>
        short m_sChannel0Rail;
        short m_sChannel1Rail;

        /// <summary>
        /// Leaves MeasurementMode at its enum default value, so what Copy does for such an object
        /// depends on which member that default value matches.
        /// </summary>
        public PCEUpdate()
        {
            Default();
        }
        /// <summary>
        /// The mode given here decides which decoder Copy runs; MeasurementMode has an internal
        /// setter, so outside its assembly this constructor is the only way to choose it.
        /// </summary>
        public PCEUpdate(PCEMeasurementMode measurementmode)
        {
            Default();
            MeasurementMode = measurementmode;
        }
        /// <summary>
        /// Zeroes every counter, the rails and the status, and clears the timed flag;
        /// MeasurementMode is left as it is, so a reset object keeps decoding with the same layout.
        /// </summary>
        public void Default()
        {
            m_decPCETimer = 0;
            m_lChannel0TotalMeasurement = 0;
            m_lChannel0TotalMeasurementCorrected = 0;
            m_uiChannel0NumberOfUpdates = 0;
            m_iChannel0NumberOfBuckets = 0;
            m_uiChannel0NumberOfUpdatesBucketCharge = 0;
            m_lChannel1TotalMeasurement = 0;
            m_lChannel1TotalMeasurementCorrected = 0;
            m_uiChannel1NumberOfUpdates = 0;
            m_iChannel1NumberOfBuckets = 0;
            m_uiChannel1NumberOfUpdatesBucketCharge = 0;
            m_uiPulseCount = 0;
            m_lChannel0PulseSize = 0;
            m_lChannel1PulseSize = 0;
            // With the status at 0, every flag property reads false until a decode or a setter
            // changes it.
            m_byteStatusFlag = 0;
            m_iChannel0_TimedMeasurement = 0;
            m_iChannel1_TimedMeasurement = 0;
            m_bTimedMeasure = false;
            m_sChannel0Rail = 0;
            m_sChannel1Rail = 0;
        }
        /// <summary>
        /// Column names for Text, in the same order: timer, pulse count, seven channel 0 columns,
        /// seven channel 1 columns, the timed flag and the status, eighteen in all, separated by
        /// tabs with no trailing tab.
        /// </summary>
        public string Header
        {
            get
            {
                // Adding or moving a name here must be matched in Text, or the printed values land
                // under the wrong headings.
                return (
                        "PCETimer 100uSec" +
                        "\t" + "Pulse Count" +
                        "\t" + "Ch0Total" +
                        "\t" + "Ch0TotalCorrected" +
                        "\t" + "UCh0pdates" +
                        "\t" + "Ch0Buckets" +
                        "\t" + "Ch0Bucket Charge" +
                        "\t" + "Ch0Pulse Size" +
                        "\t" + "Ch0Timed Measurement" +

                        "\t" + "Ch1Total" +
                        "\t" + "Ch1TotalCorrected" +
                        "\t" + "Ch1Updates" +
                        "\t" + "Ch1Buckets" +
                        "\t" + "Ch1Bucket Charge" +
                        "\t" + "Ch1Pulse Size" +
                        "\t" + "Timed Measurement" +

                        "\t" + "Is Timed" +
                        "\t" + "Status"
                       );
            }
        }
        /// <summary>
        /// Builds one data row that lines up with Header column by column.
        /// </summary>
        public string Text
        {
            get
            {
                // Each value goes through its default ToString, so the decimal timer follows the
                // current culture's decimal separator.
                string str = "";
                str = str + m_decPCETimer;
                str = str + "\t";
                // Pulse count is the second column even though its bytes come after both channel
                // blocks in the layouts; Header puts it second as well.
                str = str + m_uiPulseCount;
                str = str + "\t";
                str = str + m_lChannel0TotalMeasurement;
                str = str + "\t";
                str = str + m_lChannel0TotalMeasurementCorrected;
                str = str + "\t";
                str = str + m_uiChannel0NumberOfUpdates;
                str = str + "\t";
                str = str + m_iChannel0NumberOfBuckets;
                str = str + "\t";
                str = str + m_uiChannel0NumberOfUpdatesBucketCharge;
                str = str + "\t";
                str = str + m_lChannel0PulseSize;
                str = str + "\t";
                str = str + m_iChannel0_TimedMeasurement;
                str = str + "\t";

                // The channel 1 block repeats channel 0's seven-column order.
                str = str + m_lChannel1TotalMeasurement;
                str = str + "\t";
                str = str + m_lChannel1TotalMeasurementCorrected;
                str = str + "\t";
                str = str + m_uiChannel1NumberOfUpdates;
                str = str + "\t";
                str = str + m_iChannel1NumberOfBuckets;
                str = str + "\t";
                str = str + m_uiChannel1NumberOfUpdatesBucketCharge;
                str = str + "\t";
                str = str + m_lChannel1PulseSize;
                str = str + "\t";
                str = str + m_iChannel1_TimedMeasurement;

                str = str + "\t";
                // A bool renders as True or False.
                str = str + m_bTimedMeasure;
                str = str + "\t";
                // The status byte prints as one decimal number, so bits 0x02 and 0x10 set together
                // show as 18; the row ends here without a tab.
                str = str + m_byteStatusFlag;

                return str;
            }
        }
        /// <summary>
        /// Ten 100 µs ticks make one millisecond, so a timer of 12345 gives 1234.5 ms.
        /// </summary>
        public decimal PCETimerMilliSeconds
        {
            // 1 PCE Timer - 100 uSec
            get { return m_decPCETimer / 10; }
        }
        /// <summary>
        /// Chains through PCETimerMilliSeconds: 12345 ticks give 1234.5 ms and then 1.2345 s, exact
        /// in decimal.
        /// </summary>
        public decimal PCETimerSeconds
        {
            // 1 PCE Timer - 100 uSec
            get { return PCETimerMilliSeconds / 1000; }
        }

        // 3DS Stepper Error Condition Bits
        public byte StatusFlag
        {
            get { return m_byteStatusFlag; }
            set { m_byteStatusFlag = value; }
        }
        /// <summary>
        /// Reads and writes one bit of StatusFlag; the getter compares the masked byte with the
        /// mask itself, which works whatever bit the member uses.
        /// </summary>
        public bool Is3DSMoving
        {
            get { return ((StatusFlag & (byte)PCEStatusFlag.Is3DSMoving) == (byte)PCEStatusFlag.Is3DSMoving); }
            set
            {
                // Setting ORs the bit in; clearing ANDs with the mask's complement cast back to
                // byte, so the other flag bits keep their values.
                if (value == true)
                    StatusFlag |= (byte)PCEStatusFlag.Is3DSMoving; // Set Flag
                else
                    StatusFlag &= (byte)~PCEStatusFlag.Is3DSMoving; // Clear Flag                
            }
        }
        /// <summary>
        /// Read-only here, so this bit changes only through StatusFlag or a type 3 decode. Shifting
        /// right by four and comparing with 1 is true only when the masked value is 16 to 31, so
        /// for a single-bit member it tests bit 4.
        /// </summary>
        public bool Is3DSMoveComplete
        {
            get { return (((StatusFlag & (byte)PCEStatusFlag.Is3DSMoveComplete) >> 4) == 1); }
        }
        /// <summary>
        /// The shift of one makes the getter true only when the masked value is 2 or 3, so for a
        /// single-bit member it tests bit 1; the setter uses the same OR and AND-NOT pattern as
        /// Is3DSMoving.
        /// </summary>
        public bool ThreeDSMotionTimeoutOccurred
        {
            get { return ((StatusFlag & (byte)PCEStatusFlag.ThreeDSMotionTimeoutOccurred) >> 1) == 1; }
            set
            {
                if (value == true)
                    StatusFlag |= (byte)PCEStatusFlag.ThreeDSMotionTimeoutOccurred; // Set Flag
                else
                    StatusFlag &= (byte)~PCEStatusFlag.ThreeDSMotionTimeoutOccurred; // Clear Flag                                
            }
        }
        /// <summary>
        /// The shift of two makes the getter true only when the masked value is 4 to 7, so for a
        /// single-bit member it tests bit 2.
        /// </summary>
        public bool ThreeDSPositionErrorOccurred
        {
            get { return ((StatusFlag & (byte)PCEStatusFlag.ThreeDSPositionErrorOccurred) >> 2) == 1; }
            set
            {
                if (value == true)
                    StatusFlag |= (byte)PCEStatusFlag.ThreeDSPositionErrorOccurred; // Set Flag
                else
                    StatusFlag &= (byte)~PCEStatusFlag.ThreeDSPositionErrorOccurred; // Clear Flag                                
            }
        }
        /// <summary>
        /// The shift of three makes the getter true only when the masked value is 8 to 15, so for a
        /// single-bit member it tests bit 3.
        /// </summary>
        public bool ThreeDSDeviceErrorOccurred
        {
            get { return ((StatusFlag & (byte)PCEStatusFlag.ThreeDSDeviceErrorOccurred) >> 3) == 1; }
            set
            {
                if (value == true)
                    StatusFlag |= (byte)PCEStatusFlag.ThreeDSDeviceErrorOccurred; // Set Flag
                else
                    StatusFlag &= (byte)~PCEStatusFlag.ThreeDSDeviceErrorOccurred; // Clear Flag                                    
            }
        }

        /// <summary>
        /// Chooses the decoder in Copy and gates the overflow checks; anyone can read it, but only
        /// code in the same assembly can change it after construction.
        /// </summary>
        public PCEMeasurementMode MeasurementMode
        {
            get;
            internal set;
        }

        /// <summary>
        /// False in every mode but HighSensitivity, because only that decoder fills the rail value;
        /// in that mode any nonzero rail, negative ones included, counts as an overflow.
        /// </summary>
        public bool IsOverflowPCEDataChannel0
        {
            get
            {
                bool bRes = false;
                // The mode is tested first, so in low-current mode the rail field is never
                // consulted, whatever it holds.
                if (PCEMeasurementMode.HighSensitivity == MeasurementMode)
                    bRes = (0 != m_sChannel0Rail);
                return (bRes);
            }
        }
        /// <summary>
        /// Same rule as channel 0, using the channel 1 rail read from bytes 70 and 71.
        /// </summary>
        public bool IsOverflowPCEDataChannel1
        {
            get
            {
                bool bRes = false;
                if (PCEMeasurementMode.HighSensitivity == MeasurementMode)
                    bRes = (0 != m_sChannel1Rail);
                return (bRes);
            }
        }

        /// <summary>
        /// Raw tick count; PCETimerMilliSeconds and PCETimerSeconds convert it.
        /// </summary>
        public decimal PCETimer
        {
            get { return m_decPCETimer; }
            set { m_decPCETimer = value; }
        }
        public long Channel0TotalMeasurement
        {
            get { return m_lChannel0TotalMeasurement; }
            set { m_lChannel0TotalMeasurement = value; }
        }
        /// <summary>
        /// Each decoder sets this equal to the raw total, and a caller may overwrite it afterwards.
        /// </summary>
        public long Channel0TotalMeasurementCorrected
        {
            get { return m_lChannel0TotalMeasurementCorrected; }
            set { m_lChannel0TotalMeasurementCorrected = value; }
        }
        /// <summary>
        /// Holds at most a 16-bit value after CopyType2 and a full 32-bit value after a type 3
        /// decode.
        /// </summary>
        public uint Channel0NumberOfUpdates
        {
            get { return m_uiChannel0NumberOfUpdates; }
            set { m_uiChannel0NumberOfUpdates = value; }
        }
        public int Channel0NumberOfBuckets
        {
            get { return m_iChannel0NumberOfBuckets; }
            set { m_iChannel0NumberOfBuckets = value; }
        }
        public uint Channel0NumberOfUpdatesBucketCharge
        {
            get { return m_uiChannel0NumberOfUpdatesBucketCharge; }
            set { m_uiChannel0NumberOfUpdatesBucketCharge = value; }
        }

        public long Channel1TotalMeasurement
        {
            get { return m_lChannel1TotalMeasurement; }
            set { m_lChannel1TotalMeasurement = value; }
        }
        public long Channel1TotalMeasurementCorrected
        {
            get { return m_lChannel1TotalMeasurementCorrected; }
            set { m_lChannel1TotalMeasurementCorrected = value; }
        }
        public uint Channel1NumberOfUpdates
        {
            get { return m_uiChannel1NumberOfUpdates; }
            set { m_uiChannel1NumberOfUpdates = value; }
        }
        public int Channel1NumberOfBuckets
        {
            get { return m_iChannel1NumberOfBuckets; }
            set { m_iChannel1NumberOfBuckets = value; }
        }
        public uint Channel1NumberOfUpdatesBucketCharge
        {
            get { return m_uiChannel1NumberOfUpdatesBucketCharge; }
            set { m_uiChannel1NumberOfUpdatesBucketCharge = value; }
        }

        /// <summary>
        /// Reads the unsigned view of its 4 bytes, so the top bit adds to the count and never makes
        /// it negative.
        /// </summary>
        public uint PulseCount
        {
            get { return m_uiPulseCount; }
            set { m_uiPulseCount = value; }
        }
        public long Channel0PulseSize
        {
            get { return m_lChannel0PulseSize; }
            set { m_lChannel0PulseSize = value; }
        }
        public long Channel1PulseSize
        {
            get { return m_lChannel1PulseSize; }
            set { m_lChannel1PulseSize = value; }
        }

        /// <summary>
        /// Filled only by the low-current decoder; in other modes it keeps its earlier value plus
        /// any offset added by ApplyUpdateOffset.
        /// </summary>
        public int Channel0_TimedMeasurement
        {
            get { return m_iChannel0_TimedMeasurement; }
            set { m_iChannel0_TimedMeasurement = value; }
        }
        public int Channel1_TimedMeasurement
        {
            get { return m_iChannel1_TimedMeasurement; }
            set { m_iChannel1_TimedMeasurement = value; }
        }

        /// <summary>
        /// True only when byte 76 was exactly 1 in the last low-current decode.
        /// </summary>
        public bool TimedMeasure
        {
            get { return m_bTimedMeasure; }
            set { m_bTimedMeasure = value; }
        }

        /// <summary>
        /// Entry point for type 3 updates, choosing the decoder by MeasurementMode. arrData must
        /// hold at least 78 bytes because both decoders read byte 77; a shorter array throws
        /// IndexOutOfRangeException partway through, after earlier fields have already been
        /// overwritten. updateoffset may be null, and then the decoded values are kept as read.
        /// </summary>
        public void Copy(byte[] arrData, bool bChangeEndian, PCEUpdate updateoffset)
        {
            // Must be either high sensitivity or low current, high current is not supported
            switch (MeasurementMode)
            {
                // The low-current layout fills the timed values and flag, while the
                // high-sensitivity layout fills the rails in their place.
                case PCEMeasurementMode.LowCurrent:
                    CopyType3LowCurrent(arrData, bChangeEndian, updateoffset);
                    break;
                case PCEMeasurementMode.HighSensitivity:
                    CopyType3HighSensitivity(arrData, bChangeEndian, updateoffset);
                    break;
                // HighCurrent has no decoder and shares the default branch, so it throws
                // NotSupportedException just as an unknown mode value does.
                case PCEMeasurementMode.HighCurrent:
                    // Not Supported
                default:
                    throw new System.NotSupportedException("Not supported in PCEUpdate.Copy()");
            }
        }
        #region CopyType descriptions
        /// <summary>
        /// Older layout, not reached from Copy and with no offset. Bytes 0 to 3 are skipped; then
        /// come timer u32 at 4–7, channel 0 total i32 at 8–11, updates u16 at 12–13, buckets i32 at
        /// 14–17 and bucket charge u16 at 18–19, the same block for channel 1 at 20–31, pulse count
        /// u32 at 32–35, and pulse sizes i32 at 36–39 and 40–43. At least 44 bytes are needed.
        /// Timed values, timed flag, status and rails keep their earlier values.
        /// </summary>
        public void CopyType2(byte[] InData, bool ChangeEndian)
        {
            // One converter is shared by every field, and SetToDefault is called on it before each
            // field's bytes are loaded.
            ByteConverterType i4;
            i4 = new ByteConverterType();

            // With ChangeEndian set, each field's bytes go into the converter from its highest
            // index down, so for the timer byte1 takes InData[7] and byte4 takes InData[4];
            // otherwise they go in array order. Both branches must keep the same offsets.
            if (ChangeEndian == true)
            {
                i4.SetToDefault();
                i4.byte1 = InData[7];
                i4.byte2 = InData[6];
                i4.byte3 = InData[5];
                i4.byte4 = InData[4];
                // The uint timer value widens exactly into the decimal field.
                m_decPCETimer = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[11];
                i4.byte2 = InData[10];
                i4.byte3 = InData[9];
                i4.byte4 = InData[8];
                m_lChannel0TotalMeasurement = i4.int1;
                // The same converted value fills both the raw and the corrected totals.
                m_lChannel0TotalMeasurementCorrected = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[13];
                i4.byte2 = InData[12];
                // Only two bytes are loaded for this count, against four in the type 3 layouts.
                m_uiChannel0NumberOfUpdates = i4.ushort1;

                i4.SetToDefault();
                i4.byte1 = InData[17];
                i4.byte2 = InData[16];
                i4.byte3 = InData[15];
                i4.byte4 = InData[14];
                m_iChannel0NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[19];
                i4.byte2 = InData[18];
                m_uiChannel0NumberOfUpdatesBucketCharge = i4.ushort1;

                // Channel 1 repeats channel 0's 12-byte block shape, starting at byte 20.
                i4.SetToDefault();
                i4.byte1 = InData[23];
                i4.byte2 = InData[22];
                i4.byte3 = InData[21];
                i4.byte4 = InData[20];
                m_lChannel1TotalMeasurement = i4.int1;
                m_lChannel1TotalMeasurementCorrected = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[25];
                i4.byte2 = InData[24];
                m_uiChannel1NumberOfUpdates = i4.ushort1;

                i4.SetToDefault();
                i4.byte1 = InData[29];
                i4.byte2 = InData[28];
                i4.byte3 = InData[27];
                i4.byte4 = InData[26];
                m_iChannel1NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[31];
                i4.byte2 = InData[30];
                m_uiChannel1NumberOfUpdatesBucketCharge = i4.ushort1;

                // Pulse count and pulse sizes follow both channel blocks.
                i4.SetToDefault();
                i4.byte1 = InData[35];
                i4.byte2 = InData[34];
                i4.byte3 = InData[33];
                i4.byte4 = InData[32];
                m_uiPulseCount = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[39];
                i4.byte2 = InData[38];
                i4.byte3 = InData[37];
                i4.byte4 = InData[36];
                m_lChannel0PulseSize = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[43];
                i4.byte2 = InData[42];
                i4.byte3 = InData[41];
                i4.byte4 = InData[40];
                m_lChannel1PulseSize = i4.int1;
            }
            else
            {

                // Array-order branch: byte1 takes the lowest index of each field, InData[4] for
                // the timer.
                i4.SetToDefault();
                i4.byte1 = InData[4];
                i4.byte2 = InData[5];
                i4.byte3 = InData[6];
                i4.byte4 = InData[7];
                m_decPCETimer = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[8];
                i4.byte2 = InData[9];
                i4.byte3 = InData[10];
                i4.byte4 = InData[11];
                m_lChannel0TotalMeasurement = i4.int1;
                m_lChannel0TotalMeasurementCorrected = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[12];
                i4.byte2 = InData[13];
                m_uiChannel0NumberOfUpdates = i4.ushort1;

                i4.SetToDefault();
                i4.byte1 = InData[14];
                i4.byte2 = InData[15];
                i4.byte3 = InData[16];
                i4.byte4 = InData[17];
                m_iChannel0NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[18];
                i4.byte2 = InData[19];
                m_uiChannel0NumberOfUpdatesBucketCharge = i4.ushort1;

                i4.SetToDefault();
                i4.byte1 = InData[20];
                i4.byte2 = InData[21];
                i4.byte3 = InData[22];
                i4.byte4 = InData[23];
                m_lChannel1TotalMeasurement = i4.int1;
                m_lChannel1TotalMeasurementCorrected = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[24];
                i4.byte2 = InData[25];
                m_uiChannel1NumberOfUpdates = i4.ushort1;

                i4.SetToDefault();
                i4.byte1 = InData[26];
                i4.byte2 = InData[27];
                i4.byte3 = InData[28];
                i4.byte4 = InData[29];
                m_iChannel1NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[30];
                i4.byte2 = InData[31];
                m_uiChannel1NumberOfUpdatesBucketCharge = i4.ushort1;

                i4.SetToDefault();
                i4.byte1 = InData[32];
                i4.byte2 = InData[33];
                i4.byte3 = InData[34];
                i4.byte4 = InData[35];
                m_uiPulseCount = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[36];
                i4.byte2 = InData[37];
                i4.byte3 = InData[38];
                i4.byte4 = InData[39];
                m_lChannel0PulseSize = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[40];
                i4.byte2 = InData[41];
                i4.byte3 = InData[42];
                i4.byte4 = InData[43];
                m_lChannel1PulseSize = i4.int1;
            }
        }

        #region CopyType3LowCurrent
        /// <summary>
        /// Low-current type 3 layout, wider than CopyType2: timer u32 at 4–7, channel 0 total i64
        /// at 8–15, updates at 16–19, buckets at 20–23, bucket charge at 24–27, the same 20-byte
        /// block for channel 1 at 28–47, pulse count at 48–51, pulse sizes i64 at 52–59 and 60–67,
        /// timed values i32 at 68–71 and 72–75, timed flag byte 76 and status byte 77. The rails
        /// are not touched.
        /// </summary>
        internal void CopyType3LowCurrent(byte[] InData, bool ChangeEndian, PCEUpdate updateoffset)
        {
            ByteConverterType i4;
            i4 = new ByteConverterType();

            // ChangeEndian reverses each field: for an 8-byte total byte1 takes InData[15] and so
            // on down to byte8 taking InData[8].
            if (ChangeEndian == true)
            {
                i4.SetToDefault();
                i4.byte1 = InData[7];
                i4.byte2 = InData[6];
                i4.byte3 = InData[5];
                i4.byte4 = InData[4];
                m_decPCETimer = i4.uint1;

                i4.SetToDefault();
                // The totals are loaded into all eight converter bytes and read as long1, so this
                // layout carries full 64-bit signed totals.
                i4.byte1 = InData[15];
                i4.byte2 = InData[14];
                i4.byte3 = InData[13];
                i4.byte4 = InData[12];
                i4.byte5 = InData[11];
                i4.byte6 = InData[10];
                i4.byte7 = InData[9];
                i4.byte8 = InData[8];
                m_lChannel0TotalMeasurement = i4.long1;
                // Both totals start equal here; ApplyUpdateOffset may then add different amounts
                // to each.
                m_lChannel0TotalMeasurementCorrected = i4.long1;

                i4.SetToDefault();
                i4.byte1 = InData[19];
                i4.byte2 = InData[18];
                i4.byte3 = InData[17];
                i4.byte4 = InData[16];
                m_uiChannel0NumberOfUpdates = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[23];
                i4.byte2 = InData[22];
                i4.byte3 = InData[21];
                i4.byte4 = InData[20];
                m_iChannel0NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[27];
                i4.byte2 = InData[26];
                i4.byte3 = InData[25];
                i4.byte4 = InData[24];
                m_uiChannel0NumberOfUpdatesBucketCharge = i4.uint1;

                // The channel 1 block starts 20 bytes after channel 0's, at byte 28.
                i4.SetToDefault();
                i4.byte1 = InData[35];
                i4.byte2 = InData[34];
                i4.byte3 = InData[33];
                i4.byte4 = InData[32];
                i4.byte5 = InData[31];
                i4.byte6 = InData[30];
                i4.byte7 = InData[29];
                i4.byte8 = InData[28];
                m_lChannel1TotalMeasurement = i4.long1;
                m_lChannel1TotalMeasurementCorrected = i4.long1;

                i4.SetToDefault();
                i4.byte1 = InData[39];
                i4.byte2 = InData[38];
                i4.byte3 = InData[37];
                i4.byte4 = InData[36];
                m_uiChannel1NumberOfUpdates = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[43];
                i4.byte2 = InData[42];
                i4.byte3 = InData[41];
                i4.byte4 = InData[40];
                m_iChannel1NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[47];
                i4.byte2 = InData[46];
                i4.byte3 = InData[45];
                i4.byte4 = InData[44];
                m_uiChannel1NumberOfUpdatesBucketCharge = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[51];
                i4.byte2 = InData[50];
                i4.byte3 = InData[49];
                i4.byte4 = InData[48];
                m_uiPulseCount = i4.uint1;

                // Pulse sizes are 8 bytes here, against 4 in CopyType2.
                i4.SetToDefault();
                i4.byte1 = InData[59];
                i4.byte2 = InData[58];
                i4.byte3 = InData[57];
                i4.byte4 = InData[56];
                i4.byte5 = InData[55];
                i4.byte6 = InData[54];
                i4.byte7 = InData[53];
                i4.byte8 = InData[52];
                m_lChannel0PulseSize = i4.long1;

                i4.SetToDefault();
                i4.byte1 = InData[67];
                i4.byte2 = InData[66];
                i4.byte3 = InData[65];
                i4.byte4 = InData[64];
                i4.byte5 = InData[63];
                i4.byte6 = InData[62];
                i4.byte7 = InData[61];
                i4.byte8 = InData[60];
                m_lChannel1PulseSize = i4.long1;

                // The timed values are the last multi-byte fields and appear only in this layout.
                i4.SetToDefault();
                i4.byte1 = InData[71];
                i4.byte2 = InData[70];
                i4.byte3 = InData[69];
                i4.byte4 = InData[68];
                m_iChannel0_TimedMeasurement = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[75];
                i4.byte2 = InData[74];
                i4.byte3 = InData[73];
                i4.byte4 = InData[72];
                m_iChannel1_TimedMeasurement = i4.int1;
            }
            else
            {
                // Array-order branch: byte1 takes the lowest index of each field, InData[4] for
                // the timer and InData[8] for the channel 0 total.
                i4.SetToDefault();
                i4.byte1 = InData[4];
                i4.byte2 = InData[5];
                i4.byte3 = InData[6];
                i4.byte4 = InData[7];
                m_decPCETimer = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[8];
                i4.byte2 = InData[9];
                i4.byte3 = InData[10];
                i4.byte4 = InData[11];
                i4.byte5 = InData[12];
                i4.byte6 = InData[13];
                i4.byte7 = InData[14];
                i4.byte8 = InData[15];
                m_lChannel0TotalMeasurement = i4.long1;
                m_lChannel0TotalMeasurementCorrected = i4.long1;

                i4.SetToDefault();
                i4.byte1 = InData[16];
                i4.byte2 = InData[17];
                i4.byte3 = InData[18];
                i4.byte4 = InData[19];
                m_uiChannel0NumberOfUpdates = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[20];
                i4.byte2 = InData[21];
                i4.byte3 = InData[22];
                i4.byte4 = InData[23];
                m_iChannel0NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[24];
                i4.byte2 = InData[25];
                i4.byte3 = InData[26];
                i4.byte4 = InData[27];
                m_uiChannel0NumberOfUpdatesBucketCharge = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[28];
                i4.byte2 = InData[29];
                i4.byte3 = InData[30];
                i4.byte4 = InData[31];
                i4.byte5 = InData[32];
                i4.byte6 = InData[33];
                i4.byte7 = InData[34];
                i4.byte8 = InData[35];
                m_lChannel1TotalMeasurement = i4.long1;
                m_lChannel1TotalMeasurementCorrected = i4.long1;

                i4.SetToDefault();
                i4.byte1 = InData[36];
                i4.byte2 = InData[37];
                i4.byte3 = InData[38];
                i4.byte4 = InData[39];
                m_uiChannel1NumberOfUpdates = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[40];
                i4.byte2 = InData[41];
                i4.byte3 = InData[42];
                i4.byte4 = InData[43];
                m_iChannel1NumberOfBuckets = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[44];
                i4.byte2 = InData[45];
                i4.byte3 = InData[46];
                i4.byte4 = InData[47];
                m_uiChannel1NumberOfUpdatesBucketCharge = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[48];
                i4.byte2 = InData[49];
                i4.byte3 = InData[50];
                i4.byte4 = InData[51];
                m_uiPulseCount = i4.uint1;

                i4.SetToDefault();
                i4.byte1 = InData[52];
                i4.byte2 = InData[53];
                i4.byte3 = InData[54];
                i4.byte4 = InData[55];
                i4.byte5 = InData[56];
                i4.byte6 = InData[57];
                i4.byte7 = InData[58];
                i4.byte8 = InData[59];
                m_lChannel0PulseSize = i4.long1;

                i4.SetToDefault();
                i4.byte1 = InData[60];
                i4.byte2 = InData[61];
                i4.byte3 = InData[62];
                i4.byte4 = InData[63];
                i4.byte5 = InData[64];
                i4.byte6 = InData[65];
                i4.byte7 = InData[66];
                i4.byte8 = InData[67];
                m_lChannel1PulseSize = i4.long1;

                i4.SetToDefault();
                i4.byte1 = InData[68];
                i4.byte2 = InData[69];
                i4.byte3 = InData[70];
                i4.byte4 = InData[71];
                m_iChannel0_TimedMeasurement = i4.int1;

                i4.SetToDefault();
                i4.byte1 = InData[72];
                i4.byte2 = InData[73];
                i4.byte3 = InData[74];
                i4.byte4 = InData[75];
                m_iChannel1_TimedMeasurement = i4.int1;
            }

            // Single bytes need no reordering, so the timed flag and status are read the same way
            // in both branches; only exactly 1 counts as true, so 2 or 255 read as false.
            if (InData[76] == 1)
            {
                m_bTimedMeasure = true;
            }
            else
            {
                m_bTimedMeasure = false;
            }

            // The whole status byte replaces the earlier flags, including any bit set through the
            // flag setters before this decode.
            m_byteStatusFlag = InData[77];

            // Runs after every field is decoded, so offset values are added on top of the device
            // values; with a null offset nothing changes.
            ApplyUpdateOffset(updateoffset);
        }
        #endregion CopyType3LowCurrent

        #region CopyType3HighSensitivity
        /// <summary>
        /// High-sensitivity layout, the same as low-current up to byte 67; then two signed 16-bit
        /// rail values sit at 68–69 and 70–71, bytes 72 to 76 are not read, and the status is byte
        /// 77. Timed values and the timed flag keep whatever they held before.
        /// </summary>
        internal void CopyType3HighSensitivity(byte[] InData, bool ChangeEndian, PCEUpdate updateoffset)
        {
            ByteConverterType convert;
            convert = new ByteConverterType();

            // Reversed branch, built like the low-current one: for each field byte1 takes its
            // highest index.
            if (ChangeEndian == true)
            {
                convert.SetToDefault();
                convert.byte1 = InData[7];
                convert.byte2 = InData[6];
                convert.byte3 = InData[5];
                convert.byte4 = InData[4];
                m_decPCETimer = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[15];
                convert.byte2 = InData[14];
                convert.byte3 = InData[13];
                convert.byte4 = InData[12];
                convert.byte5 = InData[11];
                convert.byte6 = InData[10];
                convert.byte7 = InData[9];
                convert.byte8 = InData[8];
                m_lChannel0TotalMeasurement = convert.long1;
                m_lChannel0TotalMeasurementCorrected = convert.long1;

                convert.SetToDefault();
                convert.byte1 = InData[19];
                convert.byte2 = InData[18];
                convert.byte3 = InData[17];
                convert.byte4 = InData[16];
                m_uiChannel0NumberOfUpdates = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[23];
                convert.byte2 = InData[22];
                convert.byte3 = InData[21];
                convert.byte4 = InData[20];
                m_iChannel0NumberOfBuckets = convert.int1;

                convert.SetToDefault();
                convert.byte1 = InData[27];
                convert.byte2 = InData[26];
                convert.byte3 = InData[25];
                convert.byte4 = InData[24];
                m_uiChannel0NumberOfUpdatesBucketCharge = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[35];
                convert.byte2 = InData[34];
                convert.byte3 = InData[33];
                convert.byte4 = InData[32];
                convert.byte5 = InData[31];
                convert.byte6 = InData[30];
                convert.byte7 = InData[29];
                convert.byte8 = InData[28];
                m_lChannel1TotalMeasurement = convert.long1;
                m_lChannel1TotalMeasurementCorrected = convert.long1;

                convert.SetToDefault();
                convert.byte1 = InData[39];
                convert.byte2 = InData[38];
                convert.byte3 = InData[37];
                convert.byte4 = InData[36];
                m_uiChannel1NumberOfUpdates = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[43];
                convert.byte2 = InData[42];
                convert.byte3 = InData[41];
                convert.byte4 = InData[40];
                m_iChannel1NumberOfBuckets = convert.int1;

                convert.SetToDefault();
                convert.byte1 = InData[47];
                convert.byte2 = InData[46];
                convert.byte3 = InData[45];
                convert.byte4 = InData[44];
                m_uiChannel1NumberOfUpdatesBucketCharge = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[51];
                convert.byte2 = InData[50];
                convert.byte3 = InData[49];
                convert.byte4 = InData[48];
                m_uiPulseCount = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[59];
                convert.byte2 = InData[58];
                convert.byte3 = InData[57];
                convert.byte4 = InData[56];
                convert.byte5 = InData[55];
                convert.byte6 = InData[54];
                convert.byte7 = InData[53];
                convert.byte8 = InData[52];
                m_lChannel0PulseSize = convert.long1;

                convert.SetToDefault();
                convert.byte1 = InData[67];
                convert.byte2 = InData[66];
                convert.byte3 = InData[65];
                convert.byte4 = InData[64];
                convert.byte5 = InData[63];
                convert.byte6 = InData[62];
                convert.byte7 = InData[61];
                convert.byte8 = InData[60];
                m_lChannel1PulseSize = convert.long1;

                // Each rail is only two bytes; in reversed order byte1 takes the higher index, 69
                // here.
                convert.SetToDefault();
                convert.byte1 = InData[69];
                convert.byte2 = InData[68];
                m_sChannel0Rail = convert.short1;

                convert.SetToDefault();
                convert.byte1 = InData[71];
                convert.byte2 = InData[70];
                m_sChannel1Rail = convert.short1;
            }
            else
            {
                // Array-order branch with the same offsets as above.
                convert.SetToDefault();
                convert.byte1 = InData[4];
                convert.byte2 = InData[5];
                convert.byte3 = InData[6];
                convert.byte4 = InData[7];
                m_decPCETimer = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[8];
                convert.byte2 = InData[9];
                convert.byte3 = InData[10];
                convert.byte4 = InData[11];
                convert.byte5 = InData[12];
                convert.byte6 = InData[13];
                convert.byte7 = InData[14];
                convert.byte8 = InData[15];
                m_lChannel0TotalMeasurement = convert.long1;
                m_lChannel0TotalMeasurementCorrected = convert.long1;

                convert.SetToDefault();
                convert.byte1 = InData[16];
                convert.byte2 = InData[17];
                convert.byte3 = InData[18];
                convert.byte4 = InData[19];
                m_uiChannel0NumberOfUpdates = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[20];
                convert.byte2 = InData[21];
                convert.byte3 = InData[22];
                convert.byte4 = InData[23];
                m_iChannel0NumberOfBuckets = convert.int1;

                convert.SetToDefault();
                convert.byte1 = InData[24];
                convert.byte2 = InData[25];
                convert.byte3 = InData[26];
                convert.byte4 = InData[27];
                m_uiChannel0NumberOfUpdatesBucketCharge = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[28];
                convert.byte2 = InData[29];
                convert.byte3 = InData[30];
                convert.byte4 = InData[31];
                convert.byte5 = InData[32];
                convert.byte6 = InData[33];
                convert.byte7 = InData[34];
                convert.byte8 = InData[35];
                m_lChannel1TotalMeasurement = convert.long1;
                m_lChannel1TotalMeasurementCorrected = convert.long1;

                convert.SetToDefault();
                convert.byte1 = InData[36];
                convert.byte2 = InData[37];
                convert.byte3 = InData[38];
                convert.byte4 = InData[39];
                m_uiChannel1NumberOfUpdates = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[40];
                convert.byte2 = InData[41];
                convert.byte3 = InData[42];
                convert.byte4 = InData[43];
                m_iChannel1NumberOfBuckets = convert.int1;

                convert.SetToDefault();
                convert.byte1 = InData[44];
                convert.byte2 = InData[45];
                convert.byte3 = InData[46];
                convert.byte4 = InData[47];
                m_uiChannel1NumberOfUpdatesBucketCharge = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[48];
                convert.byte2 = InData[49];
                convert.byte3 = InData[50];
                convert.byte4 = InData[51];
                m_uiPulseCount = convert.uint1;

                convert.SetToDefault();
                convert.byte1 = InData[52];
                convert.byte2 = InData[53];
                convert.byte3 = InData[54];
                convert.byte4 = InData[55];
                convert.byte5 = InData[56];
                convert.byte6 = InData[57];
                convert.byte7 = InData[58];
                convert.byte8 = InData[59];
                m_lChannel0PulseSize = convert.long1;

                convert.SetToDefault();
                convert.byte1 = InData[60];
                convert.byte2 = InData[61];
                convert.byte3 = InData[62];
                convert.byte4 = InData[63];
                convert.byte5 = InData[64];
                convert.byte6 = InData[65];
                convert.byte7 = InData[66];
                convert.byte8 = InData[67];
                m_lChannel1PulseSize = convert.long1;

                convert.SetToDefault();
                // In array order byte1 takes InData[68] and byte2 takes InData[69].
                convert.byte1 = InData[68];
                convert.byte2 = InData[69];
                m_sChannel0Rail = convert.short1;

                convert.SetToDefault();
                convert.byte1 = InData[70];
                convert.byte2 = InData[71];
                m_sChannel1Rail = convert.short1;
            }
            // The status sits at the same offset as in the low-current layout and is read outside
            // the endian branches.
            m_byteStatusFlag = InData[77];

            // The offset is added after the rails are set, and the rails themselves are never
            // offset.
            ApplyUpdateOffset(updateoffset);
        }
        #endregion CopyType3HighSensitivity
        #endregion CopyType descriptions

        /// <summary>
        /// Adds the counters of another update onto this one field by field, reading that object's
        /// private fields directly. Status, timed flag and rails are not combined. Example: a
        /// decoded timer of 500 plus an offset timer of 1000 gives 1500 ticks, or 150 ms. Under
        /// C#'s default unchecked arithmetic, integer sums wrap silently, so an update count of
        /// 4294967295 plus 1 becomes 0.
        /// </summary>
        private void ApplyUpdateOffset(PCEUpdate updateoffset)
        {
            // A null offset means the decoded values stand as read.
            if (updateoffset != null)
            {
                m_decPCETimer += updateoffset.m_decPCETimer;
                m_lChannel0TotalMeasurement += updateoffset.m_lChannel0TotalMeasurement;
                // The corrected total gets the offset's corrected total, not its raw one, so raw
                // and corrected can differ after this step.
                m_lChannel0TotalMeasurementCorrected += updateoffset.m_lChannel0TotalMeasurementCorrected;
                // Counts add as uint and buckets as int, so an offset with negative buckets lowers
                // the decoded bucket count.
                m_uiChannel0NumberOfUpdates += updateoffset.m_uiChannel0NumberOfUpdates;
                m_iChannel0NumberOfBuckets += updateoffset.m_iChannel0NumberOfBuckets;
                m_uiChannel0NumberOfUpdatesBucketCharge += updateoffset.m_uiChannel0NumberOfUpdatesBucketCharge;

                m_lChannel1TotalMeasurement += updateoffset.m_lChannel1TotalMeasurement;
                m_lChannel1TotalMeasurementCorrected += updateoffset.m_lChannel1TotalMeasurementCorrected;
                m_uiChannel1NumberOfUpdates += updateoffset.m_uiChannel1NumberOfUpdates;
                m_iChannel1NumberOfBuckets += updateoffset.m_iChannel1NumberOfBuckets;
                m_uiChannel1NumberOfUpdatesBucketCharge += updateoffset.m_uiChannel1NumberOfUpdatesBucketCharge;

                // Pulse count is shared by both channels and is added once.
                m_uiPulseCount += updateoffset.m_uiPulseCount;
                m_lChannel0PulseSize += updateoffset.m_lChannel0PulseSize;
                m_lChannel1PulseSize += updateoffset.m_lChannel1PulseSize;

                // The timed values are summed like the other counters; the timed flag and status
                // after them in the layout are not part of the offset.
                m_iChannel0_TimedMeasurement += updateoffset.m_iChannel0_TimedMeasurement;
                m_iChannel1_TimedMeasurement += updateoffset.m_iChannel1_TimedMeasurement;
            }
        }
    }  
}
