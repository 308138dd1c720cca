/*
 * Tests the PC electrometer and the 1-D and 3-D water tank devices against device files kept in a
 * temporary folder for each test. The constructor creates the folder and points the static
 * FTD2XX_NET.FTDI.SimulatedDevicesFolder at it. It then writes pce.txt, whose keys supply the
 * serial number and the water level that the tests read back. xUnit builds a new instance for each
 * fact, so every test gets its own folder and file. The open helpers store the device in a field
 * before asserting, so Dispose can close it even when the open assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Devices;
using Xunit;
using eOpenBy = GalteTia.Device.Interface.Communications.USBCommFTDI.eOpenBy;

namespace RadonMonitor.Tests
{
    public class ElectrometerWaterTankTests : IDisposable
    {
        /// <summary>
        /// Every device here opens by this one description with eOpenBy.OpenEx, so the electrometer
        /// and both tanks all bind to the device that pce.txt describes.
        /// </summary>
        private const string DEVICE = "PC Electrometer";
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so the folder name is unique for
        /// each test instance.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "pce-" + Guid.NewGuid().ToString("N"));
        private PCElectrometerDevice m_Electrometer;
        private WaterTankDevice m_Tank;

        public ElectrometerWaterTankTests()
        {
            Directory.CreateDirectory(m_Folder);
            // The folder setting is static and shared by everything that opens a port, so Dispose
            // sets it back to null.
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = m_Folder;
            // Two of these values come back in later asserts: the FE serial is what GetSerialNum
            // reports, and waterlevel.1d is what FindWaterLevel returns.
            File.WriteAllLines(Path.Combine(m_Folder, "pce.txt"), new[]
            {
                "type: Variant4Device",
                "id.FE.product: 0x01014016",
                "id.FE.serial: 4016123",
                "id.FB.product: 0x01231000",
                "id.FC.product: 0x01230000",
                "waterlevel.1d: 8.5",
            });
        }

        /// <summary>
        /// The null checks cover tests that open only one kind of device. The no-device test still
        /// assigns m_Electrometer, so ClosePort also runs on an electrometer that never opened.
        /// </summary>
        public void Dispose()
        {
            if (m_Electrometer != null)
                m_Electrometer.ClosePort();
            if (m_Tank != null)
                m_Tank.ClosePort();
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = null;
            Directory.Delete(m_Folder, true);
        }

        private PCElectrometerDevice OpenElectrometer()
        {
            // The field is set before the assertion, so a failed open still leaves the device for
            // Dispose to close.
            m_Electrometer = new PCElectrometerDevice(PortType.USBComm);
            Assert.True(m_Electrometer.OpenDevice(eOpenBy.OpenEx, 0, DEVICE));
            return m_Electrometer;
        }

        /// <summary>
        /// The generic parameter returns the caller's concrete tank type, so 1-D and 3-D members
        /// stay usable without a cast.
        /// </summary>
        private T OpenTank<T>(T tank) where T : WaterTankDevice
        {
            m_Tank = tank;
            Assert.True(tank.OpenDevice(eOpenBy.OpenEx, 0, DEVICE));
            return tank;
        }

        [Fact]
        public void IdentifiesTheElectrometerAndReadsItsStatus()
        {
            PCElectrometerDevice pce = OpenElectrometer();

            // GetSerialNum returns an object that holds a uint array, and element 0 equals the
            // id.FE.serial value in pce.txt.
            Assert.Equal(4016123u, ((uint[])pce.GetSerialNum())[0]);
            // The device info is a field passed by ref, so GetStatus fills it in place on the
            // device.
            Assert.Equal(CommandReturn.DataReturned, pce.GetStatus(ref pce.AnalogChannelsBoardDeviceInfo));
            Assert.True(pce.fwAppRunning);
        }

        [Fact]
        public void MeasuresAndReadsSensors()
        {
            PCElectrometerDevice pce = OpenElectrometer();

            Assert.Equal(CommandReturn.Ack, pce.StartMeasuring2(10));
            // The timer in the quick update reads zero right after StartMeasuring2.
            Assert.Equal(0m, pce.SendQuickUpdate2().PCETimer);
            Assert.Equal(50, pce.GetRawCounts().Length);
            Assert.Equal(CommandReturn.DataReturned, pce.GetSensorReadings(0xFE));
            Assert.NotEmpty(pce.StopMeasuring());
        }

        [Fact]
        public void DecodesAnUpdateTheSameInEitherByteOrder()
        {
            // Offset and width of each LowCurrent field; HighSensitivity shares them up to byte 67.
            int[] fields = { 4, 4, 8, 8, 16, 4, 20, 4, 24, 4, 28, 8, 36, 4, 40, 4, 44, 4, 48, 4, 52, 8, 60, 8, 68, 4, 72, 4 };
            // Each byte is i*37+11 truncated to a byte, so neighbouring bytes differ. For example,
            // byte 0 is 11, byte 1 is 48 and byte 7 is 270-256=14, so a field decoded in the wrong
            // order yields a different number.
            byte[] little = Enumerable.Range(0, 78).Select(i => (byte)(i * 37 + 11)).ToArray();
            byte[] big = (byte[])little.Clone();
            // Reversing each listed span turns that field from little-endian into big-endian.
            // Bytes 0-3 are not listed, so they match in both buffers.
            for (int f = 0; f < fields.Length; f += 2)
                Array.Reverse(big, fields[f], fields[f + 1]);

            foreach (PCEMeasurementMode mode in new[] { PCEMeasurementMode.LowCurrent, PCEMeasurementMode.HighSensitivity })
            {
                PCEUpdate fromBig = new PCEUpdate(mode), fromLittle = new PCEUpdate(mode);
                // The big-endian buffer is copied with true and the untouched buffer with false.
                // Both should decode to the same values.
                fromBig.Copy(big, true, null);
                fromLittle.Copy(little, false, null);
                // Comparing the Text of both updates catches any field whose byte order is handled
                // wrongly in either mode.
                Assert.Equal(fromBig.Text, fromLittle.Text);
            }
        }

        [Fact]
        public void GetsAndSetsElectrometerSettingsConstantsAndKLValues()
        {
            PCElectrometerDevice pce = OpenElectrometer();
            // The shorts start at zero because C# requires definite assignment before a variable
            // is passed by ref.
            short ch0 = 0, ch1 = 0, delta = 0;

            Assert.Equal(CommandReturn.Ack, pce.SetElectrometerConstants3(0xFD, 120, -340, 56));
            Assert.Equal(CommandReturn.Ack, pce.GetElectrometerConstants3(0xFD, ref ch0, ref ch1, ref delta));
            Assert.Equal(new short[] { 120, -340, 56 }, new[] { ch0, ch1, delta });

            Assert.Equal(CommandReturn.Ack, pce.SetKLValues(0xFD, new[] { 7, -8 }, new[] { 90000, 11 }));
            Assert.Equal(CommandReturn.Ack, pce.ReadKandL(0xFD));
            // K comes back as {7,-8} and L as {90000,11}. Because 90000 exceeds a 16-bit range,
            // the round trip checks that L keeps full int width.
            Assert.Equal(new[] { 7, -8, 90000, 11 }, pce.K.Concat(pce.L));
            Assert.Equal(CommandReturn.Ack, pce.GetElectrometerSettings());
            Assert.Equal(CommandReturn.Ack, pce.SetBucketDac(0xFD, ElectrometerSettingsType.Dac.Ch0HighDac, 2048));
            // This sends back the ElectrometerSettings object as it stands after
            // GetElectrometerSettings, together with the analog board info.
            Assert.Equal(CommandReturn.Ack, pce.SetThresholds(pce.AnalogChannelsBoardDeviceInfo, pce.ElectrometerSettings));
            Assert.Equal(CommandReturn.Ack, pce.SetHighVoltage(0xFD, 300));
            Assert.Equal(CommandReturn.Ack, pce.SetUpdatePeriod(0xFD, 500));
        }

        [Fact]
        public void StoresReadsAndClearsTheLaboratoryCalibration()
        {
            PCElectrometerDevice pce = OpenElectrometer();
            // The 16 bytes are two 4-byte floats followed by an 8-byte OLE Automation date. 1.25
            // and 0.75 are exact in binary, so widening them to double compares equal.
            byte[] calibration = BitConverter.GetBytes(1.25f).Concat(BitConverter.GetBytes(0.75f))
                .Concat(BitConverter.GetBytes(new DateTime(2025, 5, 6).ToOADate())).ToArray();

            pce.StoreLaboratoryCalibration(calibration, 16);
            pce.GetLaboratoryCalibration();
            Assert.Equal(new[] { 1.25, 0.75 }, pce.LaboratoryCalibration.dblCalibrationFactors);
            Assert.Equal(new DateTime(2025, 5, 6), pce.LaboratoryCalibration.calDate);

            // After the clear, both factors read back as zero.
            pce.ClearCalibration();
            pce.GetLaboratoryCalibration();
            Assert.Equal(new[] { 0.0, 0.0 }, pce.LaboratoryCalibration.dblCalibrationFactors);
        }

        [Fact]
        public void DownloadsFirmwareToBothBoards()
        {
            PCElectrometerDevice pce = OpenElectrometer();
            string image = Path.Combine(m_Folder, "pce.mush");
            // The image holds 139264 bytes (136 × 1024), each byte being its index modulo 256.
            File.WriteAllBytes(image, Enumerable.Range(0, 139264).Select(i => (byte)i).ToArray());
            // FirmwareDownload writes its progress into rtbTextBox, so a box is supplied to read
            // the completion message from.
            pce.rtbTextBox = new System.Windows.Forms.RichTextBox();

            pce.FirmwareDownload(image);
            Assert.Contains("PCE device Firmware update complete", pce.rtbTextBox.Text);
        }

        [Fact]
        public void MovesTheOneDScannerAndFindsTheWaterLevel()
        {
            OneDWaterTankDevice tank = OpenTank(new OneDWaterTankDevice(PortType.USBComm, 100, 100, 100, false));

            tank.Move(new OneDSPosition(12.5m, false), WaterTankDevice.MovementSpeed.Medium);
            Assert.Equal(12.5m, ((OneDSPosition)tank.GetCurrentPosition()).Z_cm);
            Assert.Equal(8.5m, tank.FindWaterLevel());
        }

        [Fact]
        public void ScansTheOneDScannerWithReadingsAndCalibratesIt()
        {
            OneDWaterTankDevice tank = OpenTank(new OneDWaterTankDevice(PortType.USBComm, 100, 100, 100, false));
            ReadingCollection readings = null;
            WaterTankPosition calibrated = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Both handlers signal the same event, because the scan and the calibration are each
            // awaited in turn.
            tank.ReadingsCompleted += r => { readings = r; done.Set(); };
            tank.CalibrationComplete += p => { calibrated = p; done.Set(); };

            tank.ScanEx(PCEMeasurementMode.LowCurrent, new OneDSPosition(20m, false), WaterTankDevice.MovementSpeed.Fast);
            // ScanEx finishes on its own and reports through ReadingsCompleted. The last reading
            // sits at the scan's 20 cm end point.
            Assert.True(done.WaitOne(10000));
            Assert.Equal(20m, ((OneDSPosition)readings.Last().Position).Z_cm);

            // Without the reset, the signal left over from the scan would let the calibration wait
            // pass at once.
            done.Reset();
            tank.CalibrateEx();
            Assert.True(done.WaitOne(10000));
            Assert.Equal(0m, ((OneDSPosition)calibrated).Z_cm);
            Assert.True(tank.IsCalibrated);
        }

        [Fact]
        public void MovesTheThreeDScannerAtTheSpeedSet()
        {
            ThreeDWaterTankDevice tank = OpenTank(new ThreeDWaterTankDevice(PortType.USBComm, 100, 100, 100, false));

            tank.Move(new ThreeDSPosition(ThreeDSPosition.InverseMovementType.Normal, 5, 0, 12, false), WaterTankDevice.MovementSpeed.Fast);
            ThreeDSPosition position = (ThreeDSPosition)tank.GetCurrentPosition();
            Assert.Equal(new[] { 5m, 0m, 12m }, new[] { position.X_cm, position.Y_cm, position.Z_cm });
            // The depth axis reports the speed that was given to Move.
            Assert.Equal(WaterTankDevice.MovementSpeed.Fast, tank.GetSpeed(WaterTankDevice.MovementAxis.Depth));

            // Bit 24 of the tank's 32-bit status word marks its TPR calibration invalid.
            tank.DeviceInfo.ApplicationSpecificErrorStatusBits = 0x0100;
            // Setting the status bits directly on DeviceInfo is enough to turn
            // IsValidTPRCalibration false, with no exchange with the device.
            Assert.False(tank.IsValidTPRCalibration);
        }

        [Fact]
        public void WithNoDeviceAttachedTheElectrometerDoesNotOpen()
        {
            // With pce.txt removed, the folder describes no device, so opening by DEVICE finds
            // nothing.
            File.Delete(Path.Combine(m_Folder, "pce.txt"));
            m_Electrometer = new PCElectrometerDevice(PortType.USBComm);

            Assert.False(m_Electrometer.OpenDevice(eOpenBy.OpenEx, 0, DEVICE));
            // On an electrometer that never opened, GetStatus returns NotSuccessful instead of
            // throwing.
            Assert.Equal(CommandReturn.NotSuccessful, m_Electrometer.GetStatus(ref m_Electrometer.PCInterFaceBoardDeviceInfo));
        }
    }
}
