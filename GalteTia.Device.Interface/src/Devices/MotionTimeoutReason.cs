/*
 * Bundles three bit sets reported when a motion times out and turns them into readable text.
 * Either constructor stores the sets; the int form casts raw status words straight onto the flag
 * enums. The properties stay settable afterwards, and Reason rebuilds its text from their current
 * values on every read, so a changed flag shows on the next access.
 */
namespace GalteTia.Device.Interface.Devices
{
    public class MotionTimeoutReason
    {
        /// <summary>
        /// One bit per tank cause: the low four bits are timeouts, 0x0010 is the water level
        /// sensor, and the high three bits are travel limits.
        /// </summary>
        [System.Flags()]
        public enum TankErrorFlags
        {
            None = 0,
            Angle = 0x0001,
            DepthZ1 = 0x0002,
            DepthZ2 = 0x0004,
            Diameter = 0x0008,
            WaterLevel = 0x0010,
            LimitAngle = 0x0020,
            LimitZ1 = 0x0040,
            LimitZ2 = 0x0080
        }

        /// <summary>
        /// Leveling platform limit bits, paired by axis and direction: X+, X-, Y+ and Y-, then down
        /// and up for Z1 and Z2.
        /// </summary>
        [System.Flags()]
        public enum LevelingPlatformErrorFlags
        {
            None = 0,
            XPlus = 0x0001,
            XMinus = 0x0002,
            YPlus = 0x0004,
            YMinus = 0x0008,
            Z1Down = 0x0010,
            Z1Up = 0x0020,
            Z2Down = 0x0040,
            Z2Up = 0x0080
        }

        /// <summary>
        /// Out-of-bounds bits for each leveling platform axis, with 0x0010 for the lift table.
        /// </summary>
        [System.Flags()]
        public enum LevelingPlatformOutOfBoundsFlags
        {
            None = 0,
            X = 0x0001,
            Y = 0x0002,
            Z1 = 0x0004,
            Z2 = 0x0008,
            LiftTable = 0x0010
        }

        public MotionTimeoutReason(TankErrorFlags tankerrors, LevelingPlatformErrorFlags lperrors, LevelingPlatformOutOfBoundsFlags lpbounds)
        {
            TankErrorFlag = tankerrors;
            LevelingPlatformErrorFlag = lperrors;
            LevelingPlatformOutOfBoundsFlag = lpbounds;
        }

        /// <summary>
        /// The casts do no range check. Bits outside the named values are kept in the properties
        /// but match no message, so Reason can come back empty even when a raw word is nonzero, for
        /// example a tank word of 0x0100.
        /// </summary>
        public MotionTimeoutReason(int iTankErrors, int iLPErrors, int iLPBounds) :
            this((TankErrorFlags)iTankErrors, (LevelingPlatformErrorFlags)iLPErrors, (LevelingPlatformOutOfBoundsFlags)iLPBounds)
        {
        }

        public TankErrorFlags TankErrorFlag { get; set; }
        public LevelingPlatformErrorFlags LevelingPlatformErrorFlag { get; set; }
        public LevelingPlatformOutOfBoundsFlags LevelingPlatformOutOfBoundsFlag { get; set; }

        public string Reason
        {
            get
            {
                // Messages are appended in a fixed order: tank bits first, then platform limits,
                // then out-of-bounds bits. Each message ends with CRLF, the last one included.
                // With no known bit set, the result is an empty string.
                string strReason = "";

                // Each check is against a single-bit value, and None is never tested. For example,
                // tank word 0x0003 gives Tank - Angle Timeout and then Tank - Depth Z1 Timeout,
                // each on its own line.
                if (TankErrorFlag.HasFlag(TankErrorFlags.Angle))
                {
                    strReason += "Tank - Angle Timeout" + "\r\n";
                }
                if (TankErrorFlag.HasFlag(TankErrorFlags.DepthZ1))
                {
                    strReason += "Tank - Depth Z1 Timeout" + "\r\n";
                }
                if (TankErrorFlag.HasFlag(TankErrorFlags.DepthZ2))
                {
                    strReason += "Tank - Depth Z2 Timeout" + "\r\n";
                }
                if (TankErrorFlag.HasFlag(TankErrorFlags.Diameter))
                {
                    strReason += "Tank - Diameter Timeout" + "\r\n";
                }
                if (TankErrorFlag.HasFlag(TankErrorFlags.WaterLevel))
                {
                    strReason += "Tank - Waterlevel sensor" + "\r\n";
                }
                if (TankErrorFlag.HasFlag(TankErrorFlags.LimitAngle))
                {
                    strReason += "Tank - Angle Limit" + "\r\n";
                }
                if (TankErrorFlag.HasFlag(TankErrorFlags.LimitZ1))
                {
                    strReason += "Tank - Depth Z1 Limit" + "\r\n";
                }
                if (TankErrorFlag.HasFlag(TankErrorFlags.LimitZ2))
                {
                    strReason += "Tank - Depth Z2 Limit" + "\r\n";
                }

                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.XPlus))
                {
                    strReason += "Leveling Platform - X+ Limit" + "\r\n";
                }
                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.XMinus))
                {
                    strReason += "Leveling Platform - X- Limit" + "\r\n";
                }
                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.YPlus))
                {
                    strReason += "Leveling Platform - Y+ Limit" + "\r\n";
                }
                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.YMinus))
                {
                    strReason += "Leveling Platform - Y- Limit" + "\r\n";
                }
                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.Z1Down))
                {
                    strReason += "Leveling Platform - Z1(down) Limit" + "\r\n";
                }
                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.Z1Up))
                {
                    strReason += "Leveling Platform - Z1(up) Limit" + "\r\n";
                }
                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.Z2Down))
                {
                    strReason += "Leveling Platform - Z2(down) Limit" + "\r\n";
                }
                if (LevelingPlatformErrorFlag.HasFlag(LevelingPlatformErrorFlags.Z2Up))
                {
                    strReason += "Leveling Platform - Z2(up) Limit" + "\r\n";
                }
                // Limit bits and out-of-bounds bits are separate sets, so one axis can report
                // both. Platform 0x0001 with bounds 0x0001 gives the X+ limit line and then the X
                // out-of-bounds line.
                if (LevelingPlatformOutOfBoundsFlag.HasFlag(LevelingPlatformOutOfBoundsFlags.X))
                {
                    strReason += "Leveling Platform - Out of bounds - X" + "\r\n";
                }
                if (LevelingPlatformOutOfBoundsFlag.HasFlag(LevelingPlatformOutOfBoundsFlags.Y))
                {
                    strReason += "Leveling Platform - Out of bounds - Y" + "\r\n";
                }
                if (LevelingPlatformOutOfBoundsFlag.HasFlag(LevelingPlatformOutOfBoundsFlags.Z1))
                {
                    strReason += "Leveling Platform - Out of bounds - Z1" + "\r\n";
                }
                if (LevelingPlatformOutOfBoundsFlag.HasFlag(LevelingPlatformOutOfBoundsFlags.Z2))
                {
                    strReason += "Leveling Platform - Out of bounds - Z2" + "\r\n";
                }
                // Unlike the other lines, the lift table message carries no Leveling Platform
                // prefix.
                if (LevelingPlatformOutOfBoundsFlag.HasFlag(LevelingPlatformOutOfBoundsFlags.LiftTable))
                {
                    strReason += "Lift Table" + "\r\n";
                }

                return strReason;
            }
        }
    }
}
