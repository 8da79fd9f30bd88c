/*
 * Keeps the desired setup of one named PC-side port on the hub and pushes it through a management
 * port: line terminators, inbound and outbound telegram lists, stream format and filter.
 * ConfigurePcPort calls SetPcPort, which turns the telegram lists into pipe tuples tied to the
 * port named "SPRINT" and passes everything to PC_Port.AllInOne, with AddPortResp as the reply
 * callback. A one-second timer retries while this object or the manager is busy, and AddPortResp
 * clears the busy flag. The class also finds duplicate aiding sources in the CommCfg and NetParser
 * configs and removes the extras, sending a command to the lodestar port for each one removed.
 * Subscribers get port summaries, error text and multiple-aiding notices through three events.
 */
using System.Xml;

namespace Ixmebex.PcPortHelper
{
    using FeedPages;
    using HubComms;
    using HubHelper;
    using InsHubCmd;
    using LsCommsPage;
    using PageInterfaces;
    using SystemPage;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Timers;

    public class PcPortConfig
    {
        #region lodestar
        /// <summary>
        /// Set in the constructor from LodestarPort.GetPort(); RemoveAiding sends its removal
        /// command through it.
        /// </summary>
        private readonly ILodestar m_lsPort;
        #endregion lodestar



        #region manager
        protected IHubAccess m_hcMain;
        /// <summary>
        /// The desired port config: GetPcPort sets it from the hub's current port, SetPcPort pushes
        /// it, and a successful delete reply sets it to null.
        /// </summary>
        public IPortConfig m_pc;

        protected IManagementPort m_manager;

        #endregion manager

        /// <summary>
        /// Set by ConfigurePcPort when a request is left waiting for a reply, and cleared only in
        /// AddPortResp; while it is true the timer keeps polling.
        /// </summary>
        private bool m_bBusy;
        protected readonly string m_sName;

        /// <summary>
        /// The Elapsed handler stops the timer first, so each Start gives one tick about a second
        /// later.
        /// </summary>
        private System.Timers.Timer m_tmCmd;

        #region Filter
        /// <summary>
        /// Write-only from outside; passed unchanged to PC_Port.AllInOne.
        /// </summary>
        public string Filter { private get; set; }
        #endregion

        #region ActMultipleAiding
        private event Action ActMultipleAiding;
        public void SubscribeToMultipleAiding(Action act)
        {
            ActMultipleAiding += act;
        }
        public void UnsubscribeToMultipleAiding(Action act)
        {
            if (ActMultipleAiding != null)
                ActMultipleAiding -= act;
        }
        private void FireMultipleAiding()
        {
            ActMultipleAiding?.Invoke();
        }
        #endregion

        #region ActUpdateComms
        private event Action<string> ActUpdateComms;
        public void SubscribeToUpdateComms(Action<string> act)
        {
            ActUpdateComms += act;
        }
        public void UnsubscribeToUpdateComms(Action<string> act)
        {
            if (ActUpdateComms != null && act != null)
                ActUpdateComms -= act;
        }
        private void FireUpdateComms(string sMsg)
        {
            ActUpdateComms?.Invoke(sMsg);
        }
        #endregion

        #region Error
        private event Action<string> ActError;
        public void SubscribeToError(Action<string> act)
        {
            ActError += act;
        }
        public void UnsubscribeToError(Action<string> act)
        {
            if (ActError != null && act != null)
                ActError -= act;
        }
        private void FireError(string sMsg)
        {
            ActError?.Invoke(sMsg);
        }
        #endregion
        #region DataElements
        /// <summary>
        /// Each entry becomes one pipe in PreparePipes; the order of the list sets the pipe's index
        /// in its name.
        /// </summary>
        private readonly List<TelegramUid> m_tgIn = new List<TelegramUid>();
        private readonly List<TelegramUid> m_tgOut = new List<TelegramUid>();
        /// <summary>
        /// Holds '\n' after construction; ClearTerminators removes that default as well.
        /// </summary>
        private readonly List<byte> m_byTerminators = new List<byte>();

        /// <summary>
        /// Passed to PC_Port.AllInOne on the next push; UpdateFormat changes it.
        /// </summary>
        private StreamFormat m_formatToChange = StreamFormat.SF_NMEA;
        #endregion DataElements

        public PcPortConfig(string sName)
        {
            InitTimer();
            if (m_lsPort == null) { m_lsPort = LodestarPort.GetPort(); }
            if (m_manager == null) { m_manager = ManagementPort.GetPort(); }
            m_hcMain = HubConfigMain.GetConfig();
            m_sName = sName;
            m_byTerminators.Add((byte)'\n');
        }

