namespace CALLALIO.Device.Interface.Devices
{
	/// <summary>
	/// Radon Detector data
	/// </summary>
	public class RadonDetectorDataType
	{
		/// <summary>
		/// Six independent 16-bit counts, each holding 0 to 65535. A setter stores the value
		/// unchanged, with no range check or scaling.
		/// </summary>
		private ushort m_u16DetectorCount1;
		private ushort m_u16DetectorCount2;
		private ushort m_u16DetectorCount3;
		private ushort m_u16DetectorCount4;
		private ushort m_u16DetectorCount5;
		private ushort m_u16DetectorCount6;
		private byte m_bStatusFlags;

		/// <summary>
		/// Counter detector count 1
		/// </summary>
		public ushort DetectorCount1
		{
			set { m_u16DetectorCount1 = value; }
			get { return m_u16DetectorCount1; }
		}

		/// <summary>
		/// Counter detector count 2
		/// </summary>
		public ushort	DetectorCount2
		{
			set { m_u16DetectorCount2 = value; }
			get { return m_u16DetectorCount2; }
		}

		/// <summary>
		/// Counter detector count 3
		/// </summary>
		public ushort DetectorCount3
		{
			set { m_u16DetectorCount3 = value; }
			get { return m_u16DetectorCount3; }
		}

		/// <summary>
		/// Counter detector count 4
		/// </summary>
		public ushort DetectorCount4
		{
			set { m_u16DetectorCount4 = value; }
			get { return m_u16DetectorCount4; }
		}

		/// <summary>
		/// Counter detector count 5
		/// </summary>
		public ushort DetectorCount5
		{
			set { m_u16DetectorCount5 = value; }
			get { return m_u16DetectorCount5; }
		}

		/// <summary>
		/// Counter detector count 6
		/// </summary>
		public ushort DetectorCount6
		{
			set { m_u16DetectorCount6 = value; }
			get { return m_u16DetectorCount6; }
		}

		/// <summary>
		/// Status bit flags
		/// </summary>
		public byte StatusFlags
		{
			// Write-only; the raw byte can only be read back through the decoded flag properties
			// below. Defaults to 0, so every flag reads false until this is set.
			set { m_bStatusFlags = value; }
		}

		/// <summary>
		/// Is Interval High Voltage out of range
		/// </summary>
		public bool IsIntervalHVOutOfRange
		{
			// Bit 0 (mask 0x01). For example, StatusFlags = 0x03 makes both this flag and
			// IsCurrentHVOutOfRange true.
			get { return ((m_bStatusFlags & 0x01) == 0x01); }
		}

		/// <summary>
		/// Is current High Voltage out of range
		/// </summary>
		public bool IsCurrentHVOutOfRange
		{
			// Bit 1 (mask 0x02). Bits 2 to 7 are not decoded by this class.
			get { return ((m_bStatusFlags & 0x02) == 0x02); }
		}
	}
}
