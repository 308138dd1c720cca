using System;

namespace CALLALIO.Device.Interface.Devices
{
	/// <summary>
	/// Radon Monitor 1030/1031 data
	/// </summary>
	public class RadonMonitor_1030_1031_DataType
	{
		private byte m_bTestNumber;
		private ushort m_usRecordNumber;
		private ushort m_usAlpha1;
		private ushort m_usAlpha2;
		private ushort m_usAlpha3;
		private ushort m_usAlpha4;
		private ushort m_usAlpha5;
		private ushort m_usAlpha6;
		private ushort m_usAlpha7;
		private ushort m_usAlpha8;
		private ushort m_usAlpha9;
		private ushort m_usAlpha10;
		private ushort m_usAlpha11;
		private ushort m_usAlpha12;
		private ushort m_usTemperature;
		private ushort m_usPressure;
		private ushort m_usHumidity;
		private byte m_bytFlags;

		/// <summary>
		/// Mirrors Alpha1 to Alpha12 at indexes 0 to 11. Each AlphaN setter writes both its field
		/// and its slot, so the two stay equal only while values go in through the setters.
		/// </summary>
		private ushort[] m_usAlphaValues = new ushort[12];

		/// <summary>
		/// Test number
		/// </summary>
		public byte TestNumber
		{
			set { m_bTestNumber = value; }
			get { return m_bTestNumber; }
		}

		/// <summary>
		/// Record Number
		/// </summary>
		public ushort RecordNumber
		{
			set	{ m_usRecordNumber = value; }
			get	{ return m_usRecordNumber; }
		}

		/// <summary>
		/// Alpha count value 1
		/// </summary>
		public ushort Alpha1
		{
			set	
			{
				m_usAlpha1 = value; 
				// Keeps index 0 in step with Alpha1. Dropping this line would leave AlphaValues[0]
				// stale.
				m_usAlphaValues[0] = value;
			}
			get	{ return m_usAlpha1; }
		}

		/// <summary>
		/// Alpha count value 2
		/// </summary>
		public ushort Alpha2
		{
			set	
			{ 
				m_usAlpha2 = value; 
				m_usAlphaValues[1] = value;
			}
			get	{ return m_usAlpha2; }
		}

		/// <summary>
		/// Alpha count value 3
		/// </summary>
		public ushort Alpha3
		{
			set	
			{ 
				m_usAlpha3 = value; 
				m_usAlphaValues[2] = value;
			}
			get	{ return m_usAlpha3; }
		}

		/// <summary>
		/// Alpha count value 4
		/// </summary>
		public ushort Alpha4
		{
			set	
			{ 
				m_usAlpha4 = value; 
				m_usAlphaValues[3] = value;
			}
			get	{ return m_usAlpha4; }
		}

		/// <summary>
		/// Alpha count value 5
		/// </summary>
		public ushort Alpha5
		{
			set	
			{ 
				m_usAlpha5 = value; 
				m_usAlphaValues[4] = value;
			}
			get	{ return m_usAlpha5; }
		}

		/// <summary>
		/// Alpha count value 6
		/// </summary>
		public ushort Alpha6
		{
			set	
			{ 
				m_usAlpha6 = value; 
				m_usAlphaValues[5] = value;
			}
			get	{ return m_usAlpha6; }
		}

		/// <summary>
		/// Alpha count value 7
		/// </summary>
		public ushort Alpha7
		{
			set	
			{ 
				m_usAlpha7 = value; 
				m_usAlphaValues[6] = value;
			}
			get	{ return m_usAlpha7; }
		}

		/// <summary>
		/// Alpha count value 8
		/// </summary>
		public ushort Alpha8
		{
			set	
			{ 
				m_usAlpha8 = value; 
				m_usAlphaValues[7] = value;
			}
			get	{ return m_usAlpha8; }
		}

		/// <summary>
		/// Alpha count value 9
		/// </summary>
		public ushort Alpha9
		{
			set	
			{ 
				m_usAlpha9 = value; 
				m_usAlphaValues[8] = value;
			}
			get	{ return m_usAlpha9; }
		}

		/// <summary>
		/// Alpha count value 10
		/// </summary>
		public ushort Alpha10
		{
			set	
			{ 
				m_usAlpha10 = value; 
				m_usAlphaValues[9] = value;
			}
			get	{ return m_usAlpha10; }
		}

