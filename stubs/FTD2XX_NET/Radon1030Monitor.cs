// Stand-in for the FTDI D2XX driver wrapper (FTD2XX_NET): a simulated "1030 Radon Monitor"
// ("type: Radon1030Monitor"). It answers the monitor's variant-5 frames from its file and keeps
// what the host writes (company info, clock, calibration, memory) in memory while the process runs.
// Wire layouts: variant-5 frames echoing the request's command, control and network id; the
// reply payloads are built in Answer below. File keys (all optional):
//   unitid, serial, company, address1, address2, city, state, zip, phone, license, pin,
//   calibration.date (MM/dd/yyyy), calibration.factors (6 or 12 numbers), version, battery (ADC count),
//   clock (yyyy-MM-dd HH:mm:ss; default the PC clock),
//   controller|detector1|detector2 .hwrev .app .boot .counts (6 numbers) .status,
//   testN.start (yyyy-MM-dd HH:mm:ss), testN.units|delay|interval|duration, testN.epa (12 numbers),
//   testN.record (one line per record: 6 or 12 alpha counts, temperature in 0.1 C,
//   pressure in 0.01 inHg, humidity in 0.1 %, flags).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace FTD2XX_NET
{
    public class Radon1030Monitor : SimulatedDevice
    {
        private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private class Board
        {
            public string HardwareRevision;
            public ushort AppVersion;
            public ushort BootVersion;
            public ushort[] Counts;
            public byte Status;
            public readonly Dictionary<uint, byte> Memory = new Dictionary<uint, byte>();
        }

        private class Test
        {
            public DateTime Start;
            public byte[] Indexes = new byte[4];
            public uint[] EpaCounts = new uint[12];
            public List<ushort[]> Records = new List<ushort[]>();
        }

        /// <summary>
        /// Text settings by command code: 0x01-0x09 company..PIN, 0x20 unit id, 0x21 serial
        /// number, 0x22 calibration date.
        /// </summary>
        private static readonly Dictionary<byte, string> s_TextKeys = new Dictionary<byte, string>
        {
            { 0x01, "company" }, { 0x02, "address1" }, { 0x03, "address2" }, { 0x04, "city" },
            { 0x05, "state" }, { 0x06, "zip" }, { 0x07, "phone" }, { 0x08, "license" },
            { 0x09, "pin" }, { 0x20, "unitid" }, { 0x21, "serial" }, { 0x22, "calibration.date" }
        };
        private static readonly string[] s_SettingKeys = { "units", "delay", "interval", "duration" };

        private readonly List<byte> m_Input = new List<byte>();
        private readonly Dictionary<byte, string> m_Text = new Dictionary<byte, string>();
        private readonly Dictionary<byte, Board> m_Boards = new Dictionary<byte, Board>();
        private readonly Dictionary<int, Test> m_Tests = new Dictionary<int, Test>();
        private float[] m_CalibrationFactors;
        private ushort m_Version;
        private float m_Battery;
        private TimeSpan m_ClockOffset;

        protected override string DefaultDescription
        {
            get { return "1030 Radon Monitor"; }
        }

        protected override void Load()
        {
            foreach (KeyValuePair<byte, string> text in s_TextKeys)
            {
                m_Text[text.Key] = Value(text.Value, text.Key == 0x20 ? "1030" : string.Empty);
            }
            m_Text[0x21] = SerialNumber;
            m_CalibrationFactors = Numbers(Value("calibration.factors")).Select(n => (float)n).ToArray();
            m_Version = (ushort)Number(Value("version"));
            m_Battery = (float)Number(Value("battery"));
            string clock = Value("clock");
            if (clock.Length > 0)
            {
                m_ClockOffset = DateTime.ParseExact(clock, DATE_TIME_FORMAT, CultureInfo.InvariantCulture) - DateTime.Now;
            }
            string[] boardNames = { "controller", "detector1", "detector2" };
            byte[] boardBytes = { 0x00, 0x33, 0xAA };
            for (int i = 0; i < 3; i++)
            {
                Board board = new Board();
                board.HardwareRevision = Value(boardNames[i] + ".hwrev");
                board.AppVersion = (ushort)Number(Value(boardNames[i] + ".app"));
                board.BootVersion = (ushort)Number(Value(boardNames[i] + ".boot"));
                board.Counts = Fit(Numbers(Value(boardNames[i] + ".counts")), 6).Select(n => (ushort)n).ToArray();
                board.Status = (byte)Number(Value(boardNames[i] + ".status"));
                m_Boards[boardBytes[i]] = board;
            }

            foreach (string key in Values.Keys.Where(k => k.StartsWith("test", StringComparison.OrdinalIgnoreCase) && k.EndsWith(".start", StringComparison.OrdinalIgnoreCase)))
            {
                string prefix = key.Substring(0, key.Length - ".start".Length);
                Test test = new Test();
                test.Start = DateTime.ParseExact(Values[key], DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
                for (int i = 0; i < 4; i++)
                {
                    test.Indexes[i] = (byte)Number(Value(prefix + "." + s_SettingKeys[i]));
                }
                test.EpaCounts = Fit(Numbers(Value(prefix + ".epa")), 12).Select(n => (uint)n).ToArray();
                foreach (string record in AllValues(prefix + ".record"))
                {
                    test.Records.Add(Numbers(record).Select(n => (ushort)n).ToArray());
                }
                m_Tests[int.Parse(prefix.Substring(4))] = test;
            }
        }

        /// <summary>
        /// Bytes written to a board's memory image by 0xF1 (0 where nothing was written).
        /// </summary>
        public byte[] ReadMemory(byte boardByte, uint address, int count)
        {
            lock (this)
            {
                byte[] data = new byte[count];
                for (int i = 0; i < count; i++)
                {
                    m_Boards[boardByte].Memory.TryGetValue(address + (uint)i, out data[i]);
                }
                return data;
            }
        }

        protected override void Receive(byte[] data)
        {
            m_Input.AddRange(data);
            while (true)
            {
                int start = m_Input.IndexOf(0xAA);
                if (start < 0)
                {
                    m_Input.Clear();
                    return;
                }
                m_Input.RemoveRange(0, start);
                if (m_Input.Count < 3 || m_Input.Count < 3 + (m_Input[1] | (m_Input[2] << 8)))
                {
                    return;
                }
                int length = m_Input[1] | (m_Input[2] << 8);
                byte[] body = m_Input.Skip(3).Take(length).ToArray();
                m_Input.RemoveRange(0, 3 + length);
                if (body.Length >= 8)
                {
                    byte[] payload = body.Skip(6).Take(body.Length - 8).ToArray();
                    byte[] answer = Answer(body[0], body[1], payload);
                    if (answer != null)
                    {
                        Reply(Frame(body, answer));
                    }
                }
            }
        }

        /// <summary>
        /// The reply payload for one request, or null for no reply.
        /// </summary>
        private byte[] Answer(byte command, byte control, byte[] payload)
        {
            byte[] ok = { 0x00 };
            Board board;
            m_Boards.TryGetValue(control, out board);

            if (command == 0xAB)
            {
                command = 0x22;
            }
            if (command == 0xA9 || command == 0xAA)
            {
                command = 0x23;
            }

            if (s_TextKeys.ContainsKey(command))
            {
                if (payload.Length == 0)
                {
                    return Encoding.ASCII.GetBytes(m_Text[command]);
                }
                m_Text[command] = Encoding.ASCII.GetString(payload);
                return ok;
            }
            switch (command)
            {
                case 0x23:
                    if (payload.Length == 0)
                    {
                        return m_CalibrationFactors.SelectMany(BitConverter.GetBytes).ToArray();
                    }
                    int count = payload.Length / 4;
                    if (m_CalibrationFactors.Length < count)
                    {
                        Array.Resize(ref m_CalibrationFactors, count);
                    }
                    for (int i = 0; i < count; i++)
                    {
                        m_CalibrationFactors[i] = BitConverter.ToSingle(payload, i * 4);
                    }
                    return ok;
                case 0x30:
                    return payload.Length < 1 ? null : Header(payload[0]);
                case 0x31:
                    return payload.Length < 3 ? null : Record(payload[0], BitConverter.ToUInt16(payload, 1));
                case 0x46:
                    return BitConverter.GetBytes(m_Version);
                case 0x47:
                    if (payload.Length == 0)
                    {
                        DateTime now = DateTime.Now + m_ClockOffset;
                        return new byte[] { (byte)now.Second, (byte)now.Minute, (byte)now.Hour, (byte)now.Day, (byte)now.Month, (byte)(now.Year % 100) };
                    }
                    if (payload.Length < 6)
                    {
                        return null;
                    }
                    m_ClockOffset = new DateTime(2000 + payload[5], payload[4], payload[3], payload[2], payload[1], payload[0]) - DateTime.Now;
                    return ok;
                case 0x80:
                    return BitConverter.GetBytes(m_Battery);
                case 0xA0:
                case 0xA1:
                    if (board == null)
                    {
                        return null;
                    }
                    byte[] counts = board.Counts.SelectMany(BitConverter.GetBytes).Concat(new byte[] { board.Status }).ToArray();
                    if (command == 0xA1)
                    {
                        board.Counts = new ushort[6];
                    }
                    return counts;
                case 0xF1:
                    if (board == null || payload.Length < 3)
                    {
                        return null;
                    }
                    uint address = (uint)(payload[0] | (payload[1] << 8) | (payload[2] << 16));
                    for (int i = 3; i < payload.Length; i++)
                    {
                        board.Memory[address + (uint)(i - 3)] = payload[i];
                    }
                    return ok;
                case 0xF2:
                    return board == null ? null : ok;
                case 0xF4:
                    return board == null ? null : Encoding.ASCII.GetBytes(board.HardwareRevision);
                case 0xF5:
                    return board == null ? null : BitConverter.GetBytes(board.AppVersion).Concat(BitConverter.GetBytes(board.BootVersion)).ToArray();
            }
            return null;
        }

        private byte[] Header(byte testNumber)
        {
            Test test;
            List<byte> header = new List<byte> { testNumber };
            if (!m_Tests.TryGetValue(testNumber, out test))
            {
                header.AddRange(new byte[60]);
                return header.ToArray();
            }
            header.AddRange(BitConverter.GetBytes((ushort)test.Records.Count));
            header.AddRange(new byte[] { (byte)test.Start.Second, (byte)test.Start.Minute, (byte)test.Start.Hour, (byte)test.Start.Day, (byte)test.Start.Month, (byte)(test.Start.Year % 100) });
            header.AddRange(test.EpaCounts.SelectMany(BitConverter.GetBytes));
            header.AddRange(test.Indexes);
            return header.ToArray();
        }

        private byte[] Record(byte testNumber, ushort recordNumber)
        {
            Test test;
            ushort[] values = new ushort[10];
            if (m_Tests.TryGetValue(testNumber, out test) && recordNumber < test.Records.Count)
            {
                values = test.Records[recordNumber];
            }
            List<byte> record = new List<byte> { testNumber };
            record.AddRange(BitConverter.GetBytes(recordNumber));
            // Alpha counts, temperature, pressure and humidity as u16, then the flags byte.
            for (int i = 0; i < values.Length - 1; i++)
            {
                record.AddRange(BitConverter.GetBytes(values[i]));
            }
            record.Add((byte)values[values.Length - 1]);
            return record.ToArray();
        }

        /// <summary>
        /// AA, length, the request's command, control and network id, the payload, 16-bit sum.
        /// </summary>
        private static byte[] Frame(byte[] request, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 11];
            frame[0] = 0xAA;
            frame[1] = (byte)(frame.Length - 3);
            frame[2] = (byte)((frame.Length - 3) >> 8);
            Array.Copy(request, 0, frame, 3, 6);
            Array.Copy(payload, 0, frame, 9, payload.Length);
            ushort sum = 0;
            for (int i = 0; i < frame.Length - 2; i++)
            {
                sum += frame[i];
            }
            frame[frame.Length - 2] = (byte)sum;
            frame[frame.Length - 1] = (byte)(sum >> 8);
            return frame;
        }

        private static double Number(string text)
        {
            return text.Length == 0 ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static double[] Numbers(string text)
        {
            return text.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
        }

        private static double[] Fit(double[] values, int count)
        {
            Array.Resize(ref values, count);
            return values;
        }
    }
}
