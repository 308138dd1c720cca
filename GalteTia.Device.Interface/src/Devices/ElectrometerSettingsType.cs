/*
 * Holds one set of electrometer configuration values as plain 16-bit fields, with no validation on
 * any of them. Each field can be reached under two public property names, a descriptive one and a
 * short one. Both names read and write the same backing field, so a write through either name is
 * seen through the other. Init sets every field to zero through the descriptive names. The
 * constructor does not call Init, but new fields already start at zero.
 */
namespace GalteTia.Device.Interface.Devices {
	/// <summary>
	/// Summary description for ElectrometerSettingsType.
	/// </summary>
	public class ElectrometerSettingsType {
		#region Class Members
		/// <summary>
		/// Names the four DAC settings; its member names match the four channel DAC properties
		/// below, but nothing here maps a member to a property.
		/// </summary>
		public enum Dac {
			Ch0HighDac,
			Ch0LowDac,
			Ch1HighDac,
			Ch1LowDac
		};
			
		/// <summary>
		/// Backing field shared by Ch0HighDac and Ch0PBAmp.
		/// </summary>
		private ushort fieldCh0HighDac;
		public  ushort Ch0HighDac {
			set {
				fieldCh0HighDac = value;
			}
			get {
				return fieldCh0HighDac;
			}
		}
		/// <summary>
		/// Second name for Ch0HighDac: setting Ch0PBAmp to 500 makes Ch0HighDac read 500 as well.
		/// </summary>
		public  ushort Ch0PBAmp {
			set {
				fieldCh0HighDac = value;
			}
			get {
				return fieldCh0HighDac;
			}
		}
		/// <summary>
		/// Shared by Ch0LowDac and Ch0NBAmp; the two channel 1 pairs below follow the same pattern.
		/// </summary>
		private ushort fieldCh0LowDac;
		public  ushort Ch0LowDac {
			set {
				fieldCh0LowDac = value;
			}
			get {
				return fieldCh0LowDac;
			}
		}
		public  ushort Ch0NBAmp {
			set {
				fieldCh0LowDac = value;
			}
			get {
				return fieldCh0LowDac;
			}
		}

		private ushort fieldCh1HighDac;
		public  ushort Ch1HighDac {
			set {
				fieldCh1HighDac = value;
			}
			get {
				return fieldCh1HighDac;
			}
		}
		public  ushort Ch1PBAmp {
			set {
				fieldCh1HighDac = value;
			}
			get {
				return fieldCh1HighDac;
			}
		}
		private ushort fieldCh1LowDac;
		public  ushort Ch1LowDac {
			set {
				fieldCh1LowDac = value;
			}
			get {
				return fieldCh1LowDac;
			}
		}
		public  ushort Ch1NBAmp {
			set {
				fieldCh1LowDac = value;
			}
			get {
				return fieldCh1LowDac;
			}
		}

		/// <summary>
		/// Thresholds are signed shorts, unlike the unsigned DAC values, so they can hold values
		/// from -32768 to 32767.
		/// </summary>
		private short fieldNegativeSoftThreshold;
		public  short NegativeSoftThreshold {
			set {
				fieldNegativeSoftThreshold = value;
			}
			get {
				return fieldNegativeSoftThreshold;
			}
		}
		/// <summary>
		/// TLow and NegativeSoftThreshold are the same value, as are THigh and
		/// PositiveSoftThreshold.
		/// </summary>
		public short TLow {
			set {
				fieldNegativeSoftThreshold = value;
			}
			get {
				return fieldNegativeSoftThreshold;
			}
		}

		private short fieldPositiveSoftThreshold;
		public  short PositiveSoftThreshold {
			set {
				fieldPositiveSoftThreshold = value;
			}
			get {
				return fieldPositiveSoftThreshold;
			}
		}
		public  short THigh {
			set {
				fieldPositiveSoftThreshold = value;
			}
			get {
				return fieldPositiveSoftThreshold;
			}
		}
		/// <summary>
		/// Unsigned 16-bit count, so it ranges from 0 to 65535; nothing here rejects zero.
		/// </summary>
		private ushort fieldNumberADCSamplesPerSample;
		public  ushort NumberADCSamplesPerSample {
			set {
				fieldNumberADCSamplesPerSample = value;
			}
			get {
				return fieldNumberADCSamplesPerSample;
			}
		}
		public ushort SampsPerSamp {
			set {
				fieldNumberADCSamplesPerSample = value;
			}
			get {
				return fieldNumberADCSamplesPerSample;
			}
		}

