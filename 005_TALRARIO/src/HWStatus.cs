/*
 * Holds a snapshot of hardware status as plain mutable objects: a main system information block
 * with three chassis records, and three communication board records whose channel index matches
 * their array slot. Each nested class is a property bag with public getters and setters, plus the
 * standard dispose pattern. Values are written in through the property setters, or through
 * StatusCommBoard.SetStatus, which turns a 16-bit mask into seven flags. When an owner is disposed
 * with Disposing true, it disposes the children it holds and then either nulls the field or clears
 * the array, so those references read as null afterwards.
 */
using System;

namespace TALRARIO
{
    /// <summary>
    /// Container class of Hardware status. including both embedded and external boards.
    /// </summary>
    public class HWStatus : IDisposable
    {
        #region "Member Variables"
        /// <summary>
        /// Guards the dispose logic so children are released at most once. It is set after the
        /// guarded block, so it ends true after any call to Dispose(bool).
        /// </summary>
        private bool m_bIsDisposed = false;
        /// <summary>
        /// The setter only swaps the reference. The instance held at the time Dispose runs is the
        /// one that gets disposed; one replaced earlier is not touched here.
        /// </summary>
        private StatusSystemInformation m_SystemInformationMainPic = new StatusSystemInformation();
        /// <summary>
        /// Built in slot order with channel indexes 0, 1 and 2, so each board's ChannelIndex equals
        /// its position. CommBoardPrimary, CommBoardAux1 and CommBoardAux2 read slots 0, 1 and 2.
        /// </summary>
        private StatusCommBoard[] m_CommBoardInfo = new StatusCommBoard[]
        {
            new StatusCommBoard(0), new StatusCommBoard(1), new StatusCommBoard(2)
        };
        #endregion

        #region "Properties"
        public StatusSystemInformation SystemInformationMainPic { get { return m_SystemInformationMainPic; } set { m_SystemInformationMainPic = value; } }
        /// <summary>
        /// Returns the live array, not a copy. Callers can overwrite elements but cannot replace
        /// the array, so its length stays three.
        /// </summary>
        public StatusCommBoard[] CommBoardInfo { get { return m_CommBoardInfo; } }
        /// <summary>
        /// After Dispose these slots are null, so the three named accessors return null rather than
        /// throwing.
        /// </summary>
        public StatusCommBoard CommBoardPrimary { get { return m_CommBoardInfo[0]; } }
        public StatusCommBoard CommBoardAux1 { get { return m_CommBoardInfo[1]; } }
        public StatusCommBoard CommBoardAux2{ get { return m_CommBoardInfo[2]; } }
        #endregion

        #region "IDisposable Implementation"
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Children are released only when Disposing is true. A call with false just marks the
        /// object disposed. A second call skips the block because the flag is already set.
        /// </summary>
        protected void Dispose(Boolean Disposing)
        {
            if (m_bIsDisposed == false)
            {
                if (Disposing == true)
                {
                    // The null check covers a null assigned through the SystemInformationMainPic
                    // setter. The field is nulled after disposal, so the property reads null from
                    // then on.
                    if (m_SystemInformationMainPic != null)
                    {
                        m_SystemInformationMainPic.Dispose();
                        m_SystemInformationMainPic = null;
                    }

                    // Loops over the actual array length and skips null slots, since callers can
                    // null elements through CommBoardInfo. Each board is disposed and its slot
                    // emptied; the array itself stays allocated.
                    for (int k = 0; k < m_CommBoardInfo.Length; k++)
                    {
                        if (m_CommBoardInfo[k] != null)
                        {
                            m_CommBoardInfo[k].Dispose();
                            m_CommBoardInfo[k] = null;
                        }
                    }
                }
            }
            m_bIsDisposed = true;
        }
        #endregion

        #region "Embedded Class StatusSystem"
        /// <summary>
        /// Four system-level flags, all false at construction. It holds no resources, so disposing
        /// it only sets its flag.
        /// </summary>
        public class StatusSystem : IDisposable
        {
            #region "Member Variables"
            private bool m_bIsSystemError = false;
            private bool m_bIsSystemReady = false;  
            private bool m_bIsMacroBusy = false;
            private bool m_bIsResetOccurred = false;
            private bool m_bIsDisposed = false;
            #endregion

