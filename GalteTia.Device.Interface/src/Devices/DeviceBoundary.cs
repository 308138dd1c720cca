/*
 * Two classes expose upper limits as decimals; the 3D limits are recomputed from the shared
 * ThreeDSPosition.Offset on every get, so they follow any change to that offset.
 */
namespace GalteTia.Device.Interface.Devices{
    public class OneDSPositionBoundary
    {
        public OneDSPositionBoundary()
        {
        }

        #region Public Properties

        public decimal MaximumDepth
        {
            get
            {
                // The scale byte of 1 places one decimal digit, so this is 32.7.
                return new decimal(327, 0, 0, false, (byte)1);
            }
        }

        #endregion
    }

    public class ThreeDSPositionBoundary
    {
        public ThreeDSPositionBoundary()
        {
        }

        #region Public Properties

        public decimal MaximumDepth
        {
            get
            {
                // For example, an offset DepthMm of 50 gives 40 - 5 = 35.
                return 40 - ((decimal)(double)ThreeDSPosition.Offset.DepthMm / 10);
            }
        }

        public decimal MaximumAngle
        {
            get
            {
                return 330 - (decimal)(double)ThreeDSPosition.Offset.AngleDegrees;
            }
        }

        public decimal MaximumDiameter
        {
            get
            {
                return 50;
            }
        }

        #endregion
    }
}