		/// <summary>
		/// Alpha count value 11
		/// </summary>
		public ushort Alpha11
		{
			set	
			{ 
				m_usAlpha11 = value; 
				m_usAlphaValues[10] = value;
			}
			get	{ return m_usAlpha11; }
		}

		/// <summary>
		/// Alpha count value 12
		/// </summary>
		public ushort Alpha12
		{
			set	
			{ 
				m_usAlpha12 = value; 
				m_usAlphaValues[11] = value;
			}
			get	{ return m_usAlpha12; }
		}

		/// <summary>
		/// Alpha Values
		/// </summary>
		public ushort[] AlphaValues
		{
			set 
			{
				// Throws if value is null or shorter than 12 elements. Elements past index 11 are
				// ignored. The copy already fills the array, so the Alpha1 to Alpha12 setters
				// below rewrite the same slots while also updating the individual fields.
				Array.Copy(value,m_usAlphaValues, 12);

				Alpha1 = value[0];
				Alpha2 = value[1];
				Alpha3 = value[2];
				Alpha4 = value[3];
				Alpha5 = value[4];
				Alpha6 = value[5];
				Alpha7 = value[6];
				Alpha8 = value[7];
				Alpha9 = value[8];
				Alpha10 = value[9];
				Alpha11 = value[10];
				Alpha12 = value[11];
			}
			// Returns the internal array itself, not a copy. Writing into it changes AlphaValues
			// but leaves Alpha1 to Alpha12 unchanged, so the two views can drift apart.
			get { return m_usAlphaValues; }
		}

		/// <summary>
		/// Temperature
		/// </summary>
		public ushort Temperature
		{
			// Raw 16-bit value with no unit conversion, as are Pressure and Humidity.
			set { m_usTemperature = value; }
			get { return m_usTemperature; }
		}

		/// <summary>
		/// Atmospheric pressure
		/// </summary>
		public ushort Pressure
		{
			set { m_usPressure = value; }
			get { return m_usPressure; }
		}

		/// <summary>
		/// Relative Humidity
		/// </summary>
		public ushort Humidity
		{
			set { m_usHumidity = value; }
			get { return m_usHumidity; }
		}

		/// <summary>
		/// Status flags
		/// </summary>
		public byte Flags
		{
			// Write-only; read the individual bits through the Is properties. Each bit tests
			// independently, so for example 0x12 sets both IsDetector1CountOverflow and
			// IsDetector1HVOutOfRange.
			set { m_bytFlags = value; }
		}

		/// <summary>
		/// Is motion detected
		/// </summary>
		public bool IsMotionDetected
		{
			// Bit 0. Testing with > 0 gives the same result as comparing with the mask, because a
			// byte AND can never be negative.
			get { return ((m_bytFlags & 0x01) > 0); }
		}

		/// <summary>
		/// Is Detector 1 count overflow
		/// </summary>
		public bool IsDetector1CountOverflow
		{
			get { return ((m_bytFlags & 0x02) > 0); }
		}

		/// <summary>
		/// Is Detector 2 count overflow
		/// </summary>
		public bool IsDetector2CountOverflow
		{
			get { return ((m_bytFlags & 0x04) > 0); }
		}

		/// <summary>
		/// Is there a dead detector channel?
		/// </summary>
		public bool IsDeadDetectorChannel
		{
			// Bit 3 reports only that some channel is dead, without saying which detector.
			get { return ((m_bytFlags & 0x08) > 0); }
		}

		/// <summary>
		/// Is Detector 1 High Voltage out of range
		/// </summary>
		public bool IsDetector1HVOutOfRange
		{
			get { return ((m_bytFlags & 0x10) > 0); }
		}

		/// <summary>
		/// Is Detector 2 High Voltage out of range
		/// </summary>
		public bool IsDetector2HVOutOfRange
		{
			get { return ((m_bytFlags & 0x20) > 0); }
		}

		/// <summary>
		/// Is Detector 1 component not responding
		/// </summary>
		public bool IsDetector1COMError
		{
			get { return ((m_bytFlags & 0x40) > 0); }
		}

		/// <summary>
		/// Is Detector 2 component not responding
		/// </summary>
		public bool IsDetector2COMError
		{
			// Bit 7 (0x80) is the top bit of the byte, so all eight bits are decoded.
			get { return ((m_bytFlags & 0x80) > 0); }
		}
	}
}
