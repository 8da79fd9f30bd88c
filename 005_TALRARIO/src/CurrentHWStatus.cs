/*
 * Keeps one process-wide snapshot of instrument state and a connection flag, both held in static
 * fields and created by the static constructor. The static constructor subscribes to
 * Hardware.OnReadWriteResultChange, so each reported read or write result resets the connection
 * flag. UpdateStatusForRegister takes a board address, a register identifier and a raw 16-bit
 * value. It finds the chassis record through Hardware.GetChassisIndex and GetChassisInfo, then
 * decodes the value into flags, temperatures in tenths of a degree, revision characters or pieces
 * of the instrument ID. GetCode and GetRevCode format the ID and revision values.
 */
using CommonUtils; 
using ComCommunication;
using FileDbHandler; 

namespace TALRARIO
{
    public static class CurrentHWStatus
    {
        /// <summary>
        /// GetChassisInfo and UpdateStatusForRegister read through this field, so after the setter
        /// swaps in a new instance, later register updates are written into the new one.
        /// </summary>
        private static HWStatus m_HWStatus ;
        public static HWStatus HWStatus
        {
            get
            { 
                return m_HWStatus;
            }
            set
            {
                m_HWStatus = value;
            }
        }
        /// <summary>
        /// Stays NotConnected until the first read/write result event arrives through the handler
        /// subscribed in the static constructor.
        /// </summary>
        private static HardwareConnectionStatus m_eHardwareConnectionStatus;
        //-------------------------------------------------------
        public static HardwareConnectionStatus HardwareConnectionStatus
        {
            get
            { 
                return m_eHardwareConnectionStatus;
            }
            set
            {
                m_eHardwareConnectionStatus = value;
            }
        }
        //-------------------------------------------------------
        static CurrentHWStatus()
        {
            // The runtime runs the static constructor once, before any static member is first
            // used. The event subscription below therefore starts only when some member of this
            // class is first touched; results raised before that are not seen.
            m_HWStatus = new HWStatus();
            m_eHardwareConnectionStatus = HardwareConnectionStatus.NotConnected;

            Hardware.OnReadWriteResultChange += new Hardware._OnReadWriteResultChange(Hardware_OnReadWriteResultChange);

        }
        /// <summary>
        /// Any index below 0, or at or above the ChassisInfo length, yields null instead of
        /// throwing. For example, with two chassis, indexes 0 and 1 return records while 2 or -1
        /// return null, so callers must check for null.
        /// </summary>
        public static HWStatus.StatusChassisInformation GetChassisInfo(int chassisIndex)
        {
            if ( (chassisIndex < 0) || (chassisIndex  >= m_HWStatus.SystemInformationMainPic.ChassisInfo.Length))
            {
                return null;
            }
            return m_HWStatus.SystemInformationMainPic.ChassisInfo[chassisIndex];
        }
        //-------------------------------------------------------
        private static void Hardware_OnReadWriteResultChange(object sender, ComPort.Result eResult)
        {

            // Only these three results count as a live link (a device exception reply is an answer too). Read failures and any result not
            // listed here mark the instrument as not connected.
            switch (eResult)
            {
                case ComPort.Result.ReadSuccess:
                case ComPort.Result.WriteSuccess:
                case ComPort.Result.UnknownError:
                    m_eHardwareConnectionStatus = HardwareConnectionStatus.Connected;
                    break;

                case ComPort.Result.ReadFailed:
                case ComPort.Result.InvalidResponse:

                    m_eHardwareConnectionStatus = HardwareConnectionStatus.NotConnected;
                    break;
                default:
                    m_eHardwareConnectionStatus = HardwareConnectionStatus.NotConnected;
                    break;
            }
            
          

        }
        //-------------------------------------------
        public static void UpdateStatusForRegister(byte boardAddress, HardwareRegister.RegisterEnum eRegister, ushort  usValue)
        {
            // The chassis lookup runs before the switch. Every per-chassis case breaks early on
            // null and leaves the snapshot untouched. The instrument ID cases do not use
            // chassisInfo and still run.
            HWStatus.StatusChassisInformation chassisInfo = CurrentHWStatus.GetChassisInfo(Hardware.GetChassisIndex(boardAddress)); 

            switch (eRegister)
            { 
                case HardwareRegister.RegisterEnum.StatusMask3700:

                    if (chassisInfo == null )
                    {
                        break;
                    }
                    // Bit positions 0 to 3 of the same status word are passed in turn to
                    // GetMaskBit for the four system flags.
                    chassisInfo.System.IsSystemError = CommonUtils.GenUtil.GetMaskBit(usValue, 0);
                    chassisInfo.System.IsSystemReady = CommonUtils.GenUtil.GetMaskBit(usValue, 1);
                    chassisInfo.System.IsMacroBusy = CommonUtils.GenUtil.GetMaskBit(usValue, 2);
                    chassisInfo.System.IsResetOccurred  = CommonUtils.GenUtil.GetMaskBit(usValue, 3);
                    break;
                //-----------------------------------------------------------------------
                case HardwareRegister.RegisterEnum.ActualTemperatureZone1:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    // The raw value is in tenths of a degree. It is cast to double before
                    // dividing, so 253 becomes 25.3 rather than 25. The readable range is 0 to
                    // 6553.5.
                    chassisInfo.HeatedZones.HeaterInfoes[0].ActualTemperature = (double)usValue / 10;
                    break;
                case HardwareRegister.RegisterEnum.ActualTemperatureZone2:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    chassisInfo.HeatedZones.HeaterInfoes[1].ActualTemperature  = (double)usValue / 10;
                    break;
                case HardwareRegister.RegisterEnum.ActualTemperatureZone3:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    chassisInfo.HeatedZones.HeaterInfoes[2].ActualTemperature = (double)usValue / 10;
                    break;
                // Zone 4 is accepted but leaves the snapshot unchanged, so HeaterInfoes[3] is
                // never written here.
                case HardwareRegister.RegisterEnum.ActualTemperatureZone4:
                    break;
              
                //------------------------------------------------------------------------

                case HardwareRegister.RegisterEnum.StatusHeaterErrorMask:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    // Bits 0 to 2 map to heaters 0 to 2, so HeaterInfoes must hold at least three
                    // entries or this case throws IndexOutOfRangeException.
                    chassisInfo.HeatedZones.HeaterInfoes[0].Error = CommonUtils.GenUtil.GetMaskBit(usValue, 0);                     
                    chassisInfo.HeatedZones.HeaterInfoes[1].Error = CommonUtils.GenUtil.GetMaskBit(usValue, 1);
                    chassisInfo.HeatedZones.HeaterInfoes[2].Error = CommonUtils.GenUtil.GetMaskBit(usValue, 2);
                    break;

                //------------------------------------------------------------------------

                case HardwareRegister.RegisterEnum.SetpointTemperatureZone1:
                    if (chassisInfo == null)
                    {
                        break;
                    }                     
                    // Setpoints are handled only for zones 1 and 2, with the same tenths scaling
                    // as the actual temperatures.
                    chassisInfo.HeatedZones.HeaterInfoes[0].DesiredTemperature = (double)usValue / 10;
                    break;
                case HardwareRegister.RegisterEnum.SetpointTemperatureZone2:
                    if (chassisInfo == null)
                    {
                        break;
                    }                        
                    chassisInfo.HeatedZones.HeaterInfoes[1].DesiredTemperature = (double)usValue / 10;
                    break;


                //------------------------------------------------------------------------

                case HardwareRegister.RegisterEnum.StatusValvesUVLamps:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    // Bits 0 and 1 go to the two FIAValve entries and bit 2 goes to UVLamp, all
                    // from one register read.
                    chassisInfo.Valves.FIAValve[0].SixPortValves  = CommonUtils.GenUtil.GetMaskBit(usValue, 0);                     
                    chassisInfo.Valves.FIAValve[1].SixPortValves  = CommonUtils.GenUtil.GetMaskBit(usValue, 1);
                    chassisInfo.Valves.UVLamp = CommonUtils.GenUtil.GetMaskBit(usValue, 2);
                    break;

                //------------------------------------------------------------------------

                case HardwareRegister.RegisterEnum.RelaysOutput:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    chassisInfo.RelayOutput.RelayOutPut1 = CommonUtils.GenUtil.GetMaskBit(usValue, 0);  
                    chassisInfo.RelayOutput.RelayOutPut2 = CommonUtils.GenUtil.GetMaskBit(usValue, 1);
                    break;

                //------------------------------------------------------------------------

                case HardwareRegister.RegisterEnum.OptoIsolatedInputs:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    chassisInfo.RelayInput.RelayInPut1 = CommonUtils.GenUtil.GetMaskBit(usValue, 0);
                    break;
                //------------------------------------------------------------------------

                case HardwareRegister.RegisterEnum.IntrumentIDChassisRev:
                    // InstrumentID is built by appending. The shown code never clears it, so the
                    // result depends on these four registers arriving in the order chassis rev,
                    // date code, product code, serial number, and reading them again appends
                    // again. Tracing values 65, 123, 4567 and 9 in that order appends
                    // "A-123-4567-009". This part is written to the instrument-wide record, not to
                    // a chassis.
                    m_HWStatus.SystemInformationMainPic.InstrumentID += ((char)usValue).ToString();
                     break;
                case HardwareRegister.RegisterEnum.IntrumentIDDateCode:
                    m_HWStatus.SystemInformationMainPic.InstrumentID += "-" + GetCode(usValue, 3); 
                    break;

                case HardwareRegister.RegisterEnum.IntrumentIDProductCode:
                    m_HWStatus.SystemInformationMainPic.InstrumentID += "-" + GetCode(usValue, 4); 
                    break;

                case HardwareRegister.RegisterEnum.IntrumentIDSerialNumber:
                    m_HWStatus.SystemInformationMainPic.InstrumentID += "-" + GetCode(usValue, 3); 
                    break;

                case HardwareRegister.RegisterEnum.FirmwareRevision3700:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    // GetRevCode turns the word into two characters, which are stored and also
                    // written to the debug log.
                    chassisInfo.FWRevMainPIC = GetRevCode(usValue);
                    FileDbHandler.DebugLog.Add("F/W Rev Main PIC - " + chassisInfo.FWRevMainPIC); 

                    break;

                case HardwareRegister.RegisterEnum.PCARevision3700:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    // Decoded the same way as the firmware revision: high byte first, then low
                    // byte.
                    chassisInfo.PCARevMainPIC = GetRevCode(usValue);
                    FileDbHandler.DebugLog.Add("PCA Rev Main PIC - " + chassisInfo.PCARevMainPIC);
                    break;
                //------------------------------------------------
                case HardwareRegister.RegisterEnum.HeaterEnableDisableMask:
                    if (chassisInfo == null)
                    {
                        break;
                    }
                    // Only bits 0 and 1 are read here, so this case touches just the first two
                    // heaters.
                    chassisInfo.HeatedZones.HeaterInfoes[0].Enabled = CommonUtils.GenUtil.GetMaskBit(usValue, 0);
                    chassisInfo.HeatedZones.HeaterInfoes[1].Enabled = CommonUtils.GenUtil.GetMaskBit(usValue, 1);

                    break;
               
                // The macro command and heater timeout registers are accepted with no effect. Any
                // register not listed in the switch also falls through without changing anything.
                case  HardwareRegister.RegisterEnum.SystemMacroCommand3700:
                    break;

                case HardwareRegister.RegisterEnum.HeaterTimeout:
                    break; 

            }
        }
        //-------------------------------------------
        private static string GetCode(ushort usValue, int digitCount)
        {
            // Gives the decimal text of the value padded with leading zeros, then keeps only the
            // last digitCount characters. For example, GetCode(7, 3) gives "007" and
            // GetCode(12345, 3) gives "345". A digitCount of 0 gives an empty string.
            string sValue = "";
            sValue = usValue.ToString();
            while (sValue.Length < digitCount)
            {
                sValue = "0" + sValue;
            }
             
            sValue = sValue.Substring(sValue.Length - digitCount);

            return sValue;
        }
        //-------------------------------------------
        public static string GetRevCode(ushort usValue)
        {
            // Puts the high byte first and the low byte second as characters, so 0x4142 becomes
            // "AB". Both byte values are in the range 0 to 255, so each cast yields a character
            // and the result always has length two. A zero byte is kept as a NUL character rather
            // than dropped, so 0x4100 gives "A" followed by NUL.
            string sValue = "";

            try
            {
                sValue += ((char)(usValue >> 8)).ToString();
            }
            catch { };

            try
            {
                sValue += ((char)(usValue & 0xFF)).ToString();
            }
            catch
            {
            };

            return sValue;

        }
      
    }
}
