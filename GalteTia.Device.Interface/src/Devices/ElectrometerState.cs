/*
 * Tracks an electrometer's operating condition: which measurement phase it is in, how background
 * is handled, which filter applies, and two 32-bit words of single-bit flags. Each enum selection
 * lives in one field, with a setter, a getter and one predicate per enum member. The flag words
 * are packed by bit position: each setter ORs a mask in or ANDs it out, and each reader masks and
 * shifts to return 0 or 1. Init sets the starting values and zeroes both flag words. Every member
 * of the class except the enums is private.
 */
using System;

namespace GalteTia.Device.Interface.Devices {
    /// <summary>
    /// Summary description for ElectrometerState.
    /// </summary>
    public class ElectrometerState {
        public enum StateValue {
            WarmingUp,
			MeasuringBackground,
			RollingBackground,
			MeasuringBeam,
			MonitoringHV
        };

		/// <summary>
		/// tbcVal selects background handling; its first member, bcManual, is the default that Init
		/// assigns.
		/// </summary>
		public enum tbcVal {
			bcManual,
			bcNone,
			bcAutomatic
		};

        /// <summary>
        /// Filters chooses the filtering method; Init defaults it to RCConstant.
        /// </summary>
        public enum Filters {
            RCConstant,
            None,
			ModifiedRCConstant
        };

        #region Declarations
        /// <summary>
        /// Before Init runs, each of these fields holds the first member of its enum (value 0),
        /// which is the same value Init assigns.
        /// </summary>
        private StateValue MeasuringState;
		private tbcVal     BackgroundState;
		private Filters    FilterMethod;
		#endregion

		#region Init
		/// <summary>
		/// Init()
		/// </summary>
		private void Init() {
			MeasuringState=StateValue.WarmingUp;
			BackgroundState=tbcVal.bcManual;
			FilterMethod=Filters.RCConstant;
			// Resetting both flag words clears all bits, so every flag reader returns 0 until a
			// setter runs.
			SetStateFlagDefault();
			SetRequestFlagDefault();
		}
		#endregion

		#region Methods

		#region Measuring State
		/// <summary>
		/// SetMeasuringStateTo()
		/// </summary>
		/// <param name="set"></param>
		private void SetMeasuringStateTo(StateValue set) {
			MeasuringState = set;
		}
		/// <summary>
		/// StateValue GetMeasuringState()
		/// </summary>
		/// <returns></returns>
		private StateValue GetMeasuringState() {
			return MeasuringState;
		}
		/// <summary>
		/// bool IsWarmingUp()
		/// </summary>
		/// <returns></returns>
		private bool IsWarmingUp() {
			return MeasuringState == StateValue.WarmingUp;
		}
		/// <summary>
		/// bool IsMeasuringBackground()
		/// </summary>
		/// <returns></returns>
		private bool IsMeasuringBackground() {
			return MeasuringState == StateValue.MeasuringBackground;
		}
		/// <summary>
		/// bool IsRollingBackground()
		/// </summary>
		/// <returns></returns>
		private bool IsRollingBackground() {
			return MeasuringState == StateValue.RollingBackground;
		}
		/// <summary>
		/// bool IsMeasuringBeam()
		/// </summary>
		/// <returns></returns>
		private bool IsMeasuringBeam() {
			return MeasuringState == StateValue.MeasuringBeam;
		}
		/// <summary>
		/// bool IsMonitoringHV()
		/// </summary>
		/// <returns></returns>
		private bool IsMonitoringHV() {
			return MeasuringState == StateValue.MonitoringHV;
		}
		#endregion

		#region Background State
		/// <summary>
		/// SetBackgroundTo()
		/// </summary>
		/// <param name="set"></param>
		private void SetBackgroundTo(tbcVal set) {
			BackgroundState = set;
		}
		/// <summary>
		/// tbcVal GetState()
		/// </summary>
		/// <returns></returns>
		private tbcVal GetState() {
			return BackgroundState;
		}
		/// <summary>
		/// bool IsBackgroundMaual()
		/// </summary>
		/// <returns></returns>
		private bool IsBackgroundMaual() {
			return BackgroundState == tbcVal.bcManual;
		}
		/// <summary>
		/// bool IsBackgroundNone()
		/// </summary>
		/// <returns></returns>
		private bool IsBackgroundNone() {
			return BackgroundState == tbcVal.bcNone;
		}
		/// <summary>
		/// bool IsBackgroundAutomatic()
		/// </summary>
		/// <returns></returns>
		private bool IsBackgroundAutomatic() {
			return BackgroundState == tbcVal.bcAutomatic;
		}
		#endregion

		#region Filter Method
		/// <summary>
		/// SetFilterTo()
		/// </summary>
		/// <param name="set"></param>
		private void SetFilterTo(Filters set) {
			FilterMethod = set;
		}
		/// <summary>
		/// Filters GetFilterMethod()
		/// </summary>
		/// <returns></returns>
		private Filters GetFilterMethod() {
			return FilterMethod;
		}
		/// <summary>
		/// bool IsFilteringRCConstant()
		/// </summary>
		/// <returns></returns>
		private bool IsFilteringRCConstant() {
			return FilterMethod == Filters.RCConstant;
		}
		/// <summary>
		/// bool IsFilteringNone()
		/// </summary>
		/// <returns></returns>
		private bool IsFilteringNone() {
			return FilterMethod == Filters.None;
		}
		/// <summary>
		/// bool IsFilteringModifiedRCConstant()
		/// </summary>
		/// <returns></returns>
		private bool IsFilteringModifiedRCConstant() {
			return FilterMethod == Filters.ModifiedRCConstant;
		}
		#endregion

