/*
 * Holds a position's depth, angle and ring-center radius, along with detector and chamber offsets.
 * Detector offsets are kept internally in millimetres but set and read in centimetres. DepthMm and
 * RingCenter fold these offsets into the stored base values. The public depth therefore moves with
 * the offsets, while the stored base depth does not. Four hysteresis scaling factors get default
 * values from the constructor.
 */
using System;
namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// position configuration data
    /// </summary>
    public class PositionOffset
    {
        private Double m_dblDepth;
        private Double m_dblAngle;
        /// <summary>
        /// Base ring center; nothing shown changes it after this initializer.
        /// </summary>
        private decimal m_decRingCenter = 255M;
        private decimal m_decRingCenterOffset;
        private decimal m_decHysteresisPlus;
        private decimal m_decHysteresisMinus;
       
        public PositionOffset()
        {
            m_dblAngle = 0.0;
            m_dblDepth = 0.0;
            // Default scaling factors for the four speeds, in SuperSlow, Slow, Medium, Fast order.
            SetHysteresisScalingFactors(0.65625M, 0.78125M, 1M, 4.438042M);

        }

        public PositionOffset(decimal decDepth, decimal decRadius, decimal decAngle) : this()
        {            
            // Written straight to the field, bypassing DepthMm, so the value is taken as base
            // depth before any offsets.
            m_dblDepth = (double)decDepth;
            m_dblAngle = (double)decAngle;
        }

        internal Decimal RingCenter
        {
            // Ring center 255, RingCenterOffset 5 and DetectorOffsetX_cm 1.5 (15 mm) give 275.
            get { return m_decRingCenter + RingCenterOffset + (Decimal)m_dblDetectorOffsetX;}
        }
        public Double DepthMm	
		{
			// The getter adds the offsets and the setter removes them, so a value round-trips.
			// Setting 100 with a 1 cm detector offset and a 2 cm chamber offset stores 70.
			get	{ return m_dblDepth + m_dblDetectorOffsetDepth + (ChamberOffsetDepth_cm * 10); }
            set	{ m_dblDepth = (Double)value - m_dblDetectorOffsetDepth - (ChamberOffsetDepth_cm * 10); }
		}
        public  Double RadiusMm 
        {
            get { return (double)RingCenter; }
        }
        public decimal RingCenterOffset 	
		{
			get	{ return m_decRingCenterOffset; }
			set	{ m_decRingCenterOffset = value; }
		}
        public double AngleDegrees 
		{
			get	{ return m_dblAngle; }
			set	{ m_dblAngle = (double)value; }
		}
        public decimal HysteresisPlus 		
		{
			get	{ return m_decHysteresisPlus; }
			set	{ m_decHysteresisPlus = value; }
		}
        public decimal HysteresisMinus 		
		{
			get	{ return m_decHysteresisMinus; }
			set	{ m_decHysteresisMinus = value; }
		}
        internal int AngleOffsetTimes100
        {
            // Integer hundredths; the cast truncates toward zero, so 12.345 degrees becomes 1234,
            // and setting 1234 yields 12.34.
            get { return (int)(m_dblAngle * 100); }
            set { m_dblAngle = value / 100.0; }
        }
        internal int ZOffsetTimes100
        {
            // Goes through DepthMm, so the offsets are included when reading and removed when
            // writing.
            get { return (int)(DepthMm * 100); }
            set { DepthMm = value / 100.0; }
        }
        
        /// <summary>
        /// Stored ×10 in millimetres: setting 1.5 cm stores 15 and reads back 1.5.
        /// </summary>
        public decimal DetectorOffsetX_cm { get { return (decimal)m_dblDetectorOffsetX / 10; } set { m_dblDetectorOffsetX = (double)(value * 10); } }
        public decimal DetectorOffsetY_cm { get { return (decimal)m_dblDetectorOffsetY / 10; } set { m_dblDetectorOffsetY = (double)(value * 10); } }
        public decimal DetectorOffsetDepth_cm { get { return (decimal)m_dblDetectorOffsetDepth / 10; } set { m_dblDetectorOffsetDepth = (double)(value * 10); } }

        private double m_dblDetectorOffsetX;
        private double m_dblDetectorOffsetY;
        private double m_dblDetectorOffsetDepth;
        public bool IsDetectorOffset
        {
            // True when any of the three detector offsets is nonzero.
            get { return m_dblDetectorOffsetX != 0 || m_dblDetectorOffsetY != 0 || m_dblDetectorOffsetDepth != 0; }
        }
        public double ChamberOffsetDepth_cm { get; set; }

        internal decimal HysteresisScalingSuperSlow { get; set; }
        internal decimal HysteresisScalingSlow { get; set; }
        internal decimal HysteresisScalingMedium { get; set; }
        internal decimal HysteresisScalingFast { get; set; }

        internal void SetDetectorOffset(decimal decX_cm, decimal decY_cm, decimal decDepth_cm)
        {
            DetectorOffsetX_cm = decX_cm;
            DetectorOffsetY_cm = decY_cm;
            DetectorOffsetDepth_cm = decDepth_cm;
        }
        public void SetHysteresisScalingFactors(decimal decSuperSlow, decimal decSlow, decimal decMedium, decimal decFast)
        {
            HysteresisScalingSuperSlow = decSuperSlow;
            HysteresisScalingSlow = decSlow;
            HysteresisScalingMedium = decMedium;
            HysteresisScalingFast = decFast;
        }
    }
}
