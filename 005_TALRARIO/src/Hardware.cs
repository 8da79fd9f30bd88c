/*
 * A static gateway to boards reached over Modbus ASCII through one serial port handler. It reads
 * and writes registers and coils on boards chosen by a byte address, and copies values it reads
 * into the cached HardwareRegister details. The static constructor sets up the protocol, the
 * default board address, the handler and the chassis address table. Every I/O call returns early
 * when App.AppMode is Offline. Writes and the Update methods put their status into Result, and
 * some calls also change the shared default board address used by the overloads that take no
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComCommunication;
using SyviRix;
using CommonUtils;

namespace TALRARIO
{
    public static class Hardware
    {
        #region Properties

        /// <summary>
        /// One Modbus ASCII protocol object, built once and passed to every handler read and write.
        /// </summary>
        static ComCommunication.Protocol m_protocol;
        /// <summary>
        /// The default board for overloads without an address. WriteRegister(byte, RegisterEnum,
        /// ushort) and WriteRegisters overwrite it, and UpdateCoilValues sets it for one read and
        /// then restores it.
        /// </summary>
        static byte m_bBoardAddress;
        static byte[] m_chassisAddresses;

        /// <summary>
        /// Entry i holds the address of chassis i. Replacing the array changes what
        /// GetChassisAddress and GetChassisIndex see.
        /// </summary>
        public static byte[] ChassisAddresses
        {
            get { return m_chassisAddresses; }
            set { m_chassisAddresses = value; }
        }

        /// <summary>
        /// Holds the last published status. Change it only through Result so that listeners are
        /// notified.
        /// </summary>
        static ComPort.Result m_eResult;

        #endregion

        #region Events

        public delegate void _OnReadWriteResultChange(object sender, ComPort.Result eResult);

        /// <summary>
        /// Raised by the Result setter with a null sender.
        /// </summary>
        public static event _OnReadWriteResultChange OnReadWriteResultChange;

        #endregion

        #region Load and Unload

        /// <summary>
        /// Runs on first use of Hardware and reads App.PCSettings.ChassisConfigs, so that first use
        /// depends on those settings being loaded.
        /// </summary>
        static Hardware()
        {
            OnReadWriteResultChange = null;
            // Frames use ':' as the start byte and CR LF as the end bytes, as Modbus ASCII
            // defines.
            m_protocol = new ComCommunication.Protocol(ProtocolType.MODBUS_ASCII, "Modbus ASCII",
                                                       new byte[] { 0x3A, 0x0D, 0x0A });
            m_bBoardAddress = 0x15;
            m_eResult = default(ComPort.Result);
            m_comPortHandler = new ComPortHandler();

            // Update Chassis Addresses
            var chassis = App.PCSettings.ChassisConfigs;
            int nChassises = chassis.Count;
            m_chassisAddresses = new byte[nChassises];
            // Keeps the order of the config list, so config entry i becomes chassis index i.
            for (int i = 0; i < nChassises; i++)
            {
                m_chassisAddresses[i] = chassis[i].MainPicAddress;
            }
        }

        private static ComPortHandler m_comPortHandler;

        /// <summary>
        /// PortName, BaudRate, RetryCount and PortReadTimeout only pass through to the handler.
        /// </summary>
        public static string PortName
        {
            get
            {
                return m_comPortHandler.PortName;
            }
            set
            {
                m_comPortHandler.PortName = value;
            }
        }

        public static int BaudRate
        {
            get
            {
                return m_comPortHandler.BaudRate;
            }
            set
            {
                m_comPortHandler.BaudRate = value;
            }
        }

        public static int RetryCount
        {
            get
            {
                return m_comPortHandler.RetryCount;
            }
            set
            {
                m_comPortHandler.RetryCount = value;
            }
        }

        public static int PortReadTimeout
        {
            get
            {
                return m_comPortHandler.PortReadTimeout;
            }
            set
            {
                m_comPortHandler.PortReadTimeout = value;
            }
        }

        #endregion

        #region Connect and Disconnect

        public static void Start()
        {
            m_comPortHandler.Start();
        }

        public static void Stop()
        {
            m_comPortHandler.Stop();
        }

        #endregion

        public static ComPort.Result Result
        {
            get
            {
                return m_eResult;
            }
            // Listeners hear only changes. Two WriteSuccess results in a row raise the event once.
            set
            {
                if (m_eResult != value)
                {
                    m_eResult = value;
                    if (OnReadWriteResultChange != null)
                        OnReadWriteResultChange(null, m_eResult);
                }
            }
        }

        private static bool IsSuccess()
        {
            return IsSuccess(Result);
        }

        /// <summary>
        /// Only ReadSuccess and WriteSuccess count as success; every other status is a failure.
        /// </summary>
        private static bool IsSuccess(ComPort.Result result)
        {
            switch (result)
            {
                case ComPort.Result.ReadSuccess:
                case ComPort.Result.WriteSuccess:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// When offline, response keeps whatever value the caller passed in.
        /// </summary>
        public static void SendModbusPacketText(string command, ref string response)
        {
            if (App.AppMode == PCSettingsConfig.ApplicationMode.Offline)
                return;

            m_comPortHandler.SendModbusPacketText(command, ref response);
        }

        /// <summary>
        /// Does not touch the Result property. When offline, both result and lstValues keep the
        /// caller's values.
        /// </summary>
        public static void ReadRegister(byte boardAddress, byte eRegister, int nCount, ref List<ushort> lstValues, ref ComPort.Result result, bool bAddCRLF)
        {
            if (App.AppMode == PCSettingsConfig.ApplicationMode.Offline)
                return;

            result = m_comPortHandler.ReadModusAsciiRegister(m_protocol, boardAddress, eRegister, nCount, ref lstValues, bAddCRLF);
        }

        /// <summary>
        /// Uses the CR LF variant of the read.
        /// </summary>
        public static void ReadRegister(byte boardAddress, byte eRegister, int nCount, ref List<ushort> lstValues, ref ComPort.Result result)
        {
            ReadRegister(boardAddress, eRegister, nCount, ref lstValues, ref result, true);
        }

        /// <summary>
        /// Reads from the default board in m_bBoardAddress.
        /// </summary>
        private static void ReadRegister(HardwareRegister.RegisterEnum eRegister, int nCount, ref List<ushort> lstValues, ref ComPort.Result result)
        {
            ReadRegister(m_bBoardAddress, (byte)eRegister, nCount, ref lstValues, ref result);                
        }

        /// <summary>
        /// Coils arrive packed eight to a byte, and they are unpacked into bit indexes 0 to 7 until
        /// nCount values are taken. For example, nCount 10 with two bytes gives all 8 bits of the
        /// first byte and bits 0 and 1 of the second. When offline it returns false and leaves the
        /// list uncleared.
        /// </summary>
        private static bool ReadCoils(HardwareRegister.CoilEnum eCoil, int nCount, ref List<bool> lstValues, ref ComPort.Result result)
        {
            if (App.AppMode == PCSettingsConfig.ApplicationMode.Offline)
                return false;

            lstValues.Clear();

            List<byte> lstV = new List<byte>();
            result = m_comPortHandler.ReadModusAsciiCoil(m_protocol, m_bBoardAddress, (byte)eCoil, nCount, ref lstV);
            bool bSuccess = IsSuccess(result);
            if (bSuccess)
            {
                int n = 0;
                foreach (var v in lstV)
                {
                    for (int i = 0; (i < 8) && (n < nCount); i++, n++)
                        lstValues.Add(GenUtil.GetMaskBit(v, i));
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes a block of exactly one register and publishes the status through Result.
        /// </summary>
        internal static bool WriteRegister(byte boardAddress, byte eRegister, ushort uValue)
        {
            if (App.AppMode == PCSettingsConfig.ApplicationMode.Offline)
                return false;

            List<ushort> lstValues = new List<ushort>();
            lstValues.Add(uValue);

            Result = m_comPortHandler.WriteModusAsciiRegister(m_protocol, boardAddress, eRegister, 1, lstValues);
            bool bSuccess = IsSuccess();

            return bSuccess;
        }

        /// <summary>
        /// As a side effect, makes boardAddress the default board for later calls that pass no
        /// address.
        /// </summary>
        public static bool WriteRegister(byte boardAddress, HardwareRegister.RegisterEnum eRegister, ushort uValue)
        {
            m_bBoardAddress = boardAddress;
            return WriteRegister(m_bBoardAddress, (byte)eRegister, uValue);
        }

        /// <summary>
        /// Also changes the default board. The block length is the list count.
        /// </summary>
        public static bool WriteRegisters(byte boardAddress, HardwareRegister.RegisterEnum eRegister, List<ushort> lstValues)
        {
            if (App.AppMode == PCSettingsConfig.ApplicationMode.Offline)
                return false;

            m_bBoardAddress = boardAddress;
            Result = m_comPortHandler.WriteModusAsciiRegister(m_protocol, m_bBoardAddress, (byte)eRegister, lstValues.Count, lstValues);
            return IsSuccess();
        }

        public static bool WriteRegisterBit(HardwareRegister.RegisterEnum eRegister, int nBitPosition, bool bBit)
        {
            return WriteRegisterBit(m_bBoardAddress, (byte)eRegister, nBitPosition, bBit);
        }

        /// <summary>
        /// The coil number is the register number shifted left four bits, OR'd with the bit
        /// position. For example, register 0x12 and bit 3 give coil 0x123. Bit positions 0 to 15
        /// therefore stay within their register's block. A set bit is sent as 0xFF and a cleared
        /// bit as 0x00.
        /// </summary>
        public static bool WriteRegisterBit(byte boardAddress, byte eRegister, int nBitPosition, bool bBit)
        {
            if (App.AppMode == PCSettingsConfig.ApplicationMode.Offline)
                return false;

            List<byte> lstValues = new List<byte>();
            lstValues.Add(bBit ? (byte)0xFF : (byte)0x00);
            int coilAddress = ((eRegister << 4) | nBitPosition);
            Result = m_comPortHandler.WriteModusAsciiCoil(m_protocol, boardAddress, (ushort)coilAddress, 1, lstValues);
            return IsSuccess(Result);
        }

        /// <summary>
        /// Tries at most three times. A try succeeds only when the status is a success and exactly
        /// nCount values came back. If it succeeds, the values go into the cache, one per register
        /// number in order.
        /// </summary>
        public static bool UpdateRegisterValues(byte boardAddress, HardwareRegister.RegisterEnum eRegister, int nCount)
        {
            bool bSuccess = false;
            List<UInt16> lstValues = new List<UInt16>();
            // Offline, ReadRegister leaves this initial value and an empty list. With nCount above
            // 0, all three tries then fail on the count, and Result still becomes ReadSuccess.
            ComPort.Result result = ComPort.Result.ReadSuccess;
            int n = 0;

            do
            {
                if (n > 0)
                {
                    FileDbHandler.DebugLog.Add("Retrying by resending request [" + eRegister.ToString() + "]");
                }
                lstValues.Clear();
                Hardware.ReadRegister(boardAddress, (byte)eRegister, nCount, ref lstValues, ref result);
                bSuccess = IsSuccess(result);
                if (bSuccess)
                {
                    // A short reply counts as a failure even if the read status was a success.
                    // This triggers another try.
                    if (nCount != lstValues.Count)
                    {
                        bSuccess = false;
                    }
                }
                n++;
            } while (!bSuccess && (n < 3));

            // Spread result to Hardware.Result no matter how many attempts occurred 
            Result = result;

            // Result may show ReadSuccess while this returns false, because the count check
            // failed.
            if (!bSuccess)
                return false;

            // The values fill consecutive register numbers. For example, a start of R with a count
            // of 3 fills R, R+1 and R+2. Numbers with no detail are skipped.
            int nRi = (int)eRegister;
            foreach (UInt16 u in lstValues)
            {
                HardwareRegister.RegisterDetail registerDetail = HardwareRegister.FindRegisterDetail(boardAddress, (HardwareRegister.RegisterEnum)nRi);
                if (registerDetail != null)
                {
                    registerDetail.Value = u;
                }
                nRi++;
            }
            return bSuccess;
        }

        /// <summary>
        /// Makes one read attempt. Each coil it reads is mapped to its register and bit, and that
        /// bit is set or cleared in the cached register value.
        /// </summary>
        public static bool UpdateCoilValues(byte boardAddress, HardwareRegister.CoilEnum eCoil, int nCount)
        {
            List<bool> lstValues = new List<bool>();
            // Offline, ReadCoils returns false, yet this initial value is still published as
            // Result.
            ComPort.Result result = ComPort.Result.ReadSuccess;
            // ReadCoils reads from the current default board, so it is pointed at boardAddress for
            // this read and then restored.
            byte bPrevBoardAddress = m_bBoardAddress;
            m_bBoardAddress = boardAddress;
            bool bSuccess = ReadCoils(eCoil, nCount, ref lstValues, ref result);
            m_bBoardAddress = bPrevBoardAddress;

            Result = result;

            // If the read succeeded but the count differs, this returns true and leaves the cache
            // unchanged.
            if (!bSuccess || (nCount != lstValues.Count))
                return bSuccess;

            // Coils are taken as consecutive enum values starting at eCoil.
            int i = (int)eCoil;
            foreach (bool b in lstValues)
            {
                HardwareRegister.RegisterCoil registerCoil = HardwareRegister.FindRegisterCoil((HardwareRegister.CoilEnum)i);
                if (registerCoil != null)
                {
                    HardwareRegister.RegisterEnum eRegister = registerCoil.Register;
                    int nBitPosition = registerCoil.BitPos;
                    HardwareRegister.RegisterDetail registerDetail = HardwareRegister.FindRegisterDetail(boardAddress, eRegister);
                    ushort v = registerDetail.Value;
                    // Only the mapped bit changes; the other bits of the cached register keep
                    // their values.
                    GenUtil.SetMaskBit(ref v, nBitPosition, b);
                    registerDetail.Value = v;
                }
                i++;
            }

            return bSuccess;
        }

        /// <summary>
        /// Reads the cache only, with no port traffic. It returns 0 when no detail exists for the
        /// board and register.
        /// </summary>
        public static UInt16 GetRegValue(byte boardAddress, HardwareRegister.RegisterEnum eRegister)
        {
            HardwareRegister.RegisterDetail registerDetail = HardwareRegister.FindRegisterDetail(boardAddress, eRegister);
            return (registerDetail == null) ? (UInt16)0x0 : registerDetail.Value;
        }

        public static int ChannelToChassisIndex(int channelIndex)
        {
            // Two channels per chassis. For example, channels 4 and 5 both map to chassis 2.
            return channelIndex / 2;
        }

        public static byte ChannelToChassisAddress(int channelIndex)
        {
            return GetChassisAddress(ChannelToChassisIndex(channelIndex));
        }

        public static byte GetChassisAddress(int chassisIndex)
        {
            // An index out of range returns 0 instead of throwing.
            if (chassisIndex < 0 || chassisIndex >= ChassisAddresses.Length)
                return 0;

            return ChassisAddresses[chassisIndex];
        }

        public static int GetChassisIndex(byte boardAddress)
        {
            // Returns the first chassis with a matching address, or -1 if none matches.
            for (int i = 0; i < ChassisAddresses.Length; i++)
            {
                if (ChassisAddresses[i] == boardAddress)
                    return i;
            }
            return -1;
        }
    }
}
