using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using SyviRix;
using CommonUtils;
using ComCommunication;
using FileDbHandler;
using RSTReader;

namespace TALRARIO.Model
{
    ///<summary>
    /// This class store the needle position information.
    ///</summary>
    public class XYZPosition : IDisposable
    {
        #region Member Variables
        private int m_nXPos;
        private int m_nYPos;
        /// <summary>
        /// Vial number within its tray. Default instances, including the fallback wash position,
        /// carry 0.
        /// </summary>
        private int m_nVialId;
        private bool m_bIsDisposed = false;
        #endregion

        #region Properties
        public int XPos { get { return m_nXPos; } set { m_nXPos = value; } }
        public int YPos { get { return m_nYPos; } set { m_nYPos = value; } }
        public int VialID { get { return m_nVialId; } set { m_nVialId = value; } }
        #endregion

        #region Destructor & Constructor
        ~XYZPosition()
        {
            Dispose(Disposing: false);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Release the resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// This method should Release all the resources when delete this instance.
        /// It will be invoked by function dispose when disposing is true, In this case,
        /// there are no disposable members.
        /// It will be invoked by the destructor. In this case, it is false.
        /// </summary>
        /// <param name="Disposing">If disposing, free all the unmanaged and managed resources
        /// Else, free unmanaged resources</param>
        protected void Dispose(bool Disposing)
        {
            // Nothing is held here, so both paths only set the flag, and later calls do nothing.
            if (!m_bIsDisposed)
            {
                if (Disposing)
                {
                }
            }
            m_bIsDisposed = true;
        }
        #endregion
    }

    ///<summary>
    /// This class store information of one tray.
    ///</summary>
    public class TrayInfo : IDisposable
    {
        #region Member Variables
        private string           m_strTrayName;
        private int              m_nNeedleDepth;
        private int              m_nMaxPos;
        private bool             m_bIsDisposed = false;
        private List<XYZPosition>   m_lstXYZPosition;
        #endregion

        #region Properties
        public string TrayName              { get { return m_strTrayName; }             set { m_strTrayName = value; } }
        public int NeedleDepth              { get { return m_nNeedleDepth; }            set { m_nNeedleDepth = value; } }
        public int MaxPos                   { get { return m_nMaxPos; }                 set { m_nMaxPos = value; } }
        public List<XYZPosition> XYZPositions{ get { return m_lstXYZPosition; }          set { m_lstXYZPosition = value; } }
        #endregion

        #region Destructor & Constructor
        ~TrayInfo()
        {
            Dispose(Disposing: false);
        }

        public TrayInfo()
        {
            m_strTrayName = "";
            m_nNeedleDepth = 0;
            m_nMaxPos = 0;
            m_lstXYZPosition = new List<XYZPosition>();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Release the resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// This method should Release all the resources when delete this instance.
        /// It will be invoked by function dispose when disposing is true, In this case,
        /// there are no disposable members.
        /// It will be invoked by the destructor. In this case, it is false.
        /// </summary>
        /// <param name="Disposing">If disposing, free all the unmanaged and managed resources
        /// Else, free unmanaged resources</param>
        protected void Dispose(bool Disposing)
        {
            if (!m_bIsDisposed)
            {
                if (Disposing)
                {
                    // XYZPositions has a public setter, so the list may be null or replaced.
                    // Entries are disposed and the list is emptied, which a caller still holding
                    // the list will also see.
                    if (m_lstXYZPosition != null)
                    {
                        for (int i = 0; i < m_lstXYZPosition.Count; i++)
                        {
                            if (m_lstXYZPosition[i] != null)
                            {
                                m_lstXYZPosition[i].Dispose();
                            }
                        }
                        m_lstXYZPosition.Clear();
                    }
                }
            }
            m_bIsDisposed = true;
        }
        #endregion

        /// <summary>
        /// Get position for vial-id
        /// </summary>
        /// <param name="vialId">value from 1 to 9 or 12 depending on the rack.</param>
        /// <returns>Position</returns>
        public XYZPosition GetPosition(int vialId)
        {
            // Vial ids start at 1, so 0 and negative ids return null. The wash position is
            // resolved by the caller, not here.
            if (vialId < 1)
                return null;

            if (m_lstXYZPosition == null)
                return null;

            // This is a linear scan, so if the file lists an id twice the first entry wins.
            // Entries are read without a null check, so the list must not contain nulls.
            for (int i = 0; i < m_lstXYZPosition.Count; i++)
            {
                if (m_lstXYZPosition[i].VialID == vialId)
                    return m_lstXYZPosition[i];
            }
            return null;
        }
    }