        #region MethodsPublic
        /// <summary>
        /// Every mutator clears IsUpToDate so the next timer tick does not skip the push. None of
        /// them starts the timer, so ConfigurePcPort still has to be called.
        /// </summary>
        public void AddTerminator(byte bTerm)
        {
            IsUpToDate = false;
            m_byTerminators.Add(bTerm);
        }
        public void ClearTerminators()
        {
            IsUpToDate = false;
            m_byTerminators.Clear();
        }
        public void AddTelegram(bool bIn, TelegramUid tg)
        {
            IsUpToDate = false;
            // IsUpToDate has already been cleared when tg is null, even though nothing is added.
            if (tg == null) { return; }
            if (bIn)
                m_tgIn.Add(tg);
            else
                m_tgOut.Add(tg);
        }
        public void ClearTelegrams()
        {
            IsUpToDate = false;
            m_tgIn.Clear();
            m_tgOut.Clear();
        }
        /// <summary>
        /// Two telegrams count as duplicates when LeverArm and MsgType both match; Tag is not
        /// compared. A second telegram with the same lever and type but a different Tag is
        /// therefore dropped.
        /// </summary>
        public void FindAndAddForTelegram(bool bIn, TelegramUid tg)
        {
            bool bFound = false;
            if (tg == null) { return; }
            if (bIn)
            {
                if (m_tgIn.Any(o => tg.LeverArm == o.LeverArm && tg.MsgType == o.MsgType))
                    bFound = true;
            }
            else
            {
                if (m_tgOut.Any(o => tg.LeverArm == o.LeverArm && tg.MsgType == o.MsgType))
                    bFound = true;
            }
            if (!bFound)
                AddTelegram(bIn, tg);
        }
        #endregion

        #region MethodsPortParser
        private void Report(string sMsg)
        {
        }

        /// <summary>
        /// CommCfg matches come before NetParser matches, so with three matches the first CommCfg
        /// entry is returned and the other two are removed. The event fires once whatever the
        /// count. With no matches it returns null.
        /// </summary>
        public AidingMsg RemoveExtraAiding(string[] saMsg, byte nLever)
        {
            AidingMsg amToReturn = null;
            var ps = NetParser.GetCfg();

            List<AidingMsg> lAM = new List<AidingMsg>();
            lAM.AddRange(CommCfg.GetMultipleAiding(saMsg, nLever));
            lAM.AddRange(ps.GetMultipleAiding(saMsg, nLever));
            var scfg = Ixmebex.SystemPage.SystemCfg.GetCfg();
            if (lAM.Count > 1)
            {
                FireMultipleAiding();
                amToReturn = lAM[0];
                lAM.RemoveAt(0);
                foreach (AidingMsg amRemove in lAM)
                {
                    RemoveAiding(amRemove);
                }
                lAM.Clear();
            }
            else if (lAM.Count == 1)
                amToReturn = lAM[0];
            return amToReturn;
        }
        /// <summary>
        /// Keeps only the first aiding on portNotToRemove whose message equals sMsgNotToRemove; a
        /// null or empty sMsgNotToRemove lets any message on that port qualify. Every other entry
        /// is removed, and the method returns null if none qualified.
        /// </summary>
        public AidingMsg RemoveExtraAiding(string[] saMsg, byte nLever, int portNotToRemove, string sMsgNotToRemove)
        {
            bool bSysCfgPort = false;
            int counter_r = 0;  // to ensure only the first match is kept
            if (string.IsNullOrEmpty(sMsgNotToRemove))
            {
                bSysCfgPort = true;
            }
            List<AidingMsg> lAM = FindExtraAidingList(saMsg, nLever);
            AidingMsg amToReturn = null;
            foreach (var am in lAM)
            {
                if (am.m_port == portNotToRemove && (am.m_sMsg == sMsgNotToRemove || bSysCfgPort) && counter_r == 0)
                {
                    amToReturn = am;
                    counter_r++;
                    continue;
                }
                RemoveAiding(am);
            }
            return amToReturn;
        }
        /// <summary>  Removes all but the first aiding found on one of exceptOneOfThesePorts, and keeps the syscfg port only if bExceptSysCfgPort is set </summary>     
        public AidingMsg RemoveExtraAiding(string[] saMsg, byte nLever, int[] exceptOneOfThesePorts, bool bExceptSysCfgPort)
        {
            List<AidingMsg> lAM = FindExtraAidingList(saMsg, nLever);
            AidingMsg amToReturn = null;
            var scfg = SystemCfg.GetCfg();
            foreach (var am in lAM)
            {
                bool bThisIsOne = false;
                // Only ports whose number is below the count of CommCfg.m_lsPortList can be kept.
                // When our port is not serial, port 0 also qualifies; the first qualifying entry
                // wins.
                if (am.m_port < CommCfg.m_lsPortList.Count && exceptOneOfThesePorts != null)
                {
                    bool bOurPortNotSerial = !scfg.IsOurPortSerial();
                    if (exceptOneOfThesePorts.Contains(am.m_port) || (bOurPortNotSerial && am.m_port == 0))   // the SPRINT LST (or the IPORT)
                    {
                        if (amToReturn == null)
                        {
                            amToReturn = am;
                            bThisIsOne = true;
                        }
                    }

                }
                // Entries on the system-config port survive whenever bExceptSysCfgPort is set,
                // however many there are. Convert.ToInt32 throws FormatException if m_sThisPort is
                // not numeric.
                if ((Convert.ToInt32(scfg.m_sThisPort) == am.m_port && bExceptSysCfgPort) || bThisIsOne)    // LST
                {
                    continue;
                }
                RemoveAiding(am);
                // Fires once per removed entry, unlike the first overload, which fires once per
                // call.
                FireMultipleAiding();
            }
            return amToReturn;
        }
        /// <summary>
        /// Sends "in &lt;port&gt; msg - &lt;message&gt;" to the lodestar port with false as the
        /// second argument, then drops the entry from both the CommCfg and NetParser configs.
        /// </summary>
        public void RemoveAiding(AidingMsg am)
        {
            if (am == null)
                return;
            var sname = $"in {am.GetPort()} msg - {am.m_sMsg}";
            m_lsPort.SendCmd(sname, false);
            CommCfg.RemoveAiding(am);
            var ps = NetParser.GetCfg();
            ps.RemoveAiding(am);
        }