            #region "Properties"
            public bool IsSystemError { get { return m_bIsSystemError; } set { m_bIsSystemError = value; } }
            public bool IsSystemReady { get { return m_bIsSystemReady; } set { m_bIsSystemReady = value; } }
            public bool IsMacroBusy { get { return m_bIsMacroBusy; } set { m_bIsMacroBusy = value; } }
            public bool IsResetOccurred { get { return m_bIsResetOccurred; } set { m_bIsResetOccurred = value; } }
            #endregion

            #region "IDisposable Implementation"
            /// <summary>
            /// Runs only if Dispose() was never called, because Dispose() calls
            /// GC.SuppressFinalize. It passes false, which here has the same effect as true.
            /// </summary>
            ~StatusSystem()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The guarded block is empty. The only observable effect of disposing is the flag
            /// becoming true.
            /// </summary>
            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }

            #endregion
        } // End Embedded Class StatusSystem
        #endregion

        #region "Embedded Class StatusChassisInformation"
        /// <summary>
        /// One chassis record: an id, two revision strings and five sub-records. Field initializers
        /// create the sub-records before the constructor body runs, so all five exist right after
        /// construction.
        /// </summary>
        public class StatusChassisInformation : IDisposable
        {
            /// <summary>
            /// Assigned by the constructor. StatusSystemInformation creates three of these with ids
            /// 0, 1 and 2 that match their array slots.
            /// </summary>
            private int m_chassisId = 0;
            /// <summary>
            /// "----" is the value until a real revision string is assigned.
            /// </summary>
            private string m_strFWRevMainPIC = "----";
            private string m_strPCARevMainPIC = "----";

            // This class contains the status of digital and analog output
            private StatusSystem m_System = new StatusSystem();
            private StatusRelayOutput m_RelayOutput = new StatusRelayOutput();
            private StatusRelayInput m_RelayInput = new StatusRelayInput();
            private StatusValves m_Valves = new StatusValves();
            private StatusHeatedZones m_HeatedZones = new StatusHeatedZones();

            private bool m_bIsDisposed = false;

            #region "Properties"
            public Int32 ChassisId { get { return m_chassisId; } set { m_chassisId = value; } }

            public string FWRevMainPIC { get { return m_strFWRevMainPIC; } set { m_strFWRevMainPIC = value; } }

            public string PCARevMainPIC { get { return m_strPCARevMainPIC; } set { m_strPCARevMainPIC = value; } }

            /// <summary>
            /// Each sub-record setter replaces the reference without disposing the old object.
            /// Dispose acts on whatever instance is held at that moment.
            /// </summary>
            public StatusSystem System { get { return m_System; } set { m_System = value; } }

            public StatusRelayOutput RelayOutput { get { return m_RelayOutput; } set { m_RelayOutput = value; } }
            public StatusRelayInput RelayInput { get { return m_RelayInput; } set { m_RelayInput = value; } }
            public StatusValves Valves { get { return m_Valves; } set { m_Valves = value; } }
            public StatusHeatedZones HeatedZones { get { return m_HeatedZones; } set { m_HeatedZones = value; } }
            #endregion
            /// <summary>
            /// Goes through the ChassisId property, which simply stores the value. No range check
            /// is made, so any Int32 is accepted.
            /// </summary>
            public StatusChassisInformation(Int32 chassisId)
            {
                ChassisId = chassisId;
            }

            #region "IDisposable Implementation"
            ~StatusChassisInformation()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// With Disposing true, the sub-records are disposed in this order: System,
            /// RelayOutput, RelayInput, Valves, HeatedZones. Each field is nulled afterwards, so
            /// the matching property returns null.
            /// </summary>
            protected void Dispose(Boolean Disposing)
            {
                if (!m_bIsDisposed)
                {
                    if (Disposing)
                    {
                        if (m_System != null)
                        {
                            m_System.Dispose();
                            m_System = null;
                        }

                        if (m_RelayOutput != null)
                        {
                            m_RelayOutput.Dispose();
                            m_RelayOutput = null;
                        }

                        if (m_RelayInput != null)
                        {
                            m_RelayInput.Dispose();
                            m_RelayInput = null;
                        }


                        if (m_Valves != null)
                        {
                            m_Valves.Dispose();
                            m_Valves = null;
                        }

                        if (m_HeatedZones != null)
                        {
                            m_HeatedZones.Dispose();
                            m_HeatedZones = null;
                        }
                    }
                }
                m_bIsDisposed = true;
            }
            #endregion //IDisposable
        } // End Embedded class StatusChassisInformation
        #endregion