    ///<summary>
    /// This class store all tray definitions.
    ///</summary>
    public class ACA3700TrayDefinitions : IDisposable
    {
        #region Member Variables
        private List<TrayInfo> m_lstTrayLists;
        /// <summary>
        /// This is the same object as the WashRack entry in m_lstTrayLists, not a separate tray.
        /// </summary>
        private TrayInfo m_washTray;
        private bool m_bIsDisposed = false;
        #endregion

        #region properties
        public List<TrayInfo> TrayLists { get {return m_lstTrayLists;} set { m_lstTrayLists = value; } }
        /// <summary>
        /// Without a loaded WashRack section this falls back to depth 100 and logs on every read.
        /// </summary>
        public int WashNeedleDepth { get { if (m_washTray != null) return m_washTray.NeedleDepth; DebugLog.Add("Wash Needle Depth is not defined in tray definition file"); return 100; } }
        /// <summary>
        /// This is the first position of the WashRack section. Without one, each read returns a new
        /// zeroed position (X 0, Y 0, VialID 0).
        /// </summary>
        public XYZPosition WashPosition { get { if (m_washTray != null && m_washTray.XYZPositions.Count > 0) return m_washTray.XYZPositions[0]; DebugLog.Add("Wash Position is not defined in tray definition file"); return new XYZPosition(); } }
        #endregion

        #region Destructor & Constructor
        ~ACA3700TrayDefinitions()
        {
            Dispose(Disposing: false);
        }
        public ACA3700TrayDefinitions()
        {
            m_lstTrayLists = new List<TrayInfo>();
        }
        #endregion

        #region Public Method

        /// <summary>
        /// load file for tray definition
        /// </summary>
        /// <param name="strTrayName"></param>
        /// <returns>false for file not exist or invalid content.</returns>
        public bool LoadTrayInfo(string strTrayName)
        {
            // The file is <instrument database>\Tray\<name>.ini, so name oi3090 gives
            // ...\Tray\oi3090.ini.
            string path = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId);
            string strFilePath = path + "\\Tray\\" + strTrayName + ".ini";
            
            // The list is cleared before reading. A missing file therefore leaves no trays, and a
            // failure part way through keeps the trays parsed before it.
            m_lstTrayLists.Clear();
            try
            {
                string[] lines = File.ReadAllLines(strFilePath);
                for (int i=0; i < lines.Length; i++)
                {
                    // Only an exact "[General]" line is skipped. Any other line containing '['
                    // starts a tray section.
                    if (lines[i].Trim() == string.Empty || lines[i] == "[General]")
                    {
                        continue;
                    }
                    if ( lines[i].Contains("[") )
                    {
                        TrayInfo oneTray = new TrayInfo();
                        // Only bracket characters are trimmed, so "[Sample60-1]" gives
                        // "Sample60-1". Surrounding spaces stay, and such a name won't match what
                        // GetTray looks up.
                        oneTray.TrayName = lines[i].Trim(new char[] { '[', ']' });
                        i++;
                        
                        List<XYZPosition> lstPositions = new List<XYZPosition>();
                        // A section runs until the next line that contains '['.
                        while (i < lines.Length && !lines[i].Contains("[") )
                        {
                            string  strLine = lines[i].Trim();
                            if (strLine == string.Empty)
                            {
                                i++;
                                continue;
                            }
                            // Splitting on both '=' and ',' turns "Pos3=120,45" into
                            // ["Pos3","120","45"]. NeedleDepth or MaxPos without '=' has no second
                            // field, so the index below throws and the whole load returns false.
                            string[]  arrFields = strLine.Split(new char[] { '=', ',' });
                            // NeedleDepth must match exactly, while the others match by substring.
                            // MaxPos must be tested before Pos because "MaxPos" also contains
                            // "Pos".
                            if (arrFields[0] == "NeedleDepth")
                            {
                                oneTray.NeedleDepth = arrFields[1].ToInt();
                            }
                            else if (arrFields[0].Contains("MaxPos"))
                            {
                                oneTray.MaxPos = arrFields[1].ToInt();
                            }
                            else if (arrFields[0].Contains("Pos"))
                            {
                                XYZPosition posRecord = new XYZPosition();
                                if (arrFields.Length >= 1)
                                {
                                    // Everything after the first three characters is the vial id,
                                    // so "Pos3" gives 3 and "Pos12" gives 12. Split always yields
                                    // at least one field; a missing X or Y stays 0.
                                    posRecord.VialID = arrFields[0].Substring(3).ToInt();
                                }
                                if (arrFields.Length >= 2)
                                {
                                    posRecord.XPos = arrFields[1].ToInt();
                                }
                                if (arrFields.Length >= 3)
                                {
                                    posRecord.YPos = arrFields[2].ToInt();
                                }
                                lstPositions.Add(posRecord);
                            }
                            i++;
                        }
                        oneTray.XYZPositions = lstPositions;
                        // The inner loop stops on the next header. Stepping back lets the outer
                        // loop's i++ land on that header instead of skipping it.
                        i--; // return one level.
                        m_lstTrayLists.Add(oneTray);
                    }
                }
            }
            catch (Exception ex)
            {
                string  strErrMsg = ex.Message;
                return false;
            }