		private ushort fieldSnapShotChannellsEnable;
		public  ushort SnapShotChannellsEnable {
			set {
				fieldSnapShotChannellsEnable = value;
			}
			get {
				return fieldSnapShotChannellsEnable;
			}
		}
		public  ushort SnapChans {
			set {
				fieldSnapShotChannellsEnable = value;
			}
			get {
				return fieldSnapShotChannellsEnable;
			}
		}

		/// <summary>
		/// HV_Set is another name for this pulse width, not a separate setting.
		/// </summary>
		private short fieldHighVoltagePulseWidth;
		public  short HighVoltagePulseWidth {
			set {
				fieldHighVoltagePulseWidth = value;
			}
			get {
				return fieldHighVoltagePulseWidth;
			}
		}
		public  short HV_Set {
			set {
				fieldHighVoltagePulseWidth = value;
			}
			get {
				return fieldHighVoltagePulseWidth;
			}
		}
		/// <summary>
		/// TMLow and TMHigh alias the hard thresholds the same way TLow and THigh alias the soft
		/// ones.
		/// </summary>
		private short fieldNegativeHardThreshold;
		public  short NegativeHardThreshold {
			set {
				fieldNegativeHardThreshold = value;
			}
			get {
				return fieldNegativeHardThreshold;
			}
		}
		public short TMLow {
			set {
				fieldNegativeHardThreshold = value;
			}
			get {
				return fieldNegativeHardThreshold;
			}
		}

		private short fieldPositiveHardThreshold;
		public  short PositiveHardThreshold {
			set {
				fieldPositiveHardThreshold = value;
			}
			get {
				return fieldPositiveHardThreshold;
			}
		}
		public short TMHigh {
			set {
				fieldPositiveHardThreshold = value;
			}
			get {
				return fieldPositiveHardThreshold;
			}
		}
		/// <summary>
		/// dV aliases MinimumPulseHeight and Xfer aliases PulseDelayCheck; each pair shares one
		/// field.
		/// </summary>
		private ushort fieldMinimumPulseHeight;
		public  ushort MinimumPulseHeight {
			set {
				fieldMinimumPulseHeight = value;
			}
			get {
				return fieldMinimumPulseHeight;
			}
		}
		public ushort dV {
			set {
				fieldMinimumPulseHeight = value;
			}
			get {
				return fieldMinimumPulseHeight;
			}
		}
		private ushort fieldPulseDelayCheck;
		public  ushort PulseDelayCheck {
			set {
				fieldPulseDelayCheck = value;
			}
			get {
				return fieldPulseDelayCheck;
			}
		}
		public ushort Xfer {
			set {
				fieldPulseDelayCheck = value;
			}
			get {
				return fieldPulseDelayCheck;
			}
		}

		private short fieldHighVoltagePeriod;
		public  short HighVoltagePeriod {
			set {
				fieldHighVoltagePeriod = value;
			}
			get {
				return fieldHighVoltagePeriod;
			}
		}
		public short HVPer {
			set {
				fieldHighVoltagePeriod = value;
			}
			get {
				return fieldHighVoltagePeriod;
			}
		}
		#endregion
		/// <summary>
		/// Only the descriptive names are assigned here, which is enough because every short name
		/// shares a field with one of them.
		/// </summary>
		public void Init() {
			Ch0HighDac	= 0;
			Ch0LowDac	= 0;
			Ch1HighDac	= 0;
			Ch1LowDac	= 0;
			NegativeSoftThreshold		= 0;
			PositiveSoftThreshold		= 0;
			NumberADCSamplesPerSample	= 0;
			SnapShotChannellsEnable		= 0;
			HighVoltagePulseWidth		= 0;
			NegativeHardThreshold		= 0;
			PositiveHardThreshold		= 0;
			MinimumPulseHeight			= 0;
			PulseDelayCheck				= 0;
			HighVoltagePeriod			= 0;
		}
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ElectrometerSettingsType() {
		}
		#endregion
	}
}
