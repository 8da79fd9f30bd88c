using System;
using System.Collections.Generic;
using SyviRix;
using CommonUtils;
using ComCommunication;

namespace TALRARIO.Model
{
    ///<summary>
    /// This class only handles the pump paramerters and operation.
    ///</summary>
    public class ACA3700Pump : ACA3700AutoSamplerAndPump
    {
        #region enum definition
        #endregion

        #region Member Variables
        /// <summary>
        /// There is one pump per chassis configuration, indexed by chassis, built in the static
        /// constructor.
        /// </summary>
        private static ACA3700Pump[] m_instances;
        #endregion

        #region Destructor & Constructor

        /// <summary>
        /// The destructor
        /// </summary>
        ~ACA3700Pump()
        {
            Dispose(Disposing: false);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="chassisIndex">The slot in rack, also the chassis index</param>
        /// <param name="enabled">enabled or not</param>
        /// <param name="boardAddress">the board address</param>
        private ACA3700Pump(int chassisIndex, bool enabled, byte boardAddress)
            : base(chassisIndex, enabled, boardAddress)
        {
            BoardAddress = boardAddress;
        }
        #endregion

        #region Public Methods : Pump
        #region Read From Registers

        /// <summary>
        /// Returns false and leaves ismatecSetSpeed unchanged when the result isn't RECEIVED or no
        /// data came back.
        /// </summary>
        public bool GetIsmatecSetSpeed(ref ushort ismatecSetSpeed)
        {
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.IsmatecSetSpeed, 1, ref buffer, ref uResult);

            if (uResult == ComPort.Result.ReadSuccess && buffer.Count > 0)
            {
                ismatecSetSpeed = buffer[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// set the set-speed as RPM unit.
        /// </summary>
        /// <param name="ismatecSetSpeed"></param>
        /// <returns></returns>
        public bool SetIsmatecSetSpeed(ushort ismatecSetSpeed)
        {
            return WriteRegister(Register.IsmatecSetSpeed, ismatecSetSpeed);
        }


        public bool GetIsmatecCurrentSpeed(ref ushort ismatecCurrentSpeed)
        {
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.IsmatecCurrentSpeed, 1, ref buffer, ref uResult);

            if (uResult == ComPort.Result.ReadSuccess && buffer.Count > 0)
            {
                ismatecCurrentSpeed = buffer[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// set the set-speed as RPM unit.
        /// </summary>
        /// <param name="ismatecCurrentSpeed"></param>
        /// <returns></returns>
        public bool SetIsmatecCurrentSpeed(ushort ismatecCurrentSpeed)
        {
            return WriteRegister(Register.IsmatecSetSpeed, ismatecCurrentSpeed);
        }
        #endregion
        #region write to register.
        /// <summary>
        /// Set the pump, start or stop.
        /// </summary>
        /// <param name="ismatecMacro"></param>
        /// <returns></returns>
        public bool SetIsmatecMacro(RegisterIsmatecMacro ismatecMacro)
        {
            // The macro code is cast to byte, so only values 0–255 are sent unchanged.
            return WriteRegister(Register.IsmatecMacro, (byte)ismatecMacro);
        }

        /// <summary>
        /// Set to switch to bootloader mode (call after download program to board)
        /// </summary>
        /// <returns></returns>
        public bool SetSwitchToBootloadUpgrade()
        {
            return WriteRegister(Register.IsmatecSetSpeed, 0x424C); //define name as "BL".
        }

        /// <summary>
        /// aim to stop the upgrade process.
        /// </summary>
        /// <returns></returns>
        public bool SetAbortCommand()
        {
            // This is written as a full 16-bit value to the macro register, unlike
            // SetIsmatecMacro, which sends a byte.
            return WriteRegister(Register.IsmatecMacro, 0x5352); //define abort like char: "SR"
        }
        #endregion

        /// <summary>
        /// Get the Ismatec Version
        /// </summary>
        /// <param name="uIsmatecVersion"></param>
        /// <returns></returns>
        public bool GetIsamtecVersion(ref ushort uIsmatecVersion)
        {
            List<ushort> buffer = new List<ushort>();
            ComPort.Result uResult = ComPort.Result.ReadSuccess;
            ReadRegister(Register.IsmatecVersion, 1, ref buffer, ref uResult);

            if (uResult != ComPort.Result.ReadSuccess || buffer.Count < 1)
            {
                return false;
            }

            uIsmatecVersion = buffer[0];
            return true;
        }

        /// <summary>
        /// Get the Ismatec Version
        /// </summary>
        /// <param name="strIsmatecVersion"></param>
        /// <returns></returns>
        public bool GetIsamtecVersion(ref string strIsmatecVersion)
        {
            ushort uIsmatecVersion = 0;
            bool isOk = GetIsamtecVersion(ref uIsmatecVersion);
            if (isOk)
            {
                // strIsmatecVersion keeps its value when the read fails.
                strIsmatecVersion = ToRevString(uIsmatecVersion);
            }
            return isOk;

        }
        #endregion
        #region static members

        public static ACA3700Pump[] Instances { get { return m_instances; } }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
	        // Disposing any one pump disposes every pump in Instances and sets each slot to null.
	        // Entries must therefore be checked for null after any pump is disposed.
	        if (!IsDisposed)
	        {
		        if (Disposing)
		        {
			        //Dispose or delete managed and unmanaged
			        //free any resources for the pumps.
			        #region Instances
			        if (m_instances != null)
			        {
				        for (int i = 0; i < m_instances.Length; i++)
				        {
					        ACA3700Pump pump = m_instances[i];
					        m_instances[i] = null;
					        if (pump != null && pump != this)
					        {
						        pump.Dispose();
					        }
				        }
			        }
			        #endregion
		        }
	        }
	        base.Dispose(Disposing);
        }
        #endregion

        /// <summary>
        /// This builds pumps from the same ChassisConfigs list as the sampler, so pump i and
        /// sampler i share chassis index, enabled flag and board address.
        /// </summary>
        static ACA3700Pump()
        {
            System.Collections.Generic.List<ChassisConfig> config = App.PCSettings.ChassisConfigs;

            int numOfChassis = config.Count;

            m_instances = new ACA3700Pump[numOfChassis];

            for (int i = 0; i < numOfChassis; i++)
            {
                m_instances[i] = new ACA3700Pump(i, config[i].Enable, config[i].CommAddress);
            }
        }
    }
}