		#region StateFlag Type
		/// <summary>
		/// Bit layout: 2 update type, 3 overflow, 4 continuous current, 5 downloading firmware, 6
		/// wrong mode, 7 new update, 8 first update, 9 missed update, 10 UsingPDI, 11 database
		/// connection request; no setter here assigns bits 0 and 1.
		/// </summary>
		private uint StateFlag;

		private void SetStateFlagDefault() {
			StateFlag=0;
		}

		private void SetUpdType(bool set) {
			if(set==true) {
				StateFlag |= (0x00000004);					}
			else {
				// Clearing ANDs with a mask that keeps the low 16 bits except bit 2, so any bit
				// from 16 upward is cleared as well; every clear below has this shape.
				StateFlag &= (0x0000FFFB);
			}
		}
		/// <summary>
		/// Returns 0 or 1 rather than a bool: with StateFlag 0x0C, (0x0C &amp; 0x04) &gt;&gt; 2
		/// gives 1.
		/// </summary>
		private uint UpdType() {
			return (((StateFlag & 0x00000004) >>2));
		}

		private void SetOverflowFlag0(bool set) {
			if(set==true) {
				StateFlag |= (0x00000008);					}
			else {
				StateFlag &= (0x0000FFF7);
			}
		}
		/// <summary>
		/// The shift equals the bit position, so only 0 or 1 can come back; a value of 1 means bit
		/// 3 is set.
		/// </summary>
		private uint IsZeroOverFlowed() {
			return (((StateFlag & 0x00000008) >>3));
		}

		private void SetContinuousCurrent(bool set) {
			if(set==true) {
				StateFlag |= (0x00000010);					}
			else {
				StateFlag &= (0x0000FFEF);
			}
		}
		private uint IsContinuousCurrent() {
			return (((StateFlag & 0x00000010) >>4));
		}

		private void SetDownloadingFirmware(bool set) {
			if(set==true) {
				StateFlag |= (0x00000020);					}
			else {
				StateFlag &= (0x0000FFDF);
			}
		}
		private uint IsDownloadingFirmware() {
			return (((StateFlag & 0x00000020) >>5));
		}

		private void SetWrongMode(bool set) {
			if(set==true) {
				StateFlag |= (0x00000040);					}
			else {
				StateFlag &= (0x0000FFBF);
			}
		}
		private uint IsWrongMode() {
			return (((StateFlag & 0x00000040) >>6));
		}

		private void SetNewUpdate(bool set) {
			if(set==true) {
				StateFlag |= (0x00000080);					}
			else {
				StateFlag &= (0x0000FF7F);
			}
		}
		private uint IsNewUpdate() {
			return (((StateFlag & 0x00000080) >>7));
		}

		private void SetFirstUpdate(bool set) {
			if(set==true) {
				StateFlag |= (0x00000100);					}
			else {
				StateFlag &= (0x0000FEFF);
			}
		}
		private uint IsFirstUpdate() {
			return (((StateFlag & 0x00000100) >>8));
		}

		private void SetMissedAnUpdate(bool set) {
			if(set==true) {
				StateFlag |= (0x00000200);					}
			else {
				StateFlag &= (0x0000FDFF);
			}
		}
		private uint MissedAnUpdate() {
			return (((StateFlag & 0x00000200) >>9));
		}

		/// <summary>
		/// Bit 10 is set or cleared here, and UsingPDI reads it back.
		/// </summary>
		private void SetuUsingPDI(bool set) {
			if(set==true) {
				StateFlag |= (0x00000400);					}
			else {
				StateFlag &= (0x0000FBFF);
			}
		}
		private uint UsingPDI() {
			return (((StateFlag & 0x00000400) >>10));
		}

		/// <summary>
		/// Bit 11 is the highest bit StateFlag uses; its mask 0xF7FF clears only bit 11 within the
		/// low 16 bits.
		/// </summary>
		private void SetRequestCheckDBConnection(bool set) {
			if(set==true) {
				StateFlag |= (0x00000800);					}
			else {
				StateFlag &= (0x0000F7FF);
			}
		}
		private uint RequestingDBConnection() {
			return (((StateFlag & 0x00000800) >>11));
		}
		#endregion

		#region RequestFlag Type
		/// <summary>
		/// RequestFlag uses bit 2 for the high-voltage width request and bit 3 for the target
		/// request, with the same set, clear and read pattern as StateFlag.
		/// </summary>
		private uint RequestFlag;
		private void SetRequestFlagDefault() {
			RequestFlag=0;
		}

		private void SetRequestHighVoltageWidth(bool set) {
			if(set==true) {
				RequestFlag |= (0x00000004);					}
			else {
				RequestFlag &= (0x0000FFFB);
			}
		}
		private uint HighVoltageWidthRequested() {
			return (((RequestFlag & 0x00000004) >>2));
		}

		/// <summary>
		/// Starting from 0, requesting width and then target gives 0x0C; clearing width with 0xFFFB
		/// then leaves 0x08, so the target request stays set.
		/// </summary>
		private void SetRequestHighVoltageTarget(bool set) {
			if(set==true) {
				RequestFlag |= (0x00000008);					}
			else {
				RequestFlag &= (0x0000FFF7);
			}
		}
		private uint HighVoltageTargetRequested() {
			return (((RequestFlag & 0x00000008) >>3));
		}
		#endregion
		#endregion
    }
}
