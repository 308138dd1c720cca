/*
 * Holds the identity and status a device reports: product code, versions, serial number, ID,
 * hardware revision and two 16-bit status words. The boolean and Is methods each decode bits of
 * those words. The low, predefined word is read under two sets of names, one for motion and sensor
 * states and one for CRC, lock, flash and communication faults, so several bits have two readers;
 * for example, 0x0002 is read by both PCE2Connected and IsAPPLICATION_CRC_BAD. Bits 14 and 15 of
 * that word also feed the code-sector tests through SectorBits. The private setters change one bit
 * each, while the public properties replace whole values.
 */
using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Devices
{
	/// <summary>
	/// Summary description for DeviceInfo.
	/// </summary>
	public class DeviceInfoType
	{

		private UInt32 FieldEndianness;
        public UInt32 Endianness
        {
            get
            {
                return FieldEndianness;
            }
            set
            {
                FieldEndianness = value;
            }
        }

		private UInt32 FieldProductCode;
        public UInt32 ProductCode 
        {
            get
            {
                return FieldProductCode;
            }
            set
            {
                FieldProductCode = value;
            }
        }

		private UInt32 FieldBootVer;
        public UInt32 BootVer 
        {
            get
            {
                return FieldBootVer;
            }
            set
            {
                FieldBootVer = value;
            }
        }

		private UInt32 FieldAppVer;
        public UInt32 AppVer 
        {
            get
            {
                return FieldAppVer;
            }
            set
            {
                FieldAppVer = value;
            }
        }

		/// <summary>
		/// Low half of the status word. Every bit test except PCEConnected and
		/// InvalidTPRCalibration reads this field, and setting the property replaces all 16 bits at
		/// once.
		/// </summary>
		private UInt16 FieldPredefinedErrorStatusBits;
        public UInt16 PredefinedErrorStatusBits 
        {
            get
            {
                return FieldPredefinedErrorStatusBits;
            }
            set
            {
                FieldPredefinedErrorStatusBits = value;
            }
        }

		/// <summary>
		/// Upper half of the status word; only bit 0 (PCEConnected) and bit 8
		/// (InvalidTPRCalibration) are decoded here.
		/// </summary>
		private UInt16 FieldApplicationSpecificErrorStatusBits;
        public UInt16 ApplicationSpecificErrorStatusBits 
        {
            get
            {
                return FieldApplicationSpecificErrorStatusBits;
            }
            set
            {
                FieldApplicationSpecificErrorStatusBits = value;
            }
        }

		private UInt32 FieldSerNum;
        public UInt32 SerialNumber 
        {
            get
            {
                return FieldSerNum;
            }
            set
            {
                FieldSerNum = value;
            }
        }

		private UInt32 FieldID;
        public UInt32 ID 
        {
            get
            {
                return FieldID;
            }
            set
            {
                FieldID = value;
            }
        }

		private bool FieldFirmwareFlagRetrieved;
        public bool FirmwareFlagRetrieved 
        {
            get
            {
                return FieldFirmwareFlagRetrieved;
            }
            set
            {
                FieldFirmwareFlagRetrieved = value;
            }
        }

        /// <summary>
        /// FPGAVersion is signed and Init does not touch it, so it keeps its value across a reset.
        /// </summary>
        private short m_sFPGAVersion;
        public short FPGAVersion
        {
            get
            {
                return m_sFPGAVersion;
            }
            set
            {
                m_sFPGAVersion = value;
            }
        }

		private System.String FieldHWRev;
        public System.String HardwareRevision 
        {
            get
            {
                return FieldHWRev;
            }
            set
            {
                FieldHWRev = value;
            }
        }

		/// <summary>
		/// Leaves every field at its default: numbers are zero, FirmwareFlagRetrieved is false, and
		/// HardwareRevision is null until Init or the setter runs.
		/// </summary>
		public DeviceInfoType()
		{

		}

        /// <summary>
        /// Sets every reported value to zero and HardwareRevision to an empty string; FPGAVersion
        /// is left as it is.
        /// </summary>
        public void Init()
        {
            FieldEndianness = 0;
            FieldProductCode = 0;
            FieldBootVer = 0;
            FieldAppVer = 0;
            FieldPredefinedErrorStatusBits = 0;
            FieldApplicationSpecificErrorStatusBits = 0;
            FieldSerNum = 0;
            FieldID = 0;
            FieldHWRev = "";
            FieldFirmwareFlagRetrieved = false;
        }

        /// <summary>
        /// BootSector is compared against the status word as a bit mask, the other values against
        /// its bits 14 and 15.
        /// </summary>
        private enum CodeSector
        {
            RamSector = 0, // running from RAM sector
            ApplicationSector = 0x4000, // running from application sector
            Undefined = 0x8000, // failed jump to or from ram sector, or never recieved the info.
            /// <summary>
            /// 0xCFFF has bits 0–11, 14 and 15 set and bits 12 and 13 clear.
            /// </summary>
            BootSector = 0xCFFF,
        }

        #region ApplicationSpecific
        /// <summary>
        /// Clears the whole application-specific word, so PCEConnected and InvalidTPRCalibration
        /// both return false afterwards.
        /// </summary>
        private void SetFieldApplicationSpecificErrorStatusBits()
        {
            FieldApplicationSpecificErrorStatusBits = 0;
        }

        /// <summary>
        /// Tests bit 0 of the application-specific word, not of the predefined word that
        /// PCE2Connected reads.
        /// </summary>
        public bool PCEConnected() // PC Electrometer
        {
            // defined in \crossplatform\mphysics\scanner\MCU\boards\MapCK\include\ptAppStatus.h
            // as the CKSTATUS_PCE_CONN_BIT
            if (((FieldApplicationSpecificErrorStatusBits & 0x01) == 0x01))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region PredefinedStatusBits

        #region BeamController
        /// <summary>
        /// Each method from here tests one bit of the predefined word, from 0x0002 up to 0x8000.
        /// For example, a word of 0x000C makes both Moving and MotionComplete true.
        /// </summary>
        public bool PCE2Connected() // PC Electrometer
        {
            if ((FieldPredefinedErrorStatusBits & 0x0002) == 0x0002)
            {
                return true;
            }
            return false;
        }
        public bool Moving()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0004) == 0x0004)
            {
                return true;
            }
            return false;
        }
        public bool MotionComplete()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0008) == 0x0008)
            {
                return true;
            }
            return false;
        }
        public bool InitError()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0010) == 0x0010)
            {
                return true;
            }
            return false;
        }
        public bool WaterFound()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0020) == 0x0020)
            {
                return true;
            }
            return false;
        }
        public bool ElectronicsInBeam()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0040) == 0x0040)
            {
                return true;
            }
            return false;
        }
        public bool WaterProofProfilerConnected() // Profiler
        {
            if ((FieldPredefinedErrorStatusBits & 0x0080) == 0x0080)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region MapCheck
        /// <summary>
        /// Bits 0x0100 to 0x2000 read in this group are the same bits the General region reads as
        /// Reserve1, Reserve2, FLASH_BROKEN, COMM_UNEXPECTED, COMM_OVERRUN and RAM_TEST_FAILED. The
        /// bits read by PendentOn and TableConnected, 0x4000 and 0x8000, also feed the sector
        /// tests.
        /// </summary>
        public bool MotionTimeout()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0100) == 0x0100)
            {
                return true;
            }
            return false;
        }
        public bool TankDriverFault()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0200) == 0x0200)
            {
                return true;
            }
            return false;
        }
        public bool LevelingPlatformDriverFault()
        {
            if ((FieldPredefinedErrorStatusBits & 0x0400) == 0x0400)
            {
                return true;
            }
            return false;
        }
        public bool MeasuringPCE() // PC Electrometer
        {
            if ((FieldPredefinedErrorStatusBits & 0x0800) == 0x0800)
            {
                return true;
            }
            return false;
        }
        public bool Calibrated()
        {
            if ((FieldPredefinedErrorStatusBits & 0x1000) == 0x1000)
            {
                return true;
            }
            return false;
        }
        public bool CalibratedTable()
        {
            if ((FieldPredefinedErrorStatusBits & 0x2000) == 0x2000)
            {
                return true;
            }
            return false;
        }
        public bool PendentOn()
        {
            if ((FieldPredefinedErrorStatusBits & 0x4000) == 0x4000)
            {
                return true;
            }
            return false;
        }
        public bool TableConnected()
        {
            if ((FieldPredefinedErrorStatusBits & 0x8000) == 0x8000)
            {
                return true;
            }
            return false;
        }

        #region IVD NEW
        /// <summary>
        /// Bit 24 of the 32-bit status word, which is bit 8 (0x0100) of its upper half, the
        /// application-specific word.
        /// </summary>
        public bool InvalidTPRCalibration()
        {
            if ((FieldApplicationSpecificErrorStatusBits & 0x0100) == 0x0100)
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        

        #region General
        /// <summary>
        /// Zeroes the whole predefined word, which also makes SectorBits return 0, so
        /// RamSectorRunning becomes true.
        /// </summary>
        private void SetFieldErrorStatusBitsDefault()
        {
            FieldPredefinedErrorStatusBits = 0;
        }
        /// <summary>
        /// Setting ORs the bit in; clearing ANDs the word with the complement mask, here 0xFFFE,
        /// which leaves the other 15 bits unchanged.
        /// </summary>
        private void SetRAM_PROGRAM_CRC_BAD(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0001;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFFFE;
            }
        }
        /// <summary>
        /// Returns 0 or 1; bit 0 needs no shift.
        /// </summary>
        public System.UInt32 IsRAM_PROGRAM_CRC_BAD()
        {
            return FieldPredefinedErrorStatusBits & 0x0001u;
        }
        private void SetAPPLICATION_CRC_BAD(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0002;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFFFD;
            }
        }
        public System.UInt32 IsAPPLICATION_CRC_BAD()
        {
            // Masks the bit, then shifts it down to bit 0. For example, a word of 0x0006 gives
            // 0x0002 >> 1 = 1, and the later Is methods follow the same pattern.
            return (FieldPredefinedErrorStatusBits & 0x0002u) >> 1;
        }
        private void SetSETTINGS_CRC_BAD(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0004;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFFFB;
            }
        }
        public System.UInt32 IsSETTINGS_CRC_BAD()
        {
            return (FieldPredefinedErrorStatusBits & 0x0004u) >> 2;
        }
        private void SetBOOT_LOADER_CRC_BAD(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0008;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFFF7;
            }
        }
        public System.UInt32 IsBOOT_LOADER_CRC_BAD()
        {
            return (FieldPredefinedErrorStatusBits & 0x0008u) >> 3;
        }
        private void SetRAM_PROGRAM_UNLOCKED(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0010;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFFEF;
            }
        }
        public System.UInt32 IsRAM_PROGRAM_UNLOCKED()
        {
            return (FieldPredefinedErrorStatusBits & 0x0010u) >> 4;
        }
        private void SetAPPLICATION_UNLOCKED(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0020;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFFDF;
            }
        }
        public System.UInt32 IsAPPLICATION_UNLOCKED()
        {
            return (FieldPredefinedErrorStatusBits & 0x0020u) >> 5;
        }
        private void SetSETTINGS_UNLOCKED(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0040;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFFBF;
            }
        }
        public System.UInt32 IsSETTINGS_UNLOCKED()
        {
            return (FieldPredefinedErrorStatusBits & 0x0040u) >> 6;
        }
        private void SetBOOT_LOADER_UNLOCKED(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0080;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFF7F;
            }
        }
        public System.UInt32 IsBOOT_LOADER_UNLOCKED()
        {
            return (FieldPredefinedErrorStatusBits & 0x0080u) >> 7;
        }
        /// <summary>
        /// Reserve1 uses 0x0100, the same bit that MotionTimeout reads.
        /// </summary>
        private void SetReserve1(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0100;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xfeff;
            }
        }
        public System.UInt32 IsReserve1()
        {
            return (FieldPredefinedErrorStatusBits & 0x0100u) >> 8;
        }
        private void SetReserve2(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0200;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFDFF;
            }
        }
        public System.UInt32 IsReserve2()
        {
            return (FieldPredefinedErrorStatusBits & 0x0200u) >> 9;
        }
        private void SetFLASH_BROKEN(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0400;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xFBFF;
            }
        }
        public System.UInt32 IsFLASH_BROKEN()
        {
            return (FieldPredefinedErrorStatusBits & 0x0400u) >> 10;
        }
        private void SetCOMM_UNEXPECTED(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x0800;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xf7ff;
            }
        }

        public System.UInt32 IsCOMM_UNEXPECTED()
        {
            return (FieldPredefinedErrorStatusBits & 0x0800u) >> 11;
        }
        private void SetCOMM_OVERRUN(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x1000;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xefff;
            }
        }
        public System.UInt32 IsCOMM_OVERRUN()
        {
            return (FieldPredefinedErrorStatusBits & 0x1000u) >> 12;
        }
        private void SetRAM_TEST_FAILED(bool set)
        {
            if (set == true)
            {
                FieldPredefinedErrorStatusBits |= 0x2000;
            }
            else
            {
                FieldPredefinedErrorStatusBits &= 0xdfff;
            }
        }

        /// <summary>
        /// Unlike the other Is methods in this region, this one returns a bool instead of 0 or 1.
        /// </summary>
        public bool IsRAM_TEST_FAILED()
        {
            return (FieldPredefinedErrorStatusBits & 0x2000) == 0x2000;
        }

        private void SetWHAT_CODE_IS_RUNNING(CodeSector type)
        {
            FieldPredefinedErrorStatusBits &= 0xcfff;//1100111111111111
            FieldPredefinedErrorStatusBits |= (System.UInt16)type;
        }
        #endregion

        /// <summary>
        /// Keeps only bits 14 and 15 (mask 0xC000), which the sector tests below compare. For
        /// example, 0x4123 gives 0x4000 and 0x0123 gives 0.
        /// </summary>
        private static UInt16 SectorBits(UInt16 status)
        {
            return (UInt16)(status & ((UInt16)CodeSector.ApplicationSector | (UInt16)CodeSector.Undefined));
        }

        /// <summary>
        /// True only when every bit of 0xCFFF is set, that is bits 0–11, 14 and 15; bits 12 and 13
        /// are ignored. 0xFFFF and 0xCFFF match, while 0xCFFE does not. Such a word has both sector
        /// bits set, so none of the other three sector tests match at the same time.
        /// </summary>
        public bool BootSectorRunning()
        {
            // ReSharper disable BitwiseOperatorOnEnumWihtoutFlags
            return (FieldPredefinedErrorStatusBits & (UInt16)CodeSector.BootSector) == (UInt16)CodeSector.BootSector;
        }
        /// <summary>
        /// This test compares bits 14 and 15 together, so it does not match when both are set.
        /// </summary>
        public bool UndefinedSectorRunning()
        {
            return SectorBits(FieldPredefinedErrorStatusBits) == (UInt16)CodeSector.Undefined;
        }
        /// <summary>
        /// Needs bit 14 alone among bits 14 and 15: 0x4123 matches, but 0xC123 does not.
        /// </summary>
        public bool ApplicationSectorRunning()
        {
            return SectorBits(FieldPredefinedErrorStatusBits) == (UInt16)CodeSector.ApplicationSector;
        }
        /// <summary>
        /// True when bits 14 and 15 are both clear, which includes a word of 0 on a new or reset
        /// object.
        /// </summary>
        public bool RamSectorRunning()
        {
            // ReSharper restore BitwiseOperatorOnEnumWihtoutFlags
            return (SectorBits(FieldPredefinedErrorStatusBits) == (UInt16)CodeSector.RamSector);
        }
        #endregion
	}
}
