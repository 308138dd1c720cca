/*
 * Builds outgoing packets in five byte layouts and receives one incoming frame from an IComm port.
 * ReceiveFrame runs a state machine: it finds a sync byte and reads a length field whose width and
 * byte order depend on CurrentProtocol or on a two-byte A5 5A sync. It then collects that many
 * bytes and returns only those bytes. Each BuildPacket method fills a fresh array with sync,
 * length, addressing and data, then ends it with a checksum or CRC from PacketVerifier. The
 * builders share the ByteConverter field to split multi-byte values, so two builds running at once
 * on one instance would overwrite each other's values.
 */
using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Communications
{
    public class CommProtocol
    {
		/// <summary>
		/// Scratch converter shared by BuildPacketV2 to V5; each of them calls SetToDefault and
		/// loads a value before reading bytes from it.
		/// </summary>
		private ByteConverterType ByteConverter;
		public PacketVerifyType PacketVerifier;						// packet verifier type
		/// <summary>
		/// The receive loop runs while this is true; ReceiveFrame sets it on entry and clears it
		/// when a frame is complete or a read fails.
		/// </summary>
		protected bool fContinue;

        /// <summary>
        /// Selects the length layout ReceiveFrame expects after an AA sync byte: one byte for One,
        /// low-then-high for Five, high-then-low for any other value.
        /// </summary>
        private Protocol mCurrentProtocol;

        public ReadStatus ReturnStatus;

       public CommProtocol()
        {
            PacketVerifier = new PacketVerifyType();				    // initialize packet verifier class
        }

        #region Properties
        public Protocol CurrentProtocol
        {
            get { return mCurrentProtocol; }
            set { mCurrentProtocol = value; }
        }
        #endregion

        /// <summary>
        /// State machine to receive protocol frame
        /// </summary>
        public byte[] ReceiveFrame(IComm Port)
        {
            // Set on entry so that a flag cleared by an earlier call does not end this loop before
            // it starts.
            fContinue = true;
            // Both buffers are sized to the largest 16-bit length, so any announced length fits
            // without a bounds check.
            byte[] aBuffer = new byte[65535];
            byte[] Return_Buffer = new byte[65535];
            int Index = 0;
            int DataRead = 0;
            int Count = 0;
            ushort LengthByte = 0;
            ushort Length = 0;

            States aState = States.FrameSync;

            Count = 0;

            // Declare and start stopwatch
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            // Timing restarts at each accepted sync byte and stops when the payload is complete.
            stopWatch.Start();

            while (fContinue)
            {
                switch (aState)
                {
                    case GalteTia.Device.Interface.Common.States.FrameSync:
                        DataRead = Port.ReadByte();
                        if(Port.Status == ReadStatus.NoError)
                        {
                            // An AA sync goes straight to a length state; A5 needs a following 5A
                            // before the length is read.
                            if (DataRead == ScanProtocol.DeviceAA)
                            {
                                stopWatch.Stop();
                                stopWatch.Reset();
                                stopWatch.Start();
                                if (mCurrentProtocol == Protocol.One)
                                    aState = States.FrameLength1;
                                else if (mCurrentProtocol == Protocol.Five)
                                {
                                    aState = States.FrameLength5;
                                }
                                else
                                    aState = States.FrameLength2;
                            }
                            else if (DataRead == ScanProtocol.DeviceA5)
                            {
                                stopWatch.Stop();
                                stopWatch.Reset();
                                stopWatch.Start();
                                aState = States.FrameSync2;
                            }
                            else
                            {
                                // Any other byte is discarded and the machine keeps hunting for a
                                // sync byte.
                                Index = 0;
                                aState = States.FrameSync;
                            }
                        }
                        else
                        {
                            // On a read error the caller gets a one-byte array instead of a
                            // payload, and the loop ends.
                            Array.Resize(ref Return_Buffer, 1);
                            fContinue = false;
                        }
                        break;

                    case GalteTia.Device.Interface.Common.States.FrameSync2:
                        DataRead = Port.ReadByte();
                        if (Port.Status == ReadStatus.NoError)
                        {
                            if (DataRead == ScanProtocol.Device5A)
                            {
                                aState = States.FrameLength2;
                                Index = 0;
                            }
                            else
                            {
                                // A5 not followed by 5A throws both bytes away and restarts the
                                // search at FrameSync.
                                Index = 0;
                                aState = States.FrameSync;
                            }
                        }
                        else
                        {
                            Array.Resize(ref Return_Buffer, 1);
                            fContinue = false;
                        }
                        break;

                    case GalteTia.Device.Interface.Common.States.FrameLength1:
                        DataRead = Port.ReadByte();
                        if (Port.Status == ReadStatus.NoError)
                        {
                            Length = 0;						// Clear the variable
                            // LengthByte is still zero on this path within a call, so the length
                            // is the single byte read: 0x20 gives 32.
                            Length = (UInt16)DataRead;
                            Length |= (ushort)(LengthByte << 8);
                            Index = 0;
                            aState = States.FrameAquire;
                        }
                        else
                        {
                            Array.Resize(ref Return_Buffer, 1);
                            fContinue = false;
                        }
                        break;

                    case GalteTia.Device.Interface.Common.States.FrameLength2:
                        // Big-endian length: 0x01 then 0x02 gives 0x0102 = 258. Only the first of
                        // the two reads has its status checked.
                        LengthByte = (UInt16)Port.ReadByte();
                        if (Port.Status == ReadStatus.NoError)
                        {
                            Length = 0;
                            Length = (UInt16)Port.ReadByte();
                            Length |= (ushort)(LengthByte << 8);
                            Index = 0;
                            aState = States.FrameAquire;
                        }
                        else
                        {
                            Array.Resize(ref Return_Buffer, 1);
                            fContinue = false;
                        }
                        break;

                    case GalteTia.Device.Interface.Common.States.FrameLength5:
                        DataRead = Port.ReadByte();
                        if (Port.Status == ReadStatus.NoError)
                        {
                            ushort temp2;
                            Length = 0;						// Clear the variable
                            temp2 = (UInt16)Port.ReadByte();
                            // Little-endian length: the first byte read is low, so 0x02 then 0x01
                            // gives 0x0102 = 258.
                            Length = (UInt16)DataRead;
                            Length |= (ushort)(temp2 << 8);
                            Index = 0;
                            aState = States.FrameAquire;
                        }
                        else
                        {
                            Array.Resize(ref Return_Buffer, 1);
                            fContinue = false;
                        }
                        break;

                    // Port.Read may return fewer than Length bytes, so data is appended at Index
                    // and the state repeats until Index reaches Length, each time asking only for
                    // the bytes still missing.
                    case GalteTia.Device.Interface.Common.States.FrameAquire:
                        DataRead = Port.Read(aBuffer, Length - Index);
                        if (Port.Status == ReadStatus.NoError)
                        {
                            // Each partial read is appended at Index, so the payload stays
                            // contiguous across reads.
                            Buffer.BlockCopy(aBuffer, 0, Return_Buffer, Index, DataRead);
                            Index += DataRead;
                            if(Index >= Length)
                            {
                                stopWatch.Stop();

                                // Trims the result to the bytes received, so the returned array
                                // holds only the payload and not the sync or length bytes.
                                Array.Resize(ref Return_Buffer, Index);
                                Index = 0;
                                fContinue = false;
                            }
                        }
                        else
                        {
                            Array.Resize(ref Return_Buffer, 1);
                            fContinue = false;
                        }
                        break;
                }// switch(aState)
            }// while fContinue
            return Return_Buffer;
        }

        /// <summary>
        /// Layout: AA, one length byte, address byte, command byte, data, one checksum byte, for a
        /// total of Number2Send + 5 bytes.
        /// </summary>
        public byte[] BuildPacketV1(UInt16 Number2Send, byte Source, byte Destination, byte Relay, byte Command, byte[] DataToSend)
        {
            int aIndex, bIndex;
            Byte Cksum = 0;
            Byte[] Buffer = new byte[(Number2Send + 4) + 1];

            // Build Packet for 2 way AOL Packet with 4 byte address
            Buffer[0] = ScanProtocol.DeviceAA;
            // Only the low eight bits of Number2Send fit here, so a count of 300 is sent as 44.
            Buffer[1] = (byte)Number2Send;
            // Destination takes the low nibble and Source the high nibble: Source 3 and
            // Destination 5 give 0x35.
            Buffer[2] = (byte)(Destination & 0x0f);
            Buffer[2] |= (byte)(Source << 4);
            Buffer[3] = Command;
            // Relay is shifted into the high nibble and ORed with Command, so Command's own high
            // nibble should be zero.
            Buffer[3] |= (byte)(Relay << 4);

            // add data bytes
            bIndex = 4;
            // DataToSend must hold at least Number2Send bytes. The checksum that follows covers
            // the whole buffer, including the final slot, which is still zero at that point.
            for (aIndex = 0; aIndex < Number2Send; aIndex++)
            {
                Buffer[bIndex] = DataToSend[aIndex];
                bIndex++;
            }

            // Determine Packet Checksum
            Cksum = PacketVerifier.CalculateChecksum(Buffer, (ushort)Buffer.Length);

            // Add Chksum to frame
            Buffer[bIndex] = Cksum;

            return Buffer;
        }

        /// <summary>
        /// Same as BuildPacketV1, but with a two-byte length taken from ByteConverter.byte2 then
        /// byte1, which gives Number2Send + 6 bytes in total.
        /// </summary>
        public byte[] BuildPacketV2(UInt16 Number2Send, byte Source, byte Destination, byte Relay, byte Command, byte[] DataToSend)
        {
            int aIndex, bIndex;
            Byte Cksum = 0;
            Byte[] Buffer = new byte[(Number2Send + 5) + 1];

            // Build Packet for 2 way AOL Packet with 1 byte address
            Buffer[0] = ScanProtocol.DeviceAA;
            ByteConverter.SetToDefault();
            // The length counts the address, command, data and checksum bytes: 4 data bytes give
            // 7, in a 10-byte buffer.
            ByteConverter.ushort1 = (ushort)(Number2Send + 3);
            Buffer[1] = ByteConverter.byte2;
            Buffer[2] = ByteConverter.byte1;						// length
            Buffer[3] = (byte)(Destination & 0x0f);
            Buffer[3] |= (byte)(Source << 4);
            Buffer[4] = Command;
            Buffer[4] |= (byte)(Relay << 4);

            // add data bytes
            bIndex = 5;
            for (aIndex = 0; aIndex < Number2Send; aIndex++)
            {
                Buffer[bIndex] = DataToSend[aIndex];
                bIndex++;
            }

            // Determine Packet Checksum
            Cksum = PacketVerifier.CalculateChecksum(Buffer, (ushort)Buffer.Length);

            // Add Chksum to frame
            Buffer[bIndex] = Cksum;

            return Buffer;
        }

        /// <summary>
        /// Layout: AA, two length bytes, whole Source, Destination and Status bytes, data, one
        /// checksum byte.
        /// </summary>
        public byte[] BuildPacketV3(UInt16 Number2Send, byte Source, byte Destination, byte[] DataToSend, byte Status)
        {
            int aIndex, bIndex;
            Byte Cksum = 0;
            Byte[] Buffer = new byte[(Number2Send + 6) + 1];

            // Build Packet for ACl Packet
            Buffer[0] = ScanProtocol.DeviceAA;
            ByteConverter.SetToDefault();
            // Number2Send + 3 is stored here, although four bytes besides the data follow the
            // length field: 2 data bytes give a length of 5 in a 9-byte buffer.
            ByteConverter.ushort1 = (ushort)(Number2Send + 3);
            Buffer[1] = ByteConverter.byte2;
            Buffer[2] = ByteConverter.byte1;						// length
            Buffer[3] = Source;
            Buffer[4] = Destination;
            Buffer[5] = Status;

            // add data bytes
            bIndex = 6;
            for (aIndex = 0; aIndex < Number2Send; aIndex++)
            {
                Buffer[bIndex] = DataToSend[aIndex];
                bIndex++;
            }

            // Determine Packet Checksum
            Cksum = PacketVerifier.CalculateChecksum(Buffer, (ushort)Buffer.Length);

            // Add Chksum to frame
            Buffer[bIndex] = Cksum;

            return Buffer;
        }

        /// <summary>
        /// Layout: A5 5A, big-converter-order length, Source, Destination, Relay, Command, data,
        /// two CRC bytes. This is the shape ReceiveFrame reads through its A5 5A path.
        /// </summary>
        public byte[] BuildPacketV4(UInt16 Number2Send, byte Source, byte Destination, byte Relay, byte Command, byte[] DataToSend)
        {
            int aIndex, bIndex;
            UInt16 Cksum = 0;
            Byte[] Buffer = new byte[(Number2Send + 8) + 2];

            // Build Packet for 2 way AOL Packet with 1 byte address
            Buffer[0] = ScanProtocol.DeviceA5;
            Buffer[1] = ScanProtocol.Device5A;
            ByteConverter.SetToDefault();
            // The length counts the four header bytes, the data and the two CRC bytes: 3 data
            // bytes give 9.
            ByteConverter.ushort1 = (ushort)(Number2Send + 6);
            Buffer[2] = ByteConverter.byte2;
            Buffer[3] = ByteConverter.byte1;						// length
            Buffer[4] = Source;
            Buffer[5] = Destination;
            Buffer[6] = Relay;
            Buffer[7] = Command;

            // add data bytes
            bIndex = 8;
            for (aIndex = 0; aIndex < Number2Send; aIndex++)
            {
                Buffer[bIndex] = DataToSend[aIndex];
                bIndex++;
            }

            // Determine Packet Checksum
            Cksum = PacketVerifier.Do_CRC16_CCITT(Buffer, (ushort)(Buffer.Length - 2));

            // Add Chksum to frame
            Buffer[bIndex + 1] = (byte)(Cksum & 0x00FF);
            // The CRC-16-CCITT covers everything before its own two bytes and is written high byte
            // first.
            Buffer[bIndex] = (byte)((Cksum & 0xFF00) >> 8);

            return Buffer;
        }

        /// <summary>
        /// Layout: AA, two length bytes, Command, Control, four network-ID bytes, data, then a
        /// 16-bit checksum, for a total of Number2Send + 11 bytes.
        /// </summary>
        public byte[] BuildPacketV5(UInt16 Number2Send, byte Command, byte Control, UInt64 NetworkID, byte[] DataToSend)
        {
            int aIndex, bIndex;
            Int16 Cksum = 0;
            Byte[] Buffer = new byte[(Number2Send + 9) + 2];

            // Build Packet
            Buffer[0] = ScanProtocol.DeviceAA;
            ByteConverter.SetToDefault();
            // The length counts Command, Control, the four ID bytes, the data and the two checksum
            // bytes. It is written byte1 then byte2, the reverse of the order used in
            // BuildPacketV2 to V4.
            ByteConverter.ushort1 = (UInt16)(Number2Send + 6 + 2);
            Buffer[1] = ByteConverter.byte1;						// length
            Buffer[2] = ByteConverter.byte2;						// length
            Buffer[3] = Command;
            Buffer[4] = Control;
            // Only byte1 to byte4 of the loaded 64-bit NetworkID go into the packet.
            ByteConverter.ulong1 = NetworkID;
            Buffer[5] = ByteConverter.byte1;
            Buffer[6] = ByteConverter.byte2;
            Buffer[7] = ByteConverter.byte3;
            Buffer[8] = ByteConverter.byte4;

            // add data bytes
            bIndex = 9;
            for (aIndex = 0; aIndex < Number2Send; aIndex++)
            {
                Buffer[bIndex] = DataToSend[aIndex];
                bIndex++;
            }

            // Determine Packet Checksum
            Cksum = PacketVerifier.CalculateChecksum16(Buffer, (ushort)Buffer.Length);
            // The 16-bit checksum is taken over the full buffer while its last two slots are still
            // zero, and is then written byte1 then byte2.
            ByteConverter.short1 = Cksum;
            Buffer[bIndex] = ByteConverter.byte1;
            Buffer[bIndex + 1] = ByteConverter.byte2;

            return Buffer;
        }
    }
}