        #region "Embedded Class StatusSystemInformation"
        /// <summary>
        /// Instrument-wide identification and revision strings, plus a fixed set of three chassis
        /// records for configurations with more than one chassis.
        /// </summary>
        public class StatusSystemInformation : IDisposable
        {
            #region "Member Variables"

            private bool m_bIsDisposed = false;
            /// <summary>
            /// The instrument id starts empty, while the four revision fields start at the "----"
            /// placeholder until assigned.
            /// </summary>
            private string m_strInstrumentID = String.Empty;
            private string m_strFWRevXYZ = "----";
            private string m_strFWRevLV20 = "----";
            private string m_strPCARevXYZ = "----";
            private string m_strPCARevLV20 = "----";

            // For multiple chassis configuration support
            private StatusChassisInformation[] m_chassisInfo = new StatusChassisInformation[]
            {
                new StatusChassisInformation(0), new StatusChassisInformation(1), new StatusChassisInformation(2)
            };

            #endregion

            #region "Properties"
            public string InstrumentID { get { return m_strInstrumentID; } set { m_strInstrumentID = value; } }

            public string FWRevXYZ { get { return m_strFWRevXYZ; } set { m_strFWRevXYZ = value; } }

            public string FWRevLV20 { get { return m_strFWRevLV20; } set { m_strFWRevLV20 = value; } }

            public string PCARevXYZ { get { return m_strPCARevXYZ; } set { m_strPCARevXYZ = value; } }

            public string PCARevLV20 { get { return m_strPCARevLV20; } set { m_strPCARevLV20 = value; } }
            /// <summary>
            /// The setter accepts any array, including one of a different length or null. Code
            /// reading ChassisInfo by index must not assume three entries once it has been
            /// replaced.
            /// </summary>
            public StatusChassisInformation[] ChassisInfo { get { return m_chassisInfo; } set { m_chassisInfo = value; } }
            #endregion

            #region "IDisposable Implementation"
            ~StatusSystemInformation()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The guarded block is empty, so the only effect is setting the flag. The chassis
            /// records are left as they are and remain readable through ChassisInfo.
            /// </summary>
            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }

