/*
 * Keeps a table of named 16-bit register values for each chassis board address, plus a table that
 * ties named status flags to bits of the 3700 status mask register. The static constructor fills
 * both tables once, creating one RegisterDetail per register for every address in
 * Hardware.ChassisAddresses. Setting a RegisterDetail.Value to a new value passes the board
 * address, register and value to CurrentHWStatus.UpdateStatusForRegister. FindRegisterDetail,
 * FindRegisterCoil and GetRegisterName scan these tables in order and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace TALRARIO
{
    /// <summary>
    /// Manage register data
    /// </summary>
    public static class HardwareRegister
    {
        public enum StatusMask3700Bit : int
        {
            SystemError = 0,
            SystemReady = 1,
            MacroBusy = 2,
            SystemResetOccurred = 3,
        }

        public enum StatusHeaterErrorMaskBit : int
        {
            Sample1 = 0,
            Sample2 = 1,
            PCAAmbient = 2,
            HeaterZone4 = 3,
        }

        public enum StatusValvesUVLampsBit : int
        {
            SixPortValve1 = 0,
            SixPortValve2 = 1,
            UVLamp = 2,
        }

        /// <summary>
        /// Numbering starts at 1, so no member of this enum has the value 0.
        /// </summary>
        public enum SystemMacroCommand3700Bit : int
        {
            ClearResetOccurred = 1,
            InitializeSystemGoToStandby = 2,
            SelfTest = 3,
            SystemCleanup = 4,
            CommitNonvolatileData = 5,
        }

        public enum HeaterEnableDisableMaskBit : int
        {
            Sample1 = 0,
            Sample2 = 1,
        }

        public enum OptoIsolatedInputsBit : int
        {
            RelayInput1 = 0,
            SW1Switch = 1,
            SW2Switch = 2,
        }

        public enum RelaysOutputBit : int
        {
            RelayOutput1 = 0,
            RelayOutput2 = 1,
        }

        
        /// <summary>
        /// Members take implicit values 0 to 8, but only four of them appear in the coil table, so
        /// FindRegisterCoil returns null for the other five.
        /// </summary>
        public enum CoilEnum
        {
            Status4670SystemError,
            Status4670SystemReady,
            Status4670SampleLiftBusy,
            Status4670SampleLiftError,
            Status4670SampleLiftHome,
            Status4670SampleLiftSoil,
            Status4670SampleLiftWater,
            Status4670MacroBusy,
            Status4670PressureError,
        }

        /// <summary>
        /// Explicit values start new blocks and later members count on from them:
        /// IntrumentIDChassisRev is 16, so PCARevision3700 is 21; StatusValvesUVLamps is 32, so
        /// SerialNumberPair6 is 45; BootloadUpgrade is 48, so AbortCommand3700 is 49. Values 6 to
        /// 15, 22 to 31 and 46 to 47 have no member.
        /// </summary>
        public enum RegisterEnum
        {
            StatusMask3700,
            ActualTemperatureZone1,
            ActualTemperatureZone2,
            ActualTemperatureZone3,
            ActualTemperatureZone4,
            StatusHeaterErrorMask,
            IntrumentIDChassisRev = 0x0010,
            IntrumentIDDateCode,
            IntrumentIDProductCode,
            IntrumentIDSerialNumber,
            FirmwareRevision3700,
            PCARevision3700,
            StatusValvesUVLamps = 0x0020,
            SystemMacroCommand3700,
            SetpointTemperatureZone1,
            SetpointTemperatureZone2,
            HeaterTimeout,
            HeaterEnableDisableMask,
            OptoIsolatedInputs,
            RelaysOutput,
            SerialNumberPair1,
            SerialNumberPair2,
            SerialNumberPair3,
            SerialNumberPair4,
            SerialNumberPair5,
            SerialNumberPair6,
            BootloadUpgrade = 0x0030,
            AbortCommand3700,
        }

        /// <summary>
        /// Signature of the change callback that RegisterDetail.Value calls with the board address,
        /// register and new value.
        /// </summary>
        private delegate void _UpdateStatusForRegister(byte boardAddress, RegisterEnum eRegister, UInt16 usValue);

        /// <summary>
        /// Runs once, before the class is first used; the list field's initializer has already run,
        /// so the list exists when the loop adds to it.
        /// </summary>
        static HardwareRegister()
        {
            // Ties four coils to bits 0 to 3 of StatusMask3700; the bit position is only stored
            // here, not checked against the register width.
            m_arrRegisterCoils = new RegisterCoil[] {   new RegisterCoil(HardwareRegister.RegisterEnum.StatusMask3700, HardwareRegister.CoilEnum.Status4670SystemError, 0),
                                                        new RegisterCoil(HardwareRegister.RegisterEnum.StatusMask3700, HardwareRegister.CoilEnum.Status4670SystemReady, 1),
                                                        new RegisterCoil(HardwareRegister.RegisterEnum.StatusMask3700, HardwareRegister.CoilEnum.Status4670MacroBusy, 2),
                                                        new RegisterCoil(HardwareRegister.RegisterEnum.StatusMask3700, HardwareRegister.CoilEnum.Status4670SampleLiftWater, 3)
                                                    };
            // Set before the details are built, so any detail created with a nonzero starting
            // value reports it at once.
            UpdateStatusForRegister = CurrentHWStatus.UpdateStatusForRegister;

            // Add "Register Detail" objects to the master list for each combination of board address/register
            for (int nIndex = 0; nIndex < Hardware.ChassisAddresses.Length; nIndex++)
            {
                // Each address gets the same 28 entries, so two addresses give 56 entries in the
                // list. A repeated address would add a second set that lookups never reach,
                // because they return the first match.
                byte boardAddress = Hardware.ChassisAddresses[nIndex];

                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.StatusMask3700, "3700 Status Mask"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.ActualTemperatureZone1, "Actual Temperature Zone1"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.ActualTemperatureZone2, "Actual Temperature Zone2"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.ActualTemperatureZone3, "Actual Temperature Zone3"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.ActualTemperatureZone4, "Actual Temperature Zone4"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.StatusHeaterErrorMask, "Status Heater Error Mask"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.IntrumentIDChassisRev, "Intrument ID Chassis Rev"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.IntrumentIDDateCode, "Intrument ID Date Code"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.IntrumentIDProductCode, "Intrument ID Product Code"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.IntrumentIDSerialNumber, "Intrument ID Serial Number"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.FirmwareRevision3700, "Firmware Revision 3700"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.PCARevision3700, "PCA Revision 3700"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.StatusValvesUVLamps, "Status Valves and UV Lamps"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SystemMacroCommand3700, "System Macro Command 3700"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SetpointTemperatureZone1, "Setpoint Temperature Zone1"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SetpointTemperatureZone2, "Setpoint Temperature Zone2"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.HeaterTimeout, "Heater Timeout"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.HeaterEnableDisableMask, "Heater Enable Disable Mask"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.OptoIsolatedInputs, "Opto Isolated Inputs"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.RelaysOutput, "Relays Output"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SerialNumberPair1, "Serial Number Pair1"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SerialNumberPair2, "Serial Number Pair2"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SerialNumberPair3, "Serial Number Pair3"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SerialNumberPair4, "Serial Number Pair4"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SerialNumberPair5, "Serial Number Pair5"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.SerialNumberPair6, "Serial Number Pair6"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.BootloadUpgrade, "Bootload Upgrade"));
                m_arrRegisterDetail.Add(new RegisterDetail(boardAddress, RegisterEnum.AbortCommand3700, "Abort Command 3700"));
            }
        }

        /// <summary>
        /// Holds the last known value of one register on one board and reports changes to that
        /// value.
        /// </summary>
        public class RegisterDetail
        {
            private byte m_boardAddress;
            private RegisterEnum m_eRegister;
            private string m_strName;
            /// <summary>
            /// Starts at 0, which the Value setter's change check compares against on the first
            /// write.
            /// </summary>
            private UInt16 m_uValue;

            public byte BoardAddress
            {
                get { return m_boardAddress; }
                set { m_boardAddress = value; }
            }
            public RegisterEnum Register
            {
                get { return m_eRegister; }
                set { m_eRegister = value; }
            }
            public string Name
            {
                get { return m_strName; }
                set { m_strName = value; }
            }
            public UInt16 Value
            {
                get { return m_uValue; }
                set
                {
                    // Writing the value it already holds does nothing, so writing 5 twice sends
                    // only one notification.
                    if (m_uValue != value)
                    {
                        m_uValue = value;
                        // The callback is only called when one has been assigned.
                        if (UpdateStatusForRegister != null)
                        {
                            UpdateStatusForRegister(BoardAddress, Register, m_uValue);
                        }
                    }
                }
            }

            /// <summary>
            /// With the default uValue of 0 the Value assignment matches the field's starting 0, so
            /// no notification is sent while the table is built.
            /// </summary>
            public RegisterDetail(byte boardAddress, RegisterEnum eRegister, string strName, UInt16 uValue = 0)
            {
                this.BoardAddress = boardAddress;
                this.Register = eRegister;
                this.Name = strName;
                this.Value = uValue;
            }
        }

        /// <summary>
        /// Names one bit of one register as a coil; BitPos is the bit index within the 16-bit
        /// register value.
        /// </summary>
        public class RegisterCoil
        {
            private RegisterEnum m_eRegister;
            private CoilEnum m_eCoil;
            private int m_nBitPos;

            public RegisterEnum Register
            {
                get { return m_eRegister; }
                set { m_eRegister = value; }
            }

            public CoilEnum Coil
            {
                get { return m_eCoil; }
                set { m_eCoil = value; }
            }

            public int BitPos
            {
                get { return m_nBitPos; }
                set { m_nBitPos = value; }
            }

            /// <summary>
            /// Stores its arguments as given, with no range or duplicate checks.
            /// </summary>
            public RegisterCoil(RegisterEnum register, CoilEnum coil, int nBitPos)
            {
                this.Register = register;
                this.Coil = coil;
                this.BitPos = nBitPos;
            }
        }

        /// <summary>
        /// Linear scan over every board's entries; returns null when the address is not in
        /// Hardware.ChassisAddresses or the register was never added, so callers must check the
        /// result.
        /// </summary>
        public static RegisterDetail FindRegisterDetail(byte boardAddress, RegisterEnum eRegister)
        {
            foreach (RegisterDetail registerDetail in m_arrRegisterDetail)
            {
                if ((registerDetail.BoardAddress == boardAddress) && (registerDetail.Register == eRegister))
                {
                    return registerDetail;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the four-entry coil table and returns the first entry for the coil, or null when
        /// it is not mapped.
        /// </summary>
        public static RegisterCoil FindRegisterCoil(CoilEnum eCoil)
        {
            foreach (RegisterCoil registerCoil in m_arrRegisterCoils)
            {
                if (registerCoil.Coil == eCoil)
                {
                    return registerCoil;
                }
            }

            return null;
        }

        /// <summary>
        /// Ignores the board address and takes the name from the first matching entry, which
        /// belongs to the first chassis address.
        /// </summary>
        public static string GetRegisterName(RegisterEnum registerEnum)
        {
            foreach (RegisterDetail registerDetail in m_arrRegisterDetail)
            {
                if (registerDetail.Register == registerEnum)
                {
                    return registerDetail.Name;
                }
            }
            // Reached when the list is empty, for example when there are no chassis addresses, or
            // for a value with no table entry. A cast value with no enum member, such as 6, gives
            // "6".
            return registerEnum.ToString();
        }

        /// <summary>
        /// Filled only by the static constructor, in address order and then in register order, and
        /// read by every lookup.
        /// </summary>
        private static List<RegisterDetail> m_arrRegisterDetail = new List<RegisterDetail>();
        /// <summary>
        /// Fixed at four entries by the static constructor.
        /// </summary>
        private static RegisterCoil[] m_arrRegisterCoils;
        /// <summary>
        /// Change callback shared by all RegisterDetail objects.
        /// </summary>
        private static _UpdateStatusForRegister UpdateStatusForRegister;

    }
}