            //Save the wash tray here.
            for (int i=0; i<m_lstTrayLists.Count; i++)
            {
                // m_washTray is replaced only when a WashRack section exists; otherwise the one
                // from an earlier load stays. The first WashRack section wins.
                if (m_lstTrayLists[i].TrayName == "WashRack")
                {
                    m_washTray = m_lstTrayLists[i];
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Tray id 0 gives the wash tray, which may be null. Id 9 gives StdRack10 or StdRack12. Any
        /// other id n gives Sample60-n or Sample90-n, chosen by traySplPos[n-1], so a negative id
        /// or one beyond traySplPos throws.
        /// </summary>
        public TrayInfo GetTray( SamplerTypes samplerType, TraySamplePositions[] traySplPos, TrayStandardPosition trayStdPos, int trayId )
        {
            if (trayId == 0)
            {
                return m_washTray;
            }
            string  strTrayName = "";
            if (trayId == 9)
            {
                strTrayName = "StdRack";
                if (trayStdPos == TrayStandardPosition.position12)
                {
                    strTrayName = strTrayName + "12";
                }
                else
                {
                    strTrayName = strTrayName + "10";
                }
            }
            else
            {
                strTrayName = "Sample";

                //For this autosampler, when trayId is greater than 1, there is no mapping between trayId and vial_id.
                if (samplerType == SamplerTypes.AUTOSAMPLER_CETAC3090 && trayId > 1)
                {
                    return null;
                }

                if (traySplPos[trayId-1] == TraySamplePositions.Standard90pos)
                {
                    strTrayName = strTrayName + "90";
                }
                else
                {
                    strTrayName = strTrayName + "60";
                }
                strTrayName = strTrayName + "-" + trayId.ToString();
            }

            for (int i = 0; i < m_lstTrayLists.Count; i++)
            {
                if (m_lstTrayLists[i].TrayName == strTrayName)
                {
                    return m_lstTrayLists[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Release the resources
        /// </summary>

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// This method should Release all the resources when delete this instance.
        /// It will be invoked by function dispose when disposing is true, In this case,
        /// there are no disposable members.
        /// It will be invoked by the destructor. In this case, it is false.
        /// </summary>
        /// <param name="Disposing">If disposing, free all the unmanaged and managed resources
        /// Else, free unmanaged resources</param>
        protected void Dispose(bool Disposing)
        {
            if (!m_bIsDisposed)
            {
                if (Disposing)
                {
                    if (m_lstTrayLists != null)
                    {
                        for (int i = 0; i < m_lstTrayLists.Count; i++)
                        {
                            if (m_lstTrayLists[i] != null)
                            {
                                m_lstTrayLists[i].Dispose();
                            }
                        }
                        m_lstTrayLists.Clear();
                    }

                    // m_washTray is also an entry of m_lstTrayLists, so it is disposed twice.
                    // TrayInfo's flag makes the second call do nothing.
                    if (m_washTray != null)
                    {
                        m_washTray.Dispose();
                        m_washTray = null;
                    }
                }
            }

            m_bIsDisposed = true;
        }
        #endregion

        /// <summary>
        /// vialNum packs tray*100 + vial, so 305 is vial 5 on tray 3 and 912 is vial 12 on the
        /// standard rack. Any number ending in 00 returns the wash position whatever the tray
        /// digits. Null means no tray or vial matched.
        /// </summary>
        public XYZPosition GetPosition(SamplerTypes samplerType, TraySamplePositions[] traySplPos, TrayStandardPosition trayStdPos, int vialNum)
        {
            int trayId = vialNum / 100;
            int vialId = vialNum % 100;
            if (vialId == 0)
            {
                return WashPosition;
            }

            TrayInfo traySettings = GetTray(samplerType, traySplPos, trayStdPos, trayId);

            if (traySettings == null)
            {
                return null;
            }
            return traySettings.GetPosition(vialId);
        }
    }
}
