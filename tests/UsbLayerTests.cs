/*
 * Tests the packet framing, the TI-TXT firmware file readers and the 1030 radon monitor device
 * over the FTDI layer. Attach points the static FTD2XX_NET.FTDI.SimulatedDevicesFolder at a new
 * folder whose text files act as attached monitors. It neither deletes nor resets the folder, so
 * each test that calls it replaces the previous one. Monitor supplies the serial number,
 * calibration, firmware revisions, detector counts and test records that the tests read back.
 * Loopback and Pump let the protocol and notifier code run without a port or a UI thread: Loopback
 * hands back whatever was sent, and Pump holds posted callbacks until the test runs them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using BaseDevice;
using BaseDevice.Common;
using CALLALIO.Device.Interface.Common;
using CALLALIO.Device.Interface.Communications;
using CALLALIO.Device.Interface.Devices;
using FTDIDevice;
using Xunit;

namespace RadonMonitor.Tests
{
    public class UsbLayerTests
    {
        /// <summary>
        /// ReadTestDataRecords(1, 1) returns the second test1.record row (9 8 8 7 9 11 215 2990 460
        /// 1). That gives alpha1 9, alpha6 11, temperature 215, pressure 2990, humidity 460, and a
        /// final 1 read as motion detected.
        /// </summary>
        const string Monitor = "type: Radon1030Monitor\nserial: RM1\ncompany: Acme Radon\ncalibration.date: 07/15/2025\n" +
            "calibration.factors: 2.7 2.6 2.5 2.4 2.3 2.2\nbattery: 4.5\ncontroller.hwrev: C\ncontroller.app: 112\ncontroller.boot: 7\n" +
            "detector1.hwrev: B\ndetector1.app: 23\ndetector1.boot: 4\ndetector1.counts: 1 2 3 4 5 6\n" +
            "test1.start: 2025-11-03 17:00:00\ntest1.record: 8 9 7 8 10 6 212 2992 452 0\ntest1.record: 9 8 8 7 9 11 215 2990 460 1\n";

        /// <summary>
        /// Points the FTDI stand-in at a fresh folder holding the given monitor files.
        /// </summary>
        static string Attach(params string[] monitors)
        {
            string folder = Path.Combine(Path.GetTempPath(), "usb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < monitors.Length; i++)
            {
                // Files are named monitor0.txt, monitor1.txt and so on in argument order. The
                // firmware test looks up monitor0.txt to inspect the written memory.
                File.WriteAllText(Path.Combine(folder, "monitor" + i + ".txt"), monitors[i]);
            }
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = folder;
            // The folder is returned so a test can add more files to it, such as firmware images
            // or a file that appears later.
            return folder;
        }

        static Radon1030Device OpenMonitor()
        {
            Radon1030Device device = new Radon1030Device();
            Assert.True(device.IsDeviceConnected());
            // CurrentConnectionPort is read only after IsDeviceConnected has succeeded, and it is
            // parsed as the uint location that Open takes.
            device.Open(null, null, uint.Parse(device.CurrentConnectionPort));
            return device;
        }

        class Loopback : IComm
        {
            /// <summary>
            /// Bytes come out in the order they were sent, so a frame sent on this port can be read
            /// back whole.
            /// </summary>
            readonly Queue<byte> m_Bytes = new Queue<byte>();
            public int BaudRate { get; set; }
            public int DataBits { get; set; }
            public Parity Parity { get; set; }
            public StopBits StopBits { get; set; }
            public string PortName { get; set; }
            public Handshake FlowControl { get; set; }
            public int ReadTimeout { get; set; }
            public int WriteTimeout { get; set; }
            public bool IsOpen => true;
            public int BufferLength => m_Bytes.Count;
            public void Send(byte[] data) { foreach (byte b in data) m_Bytes.Enqueue(b); }
            /// <summary>
            /// Read returns fewer bytes than asked when the queue runs short. For example, 3 queued
            /// bytes and a count of 5 return 3, and an empty queue returns 0.
            /// </summary>
            public int Read(byte[] buffer, int count) { int n = 0; while (n < count && m_Bytes.Count > 0) buffer[n++] = m_Bytes.Dequeue(); return n; }
            /// <summary>
            /// Queue.Dequeue throws InvalidOperationException when the queue is empty, unlike Read.
            /// </summary>
            public byte ReadByte() => m_Bytes.Dequeue();
            public void Close() { }
            public void Purge() => m_Bytes.Clear();
        }

        [Fact]
        public void CommProtocolBuildsAVariant5FrameAndReadsItBack()
        {
            Loopback port = new Loopback();
            CommProtocol protocol = new CommProtocol(port) { CurrentProtocol = eProtocol.Five };

            byte[] frame = protocol.BuildPacketV5(3, 0x31, 0x99, 0, new byte[] { 1, 2, 0x30 });
            // The frame opens with 0xAA, then 11 and 0, the two bytes 0x31 and 0x99, and four zero
            // bytes before the payload.
            Assert.Equal(new byte[] { 0xAA, 11, 0, 0x31, 0x99, 0, 0, 0, 0, 1, 2, 0x30 }, frame.Take(12));
            // The trailer is the 16-bit sum of the first 12 bytes, low byte first. Here
            // 170+11+49+153+1+2+48 = 434 = 0x01B2, giving 0xB2 then 0x01.
            int sum = frame.Take(12).Sum(b => b);
            Assert.Equal(new byte[] { (byte)sum, (byte)(sum >> 8) }, frame.Skip(12));

            port.Send(frame);
            // ReceiveAFrame reads the whole frame from the port and returns only its payload.
            Assert.Equal(new byte[] { 1, 2, 0x30 }, protocol.ReceiveAFrame());
        }

        [Fact]
        public void Radon1030FileReadsTiTxtIntoAddressBlocks()
        {
            string file = Path.GetTempFileName();
            // In TI-TXT, an @ line sets the address, hex lines carry the data and q ends the file.
            File.WriteAllText(file, "@8000\n01 02 03 04\n05 06\n@9000\nAA BB\nq\n");
            Radon1030.Radon1030File firmware = new Radon1030.Radon1030File(0x8100);

            // The three blocks are 0x9000, the length-and-sum block at 0x80FD, and the packed data
            // at 0x8000.
            Assert.Equal(3, firmware.LoadFromFile(file));
            // Lines at or above the checksum address stand alone; below it they are packed and
            // followed by length and 16-bit sum just under the checksum address.
            Dictionary<uint, byte[]> blocks = firmware.ToDictionary(b => b.Address, b => b.DataBlock);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, blocks[0x9000]);
            // The length 6 is stored as 6,0, and the sum 1+2+3+4+5+6 = 21 as 21,0.
            Assert.Equal(new byte[] { 6, 0, 21, 0 }, blocks[0x80FD]);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, blocks[0x8000]);

            // A run that goes on past the checksum address with no new address marker.
            File.WriteAllText(file, "@80F8\n01 02 03 04\n05 06 07 08\n09 0A\nq\n");
            firmware = new Radon1030.Radon1030File(0x8100);
            firmware.LoadFromFile(file);
            blocks = firmware.ToDictionary(b => b.Address, b => b.DataBlock);
            Assert.Equal(new byte[] { 9, 10 }, blocks[0x8100]);
            // The packed run is 8 bytes long with sum 1+…+8 = 36.
            Assert.Equal(new byte[] { 8, 0, 36, 0 }, blocks[0x80FD]);

            // RAM loader records out of address order still fill one block for each address.
            File.WriteAllText(file, "@1200\nAA\n@1100\nC0 DE\n@1180\n11\n@1201\nBB\nq\n");
            Radon1030.Radon1030RAMFile loader = new Radon1030.Radon1030RAMFile();
            loader.LoadFromFile(file);
            // Single requires exactly one block at 0x1200, and the record at 0x1201 lands right
            // after AA in that block.
            Assert.Equal(new byte[] { 0xAA, 0xBB }, loader.Single(b => b.Address == 0x1200).DataBlock.Take(2));
        }

        [Fact]
        public void IdentifiesTheAttachedMonitor()
        {
            Attach(Monitor);
            Radon1030Device device = new Radon1030Device();

            // Cast and Single require exactly one listed device for the one monitor file.
            DeviceInfo info = device.GetConnectedDeviceList().Cast<DeviceInfo>().Single();
            Assert.Equal("1030 Radon Monitor", info.Description);
            Assert.Equal(0x0403, info.VendorID);
            Assert.Equal(0x6001, info.ProductID);
            Assert.True(device.IsDeviceConnected());
            Assert.Equal("RM1", device.GetDeviceSerialNumber());
            // The version string joins controller.app and detector1.app with a slash.
            Assert.Equal("112/23", device.GetDeviceVersion());
            Assert.Equal("RadonControlApp = 112, RadonControlBoot = 7, RadonControlHWRev = \"C\", " +
                "RadonDetector1App = 23, RadonDetector1Boot = 4, RadonDetectorHWRev = \"B\"", device.DeviceVersions.ToString());

            device.Open(null, null, info.LocationId);
            // Monitor has no unitid line, yet GetUnitID reports 1030.
            Assert.Equal("1030", device.GetUnitID());
            Assert.Equal("Acme Radon", device.GetCompanyName());
            Assert.Equal(4.5f, device.GetBatteryVoltage());
            device.CloseDevice();
        }

        [Fact]
        public void ReadsDetectorCountsAndTestRecords()
        {
            Attach(Monitor);
            Radon1030Device device = OpenMonitor();

            // With the second argument true, the counts come from detector1.counts.
            RadonDetectorDataType live = device.ReadDetectorData(Radon1030Device.eRadonBoardByte.eRadonBoardDetector1PCBA, true);
            Assert.Equal(new ushort[] { 1, 2, 3, 4, 5, 6 }, new[] { live.DetectorCount1, live.DetectorCount2, live.DetectorCount3, live.DetectorCount4, live.DetectorCount5, live.DetectorCount6 });
            // The same board read without that flag gives zero for count 6, and the control board
            // gives null.
            Assert.Equal(0, device.ReadDetectorData(Radon1030Device.eRadonBoardByte.eRadonBoardDetector1PCBA).DetectorCount6);
            Assert.Null(device.ReadDetectorData(Radon1030Device.eRadonBoardByte.eRadonBoardControlPCBA));

            RadonMonitor_1030_1031_DataType record = device.ReadTestDataRecords(1, 1);
            // Assert.Equal compares these boxed values with Equals, so each expected value carries
            // the exact field type (byte, ushort, bool).
            Assert.Equal(new object[] { (byte)1, (ushort)1, (ushort)9, (ushort)11, (ushort)215, (ushort)2990, (ushort)460, true },
                new object[] { record.TestNumber, record.RecordNumber, record.Alpha1, record.Alpha6, record.Temperature, record.Pressure, record.Humidity, record.IsMotionDetected });
            device.CloseDevice();
        }

        [Fact]
        public void ReadsAndWritesCalibration()
        {
            Attach(Monitor);
            Radon1030Device device = OpenMonitor();

            Assert.Equal(new[] { 2.7f, 2.6f, 2.5f, 2.4f, 2.3f, 2.2f }, device.GetCalibrateFactors());
            DateTime date;
            Assert.True(device.GetCalibrateDate(out date));
            Assert.Equal(new DateTime(2025, 7, 15), date);

            // The new factors are read straight back through GetCalibrateFactors.
            Assert.True(device.SetCalibrationFactors(new[] { 3f, 3.1f, 3.2f, 3.3f, 3.4f, 3.5f }));
            Assert.Equal(new[] { 3f, 3.1f, 3.2f, 3.3f, 3.4f, 3.5f }, device.GetCalibrateFactors());
            // A one-element array is rejected, while the six-element array above is accepted.
            Assert.Throws<ArgumentOutOfRangeException>(() => device.SetCalibrationFactors(new[] { 1f }));
            device.CloseDevice();
        }

        [Fact]
        public void UpdatesDetectorFirmwareFromTiTxtFiles()
        {
            string folder = Attach(Monitor);
            string loader = Path.Combine(folder, "loader.hex");
            string app = Path.Combine(folder, "app.hex");
            File.WriteAllText(loader, "@1100\nC0 DE\nq\n");
            File.WriteAllText(app, "@3100\n01 02 03 04\nq\n");
            FirmwareFileList files = new FirmwareFileList();
            // The last argument of each Add is a number listed with that file.
            files.Add(loader, FirmwareFile.RADON_DETECTOR_RAMLOADER, 1);
            files.Add(app, FirmwareFile.RADON_DETECTOR1_APP, 24);
            // No controller loader is listed, so the controller image is not flashed.
            files.Add(app, FirmwareFile.RADON_CONTROLBOARD_APP, 113);
            Radon1030Device device = new Radon1030Device();
            Assert.True(device.IsDeviceConnected());
            bool? success = null;
            // success stays null unless FirmwareDownloadCompleted fires. Assert.True on a null
            // bool? fails, so the asserts that follow depend on the event being raised before
            // UpdateFirmware returns.
            device.FirmwareDownloadCompleted += (sender, e) => success = e.Success;

            device.UpdateFirmware(files);

            Assert.True(success);
            // The device object behind monitor0.txt is fetched so that its memory can be read
            // directly.
            FTD2XX_NET.Radon1030Monitor monitor = (FTD2XX_NET.Radon1030Monitor)FTD2XX_NET.SimulatedDevice.Get(Path.Combine(folder, "monitor0.txt"));
            // The byte after C0 DE reads as zero.
            Assert.Equal(new byte[] { 0xC0, 0xDE, 0 }, monitor.ReadMemory(0x33, 0x1100, 3));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, monitor.ReadMemory(0x33, 0x3100, 4));
            // Length 4 and sum 10 of the application, just below its checksum address 0xECFF.
            Assert.Equal(new byte[] { 4, 0, 10, 0 }, monitor.ReadMemory(0x33, 0xECFC, 4));
            // The same address read with 0x00 in place of 0x33 is two zero bytes.
            Assert.Equal(new byte[2], monitor.ReadMemory(0x00, 0x3100, 2));
        }

        [Fact]
        public void EachReopeningReadsTheMonitorsOwnSerialNumber()
        {
            Attach(Monitor);
            Radon1030Device device = new Radon1030Device();
            Assert.True(device.IsDeviceConnected());

            // Every call opens and closes the port; a reading thread left from an earlier open
            // would take the next open's replies or dispose its events.
            for (int i = 0; i < 5000; i++)
            {
                // The serial comes back correct on every one of the 5000 openings.
                Assert.Equal("RM1", device.GetDeviceSerialNumber());
            }
        }

        [Fact]
        public void EachPortReadsOnlyItsOwnMonitorsRepliesSinceItsLastPurge()
        {
            // Two monitors are attached, identical except for their serials RM1 and RM2.
            Attach(Monitor, Monitor.Replace("RM1", "RM2"));
            FTDIUSBComm first = new FTDIUSBComm(), second = new FTDIUSBComm();
            CommProtocol firstProtocol = new CommProtocol(first) { CurrentProtocol = eProtocol.Five };
            CommProtocol secondProtocol = new CommProtocol(second) { CurrentProtocol = eProtocol.Five };
            // Read requests for the serial number (0x21) and the unit id (0x20).
            byte[] serial = firstProtocol.BuildPacketV5(0, 0x21, CommProtocol.RADON_CONTROL_READING, 0, null);
            byte[] unitId = firstProtocol.BuildPacketV5(0, 0x20, CommProtocol.RADON_CONTROL_READING, 0, null);
            Assert.Equal(FTD2XX_NET.FTDI.FT_STATUS.FT_OK, first.OpenBySerialNumber("RM1"));
            Assert.Equal(FTD2XX_NET.FTDI.FT_STATUS.FT_OK, second.OpenBySerialNumber("RM2"));
            try
            {
                second.Send(serial);
                // By the time first sends, the reply to second is already buffered. If the two
                // ports shared a buffer, first's ReceiveAFrame would return RM2.
                Assert.True(SpinWait.SpinUntil(() => second.BufferLength > 0, 5000));
                first.Send(serial);
                Assert.Equal("RM1", System.Text.Encoding.ASCII.GetString(firstProtocol.ReceiveAFrame()));
                Assert.Equal("RM2", System.Text.Encoding.ASCII.GetString(secondProtocol.ReceiveAFrame()));

                first.Send(unitId);
                Assert.True(SpinWait.SpinUntil(() => first.BufferLength > 0, 5000));
                // Purge drops the buffered unit-id reply, so the next frame read is the serial
                // reply sent after it.
                first.Purge();
                first.Send(serial);
                Assert.Equal("RM1", System.Text.Encoding.ASCII.GetString(firstProtocol.ReceiveAFrame()));
            }
            finally
            {
                // Both ports are closed in finally so a failed assert does not leave them open.
                first.Close();
                second.Close();
            }
        }

        [Fact]
        public void FindsNoMonitorWhenNoneIsAttached()
        {
            // An empty folder means no monitor is attached.
            Attach();
            Radon1030Device device = new Radon1030Device();

            Assert.Empty(device.GetConnectedDeviceList());
            Assert.False(device.IsDeviceConnected());
            Exception error = Assert.Throws<Exception>(() => device.Open(null, "RM1", 0));
            // The exception's message carries the FT_DEVICE_NOT_FOUND status.
            Assert.Contains("FT_DEVICE_NOT_FOUND", error.Message);

            // A device that answers the unit-id request with text is passed over.
            Attach(Monitor.Replace("RM1", "RM2") + "unitid: XYZ\n", Monitor);
            Assert.True(device.IsDeviceConnected());
        }

        /// <summary>
        /// Runs the notifier's events on the test thread, as a UI thread would.
        /// </summary>
        class Pump : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
            /// <summary>
            /// Post queues the callback and does not run it, so nothing happens until the test
            /// takes it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Work.Add(() => d(state));
            /// <summary>
            /// RunNext waits up to 5 seconds for one posted callback and runs it on the calling
            /// thread. A timeout fails the test.
            /// </summary>
            public void RunNext() { Action work; Assert.True(Work.TryTake(out work, 5000)); work(); }
        }

        [Fact]
        public void NotifierReportsPluggingAndUnplugging()
        {
            string folder = Attach();
            string file = Path.Combine(folder, "plugged.txt");
            // The previous context is saved and restored in finally, so the pump does not stay
            // installed on this thread after the test.
            SynchronizationContext context = SynchronizationContext.Current;
            Pump pump = new Pump();
            // The pump is installed before the notifier is created and started. Its events then
            // reach the handler only when RunNext runs them here.
            SynchronizationContext.SetSynchronizationContext(pump);
            FTDIDeviceNotify notify = new FTDIDeviceNotify();
            List<FTDINotifyEventArgs> events = new List<FTDINotifyEventArgs>();
            notify.OnCALLALIODeviceNotify += (sender, e) => events.Add((FTDINotifyEventArgs)e);
            try
            {
                notify.StartMonitoring();
                // Creating a device file in the watched folder counts as plugging a monitor in,
                // and deleting it below counts as unplugging.
                File.WriteAllText(file, Monitor);
                // RunNext after each change delivers that change's event before the next change is
                // made, so the list holds arrival first and removal second.
                pump.RunNext();
                File.Delete(file);
                pump.RunNext();
                notify.StopMonitoring();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }

            Assert.Equal(LibUsbDotNet.DeviceNotify.EventType.DeviceArrival, events[0].EventType);
            Assert.Equal("1030 Radon Monitor", events[0].DeviceDescription);
            Assert.Equal(LibUsbDotNet.DeviceNotify.EventType.DeviceRemoveComplete, events[1].EventType);
            // Both events carry the same location, since they concern the one file.
            Assert.Equal(events[0].LocID, events[1].LocID);
        }
    }
}