        /// <summary>
        /// Concatenates CommCfg results before NetParser results, which is why index 0 favours
        /// CommCfg in the callers.
        /// </summary>
        public static List<AidingMsg> FindExtraAidingList(string[] saMsg, byte nLever)
        {
            var ps = NetParser.GetCfg();
            List<AidingMsg> lAM = new List<AidingMsg>();
            lAM.AddRange(CommCfg.GetMultipleAiding(saMsg, nLever));
            lAM.AddRange(ps.GetMultipleAiding(saMsg, nLever));
            return lAM;
        }

        public static List<AidingMsg> FindAidingListOnPort(int portNo)
        {
            List<AidingMsg> lAM = new List<AidingMsg>();
            var ps = NetParser.GetCfg();
            lAM.AddRange(CommCfg.GetAidingOnPort(portNo));
            lAM.AddRange(ps.GetAidingOnPort(portNo));
            return lAM;
        }
        //-------------------------------------------------------------
        // Remove Extra sources at a given Lever
        public void RemoveAllAiding(string[] saMsg, byte nLever)
        {
            List<AidingMsg> lAM = new List<AidingMsg>();
            var ps = NetParser.GetCfg();
            lAM.AddRange(CommCfg.GetMultipleAiding(saMsg, nLever));
            lAM.AddRange(ps.GetMultipleAiding(saMsg, nLever));
            foreach (AidingMsg amRemove in lAM)
            {
                RemoveAiding(amRemove);
            }
        }

        #endregion MethodsPortParser

        #region Timers
        private void InitTimer()
        {
            if (m_tmCmd == null)
            {
                m_tmCmd = new System.Timers.Timer(1000);
                m_tmCmd.Elapsed += m_tmCmd_Elapsed;
            }
        }
        /// <summary>
        /// Does nothing once up to date. While busy it restarts itself to poll; otherwise
        /// ConfigurePcPort may start the timer again if the manager is still busy.
        /// </summary>
        private void m_tmCmd_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_tmCmd.Stop();
            if (IsUpToDate)
                return;
            if (m_bBusy)
            {
                // Keep retrying until the pending reply clears the busy flag.
                m_tmCmd.Start();
                return;
            }

            ConfigurePcPort();
        }

        #endregion

        #region InsHubStuff
        public bool IsPortAvailable()
        {
            return m_pc != null;
        }
        /// <summary>
        /// Replaces m_pc with whatever the hub holds under m_sName, null if the name is not found,
        /// so any edits made to the previous m_pc object are dropped. Returns "None" in that case.
        /// </summary>
        public string GetPcPort()
        {
            string rS = "None";
            IPortConfig pc = m_hcMain.FindPortFromName(m_sName);
            if (pc != null)
            {
                rS = pc.GetSummary();
            }

            m_pc = pc;
            return rS;
        }
        /// <summary>
        /// Proceeds only when neither this object nor the manager is busy. SetPcPort returning true
        /// means a request is outstanding, so bDone becomes false and m_bBusy true. Otherwise the
        /// timer is started and false is returned.
        /// </summary>
        public bool ConfigurePcPort()
        {
            bool bDone = !m_bBusy;
            Report("Checking manager is " + (m_manager.IsBusy() ? "busy" : "free"));
            if (bDone && !m_manager.IsBusy())
            {
                bDone = !SetPcPort();
                m_bBusy = !bDone;
            }
            else
            {
                m_tmCmd.Start();
                bDone = false;
            }
            Report($"ConfigurePcPort {m_sName} is {(m_bBusy ? "Busy" : "Done")}, Done is {bDone}");
            return bDone;
        }
        /// <summary>
        /// Set when AllInOne returns false, when no port exists anywhere, or after a delete reply.
        /// </summary>
        protected bool IsUpToDate { get; private set; }

