using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Devices
{
	/// <summary>
	/// A position of the 1D water tank: depth only. The device record has the 3D layout (timer,
	/// two unused fields, depth), so the same byte positions are read.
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

		/// <summary>
		/// Depth in hundredths of a mm plus the device Z offset, as in the device record.
		/// </summary>
		internal int ZTimes100
		{
			get
			{
				return ((int)((this.Z_cm * 10) * 100)) + OneDSPosition.Offset.ZOffsetTimes100;
			}

			set
			{
				this.m_decDepth_mm = (decimal)(value - OneDSPosition.Offset.ZOffsetTimes100) / 100.0M;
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

		internal override void Copy(byte[] InData, bool ChangeEndian)
		{
			ByteConverterType Data;

			Data = new ByteConverterType();

			if (ChangeEndian)
			{
				Data.SetToDefault();
				Data.byte1 = InData[0 + 7];
				Data.byte2 = InData[0 + 6];
				Data.byte3 = InData[0 + 5];
				Data.byte4 = InData[0 + 4];
				this.m_decTimer = Data.uint1;

				Data.SetToDefault();
				Data.byte1 = InData[12 + 7];
				Data.byte2 = InData[12 + 6];
				Data.byte3 = InData[12 + 5];
				Data.byte4 = InData[12 + 4];
				this.ZTimes100 = Data.int1;
			}
			else
			{
				Data.SetToDefault();
				Data.byte1 = InData[0 + 4];
				Data.byte2 = InData[0 + 5];
				Data.byte3 = InData[0 + 6];
				Data.byte4 = InData[0 + 7];
				this.m_decTimer = Data.uint1;

				Data.SetToDefault();
				Data.byte1 = InData[12 + 4];
				Data.byte2 = InData[12 + 5];
				Data.byte3 = InData[12 + 6];
				Data.byte4 = InData[12 + 7];
				this.ZTimes100 = Data.int1;
			}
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
			int ulIndex, ulIndex2;
			byte[] Position;

			this.Update.Copy(InData, ChangeEndian, null);

			Position = new byte[24];

			ulIndex2 = 4;
			ulIndex = 78;
			while (ulIndex2 < 20)
			{
				Position[ulIndex2] = InData[ulIndex];
				ulIndex2++;
				ulIndex++;
			}

			this.Position.Copy(Position, ChangeEndian);

			ulIndex2 = 4;
			ulIndex = 94;
			while (ulIndex2 < 14)
			{
				Position[ulIndex2] = InData[ulIndex];
				ulIndex2++;
				ulIndex++;
			}

			this.Sensors.Copy(Position, ChangeEndian);
		}
	}
}
