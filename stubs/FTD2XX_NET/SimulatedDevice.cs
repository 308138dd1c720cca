// Stand-in for the FTDI D2XX driver wrapper (FTD2XX_NET): the simulated devices behind it.
//
// Each *.txt file in FTDI.SimulatedDevicesFolder is one attached device; adding or removing a
// file plugs or unplugs it. The file is plain text: blank lines and lines starting with '#' are
// skipped, every other line is "key: value" (a key may repeat, e.g. one line per record). The
// "type" key names the class that answers for the device: a SimulatedDevice subclass in
// namespace FTD2XX_NET of this assembly (for example "type: Radon1030Monitor"). A file without
// a known type is a device that never answers.
// Keys every device understands:
//   description: USB description string (default: the class's DefaultDescription)
//   serial:      USB serial number (default: the file name without extension)
//   location:    location id, decimal or 0x hex (default: a non-zero hash of the file name)
//
// To add a kind of device, derive from SimulatedDevice in its own file: read its settings from
// Values, answer each Receive(bytes) from the host by calling Reply(bytes). One instance is kept
// per file while the process runs (reloaded when the file changes), so what the host writes is
// kept in memory; the file itself is never written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FTD2XX_NET
{
    public abstract class SimulatedDevice
    {
        private static readonly Dictionary<string, SimulatedDevice> s_Devices = new Dictionary<string, SimulatedDevice>(StringComparer.OrdinalIgnoreCase);

        private readonly Queue<byte> m_Reply = new Queue<byte>();
        private DateTime m_FileTime;

        /// <summary>
        /// The "key: value" lines of the file, keys compared without case; a key given on several
        /// lines holds the last value here and all of them, in order, in AllValues.
        /// </summary>
        protected Dictionary<string, string> Values { get; private set; }

        private List<KeyValuePair<string, string>> m_Lines;

        private string FileName { get; set; }
        internal string Description { get; private set; }
        internal string SerialNumber { get; private set; }
        internal uint LocId { get; private set; }
        internal int OpenCount { get; private set; }

        protected virtual string DefaultDescription
        {
            get { return "FT232R USB UART"; }
        }

        /// <summary>
        /// Called once after Values is filled.
        /// </summary>
        protected virtual void Load()
        {
        }

        /// <summary>
        /// Bytes the host wrote, in the pieces it wrote them.
        /// </summary>
        protected abstract void Receive(byte[] data);

        /// <summary>
        /// Queues bytes for the host to read.
        /// </summary>
        protected void Reply(byte[] data)
        {
            lock (m_Reply)
            {
                foreach (byte b in data)
                {
                    m_Reply.Enqueue(b);
                }
            }
        }

        protected string Value(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        protected IEnumerable<string> AllValues(string key)
        {
            return m_Lines.Where(l => string.Equals(l.Key, key, StringComparison.OrdinalIgnoreCase)).Select(l => l.Value);
        }

        #region Used by FTDI
        internal bool IsAttached
        {
            get { return File.Exists(FileName); }
        }

        internal uint ReplyCount
        {
            get { lock (m_Reply) { return (uint)m_Reply.Count; } }
        }

        internal void Open()
        {
            OpenCount++;
        }

        internal void Close()
        {
            OpenCount--;
            ClearReply();
        }

        internal void ClearReply()
        {
            lock (m_Reply)
            {
                m_Reply.Clear();
            }
        }

        internal void Write(byte[] data)
        {
            lock (this)
            {
                Receive(data);
            }
        }

        internal uint Read(byte[] buffer, uint count)
        {
            lock (m_Reply)
            {
                uint n = 0;
                while (n < count && m_Reply.Count > 0)
                {
                    buffer[n++] = m_Reply.Dequeue();
                }
                return n;
            }
        }

        internal static string[] AttachedFiles()
        {
            string folder = FTDI.SimulatedDevicesFolder;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new string[0];
            }
            string[] files = Directory.GetFiles(folder, "*.txt");
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        internal static SimulatedDevice Find(Func<SimulatedDevice, bool> match)
        {
            return AttachedFiles().Select(Get).FirstOrDefault(match);
        }
        #endregion

        /// <summary>
        /// The device a file stands for; the same instance while the file is unchanged.
        /// </summary>
        public static SimulatedDevice Get(string fileName)
        {
            fileName = Path.GetFullPath(fileName);
            DateTime fileTime = File.GetLastWriteTimeUtc(fileName);
            lock (s_Devices)
            {
                SimulatedDevice device;
                if (s_Devices.TryGetValue(fileName, out device) && device.m_FileTime == fileTime)
                {
                    return device;
                }

                Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                List<KeyValuePair<string, string>> lines = new List<KeyValuePair<string, string>>();
                foreach (string line in File.ReadAllLines(fileName))
                {
                    string text = line.Trim();
                    int colon = text.IndexOf(':');
                    if (text.Length == 0 || text.StartsWith("#") || colon < 0)
                    {
                        continue;
                    }
                    lines.Add(new KeyValuePair<string, string>(text.Substring(0, colon).Trim(), text.Substring(colon + 1).Trim()));
                    values[lines[lines.Count - 1].Key] = lines[lines.Count - 1].Value;
                }

                string typeName;
                values.TryGetValue("type", out typeName);
                Type type = typeof(SimulatedDevice).Assembly.GetType("FTD2XX_NET." + typeName);
                if (type == null || !type.IsSubclassOf(typeof(SimulatedDevice)) || type.IsAbstract)
                {
                    type = typeof(SilentDevice);
                }
                device = (SimulatedDevice)Activator.CreateInstance(type, true);
                device.FileName = fileName;
                device.m_FileTime = fileTime;
                device.Values = values;
                device.m_Lines = lines;
                device.Description = device.Value("description", device.DefaultDescription);
                device.SerialNumber = device.Value("serial", Path.GetFileNameWithoutExtension(fileName));
                string location = device.Value("location");
                if (location.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    device.LocId = Convert.ToUInt32(location.Substring(2), 16);
                }
                else if (location.Length > 0)
                {
                    device.LocId = uint.Parse(location);
                }
                else
                {
                    // FNV-1a of the file name: stable across runs, never 0.
                    uint hash = 2166136261;
                    foreach (char c in Path.GetFileName(fileName).ToLowerInvariant())
                    {
                        hash = (hash ^ c) * 16777619;
                    }
                    device.LocId = hash == 0 ? 1 : hash;
                }
                device.Load();
                s_Devices[fileName] = device;
                return device;
            }
        }

        private sealed class SilentDevice : SimulatedDevice
        {
            protected override void Receive(byte[] data)
            {
            }
        }
    }
}
