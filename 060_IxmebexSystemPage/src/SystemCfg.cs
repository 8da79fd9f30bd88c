/*
 * Keeps one shared record of a navigation unit's system settings, versions and load figures,
 * filled in from text lines the unit sends. InitCommandResponses registers one regex per expected
 * reply line, then subscribes ParseMsg to the loader's system messages. ParseMsg hands each line
 * to the base parser and clears per-message flags. ProcessCmd then copies captured values into
 * properties and pushes CPU and UART load into Windows performance counters. Two static events
 * notify pages: one when a displayed value changed, and one when the IMU sensor type arrives.
 * InitCounters must run before load values can reach any counter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;
using Ixmebex.LicenseInfo;
using Ixmebex.MessageParser;
using Ixmebex.PageInterfaces;

namespace Ixmebex.SystemPage
{
  public class SystemCfg : GenericCfg, ISystemCfgHardwareCheck, ISystemPort
  {
    /// <summary>
    /// Command port as the unit reports it; the MyPort regex only captures digits, and until then
    /// it holds "0", which IsOurPortSerial treats as serial.
    /// </summary>
    public String m_sThisPort = "0";
    /// <summary>
    /// Rx/Tx load text per UART index 0 to 4, stays null until the first UART load line is parsed.
    /// </summary>
    public Tuple<String, String>[] m_tUartLoad;

    /// <summary>
    /// Set by ProcessCmd and read back by ParseMsg to decide whether to fire ListChangedEvent and
    /// what to return.
    /// </summary>
    private bool m_refresh;
    private static SystemCfg s_config;
    /// <summary>
    /// Stays null if InitCounters is never called or fails before assigning it; SetCounter then
    /// ignores CPU load.
    /// </summary>
    private PerformanceCounter m_cpuLoad = null;
    private string[] m_saPorts;
    /// <summary>
    /// Numeric form of m_sThisPort, left at 0 when the captured text does not parse.
    /// </summary>
    private int m_portNumber;

    private static void Log(String sMsg)
    {
      HubConfigMain.Log(sMsg);
    }

    public bool IsSoundEnabled { get; private set; }
    public string SerialNumber { get; private set; }
    public LodestarHardwareVersionType HardwareVersionType { get; private set; }
    public string FirmwareVersion { get; private set; }
    public string Uart { get; private set; }
    public string Interc { get; private set; }
    public string PicSerialNumber { get; private set; }
    public string AppLevel { get; private set; }
    public string UserLevel { get; private set; }
    public bool InsUseValueReceived { get; private set; }
    public string InsUse { get; private set; }
    public bool UseUsblDepth { get; private set; }
    public bool UseXPOSDepth { get; private set; }
    public bool CommandMode { get; private set; }
    public bool LeavingCmd { get; private set; }
    public bool SysSaveFlashCmd { get; private set; }
    public bool Initialised { get; set; }
    public bool AutoShutDownDelay { get; private set; }
    public int AutoShutDownDelaySecs { get; private set; }
    public string CpuLoad { get; private set; }
    public double ZmdCrpDepth { get; private set; }
    public Byte InsKfDelay { get; private set; } = 2;
    public SprintSensorType LodestarSensorType { get; private set; } = SprintSensorType.Unsupported;
    public bool IsLodestarSensorTypeInitialised { get; private set; }
    public bool Syrinx { get; private set; }
    public LodestarType LodestarType { get; private set; }

    public string MacAddress
    {
      // Reorders the six colon-separated parts by swapping each pair and drops the colons, e.g.
      // "01:23:45:67:89:AB" gives "23016745AB89"; any other part count gives "".
      get
      {
        String sMac = "";
        if (!String.IsNullOrEmpty(m_sMacAddress))
        {
          String[] saSplit = m_sMacAddress.Split(':');
          if (saSplit.Length == 6)
          {
            sMac = saSplit[1] + saSplit[0] + saSplit[3] + saSplit[2] + saSplit[5] + saSplit[4];
          }
          else
            sMac = "";
        }
        return sMac;
      }
    }

    private String m_sMacAddress = "";
    private readonly List<PerformanceCounter> m_counters = new List<PerformanceCounter>();
    private bool m_bUseCounters = true;

    /// <summary>
    /// Turns a hex string into bytes, two characters per byte, e.g. "1F" gives (1 &lt;&lt; 4) + 15
    /// = 31; an odd length throws before any conversion.
    /// </summary>
    public static byte[] StringToByteArrayFastest(string hex)
    {
      if (hex.Length % 2 == 1)
        throw new Exception("The binary key cannot have an odd number of digits");

      int iLen = hex.Length >> 1;
      byte[] arr = new byte[iLen];

      for (int i = 0; i < iLen; ++i)
        arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));

      return arr;
    }

    private static int GetHexVal(char hex)
    {
      // Characters below ':' are digits and lose '0'; others lose '7' (ASCII 55), so 'A' (65) maps
      // to 10 and 'F' to 15.
      return hex - (hex < ':' ? '0' : '7');
    }

    /// <summary>
    /// Private so that instances only come from GetCfg; every text property starts as "" so callers
    /// can use them before any reply arrives.
    /// </summary>
    private SystemCfg()
      : base()
    {
      IsSoundEnabled = false;
      SerialNumber = "";
      FirmwareVersion = "";
      Uart = "";
      Interc = "";
      PicSerialNumber = "";
      AppLevel = "";
      UserLevel = "";
      InsUseValueReceived = false;
      InsUse = "";
      UseUsblDepth = false;
      UseXPOSDepth = false;
      CommandMode = false;
      LeavingCmd = false;
      SysSaveFlashCmd = false;
      Initialised = false;
      AutoShutDownDelay = false;
      CpuLoad = "";
      IsLodestarSensorTypeInitialised = false;
    }

    /// <summary>
    /// Builds the single instance and calls Initialise on the first call; later calls return that
    /// same instance without initialising again.
    /// </summary>
    public static SystemCfg GetCfg()
    {
      if (s_config != null)
        return s_config;

      s_config = new SystemCfg();
      s_config.Initialise();

      return s_config;
    }

    //===========================================================================================
    private static event GenericPage.PropertyChangedHandler ListChangedEvent;

    /// <summary>
    /// Handlers run after ParseMsg whenever a parsed line changed something shown on a page.
    /// </summary>
    public static void SubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
    {
      ListChangedEvent += ev;
    }

    public static void UnsubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
    {
      if (ListChangedEvent != null)
        ListChangedEvent -= ev;
    }

    private static void FireListChanged()
    {
      if (ListChangedEvent != null)
        ListChangedEvent();
    }
    //===========================================================================================

    protected override void InitCommandResponses()
    {
      // Each call adds its regexes to m_lsRegEx; ParseMsg is subscribed last so incoming messages
      // only arrive once every pattern is registered.
      InitPort();
      InitNetPort();
      InitSystemImuSensorType(); // This also determines the Lodestar sensor type
      InitSerial();
      InitAppLevel();
      InitUserLevel();
      InitAutoShutdown();
      InitInsUseUsblDepth();
      InitInsUseXposDepth();
      InitZmdCrpDepth();
      InitINS_KF_Delay();
      InitInsUse();
      InitCommandMode();
      InitLeavingCmd();
      InitSysSaveFlash();
      InitSave();
      InitCpuLoad();
      InitUartLoad();
      InitSysSprintSyrinx();
      Loading_Parser.SubscribeToSystemMsg(ParseMsg);
    }

    //############## Port reporting ###################################

    private void InitPort()
    {
      // Captures the serial command port number; a match also marks the record as Initialised in
      // ProcessCmd.
      CommandSet cmd = new CommandSet("UART Port (?<MyPort>[0-9]+)", "Identify Command port (serial)");
      cmd.m_lsParams.Add(new ParseCfgParam("MyPort"));
      m_lsRegEx.Add(cmd);
      m_cmdResponseList.Add("port");
    }
    private void InitNetPort()
    {
      // Shares the MyPort capture name with InitPort, so a TCP port number lands in the same
      // fields, and IsOurPortSerial then sees a value of 5 or more.
      CommandSet cmd = new CommandSet("NET TCPIP Port (?<MyPort>[0-9]+)", "Identify Command port (net)");
      cmd.m_lsParams.Add(new ParseCfgParam("MyPort"));
      m_lsRegEx.Add(cmd);
    }
    private void InitHardwareVersionInformation()
    {
      // Only "V3" is read as V3 in ProcessCmd; any other captured code is taken as V2.
      var cmd = new CommandSet(@"CPU HARDWARE (?<HardwareVersion>[A-Z0-9]+)", "Hardware version information");
      cmd.m_lsParams.Add(new ParseCfgParam("HardwareVersion"));
      m_lsRegEx.Add(cmd);
    }

    //CPU 14.7
    private void InitCpuLoad()
    {
      // CPU load lines skip the page refresh and only update CpuLoad and the CPU counter.
      var cmd = new CommandSet("CPU (?<Cpu>[0-9.]+)", "SPRINT CPU Loading");
      cmd.m_lsParams.Add(new ParseCfgParam("Cpu"));
      m_lsRegEx.Add(cmd);
    }

    //U0 Rx 0.0% Tx 0.0%
    private void InitUartLoad()
    {
      // Parameters are added as UartId, Rx, Tx; ProcessCmd depends on this order because the Tx
      // case uses the id and Rx text stored by the earlier cases.
      var cmd = new CommandSet("U(?<UartId>[0-4]) Rx (?<Rx>[0-9.]+)% Tx (?<Tx>[0-9.]+)%", "SPRINT UART Loading");
      cmd.m_lsParams.Add(new ParseCfgParam("UartId"));
      cmd.m_lsParams.Add(new ParseCfgParam("Rx"));
      cmd.m_lsParams.Add(new ParseCfgParam("Tx"));
      m_lsRegEx.Add(cmd);
    }

    private void InitSave()
    {
      // Flash has no case in ProcessCmd, so a match here only sets m_refresh.
      CommandSet cmd = new CommandSet("SYS SAVE (?<Flash>FLASH)", "System Saved To Flash");
      cmd.m_lsParams.Add(new ParseCfgParam("Flash"));
      m_lsRegEx.Add(cmd);
    }

    private void InitInsUse()
    {
      CommandSet cmd = new CommandSet("INS USE (?<Use>[A-Z0 ]+)", "Collect current Aiding inputs");
      cmd.m_lsParams.Add(new ParseCfgParam("Use"));
      m_lsRegEx.Add(cmd);

      m_cmdResponseList.Add("ins use");
    }

    private void InitInsUseUsblDepth()
    {
      CommandSet cmd = new CommandSet(@"INS SUSBL USEVERTICAL[ ]*(?<UseUSBLDepth>[0-1])", "SUSBL Use Vertical status");
      cmd.m_lsParams.Add(new ParseCfgParam("UseUSBLDepth"));
      m_lsRegEx.Add(cmd);

      m_cmdResponseList.Add("ins susbl usevertical");
    }

    private void InitInsUseXposDepth()
    {
      CommandSet cmd = new CommandSet(@"INS XPOS USEVERTICAL[ ]*(?<UseXPOSDepth>[0-1])", "External Position Use Vertical status");
      cmd.m_lsParams.Add(new ParseCfgParam("UseXPOSDepth"));
      m_lsRegEx.Add(cmd);

      m_cmdResponseList.Add("ins xpos usevertical");
    }

    private void InitZmdCrpDepth()
    {
      // The character class accepts exponent notation such as "1.5e+02"; text that still fails
      // double.TryParse leaves the old depth.
      CommandSet cmd = new CommandSet(@"ZMD CRPDEPTH[ ]*(?<CRPDepth>[0-9\.e\+\-]+)", "ZMD CRP Depth");
      cmd.m_lsParams.Add(new ParseCfgParam("CRPDepth"));
      m_lsRegEx.Add(cmd);

      m_cmdResponseList.Add("ZMD CRPDEPTH");
    }

    private void InitINS_KF_Delay()
    {
      // The value goes through Convert.ToByte, so digits above 255 raise an OverflowException
      // instead of being stored.
      CommandSet cmd = new CommandSet(@"INS[ ]*KFDELAY[ ]*(?<KFDelay>[0-9]+)", "Maximum Aiding Sensor Latency");
      cmd.m_lsParams.Add(new ParseCfgParam("KFDelay"));
      m_lsRegEx.Add(cmd);
      m_cmdResponseList.Add("ins kfdelay");
    }

    private void InitAutoShutdown()
    {
      // Both captures are parsed separately in ProcessCmd; a failed parse keeps the earlier value
      // of that field only.
      CommandSet cmd = new CommandSet("SYS AUTOSHUTDOWN (?<ShutdownOn>[01]) DELAY (?<ShutdownDelay>[0-9]+)", "Collect System type");
      cmd.m_lsParams.Add(new ParseCfgParam("ShutdownOn"));
      cmd.m_lsParams.Add(new ParseCfgParam("ShutdownDelay"));
      m_lsRegEx.Add(cmd);

      m_cmdResponseList.Add("sys autoshutdown");
    }

    private void InitSystemImuSensorType()
    {
      // The number is cast directly to SprintSensorType, and every match fires the sensor type
      // event, even when the value is unchanged.
      CommandSet cmd = new CommandSet("SYS IMUSENS (?<SensorType>[0-9]+)", "Collect sensor type");
      cmd.m_lsParams.Add(new ParseCfgParam("SensorType"));
      m_lsRegEx.Add(cmd);

      m_cmdResponseList.Add("sys imusens");
    }

    private void InitAppLevel()
    {
      CommandSet cmd = new CommandSet(@"PIC Application Status: (?<AppLevel>.+)", "Application Status");
      cmd.m_lsParams.Add(new ParseCfgParam("AppLevel"));
      m_lsRegEx.Add(cmd);
    }

    private void InitUserLevel()
    {
      CommandSet cmd = new CommandSet(@"PIC User Status: (?<UserLevel>.+)", "User Status");
      cmd.m_lsParams.Add(new ParseCfgParam("UserLevel"));
      m_lsRegEx.Add(cmd);
    }

    private void InitSerial()
    {
      // The serial must have word characters, a hyphen, then optional word characters, e.g.
      // "ABC-123".
      CommandSet cmd = new CommandSet(@"IMU SN (?<SerialNo>\w+\-\w*)", "Serial Number");
      cmd.m_lsParams.Add(new ParseCfgParam("SerialNo"));
      m_lsRegEx.Add(cmd);

      cmd = new CommandSet(@"FIRMWARE (?<Firmware>[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+)", "Firmware version");
      cmd.m_lsParams.Add(new ParseCfgParam("Firmware"));
      m_lsRegEx.Add(cmd);

      cmd = new CommandSet(@"CPU UART FPGA (?<Uart>[/0-9]+)", "UART FPGA Version");
      cmd.m_lsParams.Add(new ParseCfgParam("Uart"));
      m_lsRegEx.Add(cmd);

      cmd = new CommandSet(@"CPU Interconnection FPGA (?<InterC>[/0-9]+)", "Interconnection Version");
      cmd.m_lsParams.Add(new ParseCfgParam("InterC"));
      m_lsRegEx.Add(cmd);

      cmd = new CommandSet(@"PIC VERSION (?<Version>[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+)", "Security Version");
      cmd.m_lsParams.Add(new ParseCfgParam("Version"));
      m_lsRegEx.Add(cmd);

      cmd = new CommandSet(@"PIC SN (?<PicSn>[0-9]+)", "Security Serial Number");
      cmd.m_lsParams.Add(new ParseCfgParam("PicSn"));
      m_lsRegEx.Add(cmd);

      // These two patterns are registered here, so the MAC and hardware version are only
      // recognised after InitSerial runs.
      InitMacAddress();
      InitHardwareVersionInformation();
      m_cmdResponseList.Add("eng list");  // otherwise it will not be detected here!
    }

    private void InitMacAddress()
    {
      CommandSet cmd = new CommandSet(@"SYS MAC (?<MAC>.+)", "MAC Address");
      cmd.m_lsParams.Add(new ParseCfgParam("MAC"));
      m_lsRegEx.Add(cmd);
    }

    //>SAINTS Command Line
    private void InitCommandMode()
    {
      // This pattern, InitLeavingCmd and InitSysSaveFlash all capture under the name CmdOS;
      // ProcessCmd tells them apart by the captured text.
      CommandSet cmd = new CommandSet(".*% (?<CmdOS>SAINTS) Command Line", "Command Line");
      cmd.m_lsParams.Add(new ParseCfgParam("CmdOS"));
      m_lsRegEx.Add(cmd);
    }

    //>Leaving SAINTS Command Line
    private void InitLeavingCmd()
    {
      CommandSet cmd = new CommandSet(".*% (?<CmdOS>Leaving) SAINTS Command (Mode|Line)", "Leaving Command Line");
      cmd.m_lsParams.Add(new ParseCfgParam("CmdOS"));
      m_lsRegEx.Add(cmd);
    }

    //>SYS SAVE FLASH
    private void InitSysSaveFlash()
    {
      CommandSet cmd = new CommandSet(".*(?<CmdOS>SYS) SAVE FLASH", "Sys Save flash");
      cmd.m_lsParams.Add(new ParseCfgParam("CmdOS"));
      m_lsRegEx.Add(cmd);
    }

    private void InitSysSprintSyrinx()
    {
      // The whole rest of the line is kept, so ProcessCmd sees text such as "SPRINT_NAV_4K" both
      // for the NAV test and the type lookup.
      CommandSet cmd = new CommandSet("SYS INSTTYPE (?<Syrinx>.*)", "Syrinx support");
      cmd.m_lsParams.Add(new ParseCfgParam("Syrinx"));
      m_lsRegEx.Add(cmd);
      m_cmdResponseList.Add("sys insttype");
    }

    //############## Parse and initialise vessel config ###############
    public override bool ParseMsg(String sMsg)
    {
      // These three flags describe only the message being parsed, so they are cleared first and
      // are true afterwards only if this line set them.
      CommandMode = false;
      LeavingCmd = false;
      SysSaveFlashCmd = false;
      m_refresh = false;

      base.ParseMsg(sMsg);

      // m_refresh is set only by ProcessCmd, and the Cpu and Tx cases clear it again, so load
      // lines never fire ListChangedEvent.
      if (m_refresh)
        FireListChanged();

      System.Threading.Thread.Sleep(0);  // yield to others especially if UART is 100% loaded

      return m_refresh;
    }

    public object[] GetLodestarSupportedBaudRates()
    {
      // Only V2 hardware uses the older baud list; V3 and any other value get the V3 list.
      return (HardwareVersionType == LodestarHardwareVersionType.V2)
        ? PortSettings.LodestarBaudRates
        : PortSettings.LodestarBaudRatesV3;
    }

    protected override void ProcessCmd(CommandSet cs)
    {
      // Set before the loop so every matched command requests a refresh unless a case below clears
      // it.
      m_refresh = true;     // request update of displayed page
      // iVal and sRx live across loop iterations so one UART line can carry the id and Rx text
      // forward to the Tx case.
      int iVal = 0;
      var sRx = "";
      foreach (ParseCfgParam cfg in cs.m_lsParams)
      {
        switch (cfg.m_sName)
        {
          case "MyPort":
            m_sThisPort = cfg.Value;
            if (Int32.TryParse(cfg.Value, out var port))
              m_portNumber = port;
            Initialised = true;
            break;

          case "MAC":
            m_sMacAddress = cfg.Value;
            break;

          case "Sound":
            IsSoundEnabled = cfg.Value == "1";
            break;

          case "SerialNo":
            SerialNumber = cfg.Value;
            break;

          case "HardwareVersion":
            // Any value other than "V3" becomes V2.
            HardwareVersionType = cfg.Value == "V3" ? LodestarHardwareVersionType.V3 : LodestarHardwareVersionType.V2;
            break;

          case "Firmware":
            FirmwareVersion = cfg.Value;
            break;

          case "Uart":
            Uart = cfg.Value;
            break;

          case "InterC":
            Interc = cfg.Value;
            break;

          case "PicSn":
            PicSerialNumber = cfg.Value;
            break;

          case "AppLevel":
            AppLevel = cfg.Value;
            break;

          case "UserLevel":
            UserLevel = cfg.Value;
            break;

          case "Use":
            InsUse = cfg.Value;
            InsUseValueReceived = true;
            break;

          case "UseUSBLDepth":
            UseUsblDepth = cfg.Value == "1";
            break;

          case "UseXPOSDepth":
            UseXPOSDepth = cfg.Value == "1";
            break;

          case "CRPDepth":
            if (double.TryParse(cfg.Value, out double dVal))
              ZmdCrpDepth = dVal;
            break;

          case "KFDelay":
            InsKfDelay = Convert.ToByte(cfg.Value);
            break;

          case "ShutdownOn":
            // A failed parse breaks out and keeps the earlier AutoShutDownDelay.
            if (!Int32.TryParse(cfg.Value, out iVal))
              break;
            AutoShutDownDelay = (iVal == 1);
            break;

          case "ShutdownDelay":
            if (!Int32.TryParse(cfg.Value, out iVal))
              break;
            AutoShutDownDelaySecs = iVal;
            break;

          case "SensorType":
            if (!Int32.TryParse(cfg.Value, out iVal))
              break;

            // Any integer is accepted here, including values with no named SprintSensorType
            // member.
            LodestarSensorType = (SprintSensorType)iVal;
            IsLodestarSensorTypeInitialised = true;
            FireLodestarSensorTypeChangedEvent();
            break;

          case "CmdOS":
            // "SAINTS" falls to default and sets CommandMode, "Leaving" sets LeavingCmd and "SYS"
            // sets SysSaveFlashCmd.
            switch (cfg.Value)
            {
              case "Leaving":
                LeavingCmd = true;
                break;
              case "SYS":
                SysSaveFlashCmd = true;
                break;
              default:
                CommandMode = true;
                break;
            }
            break;

          case "Cpu":
            CpuLoad = cfg.Value;
            // E.g. "14.7" stores 147 in the CPU counter through SetCounter.
            SetCounter(m_cpuLoad, CpuLoad);
            m_refresh = false;      // no need to refresh whole page
            break;

          case "UartId":
            // TryParse writes 0 on failure, so a bad id is treated as UART 0.
            Int32.TryParse(cfg.Value, out iVal);
            break;

          case "Rx":
            sRx = cfg.Value;
            break;

          case "Tx":
            String sTx = cfg.Value;
            // m_counters holds an Rx then a Tx counter per port name, so UART n uses indices 2n
            // and 2n+1, e.g. U2 needs at least 6 entries and writes to [4] and [5].
            UpdateUartLoad(iVal, sRx, sTx);
            if (m_counters.Count > 2 * iVal + 1)
            {
              SetCounter(m_counters[2 * iVal], sRx);
              SetCounter(m_counters[2 * iVal + 1], sTx);
            }
            m_refresh = false;      // no need to refresh whole page
            break;

          case "Syrinx":
            // The NAV test is case-sensitive while ConvertToLodestarType lowercases;
            // "SPRINT_NAV_4K" gives Syrinx true and V3_4KNavigatorHousing, "v3_4k" gives Syrinx
            // false.
            Syrinx = cfg.Value.Contains("NAV");
            LodestarType = ConvertToLodestarType(cfg.Value);
            break;
        }
      }
    }

    private LodestarType ConvertToLodestarType(String type)
    {
      // Matches on lowercased text, so the firmware's case does not matter; unlisted names give
      // Unknown.
      switch (type.ToLower())
      {
        case "surface":
          return LodestarType.V2Surface;
        case "v2_1k":
          return LodestarType.V2_1KHousing;
        case "v2_3k":
          return LodestarType.V2_3KHousing;
        case "v2_5k":
          return LodestarType.V2_5KHousing;
        case "gyro_compatt":
          return LodestarType.V2BasedGyroCompatt;
        case "v2_gyro_hpt (5 element)":
          return LodestarType.V2BasedGyroHpt5Element;
        case "v2_gyro_hpt (7 element)":
          return LodestarType.V2BasedGyroHpt7Element;
        case "v3_4k":
            return LodestarType.V3_4KHousing;
        case "v3_6k":
          return LodestarType.V3_6KHousing;
        case "lodestar_nav_4k": // keep for backwards compatibility - we send either depending on the CPU version
        case "sprint_nav_4k":
          return LodestarType.V3_4KNavigatorHousing;
        case "lodestar_nav_6k":
        case "sprint_nav_6k":
          return LodestarType.V3_6KNavigatorHousing;
        case "v3gyro_hpt (5 element)":
          return LodestarType.V3BasedGyroHpt5Element;
        case "v3gyro_hpt (7 element)":
          return LodestarType.V3BasedGyroHpt7Element;
        case "v2gyroiusbl":
          return LodestarType.V2BasedGyroUsbl;
        case "v3gyroiusbl":
          return LodestarType.V3BasedGyroUsbl;
        case "oem":
          return LodestarType.Oem;
        case "v3_1k":
          return LodestarType.V3_1KHousing;
        case "ls0":
          return LodestarType.LodestarZero;
        default:
          return LodestarType.Unknown;
      }

    }

    public string ConvertOurPort()
    {
      // Serial ports are sent as the bare number, network ports get " net tcp" added, e.g. "4001"
      // gives "4001 net tcp".
      if (IsOurPortSerial())
        return m_sThisPort;
      return m_sThisPort + " net tcp";
    }

    public bool IsOurPortSerial()
    {
      // Port numbers below 5 count as serial, e.g. "3"; "4001" counts as network.
      return Convert.ToInt32(m_sThisPort) < 5;
    }

    public string ConvertFirmware()
    {
      string sDisplay = "";
      // The "2.00" check runs first; a version matching neither leaves the label empty, so
      // "x.y.z.45" gives " (45)".
      if (FirmwareVersion.Contains("2.00"))
        sDisplay = "Optimised USBL";
      else if (FirmwareVersion.Contains("2.01"))
        sDisplay = "DP INS";

      string[] saSplit = FirmwareVersion.Split('.');
      sDisplay = sDisplay + " (" + saSplit[saSplit.Length - 1] + ")";

      return sDisplay;
    }

    private void UpdateUartLoad(int nIndex, String sRx, String sTx)
    {
      // Allocated on first use with five slots, matching the U0 to U4 range of the UART regex.
      if (m_tUartLoad == null)
        m_tUartLoad = new Tuple<string, string>[5];

      // Indices outside 0 to 4 are ignored so the array cannot overflow.
      if ((nIndex < 5) && (nIndex > -1))
        m_tUartLoad[nIndex] = new Tuple<String, String>(sRx, sTx);
    }

    public void InitCounters(String[] saPortArray)
    {
      // Kept so CreateCounters can declare one Rx and one Tx counter for each name, in the same
      // order used to fill m_counters.
      m_saPorts = saPortArray; // for creation of custom counters
      try
      {
        // The category must exist before counters are opened; any exception stops the rest,
        // leaving m_cpuLoad or m_counters partly filled, which SetCounter and the Count check in
        // ProcessCmd tolerate.
        CreateCounters();

        m_cpuLoad = InitPc("CPU Load");
        foreach (string sName in m_saPorts)
        {
          // Rx then Tx per port, giving the 2n and 2n+1 layout ProcessCmd indexes into.
          m_counters.Add(InitPc(sName + " Rx"));
          m_counters.Add(InitPc(sName + " Tx"));
        }
      }
      catch (Exception e)
      {
        Log(String.Format("Failed to initialise performance counters {0}", e));
      }
    }

    private void CreateCounters()
    {
      // The full collection is built first, but it is only used when the category does not exist
      // yet.
      var counterCreationDataCollection = new CounterCreationDataCollection();

      CounterCreationData counterCreationData =
        new CounterCreationData("CPU Load",
          "SPRINT CPU Load",
          PerformanceCounterType.NumberOfItems32);
      counterCreationDataCollection.Add(counterCreationData);

      foreach (string sName in m_saPorts)
      {
        String sLocalName = sName + " Rx";
        counterCreationData =
          new CounterCreationData(sLocalName,
            "SPRINT " + sLocalName,
            PerformanceCounterType.NumberOfItems32);
        counterCreationDataCollection.Add(counterCreationData);

        sLocalName = sName + " Tx";
        counterCreationData =
          new CounterCreationData(sLocalName,
            "SPRINT " + sLocalName,
            PerformanceCounterType.NumberOfItems32);
        counterCreationDataCollection.Add(counterCreationData);
      }

      Log("Creating SPRINT custom counters");
      // Create new category with the counter we have built above.
      if (PerformanceCounterCategory.Exists("SPRINT")) return;
      try
      {
        PerformanceCounterCategory.Create("SPRINT",
          "SPRINT Performance counters",
          PerformanceCounterCategoryType.SingleInstance,
          counterCreationDataCollection);
      }
      catch (Exception e)
      {
        Log(String.Format("Unable to create Performance counters {0}", e));
      }
    }

    private static PerformanceCounter InitPc(String sName)
    {
      // Opened writable on the local machine so SetCounter can assign RawValue.
      return new PerformanceCounter
      {
        CategoryName = "SPRINT",
        CounterName = sName,
        MachineName = ".", // use local machine
        ReadOnly = false
      };
    }

    // the real counters seem to be times 10
    private void SetCounter(PerformanceCounter pc, String sVal)
    {
      // Skips quietly when the counter was never created, counters were disabled, or the text is
      // not a number.
      if (pc == null)
        return;

      if (!m_bUseCounters)
        return;

      if (!double.TryParse(sVal, out double dLoad))
        return;

      try
      {
        // Load is stored times ten as an integer, e.g. "3.25" becomes 33 after rounding.
        pc.RawValue = Convert.ToInt32(dLoad * 10);
      }
      catch (Exception)
      {
        // One failed write turns off all later counter updates for this instance.
        m_bUseCounters = false;
      }
    }

    /// <summary>
    /// event to notify when the Lodestar sensor type has been loaded
    /// </summary>
    static event Action SensorTypeFeedbackHandler;

    /// <summary>
    /// Subscribe functions to be run when the lodestar sensor type is determined/changes
    /// </summary>
    public static void SubscribeToLodestarSensorType(Action ev)
    {
      // Handlers run each time a SYS IMUSENS line is parsed, not only on the first one.
      SensorTypeFeedbackHandler += ev;
    }

    /// <summary>
    /// Unsubscribe a function that had subscribed to the lodestar sensor type updated event
    /// </summary>
    public static void UnsubscribeFromLodestarSensorType(Action ev)
    {
      if (SensorTypeFeedbackHandler != null)
        SensorTypeFeedbackHandler -= ev;
    }

    /// <summary>
    /// Triggers event on sensor type change
    /// </summary>
    private static void FireLodestarSensorTypeChangedEvent()
    {
      if (SensorTypeFeedbackHandler != null)
        SensorTypeFeedbackHandler();
    }

    #region Interfaces

    /// <summary>
    /// Exposes the port text, its parsed number and the serial test through ISystemPort; PortNumber
    /// is 0 until a MyPort line parses.
    /// </summary>
    string ISystemPort.PortName => m_sThisPort;
    int ISystemPort.PortNumber => m_portNumber;
    bool ISystemPort.IsOurPortSerial => IsOurPortSerial();
    #endregion
  }
}
