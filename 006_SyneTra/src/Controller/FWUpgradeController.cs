/*
 * Drives firmware upgrades of the boards in a chassis over a serial Modbus ASCII link. The static
 * constructor opens the log and the port and builds chassis data from the PC settings. Selecting a
 * chassis probes each board's firmware and PCA revisions. Setting PkgPath unpacks a package,
 * parses its index files and classifies each board's upgrade against those revisions; LoadUpgrade
 * then picks one upgrade, and StartUpgrade streams a board's hex file line by line on a worker
 * thread. All state is static and shared, Busy blocks overlapping transfers, and progress and
 * connectivity are reported through static events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using SyviRix;
using SyneTra.Model;
using CommonUtils;
using ComCommunication;
using System.IO;
using System.Diagnostics;

namespace SyneTra.Controller
{
    public static class FWUpgradeController
    {
        /// <summary>
        /// Frame bytes for Modbus ASCII: ':' to start and CR LF to end. Every register read and
        /// write in this class uses them.
        /// </summary>
        private static Protocol m_protocol = new Protocol(ProtocolType.MODBUS_ASCII, "Modbus ASCII", new byte[] { (byte)':', 0x0D, 0x0A });
        private static ComPortHandler m_comPortHandler;
        /// <summary>
        /// False when PC settings were missing at Initialize; in that case the port handler and
        /// chassis list are never created.
        /// </summary>
        private static bool m_upgradeAllowed = true;
        private static PCSettingsConfig m_pcSettings;

        public static bool UpgradeAllowed
        {
            get { return m_upgradeAllowed; }
            set { m_upgradeAllowed = value; }
        }

        private static string m_pkgPath;

        public static string PkgPath
        {
            get { return m_pkgPath; }
            // Assigning a path at once clears the temp folder, then extracts and parses the
            // package; there is no separate load call.
            set
            {
                m_pkgPath = value;
                LoadPackage();
            }
        }

        /// <summary>
        /// UpgradeInfos stays null until a package yields at least one index file, and LoadUpgrade
        /// checks for that.
        /// </summary>
        private static PackageInfo m_packageInfo = new PackageInfo();

        public static PackageInfo PackageInfo
        {
            get { return m_packageInfo; }
            set { m_packageInfo = value; }
        }

        /// <summary>
        /// Set by LoadUpgrade or the setter. StartUpgrade dereferences it, so an upgrade must be
        /// loaded first.
        /// </summary>
        private static UpgradeInfo m_activeUpgradeInfo = null;

        public static UpgradeInfo ActiveUpgradeInfo
        {
            get { return m_activeUpgradeInfo; }
            set { m_activeUpgradeInfo = value; }
        }

        /// <summary>
        /// One entry per chassis config in the PC settings, built in InitializePicInfos.
        /// </summary>
        private static List<ChassisInfo> m_chassisInfos = null;

        public static List<ChassisInfo> ChassisInfos
        {
            get { return m_chassisInfos; }
            set { m_chassisInfos = value; }
        }

        /// <summary>
        /// Boards of the selected chassis. CheckFWConnection, GetInfo and ValidateUpgrade all index
        /// this array, so a chassis must be selected before probing or loading a package.
        /// </summary>
        private static PICInfo[] m_picInfos = null;

        public static PICInfo[] PicInfos
        {
            get { return m_picInfos; }
            set { m_picInfos = value; }
        }

        /// <summary>
        /// Runs Initialize on first use of the class, so the port is opened and the log is set up
        /// before any other member runs.
        /// </summary>
        static FWUpgradeController()
        {
            Initialize();
        }

        /// <summary>
        /// Takes the first chassis whose type matches and probes its boards. True only means a
        /// match was found; whether the boards answered is in each PICInfo.PICConnected and in the
        /// connection events. With no match or no chassis list, m_picInfos is left unchanged.
        /// </summary>
        public static bool SetPicInfosForSelectedChasis(ChassisConfig.ChassisType selectedUpgraderChasisCombo)
        {
            if (m_chassisInfos == null)
                return false;

            for (int i = 0; i < m_chassisInfos.Count; i++)
            {
                if (m_chassisInfos[i].ChassisType == selectedUpgraderChasisCombo)
                {
                    m_picInfos = m_chassisInfos[i].PicInfos;

                    // Check the fw connectivity of the PICs.
                    CheckFWConnection();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Raised after every single-board probe, whether or not it succeeded, with the board's new
        /// connected flag.
        /// </summary>
        public delegate void _OnHWConnectionStatusChanged(object sender, PICInfo picInfo, bool connected);

        public static event _OnHWConnectionStatusChanged OnHWConnectionStatusChanged;

        /// <summary>
        /// Raised through SetStatus; during a transfer, data holds the progress percentage as a
        /// double.
        /// </summary>
        public delegate void _OnUpgradeStatus(object sender, PICInfo picInfo, UpgradeStatus status, object data);

        public static event _OnUpgradeStatus OnUpgradeStatus;

        public delegate void _OnUpdateData(object sender, PICInfo picInfo, UpgradeStatus status, object data);

        public static event _OnUpdateData OnUpdateData;

        /// <summary>
        /// Raised by LoadUpgrade with Success and null data once an upgrade is chosen.
        /// </summary>
        public delegate void _OnActiveUpgradeLoaded(object sender, UpgradeInfo upgradeInfo, UpgradeStatus status, object data);

        public static event _OnActiveUpgradeLoaded OnActiveUpgradeLoaded;

        /// <summary>
        /// Spins on the Stopwatch instead of sleeping, so the calling thread stays busy for the
        /// whole wait. Example: with a Stopwatch.Frequency of 10,000,000 ticks per second, 0.5 s
        /// waits 5,000,000 ticks.
        /// </summary>
        private static void NOP(double durationSeconds)
        {
            // Busy-wait for the specified duration.
            double durationTicks = Math.Round(durationSeconds * Stopwatch.Frequency);
            var sw = Stopwatch.StartNew();
            do
            {
                // Do nothing.
            } while (sw.ElapsedTicks < durationTicks);
        }

        /// <summary>
        /// Order matters: log folders and log come first, then the PC settings check, then the
        /// port, then the chassis list. It is called from the static constructor; calling it again
        /// creates a new port handler.
        /// </summary>
        public static void Initialize()
        {
            string instrumentDbPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId);

            // Failures to create the folder are swallowed, so a bad path does not stop startup.
            try
            {
                System.IO.Directory.CreateDirectory(instrumentDbPath);
            }
            catch
            {
            }

            instrumentDbPath += "\\Logs";

            try
            {
                System.IO.Directory.CreateDirectory(instrumentDbPath);
            }
            catch
            {
            }

            FileDbHandler.DebugLog.EnableLogging = true;
            FileDbHandler.DebugLog.FilePath = instrumentDbPath + "\\Upgrade_Debug_Log.txt";
            FileDbHandler.DebugLog.Clear();
            FileDbHandler.DebugLog.Add($"\r\n________________________________________________________________________________________\r\n" +
                $"                                    3700 A/S Upgrade\r\n" +
                $"        Date - {DateTime.Now.ToLongDateString()}\r\n" +
                $"        Time - {DateTime.Now.ToLongTimeString()}\r\n" +
                $"________________________________________________________________________________________");

            m_pcSettings = App.PCSettings;

            if (m_pcSettings == null)
                UpgradeAllowed = false;
            else
                UpgradeAllowed = true;

            // Without settings the method stops here and leaves m_comPortHandler and
            // m_chassisInfos null.
            if (UpgradeAllowed == false)
            {
                FileDbHandler.DebugLog.Add($"Unable to upgrade FW. Invalid PC Settings.");
                return;
            }

            m_comPortHandler = new ComPortHandler();

            m_comPortHandler.PortName = m_pcSettings.PortName;
            m_comPortHandler.BaudRate = m_pcSettings.BaudRate;
            // This value also gives SendHexLineToHW two attempts per line (RetryCount + 1).
            m_comPortHandler.RetryCount = 1;
            m_comPortHandler.PortReadTimeout = 10000;
            m_comPortHandler.Initialize();
            m_comPortHandler.Start();

            InitializePicInfos();
        }

        /// <summary>
        /// Builds one ChassisInfo per configured chassis, in the order of the settings list.
        /// </summary>
        private static void InitializePicInfos()
        {
            m_chassisInfos = new List<ChassisInfo>();

            for (int i = 0; i < App.PCSettings.ChassisConfigs.Count; i++)
            {
                m_chassisInfos.Add(new ChassisInfo(App.PCSettings.ChassisConfigs[i]));
            }
        }

        /// <summary>
        /// Probes every board of the selected chassis up to five times each and stops early on the
        /// first answer. A 0.5 s busy wait follows every attempt, so a board that answers at once
        /// costs 0.5 s and a silent one costs 2.5 s. Returns true only if every board answered; an
        /// empty array yields true. m_picInfos must be set.
        /// </summary>
        private static bool CheckFWConnection()
        {
            FileDbHandler.DebugLog.Add($"Attempting to read FW connectivity");

            bool fwConnected = true;
            for (int i = 0; i < m_picInfos.Length; i++)
            {
                bool picConnected = false;
                for (int j = 0; j < 5; j++)
                {
                    picConnected |= CheckFWConnection(ref m_picInfos[i]);

                    NOP(0.5);

                    if (picConnected)
                        break;
                }

                // The return value and the log line below reflect whether every board answered.
                fwConnected &= picConnected;
            }

            if (fwConnected)
                FileDbHandler.DebugLog.Add($"Successfully communicating to FW");
            else
                FileDbHandler.DebugLog.Add($"Failed to communicate with FW");

            return fwConnected;
        }

        /// <summary>
        /// Picks the firmware and PCA revision registers by board name: the main board and comms
        /// use 20 and 21, and both detectors use 1 and 2. An unknown name is marked disconnected
        /// without any serial traffic. The connection event is raised in all cases.
        /// </summary>
        public static bool CheckFWConnection(ref PICInfo picInfo)
        {
            bool proceed = true;
            byte fwRevRegister = 0;
            byte pcaRevRegister = 0;

            switch (picInfo.BoardName)
            {
                case PICInfo.PICName_MainBoard:
                    fwRevRegister = 20;
                    pcaRevRegister = 21;
                    break;
                case PICInfo.PICName_Detector1:
                case PICInfo.PICName_Detector2:
                    fwRevRegister = 1;
                    pcaRevRegister = 2;
                    break;
                case PICInfo.PICName_Comms:
                    fwRevRegister = 20;
                    pcaRevRegister = 21;
                    break;
                default:
                    proceed = false;
                    picInfo.PICConnected = false;
                    break;
            }

            if (proceed)
            {
                picInfo.PICConnected = ReadPICInfo((byte)picInfo.BoardAddress, fwRevRegister, pcaRevRegister, ref picInfo);
            }

            if (OnHWConnectionStatusChanged != null)
                OnHWConnectionStatusChanged(null, picInfo, picInfo.PICConnected);

            return picInfo.PICConnected;
        }

        /// <summary>
        /// Reads one register for the firmware revision, then one for the PCA revision. Any failed
        /// or empty read returns false at once, so FwRevCurrent may already be updated when the PCA
        /// read fails.
        /// </summary>
        private static bool ReadPICInfo(byte boardAddress, byte regFWRev, byte regPCARev, ref PICInfo picInfo)
        {
            List<ushort> usValue = new List<ushort>();

            if (m_comPortHandler.ReadModusAsciiRegister(m_protocol, boardAddress, regFWRev, 1, ref usValue) == ComPort.Result.ReadSuccess)
            {
                if (usValue.Count > 0)
                    picInfo.FwRevCurrent = GetRevCode(usValue[0]);
                else
                    return false;
            }
            else
            {
                return false;
            }

            // The list is reused for the second read, so it is emptied before it is filled again.
            usValue.Clear();

            if (m_comPortHandler.ReadModusAsciiRegister(m_protocol, boardAddress, regPCARev, 1, ref usValue) == ComPort.Result.ReadSuccess)
            {
                if (usValue.Count > 0)
                    picInfo.PCARev = GetRevCode(usValue[0]);
                else
                    return false;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns a register word into two characters, high byte first. Example: 0x4142 gives "AB".
        /// </summary>
        private static string GetRevCode(ushort usValue)
        {
            string revCode = "";

            try
            {
                revCode += (char)((int)usValue >> 8);
            }
            catch
            {
            }

            try
            {
                revCode += (char)((int)usValue & 0xFF);
            }
            catch
            {
            }

            return revCode;
        }

        /// <summary>
        /// Selects an upgrade from the loaded package by index. It is rejected while a transfer
        /// runs, when no package is loaded, or when the index is out of range, for example index 3
        /// with three upgrades. errMsg is set only on failure.
        /// </summary>
        public static bool LoadUpgrade(int upgradeIndex, ref string errMsg)
        {
            if (Busy)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_SYS_UPGRADE_BUSY");
                return false;
            }

            if (m_packageInfo == null || m_packageInfo.UpgradeInfos == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_UPGRADE_PKT_NOT_LOADED");
                return false;
            }

            if (upgradeIndex < 0 || m_packageInfo.UpgradeInfos.Count <= upgradeIndex)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_INVALID_UPGRADE_SELECTED");
                return false;
            }

            m_activeUpgradeInfo = m_packageInfo.UpgradeInfos[upgradeIndex];

            if (OnActiveUpgradeLoaded != null)
                OnActiveUpgradeLoaded(null, m_activeUpgradeInfo, UpgradeStatus.Success, null);

            return true;
        }

        /// <summary>
        /// Needs LoadUpgrade first, since ActiveUpgradeInfo is dereferenced. The board's hex file
        /// is read here on the calling thread, and the transfer runs on a new thread with the
        /// PICUpgradeInfo as its argument. Busy is set inside the worker, not here.
        /// </summary>
        public static bool StartUpgrade(PICInfo picInfo, ref string errMsg)
        {
            if (Busy)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_SYS_BUSY_UPGRADE_FW");
                return false;
            }

            if (!IsFWReady(picInfo))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_SYS_NOT_READY");
                return false;
            }

            PICUpgradeInfo upgradeInfo = ActiveUpgradeInfo.FindPICUpgradeInfo(picInfo.BoardName);
            // If the board has no entry in the upgrade, upgradeInfo is null; LoadHexLines then
            // fails and the message names the board instead of a file.
            if (!LoadHexLines(ref upgradeInfo))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_FAIL_LOAD_HEX_FILE") + (upgradeInfo != null ? GenUtil.GetFileName(upgradeInfo.HexFilePath) : picInfo.BoardName) + ".";
                return false;
            }

            Thread t = new Thread(Upgrade);
            t.Start(upgradeInfo);

            // Give it a second to perform its bidding.
            Thread.Sleep(1000);

            return true;
        }

        private static bool IsFWReady(PICInfo picInfo)
        {
            return true;
        }

        private static void UpgradeThread()
        {
            for (int i = 0; i < PicInfos.Length; i++)
            {
                Upgrade(PicInfos[i]);
            }
        }

        private static bool m_busy = false;

        public static bool Busy
        {
            set { m_busy = value; }
            get { return m_busy; }
        }

        /// <summary>
        /// Board replies after each line: 'N' for next line, 'S' for finished, 'E' for error, as
        /// mapped in ReadFWResponse.
        /// </summary>
        private enum HexLineTransferStatus
        {
            NextLine,
            Success,
            Error
        }

        /// <summary>
        /// Worker thread body. It writes the board's upgrade request register and waits for a
        /// reply, then sends hex lines until the board answers 'S' (success) or 'E' (failure).
        /// Running out of lines without an 'S' ends as failure. Afterwards it waits 12 s, re-probes
        /// all boards so revisions refresh, and reports the final status with 100.0. All events
        /// here are raised on this worker thread.
        /// </summary>
        private static void Upgrade(object param)
        {
            PICUpgradeInfo picUpgradeInfo = (PICUpgradeInfo)param;

            bool success = false;
            // With nothing to send, the method returns before Busy is set or any status is raised.
            if (picUpgradeInfo == null || picUpgradeInfo.HexLines == null || picUpgradeInfo.HexLines.Count <= 0)
                return;

            PICInfo picInfo = GetInfo(picUpgradeInfo.BoardName);

            Busy = true;
            SetStatus(picInfo, UpgradeStatus.OnProgress, 0.0);

            // Send request to upgrade HW
            List<ushort> values = new List<ushort>();
            values.Add(picInfo.UpgradeRegValue);
            // A failed request write is only logged, and the transfer still goes ahead.
            if (m_comPortHandler.WriteModusAsciiRegister(m_protocol, (byte)picInfo.BoardAddress, (byte)picInfo.UpgradeRegAddress, 1, values, false) != ComPort.Result.WriteSuccess)
            {
                FileDbHandler.DebugLog.Add($"Failed to send request to FW for upgrade");
            }

            // The reply should be 'N'; anything else is logged, but the lines are still sent.
            HexLineTransferStatus status = ReadFWResponse();
            if (status != HexLineTransferStatus.NextLine)
                FileDbHandler.DebugLog.Add($"FW is not ready to receive hex lines");

            int totalLines = picUpgradeInfo.HexLines.Count;

            SetStatus(picInfo, UpgradeStatus.OnProgress, 0.0);

            status = HexLineTransferStatus.Success;

            // Send each line in the hex file to hw and check for the response
            m_comPortHandler.EnableCommandTrace = false;
            for (int i = 0; i < picUpgradeInfo.HexLines.Count; i++)
            {
                // Percentage done after this line. Example: index 49 of 200 lines gives 100*50/200
                // = 25.0. It is reported only while the board keeps answering 'N'.
                double progress = ((100.0 * (i + 1)) / totalLines);
                status = SendHexLineToHW(picUpgradeInfo.HexLines[i]);

                if (status == HexLineTransferStatus.Error)
                {
                    success = false;
                    break;
                }
                else if (status == HexLineTransferStatus.Success)
                {
                    success = true;
                    break;
                }
                else
                {
                    SetStatus(picInfo, UpgradeStatus.OnProgress, progress);
                }
            }
            Thread.Sleep(12000);// Give it 12 seconds for the FW to handle that file download.
            m_comPortHandler.EnableCommandTrace = true;

            // Re-reads the revisions of every board, so PICInfo reflects the new firmware before
            // the final status is raised.
            CheckFWConnection();

            SetStatus(picInfo, success ? UpgradeStatus.Success : UpgradeStatus.Failure, 100.0);

            Busy = false;
        }

        /// <summary>
        /// Polls all boards until every one answers or about 300,000 ms (five minutes by
        /// Environment.TickCount) have passed since the start. Each failed round waits one more
        /// second on top of the probe's own waits. Returns the last connection result.
        /// </summary>
        public static bool WaitForFWReboot()
        {
            bool fwConnected = true;
            int startTime = Environment.TickCount;
            int currTime = startTime;

            do
            {
                fwConnected = CheckFWConnection();
                if (!fwConnected)
                {
                    // Elapsed time is measured only on failed rounds; a successful round ends the
                    // loop anyway.
                    currTime = Environment.TickCount;
                    Thread.Sleep(1000);
                }
            }
            while ((currTime - startTime) <= 300000 && fwConnected == false); // Try for 5 minutes.

            if (fwConnected == false)
                FileDbHandler.DebugLog.Add($"FW is not restarted... timeout occurred....");

            return fwConnected;
        }

        /// <summary>
        /// Sends one hex line plus CR LF as raw bytes and reads the board's one-byte reply.
        /// Example: a 43-character line becomes a 45-byte message. An empty line returns Error
        /// without sending anything.
        /// </summary>
        private static HexLineTransferStatus SendHexLineToHW(string hexLine)
        {
            if (hexLine.Length <= 0)
                return HexLineTransferStatus.Error;

            byte[] message = new byte[hexLine.Length + 2];
            // A leading ':' is sent as byte 59; every other character goes out as its low byte.
            message[0] = (hexLine[0] == ':') ? (byte)59 : (byte)hexLine[0];
            for (int i = 1; i < hexLine.Length; i++)
            {
                message[i] = (byte)hexLine[i];
            }
            message[hexLine.Length] = 0x0D; // \r
            message[hexLine.Length + 1] = 0x0A; // \n

            // Only an 'E' reply is retried, and with RetryCount 1 each line gets two attempts. A
            // failed write returns Error at once, without a retry.
            int numberOfRetries = (m_comPortHandler.RetryCount + 1);
            HexLineTransferStatus status;
            do
            {
                if (m_comPortHandler.Write(message.Length, message) != ComPort.Result.WriteSuccess)
                {
                    FileDbHandler.DebugLog.Add($"Failed to send hex line <{hexLine}>");
                    return HexLineTransferStatus.Error;
                }

                // 9 ms busy wait between sending the line and reading the reply.
                NOP(0.009);

                status = ReadFWResponse();
                numberOfRetries--;
            }
            while (status == HexLineTransferStatus.Error && numberOfRetries > 0);

            string statusMsg = "";
            switch (status)
            {
                case HexLineTransferStatus.NextLine:
                    statusMsg = "FW is ready for next line,";
                    break;

                case HexLineTransferStatus.Success:
                    statusMsg = "FW upgrade is complete,";
                    break;

                case HexLineTransferStatus.Error:
                    statusMsg = "Error in FW,";
                    break;
            }
            FileDbHandler.DebugLog.Add($"{statusMsg} after sending hex line <{hexLine}>");
            return status;
        }

        /// <summary>
        /// Reads one byte into a two-byte buffer and maps it to a status. Any other byte, including
        /// 0 when nothing is written into the buffer, is logged and treated as NextLine, so the
        /// caller keeps sending.
        /// </summary>
        private static HexLineTransferStatus ReadFWResponse()
        {
            byte[] recvMessage = new byte[2];

            m_comPortHandler.Read(1, recvMessage);

            byte response = recvMessage[0];

            if (response == 'N')
                return HexLineTransferStatus.NextLine;
            else if (response == 'S')
                return HexLineTransferStatus.Success;
            else if (response == 'E')
                return HexLineTransferStatus.Error;

            FileDbHandler.DebugLog.Add($"PIC Response = {(int)response}");

            return HexLineTransferStatus.NextLine;
        }

        /// <summary>
        /// Raises OnUpgradeStatus with a null sender; without subscribers nothing happens.
        /// </summary>
        private static void SetStatus(PICInfo picInfo, UpgradeStatus status, object data)
        {
            if (OnUpgradeStatus != null)
                OnUpgradeStatus(null, picInfo, status, data);
        }

        private static void OnDataChanged(PICInfo picInfo, UpgradeStatus status, object data)
        {
            if (OnUpdateData != null)
                OnUpdateData(null, picInfo, status, data);
        }
        
        /// <summary>
        /// Clears the temp folder first, so the copy and the extraction do not run into files from
        /// an earlier package. Any exception is shown to the user as an error message, and
        /// UpgradeInfos keeps whatever it held before.
        /// </summary>
        private static void LoadPackage()
        {
            Cleanup();

            try
            {
                ExtractPackage(m_pkgPath);
                LoadPackage(GenUtil.GetAppDirectory() + "\\Temp\\Temp");
            }
            catch (Exception e)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_EXCEPTION") + e.Message);
            }
        }

        /// <summary>
        /// Searches the extracted tree, subfolders included, for index files named
        /// 3700Upgrade*.ini; each becomes one UpgradeInfo, in the order GetFiles returns them. Each
        /// one is classified against the selected chassis's boards and has its hex paths made
        /// absolute. With no index file, UpgradeInfos becomes null, which LoadUpgrade reports as
        /// not loaded.
        /// </summary>
        private static void LoadPackage(string dirPath)
        {
            var upgradeIndexFile = Directory.GetFiles(dirPath, "3700Upgrade*.ini", SearchOption.AllDirectories);
            if (upgradeIndexFile.Length > 0)
            {
                List<UpgradeInfo> upgradeInfos = new List<UpgradeInfo>();

                for (int i = 0; i < upgradeIndexFile.Length; i++)
                {
                    var upgradeInfo = PurseINIFile(upgradeIndexFile[i]);
                    if (upgradeInfo != null)
                    {
                        upgradeInfos.Add(upgradeInfo);

                        // Validation reads m_picInfos through GetInfo, so a chassis must already
                        // be selected and probed for revisions to be compared.
                        ValidateUpgrade(ref upgradeInfo);
                        UpdateHexFilePaths(ref upgradeInfo);
                    }
                }

                m_packageInfo.UpgradeInfos = upgradeInfos;
            }
            else
            {
                m_packageInfo.UpgradeInfos = null;
            }
        }

        /// <summary>
        /// Prefixes each hex path with the folder of its index file. Example: an index file in
        /// ...\Temp\Temp\v2 and hex path main.hex give ...\Temp\Temp\v2\main.hex. A hex path that
        /// already starts with a backslash gets no extra one.
        /// </summary>
        private static void UpdateHexFilePaths(ref UpgradeInfo upgradeInfo)
        {
            if (upgradeInfo == null ||
                upgradeInfo.PicInfos == null || upgradeInfo.PicInfos.Count <= 0)
                return;

            var dirPath = GetDir(upgradeInfo.IniFilePath);
            for (int i = 0; i < upgradeInfo.PicInfos.Count; i++)
            {
                PICUpgradeInfo picInfo = upgradeInfo.PicInfos[i];

                if (picInfo != null)
                {
                    string str = dirPath;
                    if (picInfo.HexFilePath.IndexOf('\\') != 0)
                        str += "\\";

                    str += picInfo.HexFilePath;
                    picInfo.HexFilePath = str;
                }
            }
        }

        /// <summary>
        /// Creates an UpgradeInfo holding the index file path and has UpgradeIndexFile.LoadData
        /// fill it by ref.
        /// </summary>
        private static UpgradeInfo PurseINIFile(string filePath)
        {
            UpgradeInfo upgradeInfo = new UpgradeInfo();
            upgradeInfo.IniFilePath = filePath;
            UpgradeIndexFile.LoadData(ref upgradeInfo);

            return upgradeInfo;
        }

        /// <summary>
        /// Linear search of the selected chassis's boards by exact name; returns null when none
        /// matches.
        /// </summary>
        private static PICInfo GetInfo(string boardName)
        {
            for (int i = 0; i < m_picInfos.Length; i++)
            {
                if (m_picInfos[i].BoardName == boardName)
                {
                    return m_picInfos[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds an upgrade entry by exact board name; returns null for a null or empty upgrade, or
        /// when nothing matches.
        /// </summary>
        public static PICUpgradeInfo GetPICUpgradeInfo(UpgradeInfo upgradeInfo, string picName)
        {
            if (upgradeInfo == null || upgradeInfo.PicInfos == null || upgradeInfo.PicInfos.Count <= 0)
                return null;

            for (int i = 0; i < upgradeInfo.PicInfos.Count; i++)
            {
                PICUpgradeInfo picInfo = upgradeInfo.PicInfos[i];

                if (picInfo.BoardName == picName)
                    return picInfo;
            }

            return null;
        }

        private static string GetNewRev(string filePath)
        {
            int idx = filePath.IndexOf('_');
            if (idx <= 0)
                return null;

            var rev = filePath.Substring(idx + 1);
            idx = rev.IndexOf('.');
            if (idx <= 0)
                return null;

            rev = rev.Substring(0, idx);

            return rev;
        }

        /// <summary>
        /// Classifies each board entry in an upgrade. Entries whose board is not in the selected
        /// chassis, or did not answer, are left untouched.
        /// </summary>
        private static void ValidateUpgrade(ref UpgradeInfo upgradeInfo)
        {
            if (upgradeInfo == null || upgradeInfo.PicInfos == null)
                return;

            for (int i = 0; i < upgradeInfo.PicInfos.Count; i++)
            {
                PICUpgradeInfo picUpgradeInfo = upgradeInfo.PicInfos[i];

                PICInfo picInfo = GetInfo(picUpgradeInfo.BoardName);

                if (picInfo != null && picInfo.PICConnected)
                    ValidateUpgrade(picInfo.PCARev, picInfo.FwRevCurrent, ref picUpgradeInfo);
            }
        }

        /// <summary>
        /// Sets UpgradeType from the board's current revisions. The first CompatiblePCARevs entry
        /// is either "##", meaning any board, or a comma list that is split and trimmed to replace
        /// the list; matching ignores case, so "A1, B2" matches a current "b2". A compatible board
        /// then becomes Same, Downgrade or Upgrade by comparing upper-cased firmware revision
        /// strings, while an incompatible one stays NA. Returns whether the board is compatible.
        /// </summary>
        private static bool ValidateUpgrade(string currPCARev, string currFWRev, ref PICUpgradeInfo picUpgradeInfo)
        {
            bool compatibleBoard = false;

            // Check for "No Upgrade" signal.
            picUpgradeInfo.UpgradeType = UpgradeType.NA;
            if (picUpgradeInfo.CompatiblePCARevs[0] == "##") // No upgrade
            {
                compatibleBoard = true;
            }
            else
            {
                var revisions = picUpgradeInfo.CompatiblePCARevs[0].Split(',');
                picUpgradeInfo.CompatiblePCARevs.Clear();
                for (int j = 0; j < revisions.Length; j++)
                {
                    picUpgradeInfo.CompatiblePCARevs.Add(revisions[j].Trim());
                    if (picUpgradeInfo.CompatiblePCARevs[j].ToUpper() == currPCARev.Trim().ToUpper())
                    {
                        compatibleBoard = true;
                    }
                }
            }

            if (compatibleBoard)
            {
                picUpgradeInfo.UpgradeType = UpgradeType.Upgrade;

                //we have the pca code //compare fw rev
                int compare = currFWRev.ToUpper().CompareTo(picUpgradeInfo.FwRevNew.ToUpper());
                if (compare == 0)
                {
                    picUpgradeInfo.UpgradeType = UpgradeType.Same;
                }
                else if (compare > 0)
                {
                    picUpgradeInfo.UpgradeType = UpgradeType.Downgrade;
                }
            }

            return compatibleBoard;
        }

        /// <summary>
        /// Reads the whole hex file into a new HexLines list, one entry per line. Any exception,
        /// including a null entry or a missing file, returns false.
        /// </summary>
        private static bool LoadHexLines(ref PICUpgradeInfo picInfo)
        {
            try
            {
                StreamReader reader = new StreamReader(picInfo.HexFilePath);
                picInfo.HexLines = new List<string>();
                while (!reader.EndOfStream)
                {
                    picInfo.HexLines.Add(reader.ReadLine());
                }
                reader.Close();
                reader.Dispose();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when called off the WPF dispatcher thread, as happens in handlers of events raised
        /// by the upgrade worker thread.
        /// </summary>
        public static bool IsInvokeRequired()
        {
            if (Thread.CurrentThread.ManagedThreadId != Application.Current.Dispatcher.Thread.ManagedThreadId)
                return true;

            return false;
        }

        /// <summary>
        /// Copies the .pkg into Temp under the same name with .pkg replaced by .zip, then unzips it
        /// into Temp\Temp, the folder LoadPackage scans. Example: a package named Main_3.pkg
        /// becomes Temp\Main_3.zip. Both Temp folders are created if they are absent.
        /// </summary>
        public static void ExtractPackage(string packagePath)
        {
            var dir = GenUtil.GetAppDirectory() + "\\Temp\\";
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(dir + "Temp\\");

            var extractTo = packagePath.Substring(packagePath.LastIndexOf("\\") + 1).Replace(".pkg", ".zip");
            File.Copy(packagePath, dir + extractTo);
            var extractedComponentFilePath = dir + extractTo;
            var extractDependencyFilesToFilePath = dir + "Temp";

            System.IO.Compression.ZipFile.ExtractToDirectory(extractedComponentFilePath, extractDependencyFilesToFilePath);
        }

        private static string GetDir(string filePath)
        {
            // The path comes from Directory.GetFiles, which ends it with the platform's separator.
            int idx = filePath.LastIndexOfAny(new char[] { '\\', '/' });
            if (idx > 0)
            {
                return filePath.Substring(0, idx);
            }

            return "";
        }

        /// <summary>
        /// Deletes the Temp folder under the app directory; any error, such as the folder not
        /// existing, is swallowed.
        /// </summary>
        public static void Cleanup()
        {
            try
            {
                Cleanup(GenUtil.GetAppDirectory() + "\\Temp");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only attributes equal to exactly Directory take the recursive directory delete; every
        /// other value goes through File.Delete.
        /// </summary>
        private static void Cleanup(string filePath)
        {
            FileAttributes attr = File.GetAttributes(filePath);

            //detect whether its a directory or file
            if (attr == FileAttributes.Directory)
            {
                Directory.Delete(filePath, true);
            }
            else
            {
                File.Delete(filePath);
            }
        }
    }
}