        private bool SetPcPort()
        {
            IPortConfig pcPrevious = m_hcMain.FindPortFromName(m_sName);
            bool b = false;
            if (m_pc != null)
            {
                IsUpToDate = false;
                m_pc.Name = m_sName;

                var pipes = PreparePipes();
                // Without a "SPRINT" port this returns false, so ConfigurePcPort records done and
                // not busy. IsUpToDate stays false, and no retry is scheduled.
                if (pipes == null)
                {
                    return false;
                }
                b = PC_Port.AllInOne(m_manager, m_hcMain, pcPrevious, m_pc, m_formatToChange, m_byTerminators.ToArray(), Filter, pipes, AddPortResp);
                // A true result from AllInOne means a reply is awaited, so the config is not yet
                // up to date.
                IsUpToDate = !b;

                FireUpdateComms(m_pc.GetSummary());
            }
            else if(pcPrevious != null)
            {
                m_pc = pcPrevious;
                FireUpdateComms(m_pc.GetSummary());
            }
            else
            {
                FireUpdateComms("None");
                IsUpToDate = true;
            }

            return b;
        }
        // Creates all the reader/writers for the Pipes
        private Tuple<string, bool, ushort, ushort>[] PreparePipes()
        {
            IPortConfig lodestarPort = m_hcMain.FindPortFromName("SPRINT");

            if (lodestarPort == null)
            {
                return null;
            }
            var nLsPort = lodestarPort.Uid;
            int counter = 0;
            var rtList = m_tgIn.Select(tg => new { tg, name = GetPipeName(true, counter++) })
                               .Select(e => (new Tuple<string, bool, ushort, ushort>(e.name, true, nLsPort, e.tg.Tag))).ToList();
            counter = 0;
            rtList.AddRange(m_tgOut.Select(tg => new { tg, name = GetPipeName(false, counter++) })
                                    .Select(e => (new Tuple<string, bool, ushort, ushort>(e.name, false, nLsPort, e.tg.Tag))).ToList());
            return rtList.ToArray();
        }
        /// <summary>
        /// Deletes by the hub's Uid. It does not set m_bBusy; the reply goes to AddPortResp.
        /// </summary>
        public void RemovePort()
        {
            IPortConfig pc = m_hcMain.FindPortFromName(m_sName);
            if (pc != null)
            {
                m_manager.DeletePort(pc.Uid, AddPortResp);
            }
        }

        /// <summary>
        /// Unsubscribes itself from the sender so a reply is handled once. An ErrorString element
        /// raises the error event with InnerXml, reports InnerText as progress and clears busy,
        /// then returns without saving. A successful delete resets the port to "None". Every
        /// non-error reply clears busy and saves the manager config.
        /// </summary>
        private void AddPortResp(InsHub_Command pSender, object obj)
        {
            Report($"AddPortResp {m_sName} has returned {pSender}");
            if (pSender != null) pSender.UnsubscribeToReply(AddPortResp);
            XmlElement ie = obj as XmlElement;
            if (ie != null && ie.Name == "ErrorString")
            {
                FireError(ie.InnerXml);
                string Msg = ie.InnerText;
                HubConfigMain.ProgressDone(Msg);
                m_bBusy = false;
                return;
            }
            else
            {
                if (pSender is DeletePort_Command)
                {
                    m_pc = null;
                    FireUpdateComms("None");
                    IsUpToDate = true;
                    HubConfigMain.ProgressDone("Port Deleted");
                    m_bBusy = false;
                }
                else
                    m_bBusy = false;
            }
            m_manager.SaveConfig();
        }

        /// <summary>
        /// For example, name "A" with bIn true and index 2 gives "AIn2".
        /// </summary>
        private string GetPipeName(bool bIn, int nIndex)
        {
            return string.Format("{0}{1}{2}", m_sName, bIn ? "In" : "Out", nIndex);
        }
        #endregion InsHubStuff
        /// <summary>
        /// Needs m_pc to be set first, for example by GetPcPort. IsUpToDate is left as it is, so
        /// the stored format goes to the hub only on a later push.
        /// </summary>
        public void UpdateFormat(StreamFormat streamFormat)
        {
            m_formatToChange = streamFormat;
            m_pc.SetFormat(streamFormat);
        }
    }
}
