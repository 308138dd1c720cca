// Stand-in for the FTDI D2XX driver wrapper (FTD2XX_NET): a simulated variant-4 device
// ("type: Variant4Device"), the electrometer boards (IDs 0xFE interface, 0xFD analog channels)
// with the 1D (0xFB) and 3D (0xFC) water tanks behind them, all answering on one port.
// Frames both ways: A5 5A | length (2, high first) = data + 6 | source | destination | relay |
// command | data | CRC-16 CCITT (poly 0x1021, start 0x1D0F, high byte first) over all before it.
// A reply goes from the request's destination back to its source, with command 00 (Ack) and
// the data the caller reads for that request: zeros, or what was last written with the matching
// set command. The request's CRC is not checked (the host re-addresses prebuilt frames without
// recomputing it). File keys (all optional; numbers decimal or 0x hex):
//   id.XX.product, id.XX.boot, id.XX.app, id.XX.serial, id.XX.hwrev (two characters)
//       identity board XX (FE, FD, FB, FC) reports to "get device info" (command 02)
//   waterlevel.1d, waterlevel.3d   depth in cm found by "find water level" (default 10)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FTD2XX_NET
{
    internal class Variant4Device : SimulatedDevice
    {
        private const byte ACK = 0x00;

        // Status word bits (low half of the 4-byte status): moving, motion complete, water found,
        // calibrated.
        private const ushort STATUS_MOTION_COMPLETE = 0x0008;
        private const ushort STATUS_WATER_FOUND = 0x0020;
        private const ushort STATUS_CALIBRATED = 0x1000;

        /// <summary>
        /// Data length of the reply to each read command (the caller checks these lengths).
        /// </summary>
        private static readonly Dictionary<byte, int> s_ReadLengths = new Dictionary<byte, int>
        {
            // electrometer: quick updates, settings, sensors, constants, factory and laboratory
            // calibration, K/L values
            { 0x24, 44 }, { 0x25, 28 }, { 0x29, 10 }, { 0x2C, 6 },
            { 0x2E, 44 }, { 0x33, 73 }, { 0x32, 240 }, { 0x81, 16 }, { 0x3B, 6 },
            { 0x3D, 16 },
            // 3D tank: external memory, motion errors, sensors, table position, FPGA register,
            // pendant offsets, EIB threshold
            { 0x52, 16 }, { 0x55, 16 }, { 0x5F, 16 },
            { 0x60, 16 }, { 0x61, 16 }, { 0x65, 16 }, { 0x67, 16 },
            // 1D tank: detector offset
            { 0xF5, 4 }
        };

        /// <summary>
        /// Set command -> the read command whose reply returns what it wrote.
        /// </summary>
        private static readonly Dictionary<byte, byte> s_SetToRead = new Dictionary<byte, byte>
        {
            { 0x2D, 0x2C }, { 0x31, 0x32 }, { 0x80, 0x81 }, { 0x3C, 0x3B }, { 0x3E, 0x3D },
            { 0x66, 0x67 }, { 0xF4, 0xF5 }
        };

        /// <summary>
        /// Set command -> read command for values kept per parameter code (first data byte).
        /// </summary>
        private static readonly Dictionary<byte, byte> s_SetParameterToRead = new Dictionary<byte, byte>
        {
            { 0x46, 0x47 }, { 0x5C, 0x5D }
        };

        private readonly List<byte> m_Input = new List<byte>();
        private readonly Dictionary<int, byte[]> m_Written = new Dictionary<int, byte[]>();
        private readonly Dictionary<byte, ushort> m_Status = new Dictionary<byte, ushort>();
        private readonly Dictionary<byte, uint> m_Serial = new Dictionary<byte, uint>();
        private readonly Dictionary<byte, string> m_HardwareRevision = new Dictionary<byte, string>();
        private decimal m_Depth1D_cm;
        private byte[] m_Position3D = new byte[12];
        private byte m_SectorLockBits;

        protected override string DefaultDescription
        {
            get { return "PC Electrometer"; }
        }

        protected override void Receive(byte[] data)
        {
            m_Input.AddRange(data);
            while (true)
            {
                int start = -1;
                for (int i = 0; i + 1 < m_Input.Count && start < 0; i++)
                {
                    if (m_Input[i] == 0xA5 && m_Input[i + 1] == 0x5A)
                    {
                        start = i;
                    }
                }
                if (start < 0)
                {
                    // Keep a last A5 that may start the next frame.
                    m_Input.RemoveRange(0, Math.Max(0, m_Input.Count - 1));
                    return;
                }
                m_Input.RemoveRange(0, start);
                if (m_Input.Count < 4 || m_Input.Count < 4 + ((m_Input[2] << 8) | m_Input[3]))
                {
                    return;
                }
                int length = (m_Input[2] << 8) | m_Input[3];
                byte[] frame = m_Input.Take(4 + length).ToArray();
                m_Input.RemoveRange(0, 4 + length);
                if (length >= 6)
                {
                    byte[] payload = frame.Skip(8).Take(length - 6).ToArray();
                    byte command = ACK;
                    byte[] answer = Answer(frame[5], frame[7], payload, ref command);
                    Reply(Frame(frame[5], frame[4], frame[6], command, answer));
                }
            }
        }

        private byte[] Answer(byte id, byte command, byte[] data, ref byte replyCommand)
        {
            byte read;
            int length;

            if (s_SetToRead.TryGetValue(command, out read))
            {
                m_Written[(id << 8) | read] = data;
                return new byte[0];
            }
            if (s_SetParameterToRead.TryGetValue(command, out read) && data.Length > 0)
            {
                m_Written[(id << 16) | (read << 8) | data[0]] = data.Skip(1).ToArray();
                return new byte[0];
            }

            switch (command)
            {
                case 0x02:
                    return DeviceInfo(id);
                case 0x03:
                    return Fit(new byte[] { 0, 0, (byte)(Status(id) >> 8), (byte)Status(id) }, 24);
                case 0x07:
                    m_Serial[id] = BigEndian(data, 0);
                    return new byte[0];
                case 0x0B:
                    m_HardwareRevision[id] = new string(data.Take(2).Select(b => (char)b).ToArray());
                    return new byte[0];
                case 0x09:
                    // Sector control: data is sector << 1 | unlock; the reply (code 03) carries
                    // the lock bits, bit 4 + sector set while that sector is unlocked.
                    if (data.Length > 0)
                    {
                        byte bit = (byte)(1 << (4 + (data[0] >> 1)));
                        m_SectorLockBits = (data[0] & 1) != 0 ? (byte)(m_SectorLockBits | bit) : (byte)(m_SectorLockBits & ~bit);
                    }
                    replyCommand = 0x03;
                    return new byte[] { 0, m_SectorLockBits };
                case 0x30:
                    m_Written.Remove((id << 8) | 0x32);
                    m_Written.Remove((id << 8) | 0x81);
                    return new byte[0];
                case 0x3A:
                    replyCommand = command;
                    return new byte[80];
                case 0x47:
                case 0x5D:
                    return Fit(Written((id << 16) | (command << 8) | (data.Length > 0 ? data[0] : 0)), 4);
                // 3D tank: move (0, radius, degrees, depth, each x100 high byte first), position
                case 0x4C:
                    m_Position3D = Fit(data.Skip(1).ToArray(), 12);
                    m_Status[id] = (ushort)(STATUS_MOTION_COMPLETE | (Status(id) & STATUS_CALIBRATED));
                    return new byte[0];
                case 0x43:
                    return new byte[4].Concat(m_Position3D).ToArray();
                case 0x4A:
                    m_Position3D = Fit(new byte[8].Concat(BigEndian((int)(Number(Value("waterlevel.3d"), 10) * 1000))).ToArray(), 12);
                    m_Status[id] = (ushort)(STATUS_WATER_FOUND | STATUS_MOTION_COMPLETE | (Status(id) & STATUS_CALIBRATED));
                    return new byte[0];
                case 0x4B:
                    m_Position3D = new byte[12];
                    m_Status[id] = STATUS_CALIBRATED | STATUS_MOTION_COMPLETE;
                    return new byte[0];
                // 1D tank: move by hundredths (E4) or thousandths (EE) of a cm, position as float
                // (E5) or as a record with depth x1000 in its last field (EF)
                case 0xE4:
                    m_Depth1D_cm = (short)((data[0] << 8) | data[1]) / 100m;
                    m_Status[id] = (ushort)(STATUS_MOTION_COMPLETE | (Status(id) & STATUS_CALIBRATED));
                    return new byte[0];
                case 0xEE:
                    m_Depth1D_cm = (int)BigEndian(data, 0) / 1000m;
                    m_Status[id] = (ushort)(STATUS_MOTION_COMPLETE | (Status(id) & STATUS_CALIBRATED));
                    return new byte[0];
                case 0xE5:
                    return BitConverter.GetBytes((float)m_Depth1D_cm).Reverse().ToArray();
                case 0xEF:
                    return new byte[12].Concat(BigEndian((int)(m_Depth1D_cm * 1000))).ToArray();
                case 0xF0:
                    m_Depth1D_cm = Number(Value("waterlevel.1d"), 10);
                    m_Status[id] = (ushort)(STATUS_WATER_FOUND | STATUS_MOTION_COMPLETE | (Status(id) & STATUS_CALIBRATED));
                    return new byte[0];
                // Updates: one record at the current position, flagged move complete.
                case 0xE9:
                    return Update(new byte[8].Concat(BigEndian((int)(m_Depth1D_cm * 1000))).ToArray(), 100);
                case 0x42:
                    return Update(m_Position3D, 100);
                case 0x44:
                    return Update(m_Position3D, 104);
                case 0xF1:
                    m_Depth1D_cm = 0;
                    m_Status[id] = STATUS_CALIBRATED | STATUS_MOTION_COMPLETE;
                    return new byte[0];
            }

            if (s_ReadLengths.TryGetValue(command, out length))
            {
                return Fit(Written((id << 8) | command), length);
            }
            return new byte[0];
        }

        /// <summary>
        /// Endianness, product code, boot and application versions, serial number, status word,
        /// hardware revision; 4-byte fields high byte first.
        /// </summary>
        private byte[] DeviceInfo(byte id)
        {
            string board = "id." + id.ToString("X2") + ".";
            uint serial;
            string revision;
            if (!m_Serial.TryGetValue(id, out serial))
            {
                serial = (uint)Number(Value(board + "serial"), 0);
            }
            if (!m_HardwareRevision.TryGetValue(id, out revision))
            {
                revision = Value(board + "hwrev");
            }
            List<byte> info = new List<byte>();
            info.AddRange(new byte[4]);
            info.AddRange(BigEndian((int)(uint)Number(Value(board + "product"), 0)));
            info.AddRange(BigEndian((int)(uint)Number(Value(board + "boot"), 0)));
            info.AddRange(BigEndian((int)(uint)Number(Value(board + "app"), 0)));
            info.AddRange(BigEndian((int)serial));
            info.AddRange(new byte[] { 0, 0, (byte)(Status(id) >> 8), (byte)Status(id) });
            info.AddRange(revision.PadRight(2).Take(2).Select(c => (byte)c));
            return Fit(info.ToArray(), 32);
        }

        /// <summary>
        /// One update record: electrometer data (bytes 0-73, status flag 0x10 "move complete" in
        /// byte 73), position (74-89: timer, then the 12 position bytes), sensors (90-99).
        /// </summary>
        private static byte[] Update(byte[] position, int length)
        {
            byte[] record = new byte[length];
            record[73] = 0x10;
            Array.Copy(position, 0, record, 78, 12);
            return record;
        }

        private ushort Status(byte id)
        {
            ushort status;
            m_Status.TryGetValue(id, out status);
            return status;
        }

        private byte[] Written(int key)
        {
            byte[] data;
            return m_Written.TryGetValue(key, out data) ? data : new byte[0];
        }

        private static byte[] Frame(byte source, byte destination, byte relay, byte command, byte[] data)
        {
            byte[] frame = new byte[data.Length + 10];
            frame[0] = 0xA5;
            frame[1] = 0x5A;
            frame[2] = (byte)((data.Length + 6) >> 8);
            frame[3] = (byte)(data.Length + 6);
            frame[4] = source;
            frame[5] = destination;
            frame[6] = relay;
            frame[7] = command;
            Array.Copy(data, 0, frame, 8, data.Length);
            ushort crc = 0x1D0F;
            for (int i = 0; i < frame.Length - 2; i++)
            {
                crc ^= (ushort)(frame[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            frame[frame.Length - 2] = (byte)(crc >> 8);
            frame[frame.Length - 1] = (byte)crc;
            return frame;
        }

        private static byte[] BigEndian(int value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint BigEndian(byte[] data, int index)
        {
            byte[] four = Fit(data.Skip(index).ToArray(), 4);
            return (uint)((four[0] << 24) | (four[1] << 16) | (four[2] << 8) | four[3]);
        }

        private static byte[] Fit(byte[] data, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(data, result, Math.Min(length, data.Length));
            return result;
        }

        private static decimal Number(string text, decimal defaultValue)
        {
            if (text.Length == 0)
            {
                return defaultValue;
            }
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.ToUInt32(text.Substring(2), 16);
            }
            return decimal.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
