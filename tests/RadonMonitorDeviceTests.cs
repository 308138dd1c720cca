/*
 * Exercises RadonMonitorDevice against a simulated FTDI monitor, described by a text file in a
 * per-test temporary folder. The constructor points the static simulation folder there. Dispose
 * closes any device, clears that setting and deletes the folder, so each test starts with nothing
 * plugged in. OpenMonitor writes one monitor file and opens the monitor by its descriptor. The
 * tests then check listing, identification, the test header and records, the calibration factors,
 * and a write-then-read round trip of company info and clock.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Devices;
using Xunit;
using eOpenBy = GalteTia.Device.Interface.Communications.USBCommFTDI.eOpenBy;

namespace RadonMonitor.Tests
{
    public class RadonMonitorDeviceTests : IDisposable
    {
        /// <summary>
        /// The tests expect the monitor to be listed under this descriptor and pass it to
        /// OpenDevice.
        /// </summary>
        private const string MONITOR = "1030 Radon Monitor";
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "rm1030-" + Guid.NewGuid().ToString("N"));
        private RadonMonitorDevice m_Device;

        public RadonMonitorDeviceTests()
        {
            Directory.CreateDirectory(m_Folder);
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = m_Folder;
        }

        public void Dispose()
        {
            // The null check covers a test that fails before it creates a device.
            if (m_Device != null)
                m_Device.ClosePort();
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = null;
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// Plugs in one monitor with two records in test 1 and opens it.
        /// </summary>
        private RadonMonitorDevice OpenMonitor()
        {
            File.WriteAllLines(Path.Combine(m_Folder, "monitor.txt"), new[]
            {
                "type: Radon1030Monitor",
                "serial: RM10300099",
                "version: 212",
                "calibration.factors: 2.5 2.6 2.7 2.8 2.9 3.0",
                "test1.start: 2025-07-01 09:30:15",
                "test1.units: 1",
                "test1.interval: 2",
                "test1.duration: 3",
                "test1.epa: 1 2 3 4 5 6 7 8 9 10 11 12",
                "test1.record: 10 11 12 13 14 15 215 2992 455 0",
                "test1.record: 20 21 22 23 24 25 216 2990 460 1",
            });
            m_Device = new RadonMonitorDevice(PortType.PCUsb);
            Assert.True(m_Device.OpenDevice(eOpenBy.OpenEx, 0, MONITOR));
            return m_Device;
        }

        [Fact]
        public void ListsAndIdentifiesTheAttachedMonitor()
        {
            RadonMonitorDevice device = OpenMonitor();
            StringCollection descriptors = new StringCollection();
            device.GetUSBCommFTDI().GetDeviceDescriptors(ref descriptors);

            Assert.Equal(new[] { MONITOR }, descriptors.Cast<string>());
            Assert.Equal("1030", device.GetUnitID());
            device.GetVersion();
            Assert.Equal(212, device.RadonMonitorDeviceInfo.Version);
            device.GetSerialNumber();
            Assert.Equal("RM10300099", device.RadonMonitorDeviceInfo.SerialNumber);
        }

        [Fact]
        public void ReadsATestHeaderAndAllItsRecords()
        {
            RadonMonitorDevice device = OpenMonitor();
            device.GetTestDataHeader(1);
            device.GetAllMeasurementData(1);

            RadonMonitor_1030_1031_HeaderType header = device.rmNewHeader[0];
            Assert.Equal(2, header.NumberOfDataRecords);
            // The header keeps the start time as single bytes with a two-digit year, so 2025-07-01
            // 09:30:15 becomes 25, 7, 1, 9, 30, 15.
            Assert.Equal(new byte[] { 25, 7, 1, 9, 30, 15 }, new[] { header.Year, header.Month, header.DayOfMonth, header.Hour, header.Min, header.Sec });
            // The settings come back as indexes: units 1 and delay 0, with no delay line in the
            // file, then interval index 2 and duration index 3, matching the file's interval 2 and
            // duration 3.
            Assert.Equal(new byte[] { 1, 0, 2, 3 }, new[] { header.UnitsIndex, header.DelayIndex, header.IntervalIndex, header.DurationIndex });
            // The twelfth EPA count is the last of the twelve values on the epa line.
            Assert.Equal(12u, header.EPACounts[11]);

            Assert.Equal(2, device.rmNewData.Count);
            RadonMonitor_1030_1031_DataType last = device.rmNewData[1];
            // Alpha values have twelve slots. The file gives six counts, so the other six read as
            // zero. RecordNumber counts from zero, so the second record is 1.
            Assert.Equal(new ushort[] { 20, 21, 22, 23, 24, 25, 0, 0, 0, 0, 0, 0 }, last.AlphaValues);
            Assert.Equal(new[] { 1, 216, 2990, 460, 1 }, new int[] { last.RecordNumber, last.Temperature, last.Pressure, last.Humidity, last.Flags });
        }

        [Fact]
        public void ReadsTheCalibrationFactors()
        {
            float[] factors = OpenMonitor().GetCalFactors();

            // The comparison covers only the first six entries of the returned array.
            Assert.Equal(new[] { 2.5f, 2.6f, 2.7f, 2.8f, 2.9f, 3.0f }, new ArraySegment<float>(factors, 0, 6));
        }

        [Fact]
        public void WritesCompanyInfoAndClockAndReadsThemBack()
        {
            RadonMonitorDevice device = OpenMonitor();
            Assert.True(device.SetCompanyInfo("Acme Radon", "1 Main St", "", "Springfield", "IL", "62701", "217-555-0100", "L-1", "1234"));
            Assert.True(device.SetDateTime(new DateTime(2026, 3, 4, 5, 6, 7)));
            // Replacing the info object drops anything the two setters left in memory, so the
            // reads that follow must fill it from the monitor.
            device.RadonMonitorDeviceInfo = new RadonMonitorDeviceInfoType();

            Assert.True(device.GetCompanyInfo());
            Assert.True(device.GetDateTime());
            RadonMonitorDeviceInfoType info = device.RadonMonitorDeviceInfo;
            Assert.Equal(new[] { "Acme Radon", "Springfield", "62701", "1234" }, new[] { info.CompanyName, info.City, info.Zipcode, info.PinNumber });
            // The year reads back with two digits, so 2026 becomes 26. Seconds are not compared.
            Assert.Equal(new ushort[] { 26, 3, 4, 5, 6 }, new[] { info.Year, info.Month, info.Day, info.Hour, info.Min });
        }

        [Fact]
        public void WithNoMonitorAttachedNothingIsListedOrOpened()
        {
            m_Device = new RadonMonitorDevice(PortType.PCUsb);
            StringCollection descriptors = new StringCollection();
            m_Device.GetUSBCommFTDI().GetDeviceDescriptors(ref descriptors);

            Assert.Empty(descriptors);
            Assert.False(m_Device.OpenDevice(eOpenBy.OpenEx, 0, MONITOR));
            // With nothing opened, GetSerialNumber returns an empty string instead of throwing.
            Assert.Equal("", m_Device.GetSerialNumber());
        }
    }
}
