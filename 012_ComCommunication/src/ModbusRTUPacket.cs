/*
 * Builds and parses Modbus frames as byte lists: an address byte, a function code, register fields
 * and 16-bit Data words, then a check value. ToByteStream lays out the binary frame and calls
 * AddRCValue, ConvertStream and AddStreamStartEnd; FromByteStream runs the reverse hooks in the
 * opposite order before reading fields. Here the hooks append a big-endian CRC and otherwise do
 * nothing; a subclass overrides them to change the wire format. IsRequest picks the request or
 * response layout.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using FileDbHandler;

namespace ComCommunication
{
    public class ModbusRTUPacket : RequestResponsePacketBase
    {
        #region Variables
        private bool m_bIsRequest = true;
        private bool m_bUseByteCount = true;
        private ushort m_nRegisterAddress;

        private List<ushort> m_lstData = new List<ushort>();
        #endregion Variables

        public ModbusRTUPacket(bool bIsRequest)
        {
            m_bIsRequest = bIsRequest;
        }
        public ModbusRTUPacket(bool bIsRequest, byte nBoardAddress, byte nOpCode, ushort nRegAddress)
            : base(nBoardAddress, nOpCode)
        {
            m_bIsRequest = bIsRequest;
            this.RegisterAddress = nRegAddress;
        }

        public bool IsRequest
        {
            get { return m_bIsRequest; }
        }

        public ushort RegisterAddress
        {
            get { return m_nRegisterAddress; }
            set { m_nRegisterAddress = value; }
        }

        public List<ushort> Data
        {
            get { return m_lstData; }
            set { m_lstData = value; }
        }

        public override List<byte> ToByteStream(bool bUseByteCount)
        {
            List<byte> bytes = new List<byte>();
            
            bytes.Add(this.BoardAddress);
            // A response to PRESET_MULTIPLE_REGISTERS is sent as the address, the fixed bytes 0x90
            // and 0x01, and the check value, with no register or data fields.
            if (!m_bIsRequest && OpCode == FunctionCode.PRESET_MULTIPLE_REGISTERS) 
            {
                bytes.Add(CommonUtils.LSB(0x90));
                bytes.Add(CommonUtils.LSB(0x01));
            }
            else
            {
                bytes.Add(this.OpCode);
                // Requests and single-write responses carry the register address high byte first;
                // other responses carry a one-byte count instead.
                if (m_bIsRequest || OpCode == FunctionCode.PRESET_SINGLE_COIL || OpCode == FunctionCode.PRESET_SINGLE_REGISTER || OpCode == FunctionCode.PRESET_MULTIPLE_REGISTERS)
                {
                    //- Coil / Reg addr High Byte 
                    bytes.Add(CommonUtils.MSB(this.RegisterAddress));
                    //- Coil / Reg addr Low Byte 
                    bytes.Add(CommonUtils.LSB(this.RegisterAddress));
                }
                else
                {
                    // The count is the number of Data entries, doubled to a byte count for
                    // READ_HOLDING_REGISTERS when bUseByteCount is set, e.g. 3 registers give 6;
                    // the byte cast keeps only the low 8 bits.
                    ushort nBytLen = (ushort)this.Data.Count;
                    if (OpCode == FunctionCode.READ_HOLDING_REGISTERS)
                    {
                        if (bUseByteCount)
                            nBytLen *= 2;
                    }
                    bytes.Add((byte)nBytLen);
                }
                if (OpCode == FunctionCode.PRESET_MULTIPLE_REGISTERS)
                {
                    if (m_bIsRequest)// request
                    {
                        // A multiple-register request adds the quantity and a byte count, e.g. 3
                        // Data entries give 00 03 06.
                        bytes.Add(CommonUtils.MSB((ushort)this.Data.Count));
                        bytes.Add(CommonUtils.LSB((ushort)this.Data.Count));
                        bytes.Add(CommonUtils.LSB((ushort)(this.Data.Count * 2)));
                    }
                    else //- response
                    {
                        bytes.Add(CommonUtils.MSB(this.Data[0]));
                        bytes.Add(CommonUtils.LSB(this.Data[0]));
                    }
                }
                if (OpCode != FunctionCode.PRESET_MULTIPLE_REGISTERS || m_bIsRequest)
                {
                    // Each value goes high byte first, except for READ_COIL_STATUS, which sends
                    // only the low byte; e.g. a read request with Data {5} ends in 00 05.
                    foreach (ushort data in this.Data)
                    {
                        if (OpCode != FunctionCode.READ_COIL_STATUS)
                            bytes.Add(CommonUtils.MSB(data));
                        bytes.Add(CommonUtils.LSB(data));
                    }
                }
            }

            // The check value covers the binary frame only, and framing comes last, so start and
            // end markers are neither checked nor encoded.
            AddRCValue(bytes);

            ConvertStream(ref bytes);

            AddStreamStartEnd(bytes);

            return bytes;
        }
        public override bool FromByteStream(List<byte> lstBytes, bool bUseByteCount)
        {
            ushort nRegLen = 1;  //- default
            int nIdx = 0;
            // The hooks edit lstBytes in place, so the caller's list loses its framing and check
            // bytes; RevConvertStream replaces only the local reference.
            try
            {
                //- remove start/stop bytes if present, based on the protocol
                RemoveStreamStartEnd(lstBytes);

                //- remove the Rc Values and validate
                RemoveRCValue(lstBytes);

                //- convert stream based on the protocol
                RevConvertStream(ref lstBytes);

                //- Get the OpCode and the following Register addresses
                this.BoardAddress = lstBytes[0];
                this.OpCode = lstBytes[1];
                // Here the register address is in bytes 2-3 and data starts at index 4; a request
                // of another op code reads one Data word, since nRegLen stays 1.
                if (this.m_bIsRequest || OpCode == FunctionCode.PRESET_SINGLE_COIL || OpCode == FunctionCode.PRESET_SINGLE_REGISTER || OpCode == FunctionCode.PRESET_MULTIPLE_REGISTERS)
                {
                    this.RegisterAddress = CommonUtils.MakeShort(lstBytes[2], lstBytes[3]);
                    nIdx = 4;
                }
                else if (OpCode == 129 || OpCode == 133 || OpCode == 131 || OpCode == 134 || OpCode == 144)
                {
                    // For these op codes the byte at index 2 is the single Data entry, stored
                    // without a high byte.
                    nIdx = 2;
                    nRegLen = 1;
                }
                else
                {
                    // Byte 2 is a count; for READ_HOLDING_REGISTERS with bUseByteCount it is
                    // halved to registers, e.g. 6 gives 3 and 7 rounds down to 3.
                    nRegLen = lstBytes[2];
                    nIdx = 3;
                    if (OpCode == FunctionCode.READ_HOLDING_REGISTERS)      //- make [0-255] bytes equivalent to 1/2 registers, [0-127]
                    {
                        if (bUseByteCount)
                            nRegLen /= 2;
                    }
                }
                if (OpCode == FunctionCode.PRESET_MULTIPLE_REGISTERS)
                {
                    // The quantity sits in bytes 4-5; a request skips the byte-count field after
                    // it, so data starts at index 7, while a response reads no data.
                    nRegLen = CommonUtils.MakeShort(lstBytes[4], lstBytes[5]);
                    nIdx += 2;
                    if (this.m_bIsRequest)
                        nIdx++;
                    else
                        nRegLen = 0;
                }
                this.Data.Clear();
                if (OpCode == 129 || OpCode == 133 || OpCode == 131 || OpCode == 134 || OpCode == 144)
                {
                    this.Data.Add((ushort)lstBytes[nIdx]);
                }
                else
                {
                    for (ushort i = 0; i < nRegLen; i++)
                    {
                        byte MSB = 0;
                        // Op code 133 and READ_COIL_STATUS carry one byte per value, so the high
                        // byte stays 0.
                        if (OpCode != 133 && OpCode != FunctionCode.READ_COIL_STATUS)//- these codes send no MSB
                            MSB = lstBytes[nIdx++];

                        byte LSB = lstBytes[nIdx++];

                        this.Data.Add(CommonUtils.MakeShort(MSB, LSB));
                    }
                }
            }
            catch (Exception ex)
            {
                //- dump error to file.
                DebugLog.Add(ex.Message);
                // A frame too short for the fields read throws an out-of-range exception that ends
                // here; BoardAddress, OpCode and Data keep whatever was set before the failure.
                return false;
            }

            return true;
        }

        protected virtual void ConvertStream(ref List<byte> lstStream)
        {
        }
        protected virtual void RevConvertStream(ref List<byte> lstStream)
        {
        }
        protected virtual void AddRCValue(List<byte> lstStream)
        {
            //- add Redundancy check value
            ushort crc = CRCLRC.GetCRCFast(lstStream, lstStream.Count);
            lstStream.Add(CommonUtils.MSB(crc));
            lstStream.Add(CommonUtils.LSB(crc));
        }
        /// <summary>
        /// Fewer than two bytes makes the second RemoveAt throw, which FromByteStream turns into
        /// false.
        /// </summary>
        protected virtual void RemoveRCValue(List<byte> lstStream)
        {
            //- In RTU Protocol CRC is sent at the end
            // remove two bytes from the end
            int nCount = lstStream.Count;
            lstStream.RemoveAt(nCount - 1);
            lstStream.RemoveAt(nCount - 2);
        }

        protected virtual void AddStreamStartEnd(List<byte> lstStream)
        {
        }
        protected virtual void RemoveStreamStartEnd(List<byte> lstStream)
        {
        }
    }
}