            #endregion
        } // End Embedded class StatusSystemInformation
        #endregion

        #region "Embedded Class FIA Valves"
        /// <summary>
        /// Holds a single flag exposed as SixPortValves. Disposing it only sets the disposed flag.
        /// </summary>
        public class FIAValves : IDisposable
        {
            #region Member Variables
            private bool m_SixPortValve = false;
            private bool m_bIsDisposed = false;
            #endregion

            #region Properties
            public bool SixPortValves { get { return m_SixPortValve; } set { m_SixPortValve = value; } }

            #endregion

            #region IDisposable Methods
            ~FIAValves()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }
            #endregion
        }
        #endregion End Embedded class FIA Valves

        #region "Embedded Class StatusValves"
        /// <summary>
        /// Groups two FIA valve records with a UV lamp flag. The two-element array is created by
        /// the field initializer.
        /// </summary>
        public class StatusValves : IDisposable
        {
            #region Member Variables
            private FIAValves[] m_fiaValves = new FIAValves[]
            {
                new FIAValves(), new FIAValves()
            };

            private bool m_UVLamp = false;

            private bool m_bIsDisposed = false;
            #endregion

            #region Properties
            /// <summary>
            /// Returns the live array. Its contents and length can be changed by callers, and
            /// Dispose handles any length and null slots.
            /// </summary>
            public FIAValves[] FIAValve { get { return m_fiaValves; } set { m_fiaValves = value; } }

            public bool UVLamp { get { return m_UVLamp; } set { m_UVLamp = value; } }
            #endregion

            #region IDisposable Methods
            ~StatusValves()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Unlike the owners that null their fields, this one keeps the array but clears it
            /// after disposing each entry. FIAValve therefore still returns an array of the same
            /// length, with every slot set to null.
            /// </summary>
            protected void Dispose(Boolean Disposing)
            {
                if (!m_bIsDisposed)
                {
                    if (Disposing && m_fiaValves != null)
                    {
                        for (int k = 0; k < m_fiaValves.Length; k++)
                        {
                            if (m_fiaValves[k] != null)
                            {
                                m_fiaValves[k].Dispose();
                            }
                        }
                        Array.Clear(m_fiaValves, 0, m_fiaValves.Length);
                    }
                }
                m_bIsDisposed = true;
            }
            #endregion // IDisposable
        } // End Embedded class StatusValves
        #endregion

        #region "Embedded Class StatusRelayOutput"
        /// <summary>
        /// Two relay output flags, both false at construction. Disposing only sets the flag.
        /// </summary>
        public class StatusRelayOutput : IDisposable
        {
            #region Member Variables
            private bool m_bRelayOutPut1 = false;
            private bool m_bRelayOutPut2 = false;
            private bool m_bIsDisposed = false;
            #endregion

            #region Properties
            public bool RelayOutPut1 { get { return m_bRelayOutPut1; } set { m_bRelayOutPut1 = value; } }
            public bool RelayOutPut2 { get { return m_bRelayOutPut2; } set { m_bRelayOutPut2 = value; } }
            #endregion

            #region IDisposable Methods
            ~StatusRelayOutput()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }
            #endregion
        } // End class StatusRelayOutput
        #endregion

        #region "Embedded Class StatusRelayInput"
        /// <summary>
        /// A single relay input flag, false at construction. Disposing only sets the flag.
        /// </summary>
        public class StatusRelayInput : IDisposable
        {
            #region Member Variables
            private bool m_bRelayInPut1 = false;
            private bool m_bIsDisposed = false;
            #endregion

            #region Properties
            public bool RelayInPut1 { get { return m_bRelayInPut1; } set { m_bRelayInPut1 = value; } }
            #endregion

            #region IDisposable Methods
            ~StatusRelayInput()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }
            #endregion
        } // End class StatusRelayInput
        #endregion

        #region "Embedded Class StatusSampleLift"
        /// <summary>
        /// Lift position as an Int32 (starts at 0) plus busy and error flags. No range is enforced
        /// on the position.
        /// </summary>
        public class StatusSampleLift : IDisposable
        {
            #region Member Variables
            private Int32 m_LiftPosition = 0;
            private bool m_bIsError = false;
            private bool m_bIsBusy = false;
            private bool m_bIsDisposed = false;
            #endregion

            #region Properties
            public Int32 LiftPosition { get { return m_LiftPosition; } set { m_LiftPosition = value; } }
            public bool IsBusy { get { return m_bIsBusy; } set { m_bIsBusy = value; } }
            public bool IsError { get { return m_bIsError; } set { m_bIsError = value; } }
            #endregion

            #region IDisposable Methods
            ~StatusSampleLift()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }
            #endregion
        } // End class StatusSampleLift
        #endregion

        #region "Embedded Class StatusRelays"
        /// <summary>
        /// Pairs one relay input record with one relay output record. Both are created by the field
        /// initializers.
        /// </summary>
        public class StatusRelays : IDisposable
        {
            #region "Member Variables"
            private bool m_bIsDisposed = false;
            private StatusRelayInput m_Inputs = new StatusRelayInput();
            private StatusRelayOutput m_Outputs = new StatusRelayOutput();
            #endregion

            #region "Properties"
            public StatusRelayInput Inputs { get { return m_Inputs; } set { m_Inputs = value; } }
            public StatusRelayOutput Outputs { get { return m_Outputs; } set { m_Outputs = value; } }
            #endregion

            #region "IDisposable Implementation"
            ~StatusRelays()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// With Disposing true, the inputs are disposed before the outputs, and each field is
            /// then nulled, so Inputs and Outputs read null afterwards.
            /// </summary>
            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                    if (Disposing == true)
                    {
                        if (m_Inputs != null)
                        {
                            m_Inputs.Dispose();
                            m_Inputs = null;
                        }

                        if (m_Outputs != null)
                        {
                            m_Outputs.Dispose();
                            m_Outputs = null;
                        }
                    }
                }
                m_bIsDisposed = true;
            }

            #endregion
        } // End Embedded class StatusRelays
        #endregion

        #region "Embedded Class GCInputOutput"
        /// <summary>
        /// Three flags for a ready signal and start and stop outputs, all false at construction.
        /// Disposing only sets the flag.
        /// </summary>
        public class GCInputOutput : IDisposable
        {
            #region "Member Variables"
            private bool m_bIsDisposed = false;
            private bool m_GCReady = false;
            private bool m_GCStartOut1 = false;       
            private bool m_GCStopOut1 = false;
            #endregion

            #region "Properties"
            public bool GCReady { get { return m_GCReady; } set { m_GCReady = value; } }
            public bool GCStartOut1 { get { return m_GCStartOut1; } set { m_GCStartOut1 = value; } }
            public bool GCStopOut1 { get { return m_GCStopOut1; } set { m_GCStopOut1 = value; } }
            #endregion

            #region "IDisposable Implementation"
            ~GCInputOutput()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }

            #endregion
        } // End Embedded class GCInputOutput
        #endregion

        #region "Embedded Class StatusHeatedZone"
        /// <summary>
        /// A fixed table of heater records indexed by HeaterId. The constructor fills every slot,
        /// so a freshly built instance has no null entries.
        /// </summary>
        public class StatusHeatedZones : IDisposable
        {
            /// <summary>
            /// Sample1, Sample2 and PCAAmbient are the indexes 0, 1 and 2. HeaterCount is 3, the
            /// array length, not a heater; for example, HeaterInfoes[(int)HeaterId.PCAAmbient] is
            /// slot 2.
            /// </summary>
            public enum HeaterId : int { Sample1 = 0, Sample2 = 1, PCAAmbient = 2, HeaterCount = 3 }

            /// <summary>
            /// Per-heater record: enable and error flags plus actual and desired temperatures as
            /// doubles, all starting at false or 0.0.
            /// </summary>
            public class HeaterInfo : IDisposable
            {
                private bool m_bIsDisposed = false;
                private bool m_bEnabled = false;
                private bool m_bError = false;
                private double m_dActualTemperature = 0.0;
                private double m_dDesiredTemperature = 0.0;

                public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
                public bool Error { get { return m_bError; } set { m_bError = value; } }
                public double ActualTemperature { get { return m_dActualTemperature; } set { m_dActualTemperature = value; } }
                public double DesiredTemperature { get { return m_dDesiredTemperature; } set { m_dDesiredTemperature = value; } }

                ~HeaterInfo()
                {
                    Dispose(false);
                }

                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }

                protected void Dispose(Boolean Disposing)
                {
                    if (m_bIsDisposed == false)
                    {
                    }
                    m_bIsDisposed = true;
                }
            }

            private bool m_bIsDisposed = false;
            /// <summary>
            /// Sized by HeaterCount, so it has three slots. They stay null until the constructor
            /// body fills them.
            /// </summary>
            private HeaterInfo[] m_arrHeaterInfo = new HeaterInfo[(Int32)HeaterId.HeaterCount];
            public HeaterInfo[] HeaterInfoes { get { return m_arrHeaterInfo; } set { m_arrHeaterInfo = value; } }

            #region "IDisposable Implementation"

            #region Constructors
            /// <summary>
            /// The field initializer has already allocated the array by the time this runs.
            /// </summary>
            public StatusHeatedZones()
            {
                // ctor allocates an array of sub-instances
                for (int iI = (Int32)HeaterId.HeaterCount, iJ = 0; iJ < iI; iJ++)
                {
                    m_arrHeaterInfo[iJ] = new HeaterInfo();
                }
            }
            #endregion


            ~StatusHeatedZones()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Disposes each non-null heater record and then clears the array to nulls while
            /// keeping the array itself. HeaterInfoes still returns three slots, all null.
            /// </summary>
            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                    if (Disposing == true && m_arrHeaterInfo != null)
                    {
                        for (int k = 0; k < m_arrHeaterInfo.Length; k++)
                        {
                            if (m_arrHeaterInfo[k] != null)
                            {
                                m_arrHeaterInfo[k].Dispose();
                            }
                        }
                        Array.Clear(m_arrHeaterInfo, 0, m_arrHeaterInfo.Length);
                    }
                }
                m_bIsDisposed = true;
            }
            #endregion
        } // End Embedded class StatusHeatedZone
        #endregion

        #region "Embedded Class StatusCommBoard"
        /// <summary>
        /// Status of one communication board: link, macro-busy and error flags for two device
        /// groups, a spare flag, and four version strings. The seven flags are normally written
        /// together by SetStatus.
        /// </summary>
        public class StatusCommBoard : IDisposable
        {
            #region "Member Variables"
            /// <summary>
            /// Set by the constructor. HWStatus passes the board's array slot, so the values are 0,
            /// 1 and 2.
            /// </summary>
            private int m_channelIndex = 0;
            private bool m_bIsDisposed = false;
            private bool m_bCommunicatingCetac = false;
            private bool m_bMacroBusyCetac = false;
            private bool m_bCetacError = false;
            private bool m_bSpare = false;
            private bool m_bCommunicatingIsmaTec = false;
            private bool m_bMacroBusyIsmaTec = false;
            private bool m_bIsmaTecError = false;
            /// <summary>
            /// "----" is the value until assigned. SetStatus never changes the version strings.
            /// </summary>
            private string m_strCetacVersion = "----";
            private string m_strIsmatecVersion = "----";
            private string m_strFirmwareRev = "----";
            private string m_strPCARev = "----";
            #endregion

            #region "Properties"
            public int ChannelIndex { get { return m_channelIndex; } set { m_channelIndex = value; } }
            public bool CommunicatingCetac { get { return m_bCommunicatingCetac; } set { m_bCommunicatingCetac = value; } }
            public bool MacroBusyCetac { get { return m_bMacroBusyCetac; } set { m_bMacroBusyCetac = value; } }
            public bool CetacError { get { return m_bCetacError; } set { m_bCetacError = value; } }
            public bool Spare { get { return m_bSpare; } set { m_bSpare = value; } }
            public bool CommunicatingIsmaTec { get { return m_bCommunicatingIsmaTec; } set { m_bCommunicatingIsmaTec = value; } }
            public bool MacroBusyIsmaTec { get { return m_bMacroBusyIsmaTec; } set { m_bMacroBusyIsmaTec = value; } }
            public bool IsmaTecError { get { return m_bIsmaTecError; } set { m_bIsmaTecError = value; } }
            public string CetacVersion { get { return m_strCetacVersion; } set { m_strCetacVersion = value; } }
            public string IsmatecVersion { get { return m_strIsmatecVersion; } set { m_strIsmatecVersion = value; } }
            public string FirmwareRev { get { return m_strFirmwareRev; } set { m_strFirmwareRev = value; } }
            public string PCARev { get { return m_strPCARev; } set { m_strPCARev = value; } }
            #endregion

            public StatusCommBoard(int channelIndex)
            {
                m_channelIndex = channelIndex;
            }
            #region "IDisposable Implementation"
            ~StatusCommBoard()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected void Dispose(Boolean Disposing)
            {
                if (m_bIsDisposed == false)
                {
                }
                m_bIsDisposed = true;
            }

            #endregion

            /// <summary>
            /// Every call overwrites all seven flags from one bit each, so the mask replaces the
            /// previous state rather than merging into it. Bit 0x80 and the high byte are ignored.
            /// For example, 0x0025 has bits 0x01, 0x04 and 0x20 set, which sets CommunicatingCetac,
            /// CetacError and MacroBusyIsmaTec true and the other four false.
            /// </summary>
            public void SetStatus(UInt16 statusMask)
            {
                m_bCommunicatingCetac = (statusMask & 0x01) != 0;
                m_bMacroBusyCetac = (statusMask & 0x02) != 0;
                m_bCetacError = (statusMask & 0x04) != 0;
                // Bit 0x08 goes into Spare, which sits between the first group (bits 0x01 to 0x04)
                // and the second group (bits 0x10 to 0x40).
                m_bSpare = (statusMask & 0x08) != 0;
                m_bCommunicatingIsmaTec = (statusMask & 0x10) != 0;
                m_bMacroBusyIsmaTec = (statusMask & 0x20) != 0;
                m_bIsmaTecError = (statusMask & 0x40) != 0;
            }
        } // End Embedded Class StatusCommBoard

        #endregion
    }
}
