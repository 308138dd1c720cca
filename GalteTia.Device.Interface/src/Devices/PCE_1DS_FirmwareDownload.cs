/*
 * Runs a firmware update of one or two boards over the packet link of either a
 * PCElectrometerDevice or a OneDWaterTankDevice, whichever was given to the constructor. The
 * private properties forward packet building, send/receive, connection state, read timeout and the
 * command and sector constants to that device, and fall back to null, false, -1 or zero when
 * neither is set. The two public entry points post progress to the optional RichTextBox and call
 * UploadMushFile once per board ID. UploadMushFile reads a fixed-size image and then, under a
 * lock, walks the RamCode, bootloader and application sectors through unlock, write, lock and
 * execute commands, pausing about three seconds between steps.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace GalteTia.Device.Interface.Devices
{
    // this class is essentially an HMI which automates the PCE 1D Device Firmware update
    public class PCE_1DS_FirmwareDownload
    {
        /// <summary>
        /// Read timeout set through ReadTimeout around every Sector Execute command. Sector Control
        /// steps use 4000 instead, and the value reaches the device or its port in whatever unit
        /// that side uses.
        /// </summary>
        private const int SECTOR_EXECUTE_TIMEOUT = 120;
        #region PCE_1DS Class Variables
        /// <summary>
        /// Public and assigned by the caller after construction. While it is null,
        /// PostTextBoxMessage, ShowHexBytes and the font setup do nothing, so the upload runs with
        /// no visible output.
        /// </summary>
        public RichTextBox rtbTextBox;            // use to post messages with color and font control

        // PCE device variables
        private PCElectrometerDevice pceDevice;
        // OneD device variables
        private OneDWaterTankDevice onedDevice;
        #endregion
        /// <summary>
        /// Wrapping an electrometer leaves onedDevice null, so every forwarding member below takes
        /// its PCE branch.
        /// </summary>
        public PCE_1DS_FirmwareDownload(PCElectrometerDevice dev)
        {
            pceDevice = dev;
            onedDevice = null;
        }
        /// <summary>
        /// Wrapping a 1D tank leaves pceDevice null, so every forwarding member below takes its
        /// onedDevice branch.
        /// </summary>
        public PCE_1DS_FirmwareDownload(OneDWaterTankDevice dev)
        {
            onedDevice = dev;
            pceDevice = null;
        }
        /// <summary>
        /// Delegates packet framing to the wrapped device. UploadMushFile passes the count of
        /// meaningful Data bytes as number2Send: 1 for sector commands, and 4 plus the chunk length
        /// for writes. Returns null when no device is wrapped.
        /// </summary>
        private byte[] BuildPacket(
            UInt16 number2Send, byte source, byte destination, byte relay, byte command, byte[] dataToSend)
        {
            if (pceDevice != null)
                return pceDevice.BuildPacket(
                    number2Send, source, destination, relay, command, dataToSend);
            else if (onedDevice != null)
                return onedDevice.BuildPacket(
                    number2Send, source, destination, relay, command, dataToSend);
            return null;
        }
        /// <summary>
        /// Sends a framed packet and returns the reply bytes from the wrapped device, with Length
        /// passed by reference. UploadMushFile reads reply bytes 3, 5 and 7 to judge each step.
        /// Returns null when no device is wrapped.
        /// </summary>
        private byte[] SendReceive(byte[] command, ref UInt32 Length)
        {
            if (pceDevice != null)
                return (pceDevice.SendReceive(command, ref Length));
            else if (onedDevice != null)
                return (onedDevice.SendReceive(command, ref Length));
            return null;
        }
        /// <summary>
        /// When this reports false, including when no device is wrapped, UploadMushFile skips every
        /// network step and returns 0 after the file checks.
        /// </summary>
        private bool IsConnected
        {
            get
            {
                if (pceDevice != null)
                    return pceDevice.IsConnected;
                else if (onedDevice != null)
                    return onedDevice.IsConnected;
                return false;
            }
        }
        /// <summary>
        /// The PCE device exposes its own ReadTimeout, while the 1D device's timeout lives on its
        /// Port. With no device the getter returns -1 and the setter does nothing.
        /// </summary>
        private int ReadTimeout
        {
            get
            {
                if (pceDevice != null)
                    return pceDevice.ReadTimeout;
                else if (onedDevice != null)
                    return onedDevice.Port.ReadTimeout;
                return -1;
            }
            set
            {
                if (pceDevice != null)
                    pceDevice.ReadTimeout = value;
                else if (onedDevice != null)
                    onedDevice.Port.ReadTimeout = value;
            }
        }
        /// <summary>
        /// Decides whether UploadMushFile first sends a Sector Execute for the bootloader before
        /// starting the sector sequence.
        /// </summary>
        private bool fwAppRunning
        {
            get
            {
                if (pceDevice != null)
                    return pceDevice.fwAppRunning;
                else if (onedDevice != null)
                    return onedDevice.fwAppRunning;
                return false;
            }
        }
        /// <summary>
        /// Source byte placed in every packet UploadMushFile builds; 0 when no device is wrapped.
        /// </summary>
        private byte SourceID
        {
            get
            {
                if (pceDevice != null)
                    return pceDevice.SourceID;
                else if (onedDevice != null)
                    return onedDevice.SourceID;
                return (byte)0;
            }
        }
        /// <summary>
        /// This and the seven byte properties after it each return the static constant from the
        /// class of the wrapped device, or 0 with none. The sector values are shifted left one bit
        /// into Data[0] for Sector Control and sent unshifted for Sector Execute.
        /// </summary>
        private byte bCmdSectorControl
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bCmdSectorControl;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bCmdSectorControl;
                return (byte)0;
            }
        }
        private byte bCmdSectorExecute
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bCmdSectorExecute;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bCmdSectorExecute;
                return (byte)0;
            }
        }
        private byte bCmdWriteMemory
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bCmdWriteMemory;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bCmdWriteMemory;
                return (byte)0;
            }
        }
        private byte bSectorActionLock
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bSectorActionLock;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bSectorActionLock;
                return (byte)0;
            }
        }
        private byte bSectorActionUnlock
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bSectorActionUnlock;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bSectorActionUnlock;
                return (byte)0;
            }
        }
        private byte bSectorApplication
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bSectorApplication;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bSectorApplication;
                return (byte)0;
            }
        }
        private byte bSectorBootloader
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bSectorBootloader;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bSectorBootloader;
                return (byte)0;
            }
        }
        private byte bSectorRamCode
        {
            get
            {
                if (pceDevice != null)
                    return PCElectrometerDevice.bSectorRamCode;
                else if (onedDevice != null)
                    return OneDWaterTankDevice.bSectorRamCode;
                return (byte)0;
            }
        }
        /// <summary>
        /// Setting SelectionColor and then SelectedText inserts the message at the caret in that
        /// colour. Update repaints the control at once instead of waiting for the message loop, so
        /// each step's text shows during the long blocking upload.
        /// </summary>
        private void PostTextBoxMessage(Color textColor, string message)
        {
            if (rtbTextBox != null)
            {
                rtbTextBox.SelectionColor = textColor;
                rtbTextBox.SelectedText = message;
                rtbTextBox.Update();
            }
        }
        /// <summary>
        /// Updates the single 1D board at ID 251 and reports failure for any nonzero step code. The
        /// code itself is not shown to the user.
        /// </summary>
        public void OneDFirmwareDownload(string FileName)
        {
            int Result = 0;

            // SelectionFont sets the font used for text inserted afterward, so every later message
            // in this run uses it.
            if (rtbTextBox != null)
                rtbTextBox.SelectionFont = new Font("Times New Roman", 10, FontStyle.Regular);
            PostTextBoxMessage(Color.White, "Updating 1DS device firmware...\n");

            // one D devices use 251
            Result = UploadMushFile(FileName, 251);
            if (Result != 0)
                PostTextBoxMessage(Color.Red, "1DS device Firmware update FAILED...\n");
            else
                PostTextBoxMessage(Color.White, "1DS device Firmware update complete...\n");
        }
        /// <summary>
        /// Uploads the same file twice, to boards 253 and 254. The second upload runs even when the
        /// first fails, and failure is reported if either call returns nonzero.
        /// </summary>
        public void PCEFirmwareDownload(string FileName)
        {
            // Each result keeps the code returned by its own board's upload, so a failure on
            // either board can be detected afterward.
            int Result1 = 0;
            int Result2 = 0;

            if (rtbTextBox != null)
                rtbTextBox.SelectionFont = new Font("Times New Roman", 10, FontStyle.Regular);
            PostTextBoxMessage(Color.White, "Updating PCE device firmware...\n");

            // PCE devices use 253 and 254
            Result1 = UploadMushFile(FileName, 253);
            Result2 = UploadMushFile(FileName, 254);
            if (Result1 != 0 || Result2 != 0)
                PostTextBoxMessage(Color.Red, "PCE device Firmware update FAILED...\n");
            else
                PostTextBoxMessage(Color.White, "PCE device Firmware update complete...\n");
        }
        /// <summary>
        /// Returns 0 on success, or when the link is not connected. Otherwise it returns a step
        /// code: 1–2 for file problems, 3–24 for the sector execute and control steps, and 25–27
        /// for a failed write in parts 1–3. Each code is preceded by a red message in the text box.
        /// </summary>
        private int UploadMushFile(string FileName, int ID)
        {
            int Return = 0;
            // The image must be exactly 0x22000 (139264) bytes. The highest offset read is
            // 0x21BFF, in part 2, so every write reads inside the buffer.
            int FSize = 0x22000;
            int BytesRead = 0;
            byte[] ByteImage = new byte[FSize];
            int Count;
            int Count2;
            int k;
            // Write packets use a 4-byte address in Data[0..3] followed by up to 32 data bytes.
            // Sector commands use only Data[0].
            byte[] Data = new byte[64];
            byte[] Results = null;		// Command result bytes
            char i;
            long TempTime;
            UInt32 Check;
            UInt32 Length = 0;

            // load file here
            PostTextBoxMessage(Color.White, "Beginning firmware update for Board ID " + ID.ToString() + "\n");

            // A missing file makes the FileStream constructor throw, and the exception leaves this
            // method before any board is contacted.
            FileStream file = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            // A file shorter than the image size is rejected with code 1 before any bytes are
            // read.
            if ((int)file.Length < FSize)
            {
                PostTextBoxMessage(Color.Red, "Firmware file is the wrong size\n");
                Return = 1;
                return (Return);
            }

            // copy file contents into memory
            while ((Count = file.Read(ByteImage, BytesRead, ByteImage.Length - BytesRead)) > 0)
            {
                // Read may return fewer bytes than asked, so the loop keeps reading until it
                // returns 0.
                BytesRead += Count;

                // Once the buffer is full, one extra byte is probed. At end of file the loop
                // stops; otherwise the buffer doubles and reading continues. For example, a
                // 0x22001-byte file ends with BytesRead 0x22001 and fails the size check below
                // with code 2.
                if (BytesRead == ByteImage.Length)
                {
                    int nextByte = file.ReadByte();
                    if (nextByte == -1)
                    {
                        break;
                    }

                    byte[] enlargedB = new byte[ByteImage.Length * 2];
                    Array.Copy(ByteImage, enlargedB, ByteImage.Length);
                    enlargedB[BytesRead] = (byte)nextByte;
                    ByteImage = enlargedB;
                    BytesRead++;
                }

            }

            // After this check, ByteImage holds exactly FSize bytes from the file.
            if (BytesRead != FSize)
            {
                PostTextBoxMessage(Color.Red, "error reading Firmware file - read the wrong size\n");
                Return = 2;
                return (Return);
            }

            // Locking on this instance keeps two uploads through the same object from interleaving
            // packets on the link.
            lock (this) // network operations not thread safe
            {
                if (IsConnected)
                {
                    // Every error return below writes this value back to ReadTimeout before
                    // returning.
                    int saveTimeout = ReadTimeout;	// Save current READ_TIMEOUT temporarily
                    // While the application firmware is running, the board is first told to
                    // execute its bootloader sector. Otherwise the sequence starts directly with
                    // the RamCode unlock.
                    if (fwAppRunning)
                    {
                        Data[0] = bSectorBootloader;
                        ReadTimeout = SECTOR_EXECUTE_TIMEOUT;
                        PostTextBoxMessage(Color.Green, "Sector Execute Command (Bootloader) ... ");

                        byte[] com = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorExecute, Data);
                        Results = SendReceive(com, ref Length);

                        // A reply longer than 4 bytes passes when byte 3 is 0, or when byte 3 is 1
                        // and byte 7 is 8. Any other reply gives code 3, and a reply of 4 bytes or
                        // fewer gives code 4.
                        if (Results.Length > 4)
                        {
                            if (Results[3] != 0 && !(Results[3] == 1 && Results[7] == 8))	// Sector Execute should respond with 1 byte result
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                                Return = 3;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                            Return = 4;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                        PostTextBoxMessage(Color.White, "Success\n");
                    }
                    // Spins on Environment.TickCount for about 3000 ms instead of sleeping, which
                    // blocks the calling thread and keeps one core busy. Each later wait works the
                    // same way.
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }						// wait ~3 seconds for PCE to start bootloader

                    // Sector Control puts the sector value shifted left one bit, ORed with the
                    // unlock action, into Data[0]. For a sector value of 2 and an unlock value of
                    // 1 this gives 0x05. The matching lock command later leaves bit 0 clear.
                    Data[0] = (byte)((bSectorRamCode << 1) | bSectorActionUnlock);
                    ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (RamCode unlock) ... ");

                    byte[] com0 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, Data);
                    Results = SendReceive(com0, ref Length);

                    // A reply with byte 3 equal to 3 carries a sector bitmask in byte 5. A reply
                    // with byte 3 equal to 1 and byte 7 equal to 1 is logged as NCOMP and treated
                    // as success. Any other reply gives code 6, and a short reply gives code 7.
                    if (Results.Length > 4)
                    {
                        if (Results[3] == 3)
                        {
                            char result = (char)(Results[5] & 0xff);
                            // Math.Pow(2, 4) is 16, or 0x10, so the RamCode sector is tracked by
                            // bit 4 of the mask. Later steps use bit 7 (0x80) for the bootloader
                            // and bit 5 (0x20) for the application.
                            char check = (char)Math.Pow(2.0, 4.0);
                            if ((check & result) != check)
                            {	// if sector was not unlocked, should indicate error
                                PostTextBoxMessage(Color.Red, "RamCode sector not unlocked\n");
                                Return = 5;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                        else if (Results[3] == 1 && Results[7] == 1)
                        {
                            PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            Return = 6;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        Return = 7;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }	// wait ~3 seconds for board

                    // download file one program at a time
                    PostTextBoxMessage(Color.Green, "Downloading firmware (part 1) ... ");
                    // Part 1 writes image offsets 0x0510–0x1BFF to device addresses 0x2510–0x3BFF,
                    // always 0x2000 higher. 0x16F0 bytes make 183 full chunks and a final 16-byte
                    // chunk at Count 0x16E0. Data[0] and Data[1] stay 0, so only a 16-bit address
                    // is sent.
                    for (Count = 0, k = 0x2510; Count < 0x16f0; Count += 0x20)
                    {
                        Data[0] = 0x00;
                        Data[1] = 0x00;
                        Data[2] = (byte)((k >> 8) & 0xff);
                        Data[3] = (byte)((k) & 0xff);

                        // For a full chunk that ends exactly at the limit, the else branch still
                        // yields 0x20, so i is always the number of bytes left, capped at 32.
                        if ((Count + (0x20)) < 0x16f0)
                            i = (char)0x20;
                        else
                            i = (char)(0x16f0 - Count);

                        // Copies and sums in one pass. A byte is at most 255, so a 32-byte sum of
                        // 0x1FE0 occurs only when every byte is 0xFF. The final 16-byte chunk sums
                        // to at most 0xFF0 and is therefore always sent.
                        for (Check = 0, Count2 = 0; Count2 < i; Count2++)
                            Check += Data[4 + Count2] = ByteImage[0x0510 + Count + Count2];

                        // Thirty-two bytes of 0xFF add up to 0x1FE0 (32 × 255). A chunk that is
                        // completely erased is therefore skipped and no write is sent. A write
                        // that gets no reply or an error reply stops the download.
                        if (Check != 0x1fe0)
                        {
                            // The count is 4 address bytes plus the chunk length, which is 36 for
                            // a full chunk.
                            byte[] com1 = BuildPacket((byte)(4 + i), SourceID, (byte)ID,
                                                    0, bCmdWriteMemory, Data);
                            Results = SendReceive(com1, ref Length);
                            // A missing reply, a reply of 4 bytes or fewer, or a byte 3 of 1 stops
                            // the upload with code 25.
                            if (Results == null || Results.Length <= 4 || Results[3] == 1)
                            {
                                PostTextBoxMessage(Color.Red, "error with Write Memory Command\n");
                                Return = 25;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }

                        // The device address advances in step with Count, keeping the fixed 0x2000
                        // offset.
                        k += (0x20);
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }	// wait ~3 seconds for sector unlock

                    // Without the unlock bit, the same shifted sector value asks the board to lock
                    // the RamCode sector.
                    Data[0] = (byte)(bSectorRamCode << 1);
                    ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (RamCode lock) ... ");

                    byte[] com2 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, Data);
                    Results = SendReceive(com2, ref Length);
                    // Reply checks mirror the unlock step, but here bit 4 must be clear. A set bit
                    // gives code 8, another reply code 9, and a short reply code 10.
                    if (Results.Length > 4)
                    {
                        if (Results[3] == 3)
                        {
                            char result = (char)(Results[5] & 0xff);
                            char check = (char)Math.Pow(2.0, 4.0);
                            if ((check & result) == check)
                            {	// if sector was not locked, should indicate error
                                PostTextBoxMessage(Color.Red, "RamCode sector not locked\n");
                                Return = 8;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                        else if (Results[3] == 1 && Results[7] == 1)
                        {
                            PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            Return = 9;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        Return = 10;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }						// wait ~3 seconds for sector lock

                    // Any reply longer than 4 bytes counts as success here. Its contents are not
                    // inspected, unlike the bootloader and application execute replies.
                    Data[0] = bSectorRamCode;
                    ReadTimeout = SECTOR_EXECUTE_TIMEOUT;
                    PostTextBoxMessage(Color.Green, "Sector Execute Command (RamCode) ... ");

                    byte[] com3 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorExecute, Data);
                    Results = SendReceive(com3, ref Length);
                    if (Results.Length <= 4)
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                        Return = 11;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }						// wait ~3 seconds for board

                    // Opens the bootloader sector. Success requires bit 7 (0x80) of the mask byte,
                    // with codes 12–14 on failure.
                    Data[0] = (byte)((bSectorBootloader << 1) | bSectorActionUnlock);
                    ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (Bootloader unlock) ... ");

                    byte[] com4 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, Data);
                    Results = SendReceive(com4, ref Length);
                    if (Results.Length > 4)
                    {
                        if (Results[3] == 3)
                        {
                            char result = (char)(Results[5] & 0xff);	// Sector Bit Mask Response
                            char check = (char)Math.Pow(2.0, 7.0);
                            if ((check & result) != check)
                            {	// if sector was not unlocked, should indicate error
                                PostTextBoxMessage(Color.Red, "Bootloader sector not unlocked\n");
                                Return = 12;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                        else if (Results[3] == 1 && Results[7] == 1)
                        {
                            PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            Return = 13;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        Return = 14;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }						// wait ~3 seconds for sector unlock

                    PostTextBoxMessage(Color.Green, "Downloading firmware (part 2) ... ");
                    // Part 2 writes image offsets 0x20000–0x21BFF to addresses 0xE000–0xFBFF.
                    // 0x1C00 bytes divide into exactly 224 full 32-byte chunks.
                    for (Count = 0, k = 0xe000; Count < 0x1c00; Count += 0x20)
                    {
                        Data[0] = 0x00;
                        Data[1] = 0x00;
                        Data[2] = (byte)((k >> 8) & 0xff);
                        Data[3] = (byte)((k) & 0xff);
                        if ((Count + (0x20)) < 0x1c00)
                            i = (char)0x20;
                        else
                            i = (char)(0x1c00 - Count);
                        for (Check = 0, Count2 = 0; Count2 < i; Count2++)
                            Check += Data[4 + Count2] = ByteImage[0x020000 + Count + Count2];

                        // Same skip rule as part 1, with code 26 for a failed write.
                        if (Check != 0x1fe0)
                        {	// if not all bytes are 0xff, write to memory
                            byte[] com5 = BuildPacket((byte)(4 + i), SourceID, (byte)ID, 0,
                                                                        bCmdWriteMemory, Data);
                            Results = SendReceive(com5, ref Length);
                            if (Results == null || Results.Length <= 4 || Results[3] == 1)
                            {
                                PostTextBoxMessage(Color.Red, "error with Write Memory Command\n");
                                Return = 26;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }

                        k += (0x20);
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }	// wait ~3 seconds for sector unlock

                    // Locks the bootloader sector. Success requires bit 7 to be clear, with codes
                    // 15–17 on failure.
                    Data[0] = (byte)(bSectorBootloader << 1);
                    ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (Bootloader lock) ... ");

                    byte[] com6 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, Data);
                    Results = SendReceive(com6, ref Length);
                    if (Results.Length > 4)
                    {
                        if (Results[3] == 3)
                        {
                            char result = (char)(Results[5] & 0xff);	// Sector Bit Mask Response
                            char check = (char)Math.Pow(2.0, 7.0);
                            if ((check & result) == check)
                            {	// if sector was not locked, should indicate error
                                PostTextBoxMessage(Color.Red, "Bootloader sector not locked\n");
                                Return = 15;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                        else if (Results[3] == 1 && Results[7] == 1)
                        {
                            PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            Return = 16;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        Return = 17;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }						// wait ~3 seconds for sector lock

                    // Opens the application sector. Success requires bit 5 (0x20) to be set.
                    Data[0] = (byte)((bSectorApplication << 1) | bSectorActionUnlock);
                    ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (Application unlock) ... ");

                    byte[] com7 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, Data);
                    Results = SendReceive(com7, ref Length);
                    if (Results.Length > 4)
                    {
                        if (Results[3] == 3)
                        {
                            char result = (char)(Results[5] & 0xff);
                            char check = (char)Math.Pow(2.0, 5.0);
                            if ((check & result) != check)
                            {	// if sector was not unlocked, should indicate error
                                PostTextBoxMessage(Color.Red, "Application sector not unlocked\n");
                                Return = 17;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                        else if (Results[3] == 1 && Results[7] == 1)
                        {
                            PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            Return = 18;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        Return = 19;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }						// wait ~3 seconds for sector unlock

                    PostTextBoxMessage(Color.Green, "Downloading firmware (part 3) ... ");
                    // Part 3 sends image offsets 0x2000–0x1FBFF, which is 0x1DC00 bytes or 3808
                    // full chunks. Each 0x4000-byte block of Count maps to its own address window:
                    // the first to 0x4000, the next six to 0x388000 through 0x3D8000 in 0x10000
                    // steps, and the last 0x1C00 bytes to 0xC000. For example, Count 0x4020 reads
                    // image offset 0x6020 and writes address 0x388020.
                    for (Count = 0; Count < 0x1dc00; Count += 0x20)
                    {
                        // there are 8 ranges of data to be downloaded to PCE device
                        if (Count < 0x4000)
                        {
                            // k is computed from Count on every pass rather than incremented.
                            // Every window boundary is a multiple of 0x20, so no chunk straddles
                            // two windows.
                            k = Count + 0x4000;
                        }
                        else if (Count < 0x8000)
                        {
                            k = ((Count - 0x4000) + 0x388000);
                        }
                        else if (Count < 0xc000)
                        {
                            k = ((Count - 0x8000) + 0x398000);
                        }
                        else if (Count < 0x10000)
                        {
                            k = ((Count - 0xc000) + 0x3a8000);
                        }
                        else if (Count < 0x14000)
                        {
                            k = ((Count - 0x10000) + 0x3b8000);
                        }
                        else if (Count < 0x18000)
                        {
                            k = ((Count - 0x14000) + 0x3c8000);
                        }
                        else if (Count < 0x1c000)
                        {
                            k = ((Count - 0x18000) + 0x3d8000);
                        }
                        else
                        {
                            k = ((Count - 0x1c000) + 0x0000c000);
                        }
                        // The full 32-bit address is sent high byte first across Data[0..3], since
                        // part 3 addresses exceed 16 bits.
                        Data[0] = (byte)((k >> 24) & 0xff);
                        Data[1] = (byte)((k >> 16) & 0xff);
                        Data[2] = (byte)((k >> 8) & 0xff);
                        Data[3] = (byte)((k) & 0xff);
                        // 0x1DC00 is a multiple of 0x20, so every chunk in this part is a full 32
                        // bytes.
                        if ((Count + (0x20)) < 0x1dc00)
                            i = (char)0x20;
                        else
                            i = (char)(0x1dc00 - Count);
                        for (Check = 0, Count2 = 0; Count2 < i; Count2++)	// copy memory array Count2 times
                            Check += Data[4 + Count2] = ByteImage[0x00002000 + Count + Count2];

                        // Same skip rule as the earlier parts, with code 27 for a failed write.
                        if (Check != 0x1fe0)
                        {	// if not  all bytes are 0xff, write to memory
                            byte[] com8 = BuildPacket((byte)(4 + i), SourceID, (byte)ID, 0,
                                                                        bCmdWriteMemory, Data);
                            Results = SendReceive(com8, ref Length);
                            if (Results == null || Results.Length <= 4 || Results[3] == 1)
                            {
                                PostTextBoxMessage(Color.Red, "error with Write Memory Command\n");
                                Return = 27;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }	// wait ~3 seconds for sector unlock

                    // Locks the application sector. Success requires bit 5 to be clear, with codes
                    // 20–22 on failure.
                    Data[0] = (byte)(bSectorApplication << 1);
                    ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (Application lock) ... ");

                    byte[] com9 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, Data);
                    Results = SendReceive(com9, ref Length);
                    if (Results.Length > 4)
                    {
                        if (Results[3] == 3)
                        {
                            char result = (char)(Results[5] & 0xff);	// Sector Bit Mask Response
                            char check = (char)Math.Pow(2.0, 5.0);
                            if ((check & result) == check)
                            {	// if sector was not locked, should indicate error
                                PostTextBoxMessage(Color.Red, "Application sector not locked\n");
                                Return = 20;
                                ReadTimeout = saveTimeout;
                                return (Return);
                            }
                        }
                        else if (Results[3] == 1 && Results[7] == 1)
                        {
                            PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            Return = 21;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        Return = 22;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");

                    // Starts the application without a wait after the lock.
                    Data[0] = bSectorApplication;
                    ReadTimeout = SECTOR_EXECUTE_TIMEOUT;
                    PostTextBoxMessage(Color.Green, "Sector Execute Command (Application) ... ");

                    byte[] com10 = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorExecute, Data);
                    Results = SendReceive(com10, ref Length);
                    if (Results.Length > 4)
                    {
                        // Only a byte 3 of 0 passes here. The byte-3-of-1, byte-7-of-8 case
                        // accepted for the bootloader execute counts as failure with code 23, and
                        // a short reply gives code 24.
                        if (Results[3] != 0)	// Sector Execute should respond with 1 byte result
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                            Return = 23;
                            ReadTimeout = saveTimeout;
                            return (Return);
                        }
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                        Return = 24;
                        ReadTimeout = saveTimeout;
                        return (Return);
                    }

                    PostTextBoxMessage(Color.White, "Success\n");
                    TempTime = Environment.TickCount + 3000;
                    while (Environment.TickCount < TempTime)
                    { }						// wait 3 seconds for board
                    // Reached only when every step passed, so Return is still 0.
                    PostTextBoxMessage(Color.White, "Board ID " + ID.ToString() + " Firmware update successful\n");
                }
            }
            return Return;
        }
        /// <summary>
        /// Builds one line from the label, the first size chars of dat, and the note, then posts it
        /// in tColor and resets the colour to white. Each char is written as uppercase hex without
        /// padding, followed by a space: chars 0x0A and 0x1F give "A 1F ".
        /// </summary>
        private void ShowHexBytes(
            char[] label, char[] dat, int size, char[] note, Color tColor)
        {
            if (rtbTextBox != null)
            {
                String tmp = "";
                rtbTextBox.SelectionColor = tColor;
                tmp += new String(label);
                // A size larger than dat throws IndexOutOfRangeException before anything is
                // written to the control.
                for (int i = 0; i < size; ++i)
                    tmp += String.Format("{0:X} ", (int)dat[i]);
                tmp += new String(note);
                tmp += "\n";
                rtbTextBox.SelectedText = tmp;
                rtbTextBox.SelectionColor = Color.White;
                rtbTextBox.Update();
            }
        }
    }
}
