using System;
using System.Collections.Generic;
using System.Windows;
using SyviRix;
using ComCommunication;
using CommonUtils;
using FileDbHandler;
using RSTReader;

namespace TALRARIO.Model
{
    /// <summary>
    /// this class will deal with the auto sampler device.
    /// </summary>
    public class ACA3700AutoSampler : ACA3700AutoSamplerAndPump
    {
        #region MemberVariables

        /// <summary>
        /// Tray definitions for this sampler, reloaded whenever the active configuration changes.
        /// </summary>
        private SamplerTypes m_samplerType;
        private ACA3700TrayDefinitions m_trayDefinitions;
        /// <summary>
        /// There is one sampler per chassis configuration, indexed by chassis, filled by the static
        /// constructor.
        /// </summary>
        private static ACA3700AutoSampler[] m_instances;

        #endregion
        #region Properties
        public SamplerTypes SamplerType { get { return m_samplerType; } set { m_samplerType = value; }}
        public ACA3700TrayDefinitions TrayDefinitions { get { return m_trayDefinitions; } set { m_trayDefinitions = value; } }
        /// <summary>
        /// Both properties throw once Dispose has set TrayDefinitions to null.
        /// </summary>
        public int WashNeedleDepth { get { return m_trayDefinitions.WashNeedleDepth; } }
        public XYZPosition WashPosition { get { return m_trayDefinitions.WashPosition; } }
        #endregion

        #region Private Methods

        /// <summary>
        /// Create instances of the One4400 Autosampler objects. The number depends on 
        /// the PC settings.
        /// </summary>
        private ACA3700AutoSampler(int chassisIndex, bool enabled, byte boardAddress)
            : base(chassisIndex, enabled, boardAddress)
        {
            BoardAddress = boardAddress;
            m_trayDefinitions = new ACA3700TrayDefinitions();
            string errMsg = "";
            // Loading reads OnlineActiveConfig.ConfigData, so the configuration must be available
            // before the class is first used. The error text is dropped, so a failed load only
            // shows as missing trays.
            LoadTrayDefinitions(ref errMsg);
            OnlineActiveConfig.Instance.OnActiveConfigChanged += ActiveConfig_OnActiveConfigChanged;
        }

        private void ActiveConfig_OnActiveConfigChanged(object sender, ACA3700Config configData)
        {
            string errMsg = "";
            // Trays are reloaded on every active configuration change, since the sampler type and
            // so the tray file may differ.
            LoadTrayDefinitions(ref errMsg);
        }
        #endregion

        #region Public Methods
        #region Read From Registers

        /// <summary>
        /// Get the row from the sampler board
        /// </summary>
        /// <param name="rowNumber">row number</param>
        /// <returns>true if the reading from the sampler board is successfull</returns>
        public bool GetRow(ref ushort rowNumber)
        {
            // On failure rowNumber keeps its value. Failure shows either as a non-RECEIVED result
            // or as an empty buffer.
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.CetacRow, 1, ref buffer, ref uResult);

