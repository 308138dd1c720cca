/*
 * Frames and parses packets for device protocols One through Five over an IComm port. Assigning
 * CurrentProtocol picks the ACK, NAK and NCOMP reply bytes and a big- or little-endian byte
 * converter for that protocol. The BuildPacketV1 to V5 methods produce outgoing frames ending in a
 * checksum or CRC. ReceiveAFrame runs a small state machine (sync, length, acquire) and passes the
 * bytes after the length field to ExtractDataFrame. CurrentProtocol must be assigned after
 * construction and before packets are built or frames received. Receive errors are written to the
 * console and returned as null rather than thrown.
 */
using CALLALIO.Device.Interface.Common;
using System;
using System.Linq;
using System.Text;
using CALLALIO.Device.Interface;

namespace CALLALIO.Device.Interface.Communications
{
    public class CommProtocol
    {
        #region Attributes
        /// <summary>
        /// Port used for every read. It is assigned once in the constructor; sending is left to the
        /// caller.
        /// </summary>
        private IComm m_SerialComm;
        /// <summary>
        /// Null until CurrentProtocol is first assigned. BuildPacketV2 to V5 rely on it.
        /// </summary>
        private EndianBitConverter m_ByteConverter;
        /// <summary>
        /// The three reply codes are rewritten each time CurrentProtocol is assigned.
        /// </summary>
        private byte m_ACKvalue;
        private byte m_NACKvalue;
        private byte m_NCOMPvalue;
        /// <summary>
        /// Selects the branches in ReceiveAFrame and ExtractDataFrame. It starts as NotSet, which
        /// ExtractDataFrame rejects.
        /// </summary>
        private eProtocol m_HDIProtocol;
        #endregion

        #region Properties
        public EndianBitConverter ByteConverter
        {
            get { return m_ByteConverter; }
        }
        public byte NCOMPvalue
        {
            get { return m_NCOMPvalue; }
        }
        public byte ACKvalue
        {
            get { return m_ACKvalue; }
        }
        public byte NACKvalue
        {
            get { return m_NACKvalue; }
        }
        public eProtocol CurrentProtocol
        {
            get
            {
                return m_HDIProtocol;
            }
            set
            {
                m_HDIProtocol = value;
                // For example, after assigning Four, a reply byte of 0x00 means ACK and 0x01 means
                // NCOMP, while NAK is marked absent with 0xFF.
                switch (value)
                {
                    case eProtocol.One:
                    case eProtocol.Two:
                    case eProtocol.Three:
                        m_ACKvalue = 0x00;
                        m_NACKvalue = 0x0F;
                        m_NCOMPvalue = 0x0E;
                        break;
                    case eProtocol.Four:
                        m_ACKvalue = 0x00;
                        m_NACKvalue = NO_VALUE_COMMAND;
                        m_NCOMPvalue = 0x01;
                        break;
                    case eProtocol.Five:
                        m_ACKvalue = NO_VALUE_COMMAND;
                        m_NACKvalue = NO_VALUE_COMMAND;
                        m_NCOMPvalue = NO_VALUE_COMMAND;
                        break;

                    // NotSet and Auto land here. m_HDIProtocol has already been set to the value,
                    // but the reply bytes and converter keep their earlier contents.
                    default:
                        throw new NotImplementedException();
                }
                // Every value that reaches this point matches exactly one of the two tests: One
                // and Four use big-endian order, and Two, Three and Five use little-endian order.
                if (value == eProtocol.One ||
                    value == eProtocol.Four)
                {
                    m_ByteConverter = new BigEndianBitConverter();
                }
                if (value == eProtocol.Two ||
                     value == eProtocol.Three ||
                     value == eProtocol.Five)
                {
                    m_ByteConverter = new LittleEndianBitConverter();
                }

            }
        }
        /// <summary>
        /// 0xFF marks a reply code the protocol does not have. BaseDevice.GetResponseType tests for
        /// it before comparing against ACK, so in protocol Five every reply maps to unknown.
        /// </summary>
        internal readonly byte NO_VALUE_COMMAND = 0xFF;
        /// <summary>
        /// Always 0x99 for radon detector 
        /// Bit 7 is always 1. Bits 6 and 5 are always 0. Bit 1 is a write bit and should always be 0 by the PC. 
        /// This value will be 9 only if there was a measurement following a dose command. 
        /// If the previous command, other than a dose command, 
        /// was another set or get command, bit 3 may be a 0.
        /// </summary>
        public static readonly byte RADON_CONTROL_READING = 0x99;

