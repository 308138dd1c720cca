/*
 * Unit tests for frame building, frame reassembly and unit conversion. QueuePort stands in for a
 * serial port and releases queued bytes a few at a time, so ReceiveFrame must gather a frame
 * across several reads. The frame test queues two frames back to back and expects each back in
 * turn, then a one-element result and a PortTimeOut status once the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Communications;
using GalteTia.Device.Interface.Devices;
using Xunit;

namespace RadonMonitor.Tests
{
    public class DeviceInterfaceTests
    {
        /// <summary>
        /// A port that hands out queued bytes, at most ChunkSize per Read.
        /// </summary>
        private class QueuePort : IComm
        {
            public readonly Queue<byte> Input = new Queue<byte>();
            /// <summary>
            /// Five bytes per Read by default, so any frame longer than that arrives split across
            /// reads.
            /// </summary>
            public int ChunkSize = 5;
            public ReadStatus Status { get; set; }
            public uint FrameLength { get; set; }
            public string PortName { get; set; }
            public int BaudRate { get; set; }
            public int ReadTimeout { get; set; }
            public int WriteTimeout { get; set; }
            public bool IsOpen { get { return true; } }
            public void Open() { }
            public void Close() { }
            public bool Write(byte[] cBuf) { return true; }
            public byte[] SendReceive(byte[] command) { return null; }

            /// <summary>
            /// Copies at most min(BytesToRead, ChunkSize) queued bytes: a 10-byte request with
            /// ChunkSize 5 gets 5. Status is PortTimeOut when nothing was copied, OK otherwise.
            /// </summary>
            public int Read(byte[] OutBuffer, int BytesToRead)
            {
                int n = 0;
                while (n < Math.Min(BytesToRead, ChunkSize) && Input.Count > 0)
                {
                    OutBuffer[n++] = Input.Dequeue();
                }
                Status = n == 0 ? ReadStatus.PortTimeOut : ReadStatus.OK;
                return n;
            }

            /// <summary>
            /// On an empty queue b keeps its zero, so the return value is 0 and only Status tells
            /// it apart from a real zero byte.
            /// </summary>
            public byte ReadByte()
            {
                byte[] b = new byte[1];
                Read(b, 1);
                return b[0];
            }
        }

        [Fact]
        public void Variant4FramesCarryTheCrcOfTheElectrometerPrebuiltFrames()
        {
            CommProtocol protocol = new CommProtocol();
            byte[] cmdAck = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFE, 0x00, 0x00, 0x03, 0x61 };
            byte[] cmdGetLaboratoryCalibration = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x81, 0xDB, 0x98 };

            // The CRC over the first 8 bytes equals the last two bytes of cmdAck taken high byte
            // first.
            Assert.Equal(0x0361, protocol.PacketVerifier.Do_CRC16_CCITT(cmdAck, 8));
            Assert.Equal(cmdAck, protocol.BuildPacketV4(0, 0, 0xFE, 0, 0x00, new byte[0]));
            Assert.Equal(cmdGetLaboratoryCalibration, protocol.BuildPacketV4(0, 0, 0xFD, 0, 0x81, new byte[0]));
        }

        [Fact]
        public void Variant5FramesComeBackWholeEvenWhenTheyArriveInPieces()
        {
            CommProtocol protocol = new CommProtocol();
            protocol.CurrentProtocol = Protocol.Five;
            byte[] first = protocol.BuildPacketV5(4, 0x31, 0x99, 0x01020304, new byte[] { 1, 2, 3, 4 });
            byte[] second = protocol.BuildPacketV5(1, 0x20, 0x99, 0, new byte[] { 9 });
            QueuePort port = new QueuePort();
            foreach (byte b in first) port.Input.Enqueue(b);
            foreach (byte b in second) port.Input.Enqueue(b);

            byte[] body = protocol.ReceiveFrame(port);
            // The body starts with the second and third BuildPacketV5 arguments, then 0x01020304
            // low byte first (4,3,2,1), then the payload.
            Assert.Equal(new byte[] { 0x31, 0x99, 4, 3, 2, 1, 1, 2, 3, 4 }, body.Take(10));
            Assert.Equal(first.Length - 3, body.Length);
            // The two bytes after the first ten hold the checksum of the sent frame minus its last
            // two bytes.
            short sum = BitConverter.ToInt16(body, 10);
            Assert.Equal(protocol.PacketVerifier.CalculateChecksum16(first, (ushort)(first.Length - 2)), sum);

            Assert.Equal(new byte[] { 0x20, 0x99, 0, 0, 0, 0, 9 }, protocol.ReceiveFrame(port).Take(7));
            // Once the queue is drained, ReceiveFrame returns a single-element array.
            Assert.Single(protocol.ReceiveFrame(port));
            Assert.Equal(ReadStatus.PortTimeOut, port.Status);
        }

        [Fact]
        public void TemperatureAndPressureConvertBetweenUnits()
        {
            TemperatureType temperature = new TemperatureType();
            temperature.Fahrenheit = 212;
            // 212 °F is 100 °C and 373.15 K, checked to six decimal places.
            Assert.Equal(100, temperature.Celsius, 6);
            Assert.Equal(373.15, temperature.Kelvin, 6);

            PressureType pressure = new PressureType();
            // 760 Torr is one standard atmosphere; the tolerances absorb rounding in each unit.
            pressure.Torr = 760;
            Assert.Equal(101.325, pressure.kPa, 0.001);
            Assert.Equal(1013.25, pressure.Mb, 0.01);
            Assert.Equal(14.696, pressure.Psi, 0.001);
            Assert.Equal(1.0, pressure.Atm, 0.0001);
        }
    }
}