            if (uResult == ComPort.Result.ReadSuccess && buffer.Count > 0)
            {
                rowNumber = buffer[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the column from the sampler board
        /// </summary>
        /// <param name="columnNumber">column number</param>
        /// <returns>true if the reading from the sampler board is successfull</returns>
        public bool GetColumn(ref ushort columnNumber)
        {
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.CetacColumn, 1, ref buffer, ref uResult);

            if (uResult == ComPort.Result.ReadSuccess && buffer.Count > 0)
            {
                columnNumber = buffer[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the depth from the sampler board
        /// </summary>
        /// <param name="depth">depth</param>
        /// <returns>true if the reading from the sampler board is successfull</returns>
        public bool GetDepth(ref ushort depth)
        {
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.CetacDepth, 1, ref buffer, ref uResult);

            if (uResult == ComPort.Result.ReadSuccess && buffer.Count > 0)
            {
                depth = buffer[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the tray size from the sampler board
        /// </summary>
        /// <param name="traySize">tray size</param>
        /// <returns>true if the reading from the sampler board is successfull</returns>
        public bool GetTraySize(ref ushort traySize)
        {
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.CetacTraySize, 1, ref buffer, ref uResult);

            if (uResult == ComPort.Result.ReadSuccess && buffer.Count > 0)
            {
                traySize = buffer[0];
                return true;
            }
            return false;
        }
        #endregion

        #region Write To Registers

        /// <summary>
        /// set needle position to row number
        /// </summary>
        /// <param name="rowNumber">row number</param>
        /// <returns>true if the writing to the sampler board is successfull</returns>
        public bool SetRow(ushort rowNumber)
        {
            return WriteRegister(Register.CetacRow, rowNumber);
        }

        /// <summary>
        /// set needle position to column number
        /// </summary>
        /// <param name="columnNumber">column number</param>
        /// <returns>true if the writing to the sampler board is successfull</returns>
        public bool SetColumn(ushort columnNumber)
        {
            return WriteRegister(Register.CetacColumn, columnNumber);
        }

        /// <summary>
        /// set needle position to depth
        /// </summary>
        /// <param name="depth">depth</param>
        /// <returns>true if the writing to the sampler board is successfull</returns>
        public bool SetDepth(ushort depth)
        {
            return WriteRegister(Register.CetacDepth, depth);
        }

        /// <summary>
        /// to set the tray's size
        /// </summary>
        /// <param name="traySize">tray size</param>
        /// <returns>true if the writing to the sampler board is successfull</returns>
        public bool SetTraySize(ushort traySize)
        {
            return WriteRegister(Register.CetacTraySize, traySize);
        }

        /// <summary>
        /// set the sampler board to the macro command.
        /// </summary>
        /// <param name="eCetacMacro">enum value for sampler's macro commands</param>
        /// <returns>true if the writing to the sampler board is successfull</returns>
        public bool SetCetacMacro(RegisterCetacMacro eCetacMacro)
        {
            // The macro code is cast to byte, so only enum values 0–255 reach the board unchanged.
            return WriteRegister(Register.CetacMacro, (byte)eCetacMacro);
        }
        #endregion

        /// <summary>
        /// This is walkup position for  needle before entering the vial.
        /// </summary>
        /// <param name="x">x position to be set.</param>
        /// <param name="y">y position to be set.</param>
        /// <param name="z">z position to be set.</param>
        /// <returns></returns>
        /// This task is to move to a specified location.
        public bool GotoPosition(int x, int y, int z)
        {
            // x goes to the row and y to the column. The ushort casts wrap out-of-range values in
            // unchecked code (-1 becomes 65535), so callers must pass 0–65535.
            SetRow((ushort)x);
            SetColumn((ushort)y);
            SetDepth((ushort)z);

            // ABSmove is written only after row, column and depth are set. Write results are not
            // checked, so this returns true in every case.
            SetCetacMacro(RegisterCetacMacro.ABSmove);
            return true;
        }

        /// <summary>
        /// This function does the task of Rinsing the needle.
        /// </summary>
        /// <returns></returns>
        public bool Rinse()
        {
            // With probe pecking enabled, rinsing is done by the board's Rinse macro. Otherwise
            // the method waits until the sampler is ready, then moves to the wash position at the
            // wash needle depth.
            if (OnlineActiveConfig.ConfigData.SamplerSettings.PeckProbeDuringRinsing)
            {
                return SetCetacMacro(RegisterCetacMacro.Rinse);
            }
            else
            {
                HardwareController.WaitForAutosamplerReady();
                return GotoWash();
            }
        }

        /// <summary>
        /// go to the wash position.
        /// </summary>
        /// <returns></returns>
        public bool GotoWash()
        {
            // Without a WashRack section the needle goes to row 0, column 0 and depth 100, from
            // the fallback values.
            SetRow((ushort)m_trayDefinitions.WashPosition.XPos);
            SetColumn((ushort)m_trayDefinitions.WashPosition.YPos);
            SetDepth((ushort)m_trayDefinitions.WashNeedleDepth);

            SetCetacMacro(RegisterCetacMacro.ABSmove);
            return true;
        }

        /// <summary>
        /// go to the wash position with needle down
        /// </summary>
        /// <returns></returns>
        public bool GotoWashWithNeedleDown(ushort depth)
        {
            SetRow((ushort)m_trayDefinitions.WashPosition.XPos);
            SetColumn((ushort)m_trayDefinitions.WashPosition.YPos);

            // The caller's depth replaces WashNeedleDepth; row and column still come from the wash
            // position.
            SetDepth(depth);

            SetCetacMacro(RegisterCetacMacro.ABSmove);
            return true;
        }
        /// <summary>
        /// go to the home position.
        /// </summary>
        /// <returns></returns>
        public bool GotoHome()
        {
            SetRow(0);
            SetColumn(0);
            SetDepth(0);

            SetCetacMacro(RegisterCetacMacro.ABSmove);
            return true;
        }

        /// <summary>
        /// Turn the pump off
        /// </summary>
        /// <returns></returns>
        public bool PumpOff()
        {
            return SetCetacMacro(RegisterCetacMacro.PumpOff);
        }

        /// <summary>
        /// Turn the pump on.
        /// </summary>
        /// <returns></returns>
        public bool PumpOn()
        {
            return SetCetacMacro(RegisterCetacMacro.Pumpon);
        }

        /// <summary>
        /// move peristaltic pump to specified vial position
        /// </summary>
        /// <param name="vialNumber">the target vial </param>
        /// <returns></returns>
        public bool MoveToVial(int vialNumber)
        {
            MethodPrimary  activeMethodSettings = OnlineActiveConfig.ConfigData.SamplerSettings;

            // The standard rack is fixed at 10 vials here, so vials 901 and up resolve in
            // StdRack10.
            TrayStandardPosition trayStandardPos = TrayStandardPosition.position10;
            XYZPosition posXYZ = ACA3700AutoSampler.InstancePrimary.TrayDefinitions.GetPosition(activeMethodSettings.SamplerType, activeMethodSettings.TraySamplerOption, trayStandardPos, vialNumber);
            if (posXYZ == null)
            {
                return false;
            }

            int xCorrection = 0;
            int yCorrection = 0;
            // Per-vial corrections from the active configuration are added to the file position.
            // They stay 0 if the call leaves them unchanged.
            OnlineActiveConfig.Instance.GetVialXYCorrectionValues(vialNumber, ref xCorrection, ref yCorrection);

            int x = posXYZ.XPos + xCorrection;
            int y = posXYZ.YPos + yCorrection;

            // z is sent as 0, so only X and Y come from the tray file.
            int z = 0;
            ACA3700AutoSampler.InstancePrimary.GotoPosition(x, y, z);
            return true;
        }

        /// <summary>
        /// Get the Cetac Version
        /// </summary>
        /// <param name="uCetacVersion"></param>
        /// <returns></returns>
        public bool GetCetacVersion(ref ushort uCetacVersion)
        {
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.CetacVersion, 1, ref buffer, ref uResult);

            if (uResult != ComPort.Result.ReadSuccess || buffer.Count < 1)
            {
                return false;
            }

            uCetacVersion = buffer[0];
            return true;
        }

        /// <summary>
        /// Get the Cetac Version
        /// </summary>
        /// <param name="strCetacVersion"></param>
        /// <returns></returns>
        public bool GetCetacVersion(ref string strCetacVersion)
        {
            // strCetacVersion keeps its value when the read fails.
            ushort uCetacVersion = 0;
            bool isOk = GetCetacVersion(ref uCetacVersion);
            if (isOk)
            {
                strCetacVersion = ToRevString(uCetacVersion);
            }
            return isOk;
        }

        public bool LoadTrayDefinitions(ref string errMsg)
        {
            // SamplerType is updated before the file is chosen, so it follows the configuration
            // even when loading fails.
            SamplerTypes currentSamplerType = OnlineActiveConfig.ConfigData.SamplerSettings.SamplerType;
            SamplerType = currentSamplerType;
            string strTrayFile = "";

            // Each sampler type maps to one tray file. An unlisted type returns false before any
            // file is read, leaving the previously loaded trays in place.
            switch (currentSamplerType)
            {
                case SamplerTypes.AUTOSAMPLER_CETAC3090:
                    strTrayFile = "oi3090";
                    break;
                case SamplerTypes.AUTOSAMPLER_CETAC3300SX:
                    strTrayFile = "oi3360";
                    break;
                case SamplerTypes.AUTOSAMPLER_CETAC3180HDX:
                    strTrayFile = "oi3180";
                    break;
                case SamplerTypes.AUTOSAMPLER_CETAC3360PLUS:
                    strTrayFile = "oi3360plus";
                    break;
                default:
                    errMsg = SyviRix.LocalizedStrings.GetLocalizedString("MSG_NO_AUTO_SMPLR_IN_CNFG");
                    return false;
            }
            if (!m_trayDefinitions.LoadTrayInfo(strTrayFile))
            {
                errMsg = SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAILED_LOAD_TRAY");
                return false;
            }

            // A readable file with no '[' sections loads without error but yields no trays, so
            // that case gets its own message.
            if (m_trayDefinitions.TrayLists.Count <= 0)
            {
                errMsg = SyviRix.LocalizedStrings.GetLocalizedString("MSG_NO_VALID_TRAY_DEF");
                return false;
            }
            return true;
        }
        #endregion
        #region static members
        public static ACA3700AutoSampler[] Instances { get { return m_instances; } }
        /// <summary>
        /// Aux1 and Aux2 throw IndexOutOfRangeException when fewer than two or three chassis are
        /// configured.
        /// </summary>
        public static ACA3700AutoSampler InstancePrimary { get { return m_instances[0]; } }
        public static ACA3700AutoSampler InstanceAux1 { get { return m_instances[1]; } }
        public static ACA3700AutoSampler InstanceAux2 { get { return m_instances[2]; } }
        #endregion

        #region Destructor

        /// <summary>
        /// Destructor for class ACA3700AutoSampler.
        /// </summary>
        ~ACA3700AutoSampler()
        {
            Dispose(Disposing: false);
        }
        #endregion

        #region static constructor
        /// <summary>
        /// stating constructor.
        /// </summary>
        static ACA3700AutoSampler()
        {
            // This runs on first use of the class and builds one sampler per chassis
            // configuration. An exception here makes the type unusable for the rest of the
            // application domain.
            System.Collections.Generic.List<ChassisConfig> config = App.PCSettings.ChassisConfigs;

            int numOfChassis = config.Count;

            m_instances = new ACA3700AutoSampler[numOfChassis];

            for (int i = 0; i < numOfChassis; i++)
            {
                m_instances[i] = new ACA3700AutoSampler(i, config[i].Enable, config[i].CommAddress);
            }
        }
        #endregion
        #region Protected Methods

        protected override void Dispose(bool Disposing)
        {
	        if (!IsDisposed)
	        {
		        if (Disposing)
		        {
			        // TrayDefinitions becomes null, so WashPosition, WashNeedleDepth and the Goto
			        // methods fail after disposal.
			        if (TrayDefinitions != null)
			        {
				        TrayDefinitions.Dispose();
				        TrayDefinitions = null;
			        }
		        }
	        }
	        base.Dispose(Disposing);
        }
        #endregion
    }
}
