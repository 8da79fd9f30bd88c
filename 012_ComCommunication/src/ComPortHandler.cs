/*
 * Runs Modbus ASCII request/reply exchanges over a serial port wrapped by ComPort. Start opens the
 * port and stores the outcome in Result, and the register and coil calls check Result before doing
 * anything. Each exchange builds a ModbusAsciiPacket, writes its bytes, and collects the reply
 * byte by byte until the protocol's end pattern. It then decodes the reply through
 * ProtocolHandler.GetPacket; register exchanges first compare the reply with the request in the
 * IsInSync helpers. A shared lock keeps each request and its reply together, and written and read
 * frames are logged through DebugLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileDbHandler;
using System.IO.Ports;

namespace ComCommunication
{
    public class ComPortHandler
    {
        /// <summary>
        /// Holds the enum's default value until Start runs, so calls made before Start are not
        /// stopped by the PortOpenFailed check.
        /// </summary>
        public ComPort.Result Result { get { return m_result; } set { m_result = value; } }

        /// <summary>
        /// Held for a whole request/reply exchange by the register, coil and text calls, so two
        /// threads cannot interleave their frames. The public Read and Write methods do not take
        /// it.
        /// </summary>
        private object m_objLock = new object();
        ComPort m_comPort;
        ComPort.Result m_result;
        /// <summary>
        /// PortName and BaudRate are read only when Start opens the port, so a change takes effect
        /// at the next Start.
        /// </summary>
        public string PortName { get { return m_strPortName; } set { m_strPortName = value; } }
        string m_strPortName = "COM1";
        public int BaudRate { get { return m_nBaudRate; } set { m_nBaudRate = value; } }
        int m_nBaudRate = 9600;
        int retryCount = 1;
        /// <summary>
        /// Number of reply read attempts in a register exchange; coil exchanges always read once.
        /// </summary>
        public int RetryCount { get { return retryCount; } set { retryCount = value; } }
        Handshake m_handShake;
        public Handshake HandShake { get { return m_handShake; } set { m_handShake = value; } }
        
        /// <summary>
        /// Forwards to the ComPort instance with no local copy, so it works only after the
        /// constructor has created m_comPort.
        /// </summary>
        public int PortReadTimeout { get { return m_comPort.PortReadTimeout; } set { m_comPort.PortReadTimeout = value; } }

        private bool m_enableCommandTrace = true;
        /// <summary>
        /// Controls only the trace in Write; the byte-collecting Read dumps every reply regardless
        /// of this flag.
        /// </summary>
        public bool EnableCommandTrace { get { return m_enableCommandTrace; } set { m_enableCommandTrace = value; } }

        public ComPortHandler()
        {
            m_comPort = new ComPort();
        }

        void OpenComPort()
        {
            // Result from Open is kept; every register and coil call returns it unchanged while it
            // is PortOpenFailed.
            Result = m_comPort.Open(PortName, BaudRate);
        }

        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Returns true even when opening fails; the outcome is only visible in Result.
        /// </summary>
        public bool Start()
        {
            OpenComPort();
            return true;
        }

        public bool Stop()
        {
            m_comPort.Close();
            return true;
        }

        /// <summary>
        /// Raw read of nByteCount bytes into arrBytes; the argument order is the reverse of
        /// ComPort.Read.
        /// </summary>
        public ComPort.Result Read(int nByteCount, byte[] arrBytes)
        {
            return m_comPort.Read(arrBytes, nByteCount);
        }

        public ComPort.Result Write(int nByteCount, byte[] arrBytes)
        {
            ComPort.Result eResult = m_comPort.Write(arrBytes, nByteCount);
            // Only frames that were written successfully are traced.
            if (EnableCommandTrace && eResult == ComPort.Result.WriteSuccess)
            {
                DumpDebugMessage("Write Packet", arrBytes);
            }
            return eResult;
        }

        /// <summary>
        /// Collects a reply one byte at a time until the protocol's end pattern appears or a read
        /// fails, then drops any bytes before the last ':' so the reply starts at the latest frame
        /// start.
        /// </summary>
        public ComPort.Result Read(List<byte> lstBytes, Protocol protocol)
        {
            // Stays ReadFailed if an exception is thrown before the first read completes.
            ComPort.Result eResult = ComPort.Result.ReadFailed;
            try
            {
                
                bool bDone = false;
                byte[] arrTemp = new byte[1];
                do
                {
                    eResult = Read(1, arrTemp);
                    if (eResult != ComPort.Result.ReadSuccess)
                    {

                        // For Modbus ASCII, a read failure after at least 14 bytes ends the frame
                        // when the byte at index 4 is one of the two listed values. In that case
                        // two bytes are appended in place of a normal end pattern. Any other
                        // failure just logs and leaves the loop.
                        if (protocol.Type == ProtocolType.MODBUS_ASCII && lstBytes.Count >= 14)
                        {
                            if (lstBytes[4] == 0x33 || lstBytes[4] == 0x36)
                            {
                                lstBytes.Add(0x13);
                                lstBytes.Add(0x10);
                                bDone = true;
                                break;
                            }
                        }

                        DebugLog.Add("Failed to read");
                        break;
                    }

                    lstBytes.Add(arrTemp[0]);
                    if (protocol.IsPacketEnd(lstBytes))
                    {
                        bDone = true;
                        break;
                    }
                } while (!bDone);

                // Scans backwards for the last ':' and keeps it and everything after it. For
                // example, bytes "7:01...CRLF" become ":01...CRLF". If there is no ':' at all,
                // nothing is kept and the list ends up empty.
                List<byte> tempList = new List<byte>();
                for (int i = lstBytes.Count - 1; i >= 0; i--)
                {
                    if (lstBytes[i] == 0x3a)
                    {
                        for (int j = i; j < lstBytes.Count; j++)
                        {
                            tempList.Add(lstBytes[j]);
                        }
                        break;
                    }
                }
                lstBytes.Clear();
                foreach (var frameByte in tempList)
                    lstBytes.Add(frameByte);

                DumpDebugMessage("Read Packet", lstBytes);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; the caller gets whatever result the last
                // read produced.
                DebugLog.Add("Error : " + ex.Message);
            }
            return eResult;
        }

        public ComPort.Result ReadModusAsciiRegister(Protocol protocol, byte bBoardAddress, byte bRegisterAddress, int nCount, ref List<UInt16> lstData, bool bUseByteCount)
        {
            // Reads nCount holding registers; the byte address widens to the 16-bit register
            // address.
            return ReadWriteRegister(protocol, bBoardAddress, FunctionCode.READ_HOLDING_REGISTERS, bRegisterAddress, nCount, ref lstData, true,bUseByteCount);
        }

        public ComPort.Result ReadModusAsciiRegister(Protocol protocol, byte bBoardAddress, byte bRegisterAddress, int nCount, ref List<UInt16> lstData)
        {
            // Defaults to byte-count mode, which makes the read check expect twice the register
            // count.
            return ReadModusAsciiRegister(protocol, bBoardAddress, bRegisterAddress, nCount, ref lstData, true);
        }

        public ComPort.Result WriteModusAsciiRegister(Protocol protocol, byte bBoardAddress, byte bRegisterAddress, int nCount, List<UInt16> lstData)
        {
            // An nCount above 1 selects the multiple-register write, otherwise the single-register
            // write. For example, nCount 1 sends only lstData[0].
            return ReadWriteRegister(protocol, bBoardAddress, (nCount > 1) ? FunctionCode.PRESET_MULTIPLE_REGISTERS : FunctionCode.PRESET_SINGLE_REGISTER, bRegisterAddress, nCount, ref lstData, true);
        }

        public ComPort.Result WriteModusAsciiRegister(Protocol protocol, byte bBoardAddress, byte bRegisterAddress, int nCount, List<UInt16> lstData, bool bNeedToReadResponse)
        {
            // With bNeedToReadResponse false, the call returns WriteSuccess as soon as the request
            // is sent.
            return ReadWriteRegister(protocol, bBoardAddress, (nCount > 1) ? FunctionCode.PRESET_MULTIPLE_REGISTERS : FunctionCode.PRESET_SINGLE_REGISTER, bRegisterAddress, nCount, ref lstData, bNeedToReadResponse);
        }

        ComPort.Result ReadWriteRegister(Protocol protocol, byte bBoardAddress, byte bOpCode, UInt16 uRegisterAddress, int nCount, ref List<UInt16> lstData, bool bNeedToReadResponse)
        {
            return ReadWriteRegister(protocol, bBoardAddress, bOpCode, uRegisterAddress, nCount, ref lstData, bNeedToReadResponse,true);
        }

        ComPort.Result ReadWriteRegister(Protocol protocol, byte bBoardAddress, byte bOpCode, UInt16 uRegisterAddress, int nCount, ref List<UInt16> lstData, bool bNeedToReadResponse,bool bUseByteCount)
        {
            // Only a failed Start blocks the call; any other Result value lets the exchange go
            // ahead.
            if (Result == ComPort.Result.PortOpenFailed)
            {
                return Result;
            }

            ComPort.Result eResult = ComPort.Result.UnknownError;
            lock (m_objLock)
            {
                // Handle the Write request
                ModbusAsciiPacket writePacket = new ModbusAsciiPacket(true, bBoardAddress, bOpCode, uRegisterAddress);
                switch (bOpCode)
                {
                    case FunctionCode.READ_HOLDING_REGISTERS: // Read Holding Registers
                        // The caller's list is emptied before sending, so it is empty even if the
                        // write or read then fails.
                        lstData.Clear();
                        writePacket.Data.Add((UInt16)nCount);
                        break;
                    case FunctionCode.PRESET_SINGLE_REGISTER: // Write Single Register
                        // The single write needs at least one element in lstData, and the multiple
                        // write needs at least nCount elements.
                        writePacket.Data.Add(lstData[0]);
                        break;
                    case FunctionCode.PRESET_MULTIPLE_REGISTERS: // Multiple Register Write
                        for (int i = 0; i < nCount; ++i)
                        {
                            writePacket.Data.Add(lstData[i]);
                        }
                        break;
                }

                // The same stream is kept for IsWriteInSync, which compares the reply against it
                // byte for byte.
                List<byte> lstReqStream = writePacket.ToByteStream(bUseByteCount);
                eResult = Write(lstReqStream.Count, lstReqStream.ToArray());
                if (eResult != ComPort.Result.WriteSuccess)
                {
                    return ComPort.Result.WriteFailed;
                }

                if (!bNeedToReadResponse)
                {
                    return ComPort.Result.WriteSuccess;
                }

                // Handle Response to the Write request
                List<byte> lstResponseStream = new List<byte>();
                // The request is written once; only the reply read is retried. Each attempt
                // appends to the same response list, so a reply cut by a timeout is completed on
                // the next pass; a new ':' drops the cut frame before it. With RetryCount 0 or
                // less no read is made and the result stays WriteSuccess, which fails the next
                // check as ReadFailed.
                int retryCount = 0;
                while (retryCount < this.RetryCount)
                {
                    eResult = Read(lstResponseStream, protocol);
                    if (eResult == ComPort.Result.ReadSuccess)
                    {
                        break;
                    }
                    retryCount++;
                    string stmsg = "Retry count = " + retryCount.ToString();
                    DebugLog.Add(stmsg);
                }
                if (eResult != ComPort.Result.ReadSuccess)
                {
                    return ComPort.Result.ReadFailed;
                }

                // The reply is checked for length and counts before it is parsed into a packet.
                if (!IsInSync(bOpCode, lstReqStream, lstResponseStream, nCount, bUseByteCount))
                {
                    return ComPort.Result.InvalidResponse;
                }

                // The decoded packet is cast to ModbusRTUPacket, so GetPacket must return that
                // type or a subclass for the protocol passed in; null means the reply did not parse.
                ModbusRTUPacket readPacket = (ModbusRTUPacket)ProtocolHandler.GetPacket(protocol, false, lstResponseStream, bUseByteCount);
                if (readPacket == null)
                {
                    return ComPort.Result.InvalidResponse;
                }
                if (bOpCode == FunctionCode.READ_HOLDING_REGISTERS)
                {
                    // On a read, the caller's reference is replaced with the decoded packet's Data
                    // list. On writes, lstData is replaced only when an error reply comes back.
                    lstData = readPacket.Data;
                    // When the reply carries the listed error opcode, its first data word is
                    // logged as the board's error code and UnknownError is returned.
                    if (readPacket.OpCode == 0x83)
                    {
                        DebugLog.Add("Error code = " + lstData[0].ToString() + " received from PIC Board.");
                        return ComPort.Result.UnknownError;
                    }
                }
                else if (bOpCode == FunctionCode.PRESET_SINGLE_REGISTER)
                {
                    if (readPacket.OpCode == 0x86)
                    {
                        lstData = readPacket.Data;
                        DebugLog.Add("Error code = " + lstData[0].ToString() + " received from PIC Board.");
                        return ComPort.Result.UnknownError;
                    }
                }
                else if (bOpCode == FunctionCode.PRESET_MULTIPLE_REGISTERS)
                {
                    if (readPacket.OpCode == 0x90)
                    {
                        lstData = readPacket.Data;
                        DebugLog.Add("Error code = " + lstData[0].ToString() + " received from PIC Board.");
                        return ComPort.Result.UnknownError;
                    }
                }
            }
            return eResult;
        }

        /// <summary>
        /// Function codes other than the three register codes pass unchecked.
        /// </summary>
        bool IsInSync(byte bOpCode, List<byte> lstReqStream, List<byte> lstResponseStream, int registerCount, bool bUseByteCount)
        {
            bool bResult = true;
            switch (bOpCode)
            {
                case FunctionCode.READ_HOLDING_REGISTERS:
                    bResult = IsReadInSync(lstResponseStream, registerCount, bUseByteCount);
                    break;
                case FunctionCode.PRESET_SINGLE_REGISTER:
                    bResult = IsWriteInSync(lstReqStream, lstResponseStream);
                    break;
                case FunctionCode.PRESET_MULTIPLE_REGISTERS:
                    bResult = IsWriteMultipleInSync(lstResponseStream, registerCount);
                    break;
                default:
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// A single-register write passes only if the reply echoes the request exactly, with the
        /// same length and every byte equal.
        /// </summary>
        private bool IsWriteInSync(List<byte> lstReqStream, List<byte> lstResponseStream)
        {
            bool isSync = true;
            int byteCount = lstReqStream.Count;
            if (byteCount != lstResponseStream.Count)
            {
                isSync = false;
                string strmsg = "Write response is not in sync. Request and response lengths are not matched.";
                DebugLog.Add(strmsg);
            }
            else
            {
                for (int i = 0; i < byteCount; i++)
                {
                    if (lstReqStream[i] != lstResponseStream[i])
                    {
                        isSync = false;
                        string strmsg = "Write response is not in sync. Request and response are not matched.";
                        DebugLog.Add(strmsg);
                        break;
                    }
                }
            }
            return isSync;
        }

        /// <summary>
        /// Replies shorter than six bytes fail at once without logging.
        /// </summary>
        private bool IsReadInSync(List<byte> lstResponseStream, int readRegisterCount, bool bUseByteCount)
        {
            bool isSync = true;
            if (lstResponseStream.Count < 6)
            {
                return false;
            }
            // The two ASCII hex characters at index 5 give the reply's count field.
            UInt16 rspByteCount = GetWord(lstResponseStream, 5);
            int expectedByteCount = readRegisterCount;
            // For example, 3 registers expect 6 in byte-count mode and 3 otherwise.
            if (bUseByteCount == true)
                expectedByteCount = readRegisterCount * 2;
            if (rspByteCount != expectedByteCount)
            {
                string strmsg = "Read response is not in sync. Request register count and response byte count are not matched. Register count = " + readRegisterCount.ToString();
                DebugLog.Add(strmsg);
                isSync = false;
            }
            return isSync;
        }

        private bool IsWriteMultipleInSync(List<byte> lstResponseStream, int writeRegisterCount)
        {
            bool isSync = true;
            if (lstResponseStream.Count > 4)
            {
                // The function code is read from the two hex characters at index 3.
                UInt16 funcCode = GetWord(lstResponseStream, 3);
                switch (funcCode)
                {
                    case FunctionCode.PRESET_MULTIPLE_REGISTERS:
                    case 0x90:
                        // An error reply is accepted here so that ReadWriteRegister can log its
                        // code after parsing.
                        if (funcCode == 0x90) // Error
                        {
                            UInt16 rspErrorCode = GetWord(lstResponseStream, 5);
                            return true;
                        }
                        // A normal reply needs at least 13 bytes so that both register count pairs
                        // at indices 9 to 12 can be read.
                        if (funcCode == FunctionCode.PRESET_MULTIPLE_REGISTERS && lstResponseStream.Count >= 13)
                        { // Sufficient bytes available in the response
                            break;
                        }
                        return false;
                    default:
                        return false;
                }
            }
            UInt16 b11 = GetWord(lstResponseStream, 9); // Register Count Hi
            UInt16 b12 = GetWord(lstResponseStream, 11); // Register Count Lo
            // The two parsed bytes form the count as high byte and low byte. For example, "00" and
            // "05" give 5.
            UInt16 rspRegisterCount = (UInt16)((b12) | (b11 << 8));
            if (rspRegisterCount != writeRegisterCount)
            {
                string strmsg = "Read response is not in sync. Request register count and response register count are not matched. Write register count = " + writeRegisterCount.ToString() + "and response register count = " + lstResponseStream.Count;
                DebugLog.Add(strmsg);
                isSync = false;
            }
            return isSync;
        }

        /// <summary>
        /// Parses two ASCII hex characters starting at startingIndex into a number. For example,
        /// bytes '1' and 'A' give "1A", which is 26.
        /// </summary>
        UInt16 GetWord(List<byte> lstStream, int startingIndex)
        {
            string strTemp = string.Empty;
            strTemp += (char)lstStream[startingIndex];
            strTemp += (char)lstStream[startingIndex + 1];
            return (UInt16)Convert.ToInt16(strTemp, 16);
        }

        public ComPort.Result ReadModusAsciiCoil(Protocol protocol, byte bBoardAddress, UInt16 bRegisterAddress, int nCount, ref List<byte> lstData)
        {
            return ReadWriteCoil(protocol, bBoardAddress, FunctionCode.READ_COIL_STATUS, bRegisterAddress, nCount, ref lstData);
        }

        public ComPort.Result WriteModusAsciiCoil(Protocol protocol, byte bBoardAddress, UInt16 bCoilAddress, int nCount, List<byte> lstData)
        {
            return ReadWriteCoil(protocol, bBoardAddress, FunctionCode.PRESET_SINGLE_COIL, bCoilAddress, nCount, ref lstData);
        }

        /// <summary>
        /// Coil exchanges always use byte-count mode, skip the IsInSync checks and read the reply
        /// once with no retry.
        /// </summary>
        ComPort.Result ReadWriteCoil(Protocol protocol, byte bBoardAddress, byte bOpCode, UInt16 uCoilAddress, int nCount, ref List<byte> lstData)
        {
            if (Result == ComPort.Result.PortOpenFailed)
            {
                return Result;
            }

            ComPort.Result eResult = ComPort.Result.UnknownError;
            lock (m_objLock)
            {
                // Handle the Write request
                ModbusAsciiPacket writePacket = new ModbusAsciiPacket(true, bBoardAddress, bOpCode, uCoilAddress);
                switch (bOpCode)
                {
                    case FunctionCode.READ_COIL_STATUS: // Read Coil
                        // Like the register read, the caller's list is emptied before sending.
                        lstData.Clear();
                        writePacket.Data.Add((UInt16)nCount);
                        break;
                    case FunctionCode.PRESET_SINGLE_COIL: // Write Single Coil
                        // Only lstData[0] is sent, passed through CommonUtils.MakeShort with 0 as
                        // its second argument.
                        writePacket.Data.Add(CommonUtils.MakeShort(lstData[0], 0));
                        break;
                }

                List<byte> lstReqStream = writePacket.ToByteStream(true);
                eResult = Write(lstReqStream.Count, lstReqStream.ToArray());
                if (eResult != ComPort.Result.WriteSuccess)
                {
                    return ComPort.Result.WriteFailed;
                }

                // Handle Response to the Write request
                List<byte> lstResponseStream = new List<byte>();
                eResult = Read(lstResponseStream, protocol);
                if (eResult != ComPort.Result.ReadSuccess)
                {
                    return ComPort.Result.ReadFailed;
                }

                ModbusRTUPacket readPacket = (ModbusRTUPacket)ProtocolHandler.GetPacket(protocol, false, lstResponseStream, true);
                if (readPacket == null)
                {
                    return ComPort.Result.InvalidResponse;
                }
                if (bOpCode == FunctionCode.READ_COIL_STATUS)
                {
                    // Each data word is reduced through CommonUtils.LSB and appended to the
                    // caller's list.
                    foreach (UInt16 word in readPacket.Data)
                    {
                        lstData.Add(CommonUtils.LSB(word));
                    }

                    // The data is appended before this check, so lstData[0] holds the board's
                    // error code when it is logged.
                    if (readPacket.OpCode == 0x81)
                    {
                        DebugLog.Add("Error code = " + lstData[0].ToString() + " received from PIC Board.");
                        return ComPort.Result.UnknownError;
                    }
                }
                else if (readPacket.OpCode == 0x85)
                {
                    foreach (UInt16 word in readPacket.Data)
                    {
                        lstData.Add(CommonUtils.LSB(word));
                    }
                    DebugLog.Add("Error code = " + lstData[0].ToString() + " received from PIC Board.");
                    return ComPort.Result.UnknownError;
                }
            }
            return eResult;
        }

        /// <summary>
        /// Writes each byte as a character and shows 0x0a and 0x0d as "LF" and "CR". For example,
        /// ":01" followed by 0x0d 0x0a logs as "Tag - &lt;:01CRLF&gt;".
        /// </summary>
        void DumpDebugMessage(string strTag, IEnumerable<byte> lstBytes)
        {
            string strMessage = strTag + " - <";
            foreach (byte bData in lstBytes)
            {
                switch (bData)
                {
                    case 0x0a:
                        strMessage += "LF";
                        break;
                    case 0x0d:
                        strMessage += "CR";
                        break;
                    default:
                        strMessage += (char)bData;
                        break;
                }
            }
            strMessage += ">";
            DebugLog.Add(strMessage);
        }

        /// <summary>
        /// Sends a frame given as hex text and returns the raw reply text. An empty or odd-length
        /// command throws from the indexing or Substring.
        /// </summary>
        public void SendModbusPacketText(string command, ref string response)
        {
            lock (m_objLock)
            {

                List<byte> lstBytes = new List<byte>();
                // remove the starting ':' char
                if (command[0] == ':')
                    command = command.TrimStart(':');

                for (int i = 0; i < command.Length; i += 2)
                {
                    string hex = command.Substring(i, 2);
                    byte v = Convert.ToByte(hex, 16);
                    lstBytes.Add(v);
                }
                // The LRC is computed over the decoded bytes before they are converted back to
                // ASCII hex, then framed with ':' and CR LF.
                byte bLRC = CRCLRC.GetLRC(lstBytes.ToArray());
                lstBytes.Add(bLRC);
                lstBytes = ModbusAsciiPacket.RTUtoAscii(lstBytes);
                lstBytes.Insert(0, 0x3a);//insert  ':'  at start
                lstBytes.Add(0x0d);
                lstBytes.Add(0x0a);

                ComPort.Result eResult = Write(lstBytes.Count, lstBytes.ToArray());
                if (eResult != ComPort.Result.WriteSuccess)
                {
                    // On a failed write, response is left exactly as the caller passed it.
                    return;
                }
                // Handle Response to the Write request
                byte[] arrTemp = new byte[1];
                response = "";
                // Reads one byte at a time until LF or a failed read; CR and LF bytes are left out
                // of the response text.
                do
                {
                    eResult = Read(1, arrTemp);                    

                        if (eResult == ComPort.Result.ReadSuccess && arrTemp[0] != 0x0d && arrTemp[0] != 0x0a)
                        {
                            response = response + (char)arrTemp[0];
                        }
                } while ((arrTemp[0] != 0x0a) && eResult == ComPort.Result.ReadSuccess);

            }

        }
    }
}
