using System;

namespace GalteTia.Device.Interface.Devices
{
	/// <summary>
	/// A position of the 1D water tank: depth only. The device record has the 3D layout (timer,
	/// two unused fields, depth).
	/// </summary>
	public class OneDSPosition : WaterTankPosition
	{
		private decimal m_decDepth_mm;
		public static PositionOffset Offset = new PositionOffset();
		public static OneDSPositionBoundary Boundary = new OneDSPositionBoundary();

		public OneDSPosition()
		{
			this.m_decDepth_mm = 0;
		}

		public OneDSPosition(decimal decZ_cm, bool bTruncate)
		{
			this.m_decDepth_mm = decZ_cm * 10;

			if (bTruncate)
			{
				this.Truncate();
			}
		}

		public decimal Z_cm
		{
			get
			{
				return this.m_decDepth_mm / 10.0M;
			}

			set
			{
				this.m_decDepth_mm = value * 10;
			}
		}

		public override string Header
		{
			get
			{
				return "Time 256uSec\tZ cm";
			}
		}

		public override string Text
		{
			get
			{
				string strLine;

				strLine = "";
				strLine += this.m_decTimer;
				strLine += "\t";
				strLine += this.Z_cm;

				return strLine;
			}
		}

		protected override int TimeStampUnits
		{
			get { return 256; }
		}

		protected override void Truncate()
		{
			if (this.Z_cm > OneDSPosition.Boundary.MaximumDepth)
			{
				this.Z_cm = OneDSPosition.Boundary.MaximumDepth;
			}
		}

		/// <summary>
		/// Only a Negative direction (target deeper than this one) is compensated, as for the 3D
		/// radius.
		/// </summary>
		internal override RelativeMovementDirection ApplyHysteresis(RelativeMovementDirection lastmovementdirection, ThreeDSPosition currentPosition)
		{
			RelativeMovementDirection movementdirection;

			movementdirection = RelativeMovementDirection.None;

			if (currentPosition.Z_cm > this.Z_cm)
			{
				movementdirection = RelativeMovementDirection.Negative;
			}
			else if (currentPosition.Z_cm < this.Z_cm)
			{
				movementdirection = RelativeMovementDirection.Positive;
			}

			if (movementdirection == RelativeMovementDirection.Negative)
			{
				m_decDepth_mm -= Math.Abs(OneDSPosition.Offset.HysteresisMinus);
			}

			return movementdirection;
		}

		internal override void ApplyHysteresis(RelativeMovementDirection lastmovementdirection)
		{
			switch (lastmovementdirection)
			{
				case RelativeMovementDirection.Negative:
					m_decDepth_mm += Math.Abs(OneDSPosition.Offset.HysteresisMinus);
					break;
			}
		}

		/// <summary>
		/// The record has the 3D layout, so ThreeDSPosition decodes it; the timer and the raw depth
		/// (hundredths of a mm plus the device Z offset) are taken from it, and this position's own Z
		/// offset is taken off the depth.
		/// </summary>
		internal override void Copy(byte[] InData, bool ChangeEndian)
		{
			ThreeDSPosition record;

			record = new ThreeDSPosition();
			record.Copy(InData, ChangeEndian);

			this.m_decTimer = record.Timer;
			this.m_decDepth_mm = (decimal)(record.ZTimes100 - OneDSPosition.Offset.ZOffsetTimes100) / 100.0M;
		}
	}

	/// <summary>
	/// One update of the 1D water tank: the 3DS record without the TPR field, 100 bytes of
	/// electrometer update (bytes 0-73), position (74-89) and sensors (90-99).
	/// </summary>
	public class OneDSUpdate : WaterTankUpdate
	{
		public const byte UpdateSize = 100;

		public OneDSUpdate(PCEMeasurementMode measurementmode)
			: base(measurementmode, ConnectedDeviceType.OneDS)
		{

		}

		public override WaterTankPosition Position
		{
			get
			{
				if (this.m_position == null)
				{
					this.m_position = new OneDSPosition();
				}

				return this.m_position;
			}
		}

		/// <summary>
		/// InData holds a 4-byte frame header and then the record, as ThreeDSUpdate.Copy expects.
		/// </summary>
		internal override void Copy(byte[] InData, bool ChangeEndian)
		{
			byte[] Position;

			this.Update.Copy(InData, ChangeEndian, null);

			// Position (record bytes 74-89) and then sensors (90-99) go into a scratch record from
			// index 4 on, where their decoders read, as in ThreeDSUpdate.Copy.
			Position = new byte[24];

			Array.Copy(InData, 78, Position, 4, 16);
			this.Position.Copy(Position, ChangeEndian);

			Array.Copy(InData, 94, Position, 4, 10);
			this.Sensors.Copy(Position, ChangeEndian);
		}
	}
}
