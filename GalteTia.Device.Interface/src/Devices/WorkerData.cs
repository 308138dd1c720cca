/*
 * Builds messages that each describe one hardware action, or the result of one, and that are
 * passed to or from a worker. Each static factory picks a private constructor and tags the message
 * with a HardwareActionType. That constructor fills only the fields the action needs; every other
 * field keeps its default of null, zero or the enum's default value. A consumer should read
 * ActionType first and then only the properties that type fills. MoveResults and MoveTableResults
 * build messages with the same type and fields as Move and MoveTable, so the type alone cannot
 * tell a request from its result.
 */
using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Devices
{
	internal class WorkerData
	{
		/// <summary>
		/// Used only for actions with no payload (calibration, table calibration, test), so every
		/// property except ActionType stays at its default.
		/// </summary>
		private WorkerData(HardwareActionType type)
		{
			m_type = type;
		}
		private WorkerData(HardwareActionType type, WaterTankPosition position, PCEMeasurementMode mode)
		{
			m_type = type;
			m_position = position;
			m_measurementmode = mode;
		}
		private WorkerData(HardwareActionType type, PCEMeasurementMode mode)
		{
			m_type = type;
			// Position is null for point measurements, so only the measurement mode is carried.
			m_position = null;
			m_measurementmode = mode;
		}
		private WorkerData(HardwareActionType type, WaterTankPosition position)
		{
			m_type = type;
			m_position = position;
			// Moves carry no mode of their own, so a Move message reports LowCurrent through
			// PCEMeasurementMode.
			m_measurementmode = PCEMeasurementMode.LowCurrent;
		}
		private WorkerData(HardwareActionType type, ReadingCollection readings)
		{
			m_type = type;
			m_readings = readings;
		}
		private WorkerData(HardwareActionType type, decimal decDuration)
		{
			m_type = type;
			m_decDurationSeconds = decDuration;
		}
		private WorkerData(HardwareActionType type, WaterTankPositionCollection positions)
		{
			m_type = type;
			m_positions = positions;
		}
		private WorkerData(HardwareActionType type, ExceptionCollection errors)
		{
			m_type = type;
			m_exceptions = errors;
		}
		/// <summary>
		/// The integer voltage is widened into the shared float field, so SetVoltage(12) reads back
		/// through Voltage as 12.0f, the same property VoltageStatus fills.
		/// </summary>
		private WorkerData(HardwareActionType type, int iVoltage)
		{
			m_type = type;
			m_fVoltage = iVoltage;
		}
		private WorkerData(HardwareActionType type, float fVoltage)
		{
			m_type = type;
			m_fVoltage = fVoltage;
		}
		/// <summary>
		/// An absolute table move: the axis and distance fields keep their defaults.
		/// </summary>
		private WorkerData(HardwareActionType type, ThreeDSTablePosition position, ThreeDWaterTankDevice.TableMoveFormat movementtype)
		{
			m_type = type;
			m_TableMovementType = movementtype;
			m_tableposition = position;
		}
		/// <summary>
		/// A relative move along one axis: TablePosition stays null, and the distance is in
		/// centimetres.
		/// </summary>
		private WorkerData(HardwareActionType type, ThreeDWaterTankDevice.TableMovementAxis axis, decimal decDistance_cm)
		{
			m_type = type;
			m_TableMovementAxis = axis;
			m_decDistance_cm = decDistance_cm;
		}
				// Construction
		public static WorkerData Calibrate()
		{
			return new WorkerData(HardwareActionType.Calibration);
		}
		public static WorkerData CalibrateTable()
		{
			return new WorkerData(HardwareActionType.TableCalibration);
		}
		public static WorkerData Level(WaterTankPosition pos1, WaterTankPosition pos2, WaterTankPosition pos3)
		{
			// Positions keeps the order pos1, pos2, pos3, so index 0 is always the first position
			// passed.
			WaterTankPositionCollection positions = new WaterTankPositionCollection();
			positions.Add(pos1);
			positions.Add(pos2);
			positions.Add(pos3);
			return new WorkerData(HardwareActionType.Leveling, positions);
		}
		/// <summary>
		/// Marked obsolete as an error, so any call fails to compile. Each angle is stored in
		/// hundredths of a degree at a fixed 24 cm radius and Z 0; for example, 45 becomes
		/// DegreesTimes100 4500.
		/// </summary>
		[Obsolete("Replaced with Level(WaterTankPosition, WaterTankPosition, WaterTankPosition)", true)]
		public static WorkerData Level(int iAngle1, int iAngle2, int iAngle3)
		{
			WaterTankPositionCollection positions = new WaterTankPositionCollection();
			ThreeDSPosition pos1 = new ThreeDSPosition();
			ThreeDSPosition pos2 = new ThreeDSPosition();
			ThreeDSPosition pos3 = new ThreeDSPosition();
			pos1.DegreesTimes100 = iAngle1 * 100;
			pos1.Radius_cm = 24;
			pos1.Z_cm = 0;
			pos2.DegreesTimes100 = iAngle2 * 100;
			pos2.Radius_cm = 24;
			pos2.Z_cm = 0;
			pos3.DegreesTimes100 = iAngle3 * 100;
			pos3.Radius_cm = 24;
			pos3.Z_cm = 0;
			positions.Add(pos1);
			positions.Add(pos2);
			positions.Add(pos3);
			return new WorkerData(HardwareActionType.Leveling, positions);
		}
		public static WorkerData LevelResults(WaterTankPosition position1,
			WaterTankPosition position2, WaterTankPosition position3)
		{
			WaterTankPositionCollection positions = new WaterTankPositionCollection();
			positions.Add(position1);
			positions.Add(position2);
			positions.Add(position3);
			// Same shape as Level, but tagged LevelingResults so a consumer can tell the outcome
			// from the request.
			WorkerData result = new WorkerData(HardwareActionType.LevelingResults, positions);
			return result;
		}
		public static WorkerData Move(WaterTankPosition position)
		{
			return new WorkerData(HardwareActionType.Move, position);
		}
		public static WorkerData MoveTable(ThreeDSTablePosition position, ThreeDWaterTankDevice.TableMoveFormat movementtype)
		{
			return new WorkerData(HardwareActionType.MoveTable, position, movementtype);
		}
		public static WorkerData MoveTable(ThreeDWaterTankDevice.TableMovementAxis axis, decimal decDistance_cm)
		{
			return new WorkerData(HardwareActionType.MoveTable, axis, decDistance_cm);
		}
		public static WorkerData MoveResults(WaterTankPosition position)
		{
			// Tagged Move, not a separate result type, so this message cannot be told apart from
			// the one Move builds.
			return new WorkerData(HardwareActionType.Move, position);
		}
		internal static WorkerData MoveTableResults(ThreeDSTablePosition position, ThreeDWaterTankDevice.TableMoveFormat movementtype)
		{
			// Internal, unlike the other factories, and built exactly as the absolute-position
			// MoveTable.
			return new WorkerData(HardwareActionType.MoveTable, position, movementtype);
		}
		public static WorkerData Scan(WaterTankPosition position, PCEMeasurementMode mode)
		{
			return new WorkerData(HardwareActionType.Scan, position, mode);
		}
		public static WorkerData ScanReadingsCollected(ReadingCollection readings)
		{
			// ScanReadingsCollected and ScanReadingsCompleted carry the same payload and differ
			// only in the action type.
			return new WorkerData(HardwareActionType.ScanReadingsCollected, readings);
		}
		public static WorkerData ScanReadingsCompleted(ReadingCollection readings)
		{
			return new WorkerData(HardwareActionType.ScanReadingsCompleted, readings);
		}
		public static WorkerData TimedReadingCollection(decimal decDuration)
		{
			// The duration is read back in seconds through DurationSeconds.
			return new WorkerData(HardwareActionType.TimedReading, decDuration);
		}
		public static WorkerData TimedReadingCollected(ReadingCollection readings)
		{
			return new WorkerData(HardwareActionType.TimedReadingCollected, readings);
		}
		public static WorkerData CollectPointMeasurement(PCEMeasurementMode mode)
		{
			return new WorkerData(HardwareActionType.CollectPointMeasurement, mode);
		}
		public static WorkerData SetVoltage(int iVoltage)
		{
			return new WorkerData(HardwareActionType.Voltage, iVoltage);
		}
		public static WorkerData VoltageStatus(float fVoltage)
		{
			return new WorkerData(HardwareActionType.VoltageStatus, fVoltage);
		}
		public static WorkerData Errors(ExceptionCollection errors)
		{
			return new WorkerData(HardwareActionType.Exceptions, errors);
		}
		public static WorkerData Errors(Exception ex)
		{
			// A single exception is wrapped in a new collection, so consumers always read
			// Exceptions as a collection whichever overload was used.
			ExceptionCollection exs = new ExceptionCollection();
			exs.Add(ex);
			return new WorkerData(HardwareActionType.Exceptions, exs);
		}
		[Obsolete("testing, shouldn't be called", true)]
		public static WorkerData Test()
		{
			// Obsolete as an error, so this cannot be called from compiled code.
			return new WorkerData(HardwareActionType.TestingMisc);
		}


		// Fields

		WaterTankPosition m_position;
		WaterTankPositionCollection m_positions;
		ThreeDSTablePosition m_tableposition;
		ThreeDWaterTankDevice.TableMovementAxis m_TableMovementAxis;
		ThreeDWaterTankDevice.TableMoveFormat m_TableMovementType;
		decimal m_decDistance_cm;
		HardwareActionType m_type;
		ReadingCollection m_readings;
		decimal m_decDurationSeconds;
		ExceptionCollection m_exceptions;
		float m_fVoltage;
		PCEMeasurementMode m_measurementmode;

		// Properties

		public HardwareActionType ActionType
		{
			// Decides which of the other properties hold meaningful values for this message.
			get { return m_type; }
		}
		public WaterTankPosition Position
		{
			get { return m_position; }
		}
		public ReadingCollection Readings
		{
			get { return m_readings; }
		}
		public decimal DurationSeconds
		{
			get { return m_decDurationSeconds; }
		}
		public WaterTankPositionCollection Positions
		{
			get { return m_positions; }
		}
		public float Voltage
		{
			get { return m_fVoltage; }
		}
		public ExceptionCollection Exceptions
		{
			get { return m_exceptions; }
		}
		public ThreeDWaterTankDevice.TableMoveFormat TableMovementType
		{
			get { return m_TableMovementType; }
		}
		public ThreeDSTablePosition TablePosition
		{
			get { return m_tableposition; }
		}
		public ThreeDWaterTankDevice.TableMovementAxis TableMovementAxis
		{
			get { return m_TableMovementAxis; }
		}
		public decimal MovementDistance_cm
		{
			get { return m_decDistance_cm; }
		}
		public PCEMeasurementMode PCEMeasurementMode
		{
			// Set only for Scan, CollectPointMeasurement and Move messages; otherwise it is the
			// enum's default value.
			get { return m_measurementmode; }
		}
	}
}