        public static readonly byte RADON_CONTROL_WRITING = 0x00;

        #endregion

        /// <summary>
        /// States walked by ReceiveAFrame. FrameLength1 reads the one-byte length used by protocol
        /// One, and FrameLength2 reads the two-byte length used by the others.
        /// </summary>
        public enum eRecvStates
        {
            FrameSync = 0,
            FrameLength1 = 1,
            FrameLength2 = 2,
            FrameAquire = 3,
        }

        #region Constructor
        /// <summary>
        /// The protocol is not chosen here, so CurrentProtocol must be assigned before use.
        /// </summary>
        public CommProtocol(IComm comInterface)
        {
            m_SerialComm = comInterface;
        }
        #endregion

        #region Methods
        

        /// <summary>
        /// Receice a HDI frame through communication port
        /// </summary>
        /// <returns></returns>
        public byte[] ReceiveAFrame( )
        {
            bool oblnAcknowledge;

            // Convenience overload that discards the reply-frame flag.
            return ReceiveAFrame(out oblnAcknowledge);
        }

        /// <summary>
        /// The attribute makes the debugger step over this method instead of into it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public byte[] ReceiveAFrame( out bool IsResponseCommand )
        {
            bool oblnStillClimbingStates = true;
            int iDataBytesInFrame = 0;
            // Stays null on every failure path, so null is the only failure signal callers get.
            byte[] obaResultDataFrame = null ;
            byte HdiHeaderByte;
            eRecvStates eHDIRecvState = eRecvStates.FrameSync;
            // Defaults to false and becomes true only when ExtractDataFrame recognises a reply
            // code.
            IsResponseCommand = false;
            // Each pass handles one state. The loop ends after FrameAquire runs or when any state
            // fails.
            while (oblnStillClimbingStates)
            {
                switch (eHDIRecvState)
                {
                    case eRecvStates.FrameSync:
                        try
                        {
                            // Protocol Four syncs on the two-byte header A5 5A. If the two bytes
                            // read do not match, the window slides on by one byte until they do.
                            if (m_HDIProtocol == eProtocol.Four)
                            {
                                byte[] packetPart = new byte[2];
                                // Fewer than two bytes throws a timeout, which the catch below
                                // turns into a null result.
                                if (2 == this.m_SerialComm.Read(packetPart, 2))
                                {
                                    // Sliding window: for incoming bytes 00 A5 5A, the first pair
                                    // 00 A5 fails, then the window shifts to A5 5A and matches.
                                    // This loop ends only when the header is found or ReadByte
                                    // throws.
                                    while (!(packetPart[0] == 0XA5 && packetPart[1] == 0X5A))
                                    {
                                        packetPart[0] = packetPart[1];
                                        packetPart[1] = this.m_SerialComm.ReadByte();
                                    }
                                    // Protocol Four always carries a two-byte length, so it skips
                                    // FrameLength1.
                                    eHDIRecvState = eRecvStates.FrameLength2;
                                }
                                else
                                {
                                    throw new TimeoutException("Timeout while attempt to read frame header from USB Serial buffer");
                                }
                            }
                            else
                            {
                                // The other protocols sync on a single 0xAA byte. Any other first
                                // byte aborts the frame instead of searching onward.
                                HdiHeaderByte = this.m_SerialComm.ReadByte();

                                if (HdiHeaderByte == 0xAA)
                                {
                                    //scroll down and check what is protocol version?
                                    if (m_HDIProtocol == eProtocol.One)
                                    {
                                        // Only protocol One has a one-byte length; Two, Three and
                                        // Five go to FrameLength2.
                                        eHDIRecvState = eRecvStates.FrameLength1;
                                    }
                                    else
                                    {
                                        eHDIRecvState = eRecvStates.FrameLength2;
                                    }
                                }
                                else
                                {
                                    throw new Exception("Frame receiving is out of sync in FrameSync");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the port lands here and ends the loop with a null
                            // result.
                            oblnStillClimbingStates = false;
                            obaResultDataFrame = null;
                            System.Console.WriteLine("ReceiveAFrame: Unable to retrieve packet header. Error Msg: {0}", ex.Message);
                        }
                        break;
                    case eRecvStates.FrameLength1:
                        try
                        {
                            HdiHeaderByte = this.m_SerialComm.ReadByte();
                            // The length counts every byte after the length field, including the
                            // trailing checksum, which matches how BuildPacketV1 fills byte 1.
                            iDataBytesInFrame = HdiHeaderByte;
                            eHDIRecvState = eRecvStates.FrameAquire;
                        }
                        catch (Exception ex)
                        {
                            oblnStillClimbingStates = false;
                            obaResultDataFrame = null;
                            System.Console.WriteLine("ReceiveAFrame: Unable to retrieve byte count 1. Error Msg: {0}", ex.Message);
                        }
                        break;
                    case eRecvStates.FrameLength2:
                        try
                        {
                            byte[] HdiHeaderByte1 = new byte[2];
                            if (this.m_SerialComm.Read(HdiHeaderByte1, 2) < 2)
                            {
                                throw new TimeoutException("Timeout while attempt to read frame length from USB Serial buffer");
                            }
                            byte bLowByte = HdiHeaderByte1[0];
                            byte bHighByte = HdiHeaderByte1[1];

                            // Protocol Four sends the high byte first. For length bytes 01 02,
                            // Four reads 0x0102 = 258 and the others read 0x0201 = 513.
                            if (this.m_HDIProtocol == eProtocol.Four)
                                iDataBytesInFrame = (int)((bHighByte) | (bLowByte << 8));
                            else
                                iDataBytesInFrame = (int)((bLowByte) | (bHighByte << 8));

                            eHDIRecvState = eRecvStates.FrameAquire;
                        }
                        catch (Exception ex)
                        {
                            oblnStillClimbingStates = false;
                            obaResultDataFrame = null;
                            System.Console.WriteLine("ReceiveAFrame: Unable to retrieve byte count 2. Error Msg: {0}", ex.Message);
                        }
                        break;
                    case eRecvStates.FrameAquire:
                        // Cleared before the read so this state is always the last one, whether it
                        // succeeds, reads short or throws.
                        oblnStillClimbingStates = false;
                        try
                        {
                            //now aquire data and checksum byte
                            byte[] aNewBuffer = new byte[iDataBytesInFrame];
                            // A short read breaks out with null and writes nothing to the console.
                            int iReadResult = this.m_SerialComm.Read(aNewBuffer, iDataBytesInFrame);
                            if (iReadResult < iDataBytesInFrame)
                            {
                                obaResultDataFrame = null;
                                break;
                            }

                            // The buffer passed on begins at the byte after the length field.
                            obaResultDataFrame = ExtractDataFrame(aNewBuffer, out IsResponseCommand);
                        }
                        catch (Exception ex)
                        {
                            obaResultDataFrame = null;
                            System.Console.WriteLine("ReceiveAFrame: Unable to retrieve packet data frame. Error Msg: {0}", ex.Message);
                        }
                        break;
                }
            }



            return obaResultDataFrame;
        }

        /// <summary>
        /// Extract data frame received from HDI device
        /// Search for the acknowledge byte, the beginning of data[value], and verify checksum byte
        /// </summary>
        /// <param name="DataBuffer"></param>
        /// <param name="IsDataFrameCommand">
        /// This is an out parameter that indicates whether the return frame is a numeric result or a device response as per "Software Developer's manual"
        /// </param>
        /// <returns>
        /// The array of datas ignores the acknowledge byte and the verify byte
        /// IMPORTANT: if array contains an error byte (NAK or NCOMP), this function returns an byte array contains element of that byte only
        /// </returns>
        private byte[] ExtractDataFrame(byte[] DataBuffer, out bool IsDataFrameCommand)
        {
            // All offsets below are relative to the byte after the length field.
            int iDataOffset;
            int iTotalBytesInDataField;
            byte bDataFrameResult = NO_VALUE_COMMAND;
            IsDataFrameCommand = false;
            switch (this.m_HDIProtocol)
            {
                case eProtocol.One:
                    // Protocol One layout: address byte, then command byte, whose low nibble is
                    // the reply code, then two address bytes, the data from offset 4, and one
                    // checksum byte at the end.
                    bDataFrameResult = (byte)(DataBuffer[1] & 0x0F);
                    iDataOffset = 4;
                    iTotalBytesInDataField = (int)(DataBuffer.Length - iDataOffset - 1);
                    if (bDataFrameResult == this.m_ACKvalue ||
                        bDataFrameResult == this.m_NCOMPvalue ||
                        bDataFrameResult == this.m_NACKvalue)
                    {
                        IsDataFrameCommand = true;
                    }
                    break;
                case eProtocol.Two:

                    // Protocol Two layout: address byte, command byte with the reply code in its
                    // low nibble, data from offset 2, and a one-byte checksum.
                    bDataFrameResult = (byte)(DataBuffer[1] & 0x0F);
                    if (bDataFrameResult == this.m_ACKvalue ||
                        bDataFrameResult == this.m_NCOMPvalue ||
                        bDataFrameResult == this.m_NACKvalue)
                    {
                        IsDataFrameCommand = true;
                    }
                    iDataOffset = 2;
                    iTotalBytesInDataField = (int)(DataBuffer.Length - iDataOffset - 1);
                    break;
                case eProtocol.Three:
                    // Protocol Three reads no reply code, so the result byte stays 0xFF and the
                    // flag stays false.
                    iDataOffset = 1;
                    iTotalBytesInDataField = (int)(DataBuffer.Length - iDataOffset - 1);
                    break;
                case eProtocol.Four:
                    // Protocol Four layout: source, destination, route and command bytes, data
                    // from offset 4, and a two-byte CRC. Only ACK and NCOMP are checked because
                    // its NAK is 0xFF.
                    bDataFrameResult = DataBuffer[3];
                    iDataOffset = 4;
                    iTotalBytesInDataField = (int)(DataBuffer.Length - iDataOffset - 2);
                    if (bDataFrameResult == this.m_ACKvalue ||
                        bDataFrameResult == this.m_NCOMPvalue)
                    {
                        IsDataFrameCommand = true;
                    }
                    break;
                case eProtocol.Five:
                    // Protocol Five layout: command, control and four network-ID bytes, data from
                    // offset 6, and a two-byte checksum. The flag is never set here.
                    bDataFrameResult = DataBuffer[0];
                    iDataOffset = 6;
                    iTotalBytesInDataField = (int)(DataBuffer.Length - iDataOffset - 2);
                    break;
                default:
                    throw new NotImplementedException(
                        string.Format("Protocol {0} is not supported", this.m_HDIProtocol));

            }
            // If there is data, only the payload is returned. Otherwise a one-byte array holding
            // the reply code is returned. For example, a 3-byte protocol Two buffer gives 3-2-1 =
            // 0 data bytes and returns just the command's low nibble. A buffer too short to index
            // throws, and ReceiveAFrame turns that into null.
            if (iTotalBytesInDataField > 0)
            {
                if (iTotalBytesInDataField + iDataOffset <= DataBuffer.Length)
                {
                    byte[] obaFrame = new byte[iTotalBytesInDataField];
                    Array.Copy(DataBuffer, iDataOffset, obaFrame, 0, iTotalBytesInDataField);
                    return obaFrame;
                }
                return null;
            }

            byte[] obaFrameResult = new byte[1];
            obaFrameResult[0] = bDataFrameResult;
            return obaFrameResult;
        }

        /// <summary>
        /// Builds the command packet for communication with diode device with stream of data bytes.
        /// </summary>
        /// <param name="uDataSize">Number of bytes to include in this request</param>
        /// <param name="Source">Origin address</param>
        /// <param name="Destination">Receipient address</param>
        /// <param name="Command">Command to issue</param>
        /// <param name="uAddress">(byte*)&amp;uAddress will contain 3 bytes, _low, _mid, _high. 
        /// Requests to the diode are /little-endian/ and, uAddress must be written out <em>big-endian</em>, (_high, _mid, _low)</param>
        /// <param name="DataToSend">The payload you want to send to the diode</param>
        /// <returns>A complete packet for communication with the HDI diode</returns>
        public byte[] BuildPacketV1(UInt16 uDataSize, byte Source, byte Destination, byte RouteID, byte Command,
            UInt16 uAddress, byte[] DataToSend)
        {
            // Layout: 0xAA, count byte, destination and source nibbles, command and route nibbles,
            // address high then low, data, checksum. For example, uDataSize 2 gives a 9-byte
            // packet with count 7.
            byte bChkSum = 0;
            byte[] bufCmds = new byte[uDataSize + 6 + 1];
            bufCmds[0] = 0xAA;
            // The byte cast keeps only the low 8 bits, so a uDataSize above 250 wraps the count.
            bufCmds[1] = (byte)(uDataSize + 5);
            bufCmds[2] = (byte)(Destination & 0x0F);
            // Source fills the high nibble. Bits above the fourth are shifted out by the byte
            // cast.
            bufCmds[2] |= (byte)(Source << 4);
            bufCmds[3] = (byte)(Command & 0x0F);
            bufCmds[3] |= (byte)(RouteID << 4);
            // The address is written high byte first whatever the current converter is.
            bufCmds[4] = (byte)((uAddress & 0xFF00) >> 8);
            bufCmds[5] = (byte)(uAddress & 0x00ff);

            if (DataToSend != null)
            {
                // Array.Copy throws if DataToSend holds fewer than uDataSize bytes. When
                // DataToSend is null, the data bytes stay zero.
                Array.Copy(DataToSend, 0, bufCmds, 6, uDataSize);
            }
            // The checksum routine is given the buffer and Length - 1, and its result fills the
            // last byte.
            bChkSum = PacketVerifyType.CalculateChecksum(bufCmds, (UInt16)(bufCmds.Length - 1));
            bufCmds[bufCmds.Length - 1] = bChkSum;

            return bufCmds;
        }

        /// <summary>
        /// Protocol version 2
        /// </summary>
        /// <param name="uDataSize"></param>
        /// <param name="Source"></param>
        /// <param name="Destination"></param>
        /// <param name="RouteID"></param>
        /// <param name="Command"></param>
        /// <param name="DataToSend"></param>
        /// <returns></returns>
        public byte[] BuildPacketV2(UInt16 uDataSize, byte Source, byte Destination, byte RouteID, byte Command,
            byte[] DataToSend)
        {
            byte bChkSum = 0;
            // Layout: 0xAA, two count bytes, address byte, command byte, data, checksum. For
            // example, uDataSize 4 gives 10 bytes with count 7.
            byte[] bufCommand = new byte[uDataSize + 5 + 1];
            bufCommand[0] = 0xAA;
            // Byte order follows the current converter, which is little-endian only for protocols
            // Two, Three and Five.
            byte[] rawByteCount = m_ByteConverter.GetBytes((UInt16)(uDataSize + 3));
            bufCommand[1] = rawByteCount[0];                   // byte count LSB first
            bufCommand[2] = rawByteCount[1];
            bufCommand[3] = (byte)(Destination & 0x0F);
            bufCommand[3] |= (byte)(Source << 4);
            // Command is not masked, so any bits it has above the low nibble merge with RouteID's.
            bufCommand[4] = Command;
            bufCommand[4] |= (byte)(RouteID << 4);

            if (DataToSend != null)
            {
                Array.Copy(DataToSend, 0, bufCommand, 5, uDataSize);
            }
            bChkSum = PacketVerifyType.CalculateChecksum(bufCommand, (UInt16)(bufCommand.Length - 1));
            bufCommand[bufCommand.Length - 1] = bChkSum;

            return bufCommand;
        }

        /// <summary>
        /// For Protocol version 3
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="Destination"></param>
        /// <returns></returns>
        public byte[] BuildPacketV3(UInt16 uDataSize, byte Source, byte Destination, byte[] DataToSend)
        {
            byte bChkSum = 0;
            // Same size as V2, but byte 4 is fixed at 0x00 and there is no command or route.
            byte[] bufCommand = new byte[uDataSize + 5 + 1];
            bufCommand[0] = 0xAA;
            // Length minus 3 equals uDataSize + 3, which counts everything after the two count
            // bytes.
            byte[] byteCnt = m_ByteConverter.GetBytes((UInt16)(bufCommand.Length - 3));                   // byte count
            bufCommand[1] = byteCnt[0];
            bufCommand[2] = byteCnt[1];
            bufCommand[3] = (byte)(Destination & 0x0F);
            bufCommand[3] |= (byte)(Source << 4);
            bufCommand[4] = 0x00;

            // Copied unconditionally, so DataToSend must not be null and must hold at least
            // uDataSize bytes.
            Array.Copy(DataToSend, 0, bufCommand, 5, uDataSize);

            bChkSum = PacketVerifyType.CalculateChecksum(bufCommand, (UInt16)(bufCommand.Length - 1));
            bufCommand[bufCommand.Length - 1] = bChkSum;

            return bufCommand;
        }

        public byte[] BuildPacketV4(ushort uDataSize, byte Source, byte Destination, byte RouteID, byte Command, byte[] DataToSend)
        {
            ushort _calcChkSum = 0;
            // Layout: A5 5A sync, two count bytes, full source, destination, route and command
            // bytes, data, and a two-byte CRC. For example, uDataSize 0 gives 10 bytes with count
            // 6.
            byte[] bufCommand = new byte[uDataSize + 8 + 2];
            bufCommand[0] = 0xA5;
            bufCommand[1] = 0x5A;
            byte[] _byteCnt = m_ByteConverter.GetBytes((ushort)(uDataSize + 6));
            bufCommand[2] = _byteCnt[0];
            bufCommand[3] = _byteCnt[1];
            bufCommand[4] = Source;
            bufCommand[5] = Destination;
            bufCommand[6] = RouteID;
            bufCommand[7] = Command;

            // The copy is skipped for empty payloads, so DataToSend may be null only when
            // uDataSize is 0.
            if (uDataSize > 0)
            {
                Array.Copy(DataToSend, 0, bufCommand, 8, uDataSize);
            }
            // The CRC covers all but the last two bytes and is stored high byte first, which
            // matches the big-endian length ReceiveAFrame expects for protocol Four.
            _calcChkSum = PacketVerifyType.Do_CRC16_CCITT(bufCommand, (ushort)(bufCommand.Length - 2));
            bufCommand[bufCommand.Length - 2] = (byte)((_calcChkSum & 0xFF00) >> 8);
            bufCommand[bufCommand.Length - 1] = (byte)(_calcChkSum & 0x00FF);

            return bufCommand;
        }

        public byte[] BuildPacketV5(ushort uDataSize, byte Command, byte Control, UInt64 u64NetworkID,
            byte[] DataToSend)
        {
            short _calChkSum16 = 0;
            // Layout: 0xAA, two count bytes, command, control, four network-ID bytes, data, and a
            // two-byte checksum. For example, uDataSize 1 gives 12 bytes with count 9.
            byte[] buffCommand = new byte[uDataSize + 9 + 2];
            buffCommand[0] = 0xAA;
            byte[] _byteLength = m_ByteConverter.GetBytes((ushort)(buffCommand.Length - 3));
            buffCommand[1] = _byteLength[0];
            buffCommand[2] = _byteLength[1];
            buffCommand[3] = Command;
            buffCommand[4] = Control;
            // Only the first four of the converter's bytes for the 64-bit ID are placed in the
            // packet.
            _byteLength = m_ByteConverter.GetBytes(u64NetworkID);
            buffCommand[5] = _byteLength[0];
            buffCommand[6] = _byteLength[1];
            buffCommand[7] = _byteLength[2];
            buffCommand[8] = _byteLength[3];
            if (DataToSend != null)
            {
                Array.Copy(DataToSend, 0, buffCommand, 9, uDataSize);
            }

            // The 16-bit checksum covers all but the last two bytes and is stored in converter
            // order.
            _calChkSum16 = PacketVerifyType.CalculateChecksum16(buffCommand, (ushort)(buffCommand.Length - 2));
            _byteLength = m_ByteConverter.GetBytes(_calChkSum16);
            buffCommand[buffCommand.Length - 2] = _byteLength[0];
            buffCommand[buffCommand.Length - 1] = _byteLength[1];

            return buffCommand;
        }
        #endregion

    }
}
