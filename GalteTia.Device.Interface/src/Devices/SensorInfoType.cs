/*
 * Holds one set of sensor readings from a device: the plus-five and high-voltage monitor counts,
 * plus pressure, internal temperature and external temperature objects. Copy fills them from a
 * byte buffer, reading five 16-bit words from bytes 4 to 13 and reversing which byte of each pair
 * goes first when ChangeEndian is true. It hands the pressure and temperature words to
 * PressureType and TemperatureType for conversion. The plus-five and high-voltage counts stay raw
 * here and are converted to volts only when read. GetHeader and GetText produce matching
 * tab-separated columns.
 */
using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Summary description for SensorInfo.
    /// </summary>
    public class SensorInfoType
    {
        // For Plus Five Volts
        const double ECONST = 0.0152587890625;
        // For High Voltage
        const double HV_const = 0.2;
        public const byte UpdateSize = 10; // number of bytes to send to device for update

        /// <summary>
        /// Raw 16-bit counts; GetPlusFiveVolts converts them on each read.
        /// </summary>
        private UInt16 PlusFiveSensor;
        private PressureType mPressureSensor;
        private TemperatureType mTemperatureSensor;
        private TemperatureType mExternalTemperatureSensor;
        private UInt16 HighVoltageMonitorSensor;
        /// <summary>
        /// Holds volts, not counts: the converted high-voltage value from before the latest
        /// SetHighVoltageVolts call.
        /// </summary>
        private float HighVoltagePrevious;


        public SensorInfoType()
        {
            PlusFiveSensor = 0;
            mPressureSensor = new PressureType();
            mTemperatureSensor = new TemperatureType();
            mExternalTemperatureSensor = new TemperatureType();
            HighVoltageMonitorSensor = 0;
            HighVoltagePrevious = 0;
            // Default repeats the zero assignments and also sets the pressure and temperature
            // readings to zero through their corrected setters.
            Default();
        }

        public void Default()
        {
            PlusFiveSensor = 0;
            // Assigning through kPa removes the shared static correction, so mPress can hold a
            // nonzero value while kPa reads 0. The Celsius lines do the same with the temperature
            // correction.
            mPressureSensor.kPa = 0.0;
            mTemperatureSensor.Celsius = 0;
            mExternalTemperatureSensor.Celsius = 0;
            HighVoltageMonitorSensor = 0;
            HighVoltagePrevious = 0;
        }

        /// <summary>
        /// Five column names in the same order as the values GetText writes, separated by tabs,
        /// with no tab after the last one.
        /// </summary>
        public System.String GetHeader()
        {
            String retVal = "";
            retVal += "Plus Five" + "\t";
            retVal += "Pressure" + "\t";
            retVal += "Temp" + "\t";
            retVal += "Ex Temp" + "\t";
            retVal += "High Voltage";
            return retVal;
        }

        public System.String GetText()
        {
            String retVal = "";
            // Plus Five and High Voltage are written as raw counts and pressure as corrected kPa.
            // Both temperature columns read a counts getter of their TemperatureType, which
            // returns the last raw counts set on that object.
            retVal += PlusFiveSensor + "\t";
            retVal += mPressureSensor.kPa + "\t";
            retVal += mTemperatureSensor.InternalSendorDeviceCounts + "\t";
            retVal += mExternalTemperatureSensor.ExternalSensorDeviceCounts + "\t";
            retVal += HighVoltageMonitorSensor;
            return retVal;
        }

        public float GetPlusFiveVolts()
        {
            // Converts counts to volts (×5/65535), then scales by 10.06/8: 65535 counts gives
            // about 6.29 V, and 52000 counts about 4.99 V.
            return (float)((float)(PlusFiveSensor) * 5.0 / 65535.0 * 10.0600 / 8.0);
        }

        /// <summary>
        /// The setter replaces the object itself. Copy writes through this property, so new counts
        /// go into whichever object is assigned at that moment.
        /// </summary>
        public PressureType Pressure
        {
            get
            {
                return mPressureSensor;
            }
            set
            {
                mPressureSensor = value;
            }
        }

        public TemperatureType InternalTemperature
        {
            get
            {
                return mTemperatureSensor;
            }
            set
            {
                mTemperatureSensor = value;
            }
        }

        public TemperatureType ExternalTemperature
        {
            get
            {
                return mExternalTemperatureSensor;
            }
            set
            {
                mExternalTemperatureSensor = value;
            }
        }

        public float GetHighVoltageVolts()
        {
            // Converts counts to volts, subtracts 2.5, then divides by −0.005: 0 counts gives 500,
            // 65535 counts gives −500, and mid-scale 32768 gives about 0.
            return (float)(((float)(HighVoltageMonitorSensor) * 5.0 / 65535.0 - 2.5) / (-0.005));
        }

        public float GetPreviousHighVoltageVolts()
        {
            return HighVoltagePrevious;
        }

        public void SetPlusFiveVolts(System.UInt16 Value)
        {
            PlusFiveSensor = Value;
        }


        /// <summary>
        /// Takes raw counts, not volts. The previous value must be computed before the counts are
        /// replaced; swapping the two lines would store the new reading as the previous one.
        /// </summary>
        public void SetHighVoltageVolts(System.UInt16 Value)
        {
            HighVoltagePrevious = GetHighVoltageVolts();
            HighVoltageMonitorSensor = Value;
        }

        /// <summary>
        /// InData must hold at least 14 bytes. Both branches assign the same fields for bytes
        /// 6–9: pressure then internal temperature.
        /// </summary>
        public void Copy(byte[] InData, bool ChangeEndian)
        {
            ByteConverterType tempByteConverter;
            tempByteConverter = new ByteConverterType();

            if (ChangeEndian == true)
            {
                // SetToDefault runs once. Each pair below then overwrites both bytes before
                // ushort1 is read, so no byte carries over from one word to the next.
                tempByteConverter.SetToDefault();
                // Bytes 0 to 3 are not read. In this branch the higher array index goes into
                // byte1: with InData[4]=0x12 and InData[5]=0x34, byte1 gets 0x34 and byte2 gets
                // 0x12, the reverse of the other branch.
                tempByteConverter.byte1 = InData[5];
                tempByteConverter.byte2 = InData[4];
                SetPlusFiveVolts(tempByteConverter.ushort1);

                tempByteConverter.byte1 = InData[7];
                tempByteConverter.byte2 = InData[6];
                // Setting DeviceCounts also recomputes the uncorrected kPa reading.
                Pressure.DeviceCounts = tempByteConverter.ushort1;

                tempByteConverter.byte1 = InData[9];
                tempByteConverter.byte2 = InData[8];
                InternalTemperature.InternalSendorDeviceCounts = tempByteConverter.ushort1;

                tempByteConverter.byte1 = InData[11];
                tempByteConverter.byte2 = InData[10];
                // External counts go through TemperatureType's exponential conversion,
                // 103.94·e^(−0.0000442·counts), instead of the linear one used for internal
                // counts.
                ExternalTemperature.ExternalSensorDeviceCounts = tempByteConverter.ushort1;

                tempByteConverter.byte1 = InData[13];
                tempByteConverter.byte2 = InData[12];
                // Moves the current high-voltage reading into HighVoltagePrevious before storing
                // these counts.
                SetHighVoltageVolts(tempByteConverter.ushort1);
            }
            else
            {
                tempByteConverter.SetToDefault();
                tempByteConverter.byte1 = InData[4];
                tempByteConverter.byte2 = InData[5];
                SetPlusFiveVolts(tempByteConverter.ushort1);

                // Each word is loaded into byte1 and byte2, from which ushort1 is built.
                tempByteConverter.byte1 = InData[6];
                tempByteConverter.byte2 = InData[7];
                Pressure.DeviceCounts = tempByteConverter.ushort1;

                tempByteConverter.byte1 = InData[8];
                tempByteConverter.byte2 = InData[9];
                InternalTemperature.InternalSendorDeviceCounts = tempByteConverter.ushort1;

                tempByteConverter.byte1 = InData[10];
                tempByteConverter.byte2 = InData[11];
                ExternalTemperature.ExternalSensorDeviceCounts = tempByteConverter.ushort1;

                tempByteConverter.byte1 = InData[12];
                tempByteConverter.byte2 = InData[13];
                SetHighVoltageVolts(tempByteConverter.ushort1);
            }
        }

    }
}
