/*
 * Decodes fixed-layout binary update records from the water-tank scanner into timing, position and
 * sensor objects, and converts positions between Cartesian X/Y/depth and a polar form of signed
 * radius and angle. ThreeDSUpdate.Copy splits one record: the timer and update fields go to
 * PCEUpdate, bytes 78 to 93 are moved into a scratch buffer that ThreeDSPosition.Copy reads, and
 * bytes 94 to 103 go to the sensors. ThreeDSPosition keeps both coordinate forms, with two flags
 * marking which form is current, and its getters rebuild the stale form on demand. The static
 * Offset and Boundary objects and the static Speed setting are shared by every position, so
 * changing them alters all later conversions, clamping and hysteresis.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using GalteTia.Device.Interface.Common;

using FTDIDeviceType = FTD2XX_NET.FTDI.FT_DEVICE;

namespace GalteTia.Device.Interface.Devices
{
	/// <summary>
	/// Base for one decoded position sample. It holds the raw device timer and declares the
	/// decoding, clamping and hysteresis operations each device type supplies.
	/// </summary>
	public abstract class WaterTankPosition
	{
		public enum RelativeMovementDirection
		{
			None = 0,
			Positive = 1,
			Negative = 2
		}

		/// <summary>
		/// Equals the 16 position bytes that ThreeDSPosition.Copy reads, at buffer offsets 4 to 19:
		/// four 4-byte fields.
		/// </summary>
		internal const byte UpdateSize = 16;
		protected decimal m_decTimer;

		public abstract string Header
		{
			get;
		}

		/// <summary>
		/// Converts raw timer ticks to seconds, with each tick worth TimeStampUnits microseconds.
		/// For example, 1000 ticks at 256 units give 256000 µs, which is 0.256 s.
		/// </summary>
		public decimal TimerSeconds
		{
			get
			{
				return (this.m_decTimer * this.TimeStampUnits) * 0.000001M;
			}
		}

		internal decimal Timer
		{
			get
			{
				return this.m_decTimer;
			}
		}

		protected abstract int TimeStampUnits
		{
			get;
		}

		public abstract string Text
		{
			get;
		}

		/// <summary>
		/// Static, so a single speed setting applies to every position; ScaleHysteresisValue reads
		/// it to choose a scaling factor.
		/// </summary>
		internal static WaterTankDevice.MovementSpeed
			Speed
		{
			get;
			set;
		}

		protected WaterTankPosition()
		{

		}

		protected abstract void Truncate();
		internal abstract RelativeMovementDirection ApplyHysteresis(RelativeMovementDirection lastmovementdirection, ThreeDSPosition currentPosition);
		internal abstract void ApplyHysteresis(RelativeMovementDirection lastmovementdirection);
		internal abstract void Copy(byte[] InData, bool ChangeEndian);
	}

	/// <summary>
	/// Position of the 3D scanner. X/Y and angle/radius are two views of the same point, and depth
	/// is kept apart from both.
	/// </summary>
	public class ThreeDSPosition : WaterTankPosition
	{
		public enum InverseMovementType
		{
			Normal = 0,
			InverseAngle = 1,
			InverseRadius = 2,
			InverseAngleAndRadius = 3
		}

		/// <summary>
		/// Degrees per radian (180/π). It is used in both directions of the angle conversion.
		/// </summary>
		private const double m_dblConvertRadiansToDegreesFactor = 57.29577951308232;
		private InverseMovementType m_eRelativeMovement;
		/// <summary>
		/// The two flags mark which coordinate form is current. Every path that clears one of them
		/// leaves the other set, so CalculatePolarCoordinates and CalculateCartesianCoordinates can
		/// call each other's getters without recursing.
		/// </summary>
		private bool m_bCalculatedPolar;
		private bool m_bCalculatedCartesian;
		private decimal m_decX_mm;
		private decimal m_decY_mm;
		private decimal m_decDepth_mm;
		/// <summary>
		/// Stored relative to Offset.RadiusMm: the signed radius is Offset.RadiusMm minus this
		/// value. A value equal to the offset therefore means radius zero.
		/// </summary>
		private decimal m_decRadiusAbsolute_mm;
		/// <summary>
		/// Null only when the point is at X = Y = 0, where no angle exists.
		/// </summary>
		private double? m_dblAngle = null;
		public static PositionOffset Offset = new PositionOffset();
		public static ThreeDSPositionBoundary Boundary = new ThreeDSPositionBoundary();

		/// <summary>
		/// Starts at the origin with X/Y current. The first polar read yields a null angle and an
		/// absolute radius equal to Offset.RadiusMm.
		/// </summary>
		public ThreeDSPosition()
		{
			this.m_decX_mm = 0;
			this.m_decY_mm = 0;
			this.m_decDepth_mm = 0;
			this.m_bCalculatedPolar = false;
			this.m_bCalculatedCartesian = true;
		}

		/// <summary>
		/// Inputs are in cm and stored in mm. Truncate works in the polar form, so a truncated
		/// position switches to polar as its current form.
		/// </summary>
		public ThreeDSPosition(InverseMovementType movement, decimal decX_cm, decimal decY_cm, decimal decZ_cm, bool bTruncate)
		{
			this.m_eRelativeMovement = movement;
			this.m_decX_mm = decX_cm * 10;
			this.m_decY_mm = decY_cm * 10;
			this.m_decDepth_mm = decZ_cm * 10;
			this.m_bCalculatedPolar = false;
			this.m_bCalculatedCartesian = true;

			 if(bTruncate)
			 {
				this.Truncate();
			 }
		}

		/// <summary>
		/// The chained constructor has already truncated if asked. The extra radius is added
		/// afterwards, so the result is truncated a second time.
		/// </summary>
		public ThreeDSPosition(InverseMovementType movement, decimal decX_cm, decimal decY_cm, decimal decZ_cm, decimal decAdditionalScanRadius, bool bTruncate)
			: this(movement, decX_cm, decY_cm, decZ_cm, bTruncate)
		{
			this.AddAdditionalRadius(decAdditionalScanRadius);

			if (bTruncate)
			{
				this.Truncate();
			}

		}

		/// <summary>
		/// The signed radius is stored as Offset.RadiusMm minus the radius in mm. X/Y stay stale
		/// until first read. This form is always truncated.
		/// </summary>
		public ThreeDSPosition(decimal decRadius_cm, decimal decAngle, decimal decZ_cm)
		{
			this.m_eRelativeMovement = InverseMovementType.Normal;
			this.m_decRadiusAbsolute_mm = (decimal)ThreeDSPosition.Offset.RadiusMm - (decRadius_cm * 10);
			this.m_dblAngle = (double)decAngle;
			this.m_decDepth_mm = decZ_cm * 10;
			this.m_bCalculatedPolar = true;
			this.m_bCalculatedCartesian = false;

			 Truncate();
		}

		/// <summary>
		/// Reading rebuilds X/Y from the polar form when that form is current. Writing makes X/Y
		/// the current form, so the angle and radius are recomputed on the next read.
		/// </summary>
		public decimal X_cm
		{
			get
			{
				CalculateCartesianCoordinates();

				return this.m_decX_mm / 10.0M;
			}

			set
			{
				this.m_decX_mm = value * 10;

				this.m_bCalculatedPolar = false;
				this.m_bCalculatedCartesian = true;
			}
		}

		public decimal Y_cm
		{
			get
			{
				CalculateCartesianCoordinates();

				return this.m_decY_mm / 10.0M;
			}

			set
			{
				this.m_decY_mm = value * 10;

				this.m_bCalculatedPolar = false;
				this.m_bCalculatedCartesian = true;
			}
		}

		/// <summary>
		/// Depth is not part of either coordinate form, so setting it leaves both flags alone.
		/// </summary>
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
		/// Adds the shared depth offset. For example, a depth of 100 mm with DepthMm of 20 gives 12
		/// cm.
		/// </summary>
		public decimal ZAbsolute_cm
		{
			get
			{
				return (this.m_decDepth_mm + (decimal)ThreeDSPosition.Offset.DepthMm) / 10;
			}

			set
			{
				this.m_decDepth_mm = (value * 10) - (decimal)ThreeDSPosition.Offset.DepthMm;
			}
		}

		/// <summary>
		/// The device encoding of the absolute radius, in hundredths of a mm. For example, 123.45
		/// mm gives 12345; the int cast drops any further fraction.
		/// </summary>
		internal int RadiusTimes100
		{
			get
			{
				CalculatePolarCoordinates();
				return (int)(this.m_decRadiusAbsolute_mm * 100);
			}

			set
			{
				this.m_decRadiusAbsolute_mm = (decimal)value / 100.0M;

				this.m_bCalculatedPolar = true;
				this.m_bCalculatedCartesian = false;
			}
		}

		public decimal RadiusAbsolute_cm
		{
			get
			{
				CalculatePolarCoordinates();

				return this.m_decRadiusAbsolute_mm / 10M;
			}
		}

		public decimal Radius_cm
		{
			get
			{
				CalculatePolarCoordinates();

				return ((decimal)ThreeDSPosition.Offset.RadiusMm - this.m_decRadiusAbsolute_mm) / 10M;
			}

			set
			{
				// Like the other polar setters, this one marks the polar values as the source of
				// truth; X and Y are recomputed from the new radius on the next read.
				this.CalculatePolarCoordinates();
				// For example, with Offset.RadiusMm of 500 and a value of 10 cm, the stored
				// absolute radius is 400 mm.
				this.m_decRadiusAbsolute_mm = (decimal)ThreeDSPosition.Offset.RadiusMm - (value * 10);

				this.m_bCalculatedPolar = true;
				this.m_bCalculatedCartesian = false;
			}
		}

		/// <summary>
		/// Device encoding of the angle: hundredths of a degree plus the shared angle offset. It is
		/// null at the origin, and assigning null leaves the angle null through lifted arithmetic.
		/// With AngleOffsetTimes100 of 100, an angle of 45.5 gives 4650.
		/// </summary>
		internal int? DegreesTimes100
		{
			get
			{
				CalculatePolarCoordinates();

				if (!this.m_dblAngle.HasValue)
				{
					return null;
				}

				return (int?)(this.m_dblAngle.Value * 100) + ThreeDSPosition.Offset.AngleOffsetTimes100;
			}

			set
			{
				this.m_dblAngle = ((value - ThreeDSPosition.Offset.AngleOffsetTimes100) / 100.0d);

				this.m_bCalculatedPolar = true;
				this.m_bCalculatedCartesian = false;
			}
		}

		/// <summary>
		/// Depth in hundredths of a mm plus the shared Z offset. The setter strips the offset and
		/// divides by 100, which gives mm directly.
		/// </summary>
		internal int ZTimes100
		{
			get
			{
				return ((int)((this.Z_cm * 10) * 100)) + ThreeDSPosition.Offset.ZOffsetTimes100;
			}

			set
			{
				this.m_decDepth_mm = (decimal)(value - ThreeDSPosition.Offset.ZOffsetTimes100) / 100.0M;
			}
		}

		/// <summary>
		/// Returns 0 at the origin, where the stored angle is null.
		/// </summary>
		public double Angle
		{
			get
			{
				this.CalculatePolarCoordinates();

				if (this.m_dblAngle.HasValue)
				{
					return this.m_dblAngle.Value;
				}

				return 0;
			}
		}

		public override string Header
		{
			get
			{
				return "Time 256uSec\tX cm\tY cm\tZ cm";
			}
		}

		/// <summary>
		/// Writes the raw timer ticks rather than seconds, to match the "Time 256uSec" column in
		/// Header.
		/// </summary>
		public override string Text
		{
			get
			{
				string strLine;


				strLine = "";
				strLine += this.m_decTimer;
				strLine += "\t";
				strLine += this.X_cm;
				strLine += "\t";
				strLine += this.Y_cm;
				strLine += "\t";
				strLine += this.Z_cm;

				return strLine;
			}
		}

		internal InverseMovementType RelativeMovementType
		{
			get
			{
				return this.m_eRelativeMovement;
			}
		}

		protected override int TimeStampUnits
		{
			get { return 256; }
		}

		/// <summary>
		/// Compares only X, Y and Z, each rounded to 2 decimal places in cm. obj must be a
		/// ThreeDSPosition, because any other type fails at the cast.
		/// </summary>
		public override bool Equals(object obj)
		{
			Boolean bReturn;

			bReturn = false;

			ThreeDSPosition posData = (ThreeDSPosition)obj;

			bReturn = Math.Round(this.X_cm, 2) == Math.Round(posData.X_cm, 2) &&
					  Math.Round(this.Y_cm, 2) == Math.Round(posData.Y_cm, 2) &&
					  Math.Round(this.Z_cm, 2) == Math.Round(posData.Z_cm, 2);

			return bReturn;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}",
								 Convert.ToString(Math.Round(X_cm, 2)),
								 Convert.ToString(Math.Round(Y_cm, 2)),
								 Convert.ToString(Math.Round(Z_cm, 2)));
		}

		/// <summary>
		/// Steps this position's absolute radius by decInterval_cm toward the destination, takes
		/// the destination's angle, and never passes the destination's radius. GetMovementDirection
		/// runs first so both polar forms are current before the angle setter changes the flags.
		/// Example: from 30 cm toward 32 cm with an interval of 5, the direction is Negative, the
		/// interval becomes -5, 35 exceeds 32, and the radius is set to 32. With an interval of 0.5
		/// the radius becomes 30.5.
		/// </summary>
		public void Add(ThreeDSPosition destination, decimal decInterval_cm)
		{
			RelativeMovementDirection relativeMovement;
			Boolean bRadiusBounded;

			relativeMovement = this.GetMovementDirection(destination);
			bRadiusBounded = false;

			if (!this.Equals(destination))
			{
				// This setter marks the polar form as current. The direct writes to
				// m_decRadiusAbsolute_mm below are then kept, and X/Y are rebuilt from them.
				this.DegreesTimes100 = destination.DegreesTimes100;

				if (relativeMovement == RelativeMovementDirection.Negative)
				{
					decInterval_cm = decInterval_cm * -1;

					bRadiusBounded = (this.RadiusAbsolute_cm - decInterval_cm) > destination.RadiusAbsolute_cm;
				}
				else
				{
					bRadiusBounded = (this.RadiusAbsolute_cm - decInterval_cm) < destination.RadiusAbsolute_cm;
				}

				if (!bRadiusBounded)
				{
					this.m_decRadiusAbsolute_mm = ((this.RadiusAbsolute_cm - decInterval_cm) * 10);
				}
				else
				{
					this.m_decRadiusAbsolute_mm = (destination.RadiusAbsolute_cm * 10);
				}
			}
		}

		/// <summary>
		/// Grows the size of the signed radius by decAdditionalRadius cm on whichever side of the
		/// centre the point lies. An absolute value above the offset means a negative radius, so
		/// adding makes it more negative; otherwise subtracting makes it larger. A point exactly at
		/// the centre moves to the positive side.
		/// </summary>
		internal void AddAdditionalRadius(decimal decAdditionalRadius)
		{
			this.CalculatePolarCoordinates();

			if (this.m_decRadiusAbsolute_mm > (decimal)ThreeDSPosition.Offset.RadiusMm)
			{
				this.m_decRadiusAbsolute_mm = this.m_decRadiusAbsolute_mm + (decAdditionalRadius * 10);
			}
			else
			{
				this.m_decRadiusAbsolute_mm = this.m_decRadiusAbsolute_mm - (decAdditionalRadius * 10);
			}

			this.m_bCalculatedCartesian = false;
			this.m_bCalculatedPolar = true;
		}

		/// <summary>
		/// Clamps the angle and depth to their upper boundaries and the absolute radius to the
		/// range 0 up to MaximumDiameter. A radius above the maximum is replaced with a fixed 50
		/// cm. The angle and depth have no lower clamp. The polar form becomes current, so X/Y are
		/// rebuilt from the clamped values.
		/// </summary>
		protected override void Truncate()
		{
			decimal decThreeDSDepth;
			double dblThreeDSAngle;
			decimal decThreeDSDiameter;

			this.CalculatePolarCoordinates();

			this.m_bCalculatedCartesian = false;
			this.m_bCalculatedPolar = true;

			decThreeDSDepth = ThreeDSPosition.Boundary.MaximumDepth;
			dblThreeDSAngle = (double)ThreeDSPosition.Boundary.MaximumAngle;
			decThreeDSDiameter = ThreeDSPosition.Boundary.MaximumDiameter;

			if (this.Angle > dblThreeDSAngle)
			{
				this.m_dblAngle = dblThreeDSAngle;
			}

			if (this.RadiusAbsolute_cm > decThreeDSDiameter)
			{
				this.m_decRadiusAbsolute_mm = 50 * 10;
			}

			if (this.RadiusAbsolute_cm < 0.0M)
			{
				this.m_decRadiusAbsolute_mm = 0;
			}

			if (this.Z_cm > decThreeDSDepth)
			{
				this.Z_cm = decThreeDSDepth;
			}
		}

		/// <summary>
		/// Compares absolute radii only. The result is Negative when posCurrent's absolute radius
		/// is larger, Positive when it is smaller, and None when they are equal.
		/// </summary>
		internal RelativeMovementDirection GetMovementDirection(ThreeDSPosition posCurrent)
		{
			RelativeMovementDirection direction;

			direction = RelativeMovementDirection.None;

			if (posCurrent.RadiusAbsolute_cm > this.RadiusAbsolute_cm)
			{
				direction = RelativeMovementDirection.Negative;
			}
			else if (posCurrent.RadiusAbsolute_cm < this.RadiusAbsolute_cm)
			{
				direction = RelativeMovementDirection.Positive;
			}

			 return direction;
		}

		/// <summary>
		/// Adjusts only when currentPosition has the larger absolute radius: the scaled hysteresis
		/// is subtracted from this position's absolute radius. In every other case the position is
		/// unchanged. The computed direction is returned.
		/// </summary>
		internal override RelativeMovementDirection ApplyHysteresis(RelativeMovementDirection lastmovementdirection, ThreeDSPosition currentPosition)
		{
			RelativeMovementDirection movementdirection;

			movementdirection = GetMovementDirection(currentPosition);

			if (movementdirection == RelativeMovementDirection.Negative)
			{
				if (movementdirection == RelativeMovementDirection.None)
				{
					movementdirection = lastmovementdirection;
				}

				// Makes the radius current before it is adjusted, then marks X/Y stale so they
				// reflect the adjustment.
				this.CalculatePolarCoordinates();
				m_bCalculatedCartesian = false;

				switch (movementdirection)
				{
					case RelativeMovementDirection.Negative:
						m_decRadiusAbsolute_mm -= ScaleHysteresisValue();
						break;
				}
			}

			return movementdirection;
		}

		/// <summary>
		/// Adds the scaled hysteresis back when the last direction was Negative, which reverses the
		/// subtraction in the overload above. Any other direction makes no change.
		/// </summary>
		internal override void ApplyHysteresis(RelativeMovementDirection lastmovementdirection)
		{
			this.CalculatePolarCoordinates();
			m_bCalculatedCartesian = false;

			switch (lastmovementdirection)
			{
				case RelativeMovementDirection.Negative:
					m_decRadiusAbsolute_mm += ScaleHysteresisValue();
					break;
			}
		}

		/// <summary>
		/// Result in mm, since callers apply it to the mm radius. For an unlisted speed it returns
		/// HysteresisMinus with its sign. Otherwise it returns the magnitude times that speed's
		/// factor; for Medium the magnitude of the whole product is taken. Example: HysteresisMinus
		/// of -0.5 with a Slow factor of 2 gives 1.0.
		/// </summary>
		private decimal ScaleHysteresisValue()
		{
			decimal decRadius;

			decRadius = ThreeDSPosition.Offset.HysteresisMinus;

			switch (WaterTankPosition.Speed)
			{
				case WaterTankDevice.MovementSpeed.SuperSlow:
					decRadius = (Math.Abs(ThreeDSPosition.Offset.HysteresisMinus) * ThreeDSPosition.Offset.HysteresisScalingSuperSlow);
					break;

				case WaterTankDevice.MovementSpeed.Slow:
					decRadius = Math.Abs(ThreeDSPosition.Offset.HysteresisMinus) * ThreeDSPosition.Offset.HysteresisScalingSlow;
					break;

				case WaterTankDevice.MovementSpeed.Medium:
					decRadius = Math.Abs(ThreeDSPosition.Offset.HysteresisMinus * ThreeDSPosition.Offset.HysteresisScalingMedium);
					break;

				case WaterTankDevice.MovementSpeed.Fast:
					decRadius = Math.Abs(ThreeDSPosition.Offset.HysteresisMinus) * ThreeDSPosition.Offset.HysteresisScalingFast;
					break;
			}

			return decRadius;
		}

		internal override void Copy(byte[] InData, bool ChangeEndian)
		{
			Copy(InData, ChangeEndian, 0);
		}

		/// <summary>
		/// Reads four 4-byte fields at buffer offsets 4, 8, 12 and 16: the unsigned timer (plus
		/// decTimerOffset ticks), the radius ×100, the degrees ×100 and Z ×100. ChangeEndian
		/// reverses the byte order inside each field. The radius and degree setters make the polar
		/// form current, so X/Y are derived afterwards.
		/// </summary>
		internal void Copy(byte[] InData, bool ChangeEndian, decimal decTimerOffset)
		{
			ByteConverterType Data;

			Data = new ByteConverterType();

			if (ChangeEndian)
			{
				Data.SetToDefault();
				Data.byte1 = InData[0+7];
				Data.byte2 = InData[0+6];
				Data.byte3 = InData[0+5];
				Data.byte4 = InData[0+4];
				this.m_decTimer = Data.uint1+ decTimerOffset;

				Data.SetToDefault();
				Data.byte1 = InData[4+7];
				Data.byte2 = InData[4+6];
				Data.byte3 = InData[4+5];
				Data.byte4 = InData[4+4];
				
				this.RadiusTimes100 = Data.int1;
				
				Data.SetToDefault();
				Data.byte1 = InData[8+7];
				Data.byte2 = InData[8+6];
				Data.byte3 = InData[8+5];
				Data.byte4 = InData[8+4];
				this.DegreesTimes100 = Data.int1;

				Data.SetToDefault();
				Data.byte1 = InData[12+7];
				Data.byte2 = InData[12+6];
				Data.byte3 = InData[12+5];
				Data.byte4 = InData[12+4];
				this.ZTimes100 = Data.int1;
			}
			else
			{
				Data.SetToDefault();
				Data.byte1 = InData[0+4];
				Data.byte2 = InData[0+5];
				Data.byte3 = InData[0+6];
				Data.byte4 = InData[0+7];
				this.m_decTimer = Data.uint1 + decTimerOffset;

				Data.SetToDefault();
				Data.byte1 = InData[4+4];
				Data.byte2 = InData[4+5];
				Data.byte3 = InData[4+6];
				Data.byte4 = InData[4+7];
				this.RadiusTimes100 = Data.int1;

				Data.SetToDefault();
				Data.byte1 = InData[8+4];
				Data.byte2 = InData[8+5];
				Data.byte3 = InData[8+6];
				Data.byte4 = InData[8+7];
				this.DegreesTimes100 = Data.int1;

				Data.SetToDefault();
				Data.byte1 = InData[12 + 4];
				Data.byte2 = InData[12 + 5];
				Data.byte3 = InData[12 + 6];
				Data.byte4 = InData[12 + 7];
				
				this.ZTimes100 = Data.int1;
			}
		}

		/// <summary>
		/// Runs only when the polar form is stale, under a lock on the instance. The angle comes
		/// from atan2 in degrees, rounded to 2 places and folded into the range 0 to 180. The
		/// distance is then signed by quadrant so the folded angle still points at the right place.
		/// Example: X=0, Y=-10 mm gives atan2 of -90, folded to 90°. Because Y&lt;0, the absolute
		/// radius becomes the offset plus 10, which is a radius of -10 mm; converting back gives Y
		/// = -10·sin 90° = -10.
		/// </summary>
		private void CalculatePolarCoordinates()
		{
			double dblAngle;
			double dblRadius;

			dblAngle = 0;
			dblRadius = 0;

			if (!this.m_bCalculatedPolar)
			{
				lock (this)
				{
					// The origin has no angle, so the radius is set to zero (absolute value equal
					// to the offset) and the angle is left null.
					if ((0.0M == this.X_cm) && (0.0M == this.Y_cm))
					{
						this.m_dblAngle = null;
						this.m_decRadiusAbsolute_mm = (decimal)ThreeDSPosition.Offset.RadiusMm;
					}
					else
					{
						// Calculate angle
						if (0.0M == this.Y_cm)
						{
							dblAngle = 0;
						}
						else
						{
							dblAngle = Math.Round((Math.Atan2((double)this.m_decY_mm, (double)this.m_decX_mm) * ThreeDSPosition.m_dblConvertRadiansToDegreesFactor), 2);
						}

						if (dblAngle < 0)
						{
							dblAngle = dblAngle + 180.0d;
						}
						else if (dblAngle >= 180)
						{
							dblAngle = dblAngle - 180.0d;
						}

						dblRadius = Math.Round(Math.Sqrt(Math.Pow((double)this.m_decX_mm, 2) + Math.Pow((double)this.m_decY_mm, 2)), 2);

						// Points on the upper half, together with the positive X axis, get a
						// positive radius (the offset minus the distance). The lower half and the
						// negative X axis get a negative radius.
						if (this.X_cm >= 0.0M)
						{
							if (this.Y_cm >= 0.0M)
							{
								dblRadius = ThreeDSPosition.Offset.RadiusMm - dblRadius;
							}
							else
							{
								dblRadius = ThreeDSPosition.Offset.RadiusMm + dblRadius;
							}
						}
						else
						{
							if (this.Y_cm > 0.0M)
							{
								dblRadius = ThreeDSPosition.Offset.RadiusMm - dblRadius;
							}
							else
							{
								dblRadius = ThreeDSPosition.Offset.RadiusMm + dblRadius;
							}
						}

						// InverseAngle turns the angle by 180° and mirrors the radius about the
						// offset, which flips its sign. InverseRadius only mirrors.
						// InverseAngleAndRadius only turns the angle. Angles can exceed 180 after
						// this step.
						if (this.m_eRelativeMovement == InverseMovementType.InverseAngle)
						{
							dblAngle += 180.0d;

							dblRadius = (ThreeDSPosition.Offset.RadiusMm * 2) - dblRadius;
						}
						else if (this.m_eRelativeMovement == InverseMovementType.InverseRadius)
						{
							dblRadius = (ThreeDSPosition.Offset.RadiusMm * 2) - dblRadius;
						}
						else if (this.m_eRelativeMovement == InverseMovementType.InverseAngleAndRadius)
						{
							dblAngle += 180.0d;
						}

						this.m_dblAngle = dblAngle;
						this.m_decRadiusAbsolute_mm = (decimal)dblRadius;
					}

					this.m_bCalculatedPolar = true;
				}
			}
		}

		/// <summary>
		/// Projects the signed radius (Radius_cm, not the absolute value) onto the angle, rounding
		/// X and Y to 2 decimal places in mm. A null angle gives the origin.
		/// </summary>
		private void CalculateCartesianCoordinates()
		{
			if (!this.m_bCalculatedCartesian)
			{
				lock (this)
				{
					if (this.m_dblAngle.HasValue)
					{
						this.m_decX_mm = Math.Round((this.Radius_cm * 10) * (decimal)Math.Cos(this.m_dblAngle.Value / ThreeDSPosition.m_dblConvertRadiansToDegreesFactor), 2);
						this.m_decY_mm = Math.Round((this.Radius_cm * 10) * (decimal)Math.Sin(this.m_dblAngle.Value / ThreeDSPosition.m_dblConvertRadiansToDegreesFactor), 2);
					}
					else
					{
						this.m_decX_mm = 0;
						this.m_decY_mm = 0;
					}

					this.m_bCalculatedCartesian = true;
				}
			}
		}
	}

	/// <summary>
	/// Table position with X, Y and two Z axes, decoded from four signed 4-byte fields at buffer
	/// offsets 4 to 19. Each field is in hundredths of a mm.
	/// </summary>
	public class ThreeDSTablePosition
	{
		public enum RelativeMovementDirection
		{
			None = 0,
			Positive = 1,
			Negative = 2
		}

		private decimal m_decX_mm;
		private decimal m_decY_mm;
		private decimal m_decZ1_mm;
		private decimal m_decZ2_mm;
		public static PositionOffset Offset = new PositionOffset();

		internal void Copy(byte[] InData, bool ChangeEndian)
		{
			ByteConverterType Data;

			Data = new ByteConverterType();

			if (ChangeEndian)
			{
				Data.SetToDefault();
				Data.byte1 = InData[7];
				Data.byte2 = InData[6];
				Data.byte3 = InData[5];
				Data.byte4 = InData[4];
				// For example, a raw value of 12345 becomes 123.45 mm, which X_cm reports as
				// 12.345.
				this.m_decX_mm = (decimal)Data.int1 / 100.0M;

				Data.SetToDefault();
				Data.byte1 = InData[11];
				Data.byte2 = InData[10];
				Data.byte3 = InData[9];
				Data.byte4 = InData[8];
				this.m_decY_mm = (decimal)Data.int1 / 100.0M;

				Data.SetToDefault();
				Data.byte1 = InData[15];
				Data.byte2 = InData[14];
				Data.byte3 = InData[13];
				Data.byte4 = InData[12];
				this.m_decZ1_mm = (decimal)Data.int1 / 100.0M;

				Data.SetToDefault();
				Data.byte1 = InData[19];
				Data.byte2 = InData[18];
				Data.byte3 = InData[17];
				Data.byte4 = InData[16];
				this.m_decZ2_mm = (decimal)Data.int1 / 100.0M;
			}
			else
			{
				Data.SetToDefault();
				Data.byte1 = InData[4];
				Data.byte2 = InData[5];
				Data.byte3 = InData[6];
				Data.byte4 = InData[7];
				this.m_decX_mm = (decimal)Data.int1 / 100.0M;

				Data.SetToDefault();
				Data.byte1 = InData[8];
				Data.byte2 = InData[9];
				Data.byte3 = InData[10];
				Data.byte4 = InData[11];
				this.m_decY_mm = (decimal)Data.int1 / 100.0M;

				Data.SetToDefault();
				Data.byte1 = InData[12];
				Data.byte2 = InData[13];
				Data.byte3 = InData[14];
				Data.byte4 = InData[15];
				this.m_decZ1_mm = (decimal)Data.int1 / 100.0M;

				Data.SetToDefault();
				Data.byte1 = InData[16];
				Data.byte2 = InData[17];
				Data.byte3 = InData[18];
				Data.byte4 = InData[19];
				this.m_decZ2_mm = (decimal)Data.int1 / 100.0M;
			}
		}

		public decimal X_cm
		{
			get
			{
				return this.m_decX_mm / 10M;
			}

			set
			{
				this.m_decX_mm = value * 10;
			}
		}

		public decimal Y_cm
		{
			get
			{
				return this.m_decY_mm / 10.0M;
			}

			set
			{
				this.m_decY_mm = value * 10;
			}
		}

		public decimal Z1_cm
		{
			get
			{
				return this.m_decZ1_mm / 10.0M;
			}

			set
			{
				this.m_decZ1_mm = value * 10;
			}
		}

		public decimal Z2_cm
		{
			get
			{
				return this.m_decZ2_mm / 10.0M;
			}

			set
			{
				this.m_decZ2_mm = value * 10;
			}
		}

		public ThreeDSTablePosition()
		{

		}
	}

	/// <summary>
	/// One decoded record. The Update and Sensors parts are created lazily, and Position is
	/// supplied by the subclass. Parent and Sequence locate the previous record for
	/// CalculateDeltaTime.
	/// </summary>
	public abstract class WaterTankUpdate
	{
		protected ReadingCollection m_readings;
		protected int m_iSequence;
		protected decimal m_decDeltaPrevious;
		protected PCEUpdate m_update;
		protected WaterTankPosition m_position;
		protected SensorInfoType m_sensors;

		public long DeviceElapsedMilliseconds { get; set; }

		public int BatchId { get; set; }
		public double CH0SpikeDecay { get; set; }
		public double CH1SpikeDecay { get; set; }

		public double CH0SwitchVoltage { get; set; }
		public double CH1SwitchVoltage { get; set; }

		public double CH0SpikeCorrection { get; set; }
		public double CH1SpikeCorrection { get; set; }

		public ConnectedDeviceType DeviceType
		{
			get;
			internal set;
		}

		/// <summary>
		/// The constructor reads this property, so the update object always exists once
		/// construction completes.
		/// </summary>
		public PCEUpdate Update
		{
			get
			{
				if (this.m_update == null)
				{
					this.m_update = new PCEUpdate();
				}

				return this.m_update;
			}
		}

		public abstract WaterTankPosition Position
		{
			get;
		}

		public SensorInfoType Sensors
		{
			get
			{
				if (this.m_sensors == null)
				{
					this.m_sensors = new SensorInfoType();
				}

				return this.m_sensors;
			}
		}

		public decimal DeltaPrevious
		{
			get
			{
				return this.m_decDeltaPrevious;
			}

			set
			{
				this.m_decDeltaPrevious = value;
			}
		}

		/// <summary>
		/// Header and Text join the same three parts in the same order, so their tab-separated
		/// columns line up.
		/// </summary>
		public string Header
		{
			get
			{
				string strLine;

				strLine = "";
				strLine += this.Update.Header;
				strLine += "\t";
				strLine += this.Position.Header;
				strLine += "\t";
				strLine += this.Sensors.GetHeader();

				return strLine;
			}
		}

		public string Text
		{
			get
			{
				string strLine;

				strLine = "";
				strLine += this.Update.Text;
				strLine += "\t";
				strLine += this.Position.Text;
				strLine += "\t";
				strLine += this.Sensors.GetText();

				return strLine;
			}
		}

		public int Sequence
		{
			get
			{
				return this.m_iSequence;
			}

			internal set
			{
				this.m_iSequence = value;
			}
		}

		public Boolean ChannelZeroBucketChargeChanged
		{
			get;
			internal set;
		}

		public Boolean ChannelOneBucketChargeChanged
		{
			get;
			internal set;
		}

		internal ReadingCollection Parent
		{
			get
			{
				return this.m_readings;
			}

			set
			{
				this.m_readings = value;
			}
		}

		internal Boolean IsCopied
		{
			get;
			set;
		}

		public WaterTankUpdate(PCEMeasurementMode measurementmode, ConnectedDeviceType devicetype)
		{
			this.DeviceType = devicetype;
			this.Update.MeasurementMode = measurementmode;
		}

		/// <summary>
		/// Requires Parent to be set. The previous record is found by Sequence. When there is none,
		/// DeltaPrevious keeps its old value, which is 0 for a new record. Example: timers of 2.5 s
		/// and 2.3 s give 0.2.
		/// </summary>
		internal virtual void CalculateDeltaTime()
		{
			decimal decTime;
			WaterTankUpdate ancestor;

			decTime = 0;

			ancestor = this.Parent.GetPrevious(this.Sequence);

			if (ancestor != null)
			{
				decTime = this.Update.PCETimerSeconds - ancestor.Update.PCETimerSeconds;

				this.DeltaPrevious = decTime;
			}
		}

		internal abstract void Copy(byte[] InData, bool ChangeEndian);
	}

	public class ThreeDSUpdate : WaterTankUpdate
	{
		private uint m_uiUltraSonicSensor;

		/// <summary>
		/// Static, so it changes the record size and parsing for every ThreeDSUpdate. UpdateSize is
		/// 100 bytes, or 104 when the flag is set.
		/// </summary>
		public static Boolean IncludeTPRDataInUpdate { get; internal set; }

		public static byte UpdateSize
		{
			get
			{
				var Size = (byte) (100);

				if (IncludeTPRDataInUpdate)
				{
					Size += 4;
				}

				return Size;
			}
		}

		public ThreeDSUpdate(PCEMeasurementMode measurementmode)
			: base(measurementmode, ConnectedDeviceType.ThreeDS)
		{

		}

		public override WaterTankPosition Position
		{
			get
			{
				if (this.m_position == null)
				{
					this.m_position = new ThreeDSPosition();
				}

				return this.m_position;
			}
		}

		public uint UltraSonicSensor
		{
			get
			{
				return this.m_uiUltraSonicSensor;
			}
		}

		internal override void Copy(byte[] InData, bool ChangeEndian)
		{
			Copy(InData, ChangeEndian, null);
		}

		/// <summary>
		/// When readingoffset is given, its update is passed to PCEUpdate.Copy and its raw position
		/// timer is added to this record's timer; when null, no offset applies. The scratch buffer
		/// puts the fields at offsets 4 and up, because that is where ThreeDSPosition.Copy and
		/// Sensors.Copy read.
		/// </summary>
		internal void Copy(byte[] InData, bool ChangeEndian, ThreeDSUpdate readingoffset)
		{
			int ulIndex, ulIndex2;
			byte[] Position;

			this.Update.Copy(InData, ChangeEndian, (readingoffset == null) ? null : readingoffset.Update);
			
			Position = new byte[24];

			ulIndex2 = 4;
			// Bytes 78 to 93 of the record fill buffer offsets 4 to 19, which are the four
			// position fields.
			ulIndex = 78;
			while (ulIndex2 < 20)
			{
				Position[ulIndex2] = InData[ulIndex];
				ulIndex2++;
				ulIndex++;
			}

			((ThreeDSPosition)this.Position).Copy(Position, ChangeEndian, (readingoffset == null) ? 0 : readingoffset.Position.Timer);

			ulIndex2 = 4;
			// Bytes 94 to 103 then overwrite buffer offsets 4 to 13 for the sensor block. Offsets
			// 14 to 19 still hold position bytes.
			ulIndex = 94;
			while (ulIndex2 < 14)
			{
				Position[ulIndex2] = InData[ulIndex];
				ulIndex2++;
				ulIndex++;
			}

			this.Sensors.Copy(Position, ChangeEndian);
			
			// The extra four bytes at 100 to 103 (in either byte order) are
			// read only when the update size was grown by 4, so a 100-byte record is never indexed
			// past its end.
			if (IncludeTPRDataInUpdate)
			{
				ByteConverterType Data= new ByteConverterType();

				if (ChangeEndian)
				{
					Data.SetToDefault();
					Data.byte1 = InData[103];
					Data.byte2 = InData[102];
					Data.byte3 = InData[101];
					Data.byte4 = InData[100];
					this.m_uiUltraSonicSensor = Data.uint1;
				}
				else
				{
					Data.SetToDefault();
					Data.byte1 = InData[100];
					Data.byte2 = InData[101];
					Data.byte3 = InData[102];
					Data.byte4 = InData[103];
					this.m_uiUltraSonicSensor = Data.uint1;
				}
			}
		}
	}

	/// <summary>
	/// Four 16-bit sensor readings taken from buffer offsets 4 to 11. ChangeEndian swaps the two
	/// bytes of each reading.
	/// </summary>
	public class ThreeDSSensor
	{
		private ushort m_ushortUltraSonic;
		private ushort m_ushortElectronicsInBeam;
		private ushort m_ushortCurrentLiftTableMotor1;
		private ushort m_ushortCurrentLiftTableMotor2;

		internal void Copy(byte[] InData, bool ChangeEndian)
		{
			ByteConverterType Data= new ByteConverterType();

			if (ChangeEndian)
			{
				Data.SetToDefault();
				Data.byte1 = InData[5];
				Data.byte2 = InData[4];
				m_ushortUltraSonic = Data.ushort1;

				Data.SetToDefault();
				Data.byte1 = InData[7];
				Data.byte2 = InData[6];
				m_ushortElectronicsInBeam = Data.ushort1;

				Data.SetToDefault();
				Data.byte1 = InData[9];
				Data.byte2 = InData[8];
				m_ushortCurrentLiftTableMotor1 = Data.ushort1;

				Data.SetToDefault();
				Data.byte1 = InData[11];
				Data.byte2 = InData[10];
				m_ushortCurrentLiftTableMotor2 = Data.ushort1;
			}
			else
			{
				Data.SetToDefault();
				Data.byte1 = InData[4];
				Data.byte2 = InData[5];
				m_ushortUltraSonic = Data.ushort1;

				Data.SetToDefault();
				Data.byte1 = InData[6];
				Data.byte2 = InData[7];
				m_ushortElectronicsInBeam = Data.ushort1;

				Data.SetToDefault();
				Data.byte1 = InData[8];
				Data.byte2 = InData[9];
				m_ushortCurrentLiftTableMotor1 = Data.ushort1;

				Data.SetToDefault();
				Data.byte1 = InData[10];
				Data.byte2 = InData[11];
				m_ushortCurrentLiftTableMotor2 = Data.ushort1;
			}
		}

		public ushort UltraSonic
		{
			get
			{
				return this.m_ushortUltraSonic;
			}
		}

		public ushort ElectronicsInBeam
		{
			get
			{
				return this.m_ushortElectronicsInBeam;
			}
		}

		public ushort LiftTableMotor1Current
		{
			get
			{
				return this.m_ushortCurrentLiftTableMotor1;
			}
		}

		public ushort LiftTableMotor2Current
		{
			get
			{
				return this.m_ushortCurrentLiftTableMotor2;
			}
		}
	}

	/// <summary>
	/// This Add hides List.Add rather than overriding it. Adds made through a
	/// List&lt;ConnectedFTDIDevice&gt; reference, or through AddRange or Insert, do not set the
	/// back-reference.
	/// </summary>
	public class ConnectedDeviceCollection : List<ConnectedFTDIDevice>
	{
		public void Add(ConnectedFTDIDevice Device)
		{
			base.Add(Device);
			Device.Parent = this;
		}
	}

	/// <summary>
	/// One entry from the FTD2XX_NET device list, holding its handle, identifiers and device type.
	/// Parent is set by ConnectedDeviceCollection.Add.
	/// </summary>
	public class ConnectedFTDIDevice
	{
		private ConnectedDeviceCollection m_FTDIDevices;

		public ConnectedFTDIDevice()
		{

		}

		public string Description
		{
			get;
			set;
		}

		public uint Flags
		{
			get;
			set;
		}

		public IntPtr ftHandle
		{
			get;
			set;
		}

		public uint ID
		{
			get;
			set;
		}

		public uint LocId
		{
			get;
			set;
		}

		public string SerialNumber
		{
			get;
			set;
		}

		public FTDIDeviceType DeviceType
		{
			get;
			set;
		}

		internal ConnectedDeviceCollection
			Parent
		{
			get
			{
				return this.m_FTDIDevices;
			}
			set
			{
				this.m_FTDIDevices = value;
			}
		}
	}
}
