/*
 * Holds the shared settings of one hub port (unique id, name, stream format, logging options,
 * alarm triggers, column limit) and loads and saves them through the XML load and save interfaces,
 * with SerialPortConfig adding serial line settings and creating the serial connection. Ids come
 * from one static SafeUid pool shared by every port, so constructing, loading or renumbering a
 * port also updates which ids are free. The XML constructor and SetConfig/MakeLog mirror each
 * other, so values written by one are read back by the other. UpdateDetails copies another port's
 * settings into this one and reports whether anything differed.
 */
using System;
using System.Linq;
using Ixmebex.Helpers;
using Ixmebex.HubComms;

namespace Ixmebex.HubConfig
{
  public abstract class PortConfig : IPortConfig, ILogging
  {
    /// <summary>
    /// The logging flags of the port configuration; ConvertLogFlags reads any LogFlags name, an
    /// unknown name loads as no flags.
    /// </summary>
    public static LogFlags[] m_logFlags =
    {
      LogFlags.LOG_STATUS_MSGS,
      LogFlags.LOG_TX_MSGS,
      LogFlags.LOG_RX_MSGS,
      LogFlags.LOG_REMOTE,
      LogFlags.NONE,
      LogFlags.LOG_RAW_LOGGER,
      LogFlags.LOG_HEADING,
      LogFlags.LOG_YCxp2LBL,
      LogFlags.LOG_DATE_SUFFIX
    };

    public bool Enabled { get; set; } = true;
    public string Name { get; set; }

    StreamFormat m_format;
    public BaseFormat m_baseFormat;
    bool m_logging;

    bool ILogging.Logging
    {
      get => m_logging;
      set => m_logging = value;
    }

    string m_logSuffix;
    string m_sLogPath = "";

    string ILogging.LogPath
    {
      get => m_sLogPath;
      set => m_sLogPath = value;
    }

    ushort m_nLogPeriod = 5;

    ushort ILogging.LogPeriod
    {
      get => m_nLogPeriod;
      set => m_nLogPeriod = value;
    }

    string ILogging.LogSuffix
    {
      get => m_logSuffix;
      set => m_logSuffix = value;
    }

    public bool Protected { get; }

    /// <summary>
    /// Static, so every PortConfig and subclass draws from the same pool and no two live ports get
    /// the same Uid.
    /// </summary>
    private static readonly SafeUid s_safeUid = new SafeUid(true);
    public ushort Uid { get; private set; }

    LogFlags m_nLogFlags;

    /// <summary>
    /// Names starting with '_' count as hidden; Name must be non-empty, since index 0 is read
    /// without a check.
    /// </summary>
    public bool IsHidden() => Name[0] == '_';

    public static void FreeUnusedUids(ushort[] ports)
    {
      s_safeUid.FreeUnusedUids(ports);
    }

    protected bool m_bChanged;
    public int m_nAlarmTriggerTx;
    public int m_nAlarmTriggerRx;

    protected ushort m_nMaxColumns = 100;

    protected PortConfig(bool protect = false)
    {
      Uid = s_safeUid.GetUid();
      Name = string.Format("Port {0}", Uid);
      m_format = StreamFormat.ASCII;
      m_baseFormat = new AsciiFormat();
      m_logging = false;
      m_logSuffix = "";
      m_nLogPeriod = 5;
      Protected = protect;
    }

    protected PortConfig(IXmlLoad xl)
    {
      // A stored 0 (or a missing UID) means no id yet, so a fresh one is drawn; a stored id is
      // reserved so the pool never hands it to a later port.
      Uid = xl.Load("UID", (ushort)0);
      if (Uid == 0)
        Uid = s_safeUid.GetUid();
      else
        s_safeUid.ReserveUid(Uid);

      // Reads logging values stored directly on the port element first; the "Logging" child read
      // below, which is where MakeLog writes, overrides them when present.
      CollectLogging(xl);

      // A "Format" child builds the format object directly and leaves m_format as is until
      // GetFormat copies it from m_baseFormat; otherwise the plain "Format" string, default
      // "ASCII", selects the stream format.
      if (xl.TryGetChild("Format", out IXmlLoad xfl))
        m_baseFormat = BaseFormat.CreateFormat(xfl);
      else
      {
        m_format = BaseFormat.ConvertStreamFormat(xl.Load("Format", "ASCII"));
        m_baseFormat = BaseFormat.CreateFormat(m_format);
      }

      if (xl.TryGetChild("Logging", out xfl))
        CollectLogging(xfl);

      Name = xl.Load("Name", string.Format("Port {0}", Uid));
      Enabled = xl.Load("Enabled", true);
      Protected = xl.Load("Protected", false);

      m_nAlarmTriggerTx = xl.Load("AlarmTriggerTx", 0);
      m_nAlarmTriggerRx = xl.Load("AlarmTriggerRx", 0);

      // A missing MaxColumns loads as 0 here, unlike the 100 used by the other constructor.
      m_nMaxColumns = xl.Load("MaxColumns", (ushort)0);
    }

    protected void CollectLogging(IXmlLoad xl)
    {
      m_logSuffix = xl.Load("LogSuffix", "");
      m_nLogPeriod = xl.Load("LogPeriod", (ushort)5);

      string sLogFlags = xl.Load("LogFlags", "");
      m_nLogFlags = ConvertLogFlags(sLogFlags);

      // Logging counts as on when any one of the heading, raw logger or remote flags is set.
      m_logging = CheckFlag(LogFlags.LOG_HEADING | LogFlags.LOG_RAW_LOGGER |
        LogFlags.LOG_REMOTE);
    }

    public LogFlags ConvertLogFlags(string sFlag)
    {
      LogFlags lf = (LogFlags)0;
      // A comma list is split and each part converted by a recursive call, then ORed together; for
      // example "LOG_TX_MSGS, LOG_RX_MSGS" gives two parts, and the second is matched after Trim.
      // An empty string yields one empty part that matches nothing, so the result is 0.
      var saFlag = sFlag.Split(',');
      if (saFlag.Length > 1)
        lf = saFlag.Aggregate(lf,
          (current, s) => current | ConvertLogFlags(s));
      else if (int.TryParse(sFlag, out int i))
        lf = (LogFlags)i;
      // any name of the flag, as SetConfig writes it (a flag has several names)
      else if (Enum.TryParse(sFlag.Trim(), out LogFlags named))
        lf = named;
      else
        foreach (var _lf in m_logFlags)
          if (_lf.ToString() == sFlag.Trim())
            lf = _lf;
      return lf;
    }

    public void Init(string sFormat)
    {
      m_format = BaseFormat.ConvertStreamFormat(sFormat);
      m_baseFormat = BaseFormat.CreateFormat(m_format);
    }

    public void UpdateUid(ushort uid)
    {
      // As with the format, the Uid could come in later ...
      s_safeUid.FreeUid(Uid);
      Uid = uid;
      s_safeUid.ReserveUid(Uid);
    }

    /// <summary>
    /// Alarm triggers are written only when positive; loading defaults them to 0, so an omitted
    /// value round-trips unchanged.
    /// </summary>
    public virtual void SetConfig(IXmlSave xs)
    {
      xs.Save("UID", Uid);
      xs.Save("Name", Name);
      m_baseFormat.SetConfig(xs);
      MakeLog(xs);
      xs.Save("Enabled", Enabled);
      xs.Save("Protected", Protected);
      if (m_nAlarmTriggerTx > 0)
        xs.Save("AlarmTriggerTx", m_nAlarmTriggerTx);
      if (m_nAlarmTriggerRx > 0)
        xs.Save("AlarmTriggerRx", m_nAlarmTriggerRx);
      xs.Save("MaxColumns", m_nMaxColumns);
    }

    protected virtual void MakeLog(IXmlSave xs)
    {
      // Logging values go into a "Logging" child, which the XML constructor reads back through
      // CollectLogging.
      xs = xs.GetChild("Logging");
      // The LogSuffix is a user part, followed always by a '#', that nominally represents
      // a logging period. As the '#' is just formatting, note IXmlLoad omits it.
      // Let's remove it already here:
      xs.Save("LogSuffix", m_logSuffix.TrimEnd('#'));
      xs.Save("LogPeriod", m_nLogPeriod);
      xs.Save("LogFlags", m_nLogFlags.ToString());
    }

    public string GetName() => Name;

    public void SetName(string s)
    {
      Name = s;
    }

    /// <summary>
    /// True only when every bit of sf is set in the current format, so a mask of two bits needs
    /// both.
    /// </summary>
    public bool IsType(StreamFormat sf) => (GetFormat() & sf) == sf;

    public StreamFormat GetFormat()
    {
      // Keeps m_format in step with the format object, which can be replaced by SetFormat,
      // UpdateDetails or loading.
      if (m_baseFormat != null)
        m_format = m_baseFormat.Format;
      return m_format;
    }

    public void SetFormat(StreamFormat sf)
    {
      m_baseFormat = BaseFormat.CreateFormat(sf);
    }

    public bool GetLogging() => m_logging;

    public void SetLogging(bool b)
    {
      m_logging = b;
    }

    public string GetLogPath() => m_sLogPath;

    public void SetLogPath(string s)
    {
      m_sLogPath = s;
    }

    public string GetLogSuffix() => m_logSuffix;

    public void SetLogSuffix(string s)
    {
      m_logSuffix = s;
    }

    public LogFlags GetLogFlags() => m_nLogFlags;

    public void SetLogFlags(LogFlags f)
    {
      m_nLogFlags = f;
    }

    public ushort GetLogPeriod() => m_nLogPeriod;

    public void SetLogPeriod(ushort f)
    {
      m_nLogPeriod = f;
    }

    public virtual string GetSummary() => ToString();

    public virtual bool UpdateDetails(IPortConfig pc)
    {
      bool bChanged = false;

      // A different stream format replaces the whole format object before its flags and
      // terminators are copied, so those are then applied to the new object.
      if (GetFormat() != pc.GetFormat())
      {
        m_baseFormat = BaseFormat.CreateFormat(pc.GetFormat());
        bChanged = true;
      }

      bChanged |= m_baseFormat.SetFormatFlags(pc.GetFormatFlags());
      bChanged |= m_baseFormat.SetTerminators(pc.GetIFormat().GetTerminators());

      if (Name != pc.Name)
      {
        Name = pc.Name;
        bChanged = true;
      }

      // The logging values are reached through ILogging because this class implements them
      // explicitly; the cast throws if pc does not implement ILogging.
      if (m_logging != ((ILogging)pc).Logging)
      {
        m_logging = ((ILogging)pc).Logging;
        bChanged = true;
      }

      if (m_logSuffix != ((ILogging)pc).LogSuffix)
      {
        m_logSuffix = ((ILogging)pc).LogSuffix;
        bChanged = true;
      }

      if (m_nLogPeriod != ((ILogging)pc).LogPeriod)
      {
        m_nLogPeriod = ((ILogging)pc).LogPeriod;
        bChanged = true;
      }

      if (m_nLogFlags != pc.GetLogFlags())
      {
        m_nLogFlags = pc.GetLogFlags();
        bChanged = true;
      }

      // The log path is compared last, so returning true straight away here skips no other copy.
      if (m_sLogPath != ((ILogging)pc).LogPath)
      {
        m_sLogPath = ((ILogging)pc).LogPath;
        return true;
      }

      return bChanged;
    }

    public bool CheckFlag(LogFlags lf) => (m_nLogFlags & lf) != 0;

    public void UpdateFlag(LogFlags lf, bool bSet)
    {
      // A call that asks for the state the flag already has changes nothing.
      var bWasSet = CheckFlag(lf);
      if (bWasSet == bSet)
        return; // Nothing to do

      if (bSet)
        m_nLogFlags |= lf;
      else
        m_nLogFlags &= ~lf;
    }

    public ushort MaxColumns
    {
      get => m_nMaxColumns;
      set => m_nMaxColumns = value;
    }
    public FormatFlags GetFormatFlags() => m_baseFormat.GetFormatFlags();

    public void SetFormatFlags(FormatFlags f) => m_baseFormat.SetFormatFlags(f);

    public bool CheckFlag(FormatFlags f) => m_baseFormat.CheckFlag(f);

    public void UpdateFlag(FormatFlags f, bool bSet) => m_baseFormat.UpdateFlag(f, bSet);

    public IBaseFormat GetIFormat() => m_baseFormat;
    
    public abstract IConnection CreateConnection();
  }

  public class SerialPortConfig : PortConfig, ISerialConfig
  {
    string m_portId;
    string m_baudRate;
    string m_dataBits;
    string m_stopBits;
    string m_parity;
    string m_breakDuration;

    /// <summary>
    /// Supports loading serial port information.
    /// </summary>
    /// <param name="xl">For loading the various values used to init this class.</param>
    /// <returns>An
    /// instance of this complete class or null.</returns>
    public static PortConfig Factory(IXmlLoad xl)
    {
      if (xl != null)
        return new SerialPortConfig(xl);
      return new SerialPortConfig(false);
    }

    /// <summary>
    /// Each serial setter marks m_bChanged only when the value actually differs, so UpdateDetails
    /// can report a change; the constructors also go through these setters.
    /// </summary>
    public string PortId

    {
      get => m_portId;
      set
      {
        if (m_portId == value)
          return;
        m_portId = value;
        m_bChanged = true;
      }
    }

    public string BaudRate
    {
      get => m_baudRate;
      set
      {
        if (m_baudRate == value)
          return;
        m_baudRate = value;
        m_bChanged = true;
      }
    }

    public string DataBits
    {
      get => m_dataBits;
      set
      {
        if (m_dataBits == value)
          return;
        m_dataBits = value;
        m_bChanged = true;
      }
    }

    public string StopBits
    {
      get => m_stopBits;
      set
      {
        if (m_stopBits == value)
          return;
        m_stopBits = value;
        m_bChanged = true;
      }
    }

    public string Parity
    {
      get => m_parity;
      set
      {
        if (m_parity == value)
          return;
        m_parity = value;
        m_bChanged = true;
      }
    }

    public string BreakDuration
    {
      get => m_breakDuration;
      set
      {
        if (m_breakDuration == value)
          return;
        m_breakDuration = value;
        m_bChanged = true;
      }
    }


    public SerialPortConfig(bool protect = false) : base(protect)
    {
      PortId = "COM1";
      BaudRate = "9600";
      DataBits = "8";
      StopBits = "1";
      Parity = "None";
      BreakDuration = "80";
    }

    public SerialPortConfig(IXmlLoad xl) : base(xl)
    {
      PortId = xl.Load("PortId", "COM1");
      BaudRate = xl.Load("BaudRate", "9600");
      DataBits = xl.Load("DataBits", "8");
      StopBits = xl.Load("StopBits", "1");
      Parity = xl.Load("Parity", "None");
      BreakDuration = xl.Load("BreakDuration", "80");
    }

    /// <summary>
    /// Serial settings are saved under a "Serial" child, and the base settings are written into
    /// that same child.
    /// </summary>
    public override void SetConfig(IXmlSave xs) => Save(xs, "Serial");

    public virtual IXmlSave Save(IXmlSave xs, string name)
    {
      xs = xs.GetChild(name);
      base.SetConfig(xs);

      xs.Save("PortId", PortId);
      xs.Save("BaudRate", BaudRate);
      xs.Save("DataBits", DataBits);
      xs.Save("StopBits", StopBits);
      xs.Save("Parity", Parity);
      xs.Save("BreakDuration", BreakDuration);
      return xs;
    }

    public override bool UpdateDetails(IPortConfig pc)
    {
      // The base result seeds m_bChanged, and the property setters below set it to true if any
      // serial value differs.
      m_bChanged = base.UpdateDetails(pc);
      try
      {
        if (pc is SerialPortConfig spc)
        {
          PortId = spc.PortId;
          BaudRate = spc.BaudRate;
          DataBits = spc.DataBits;
          StopBits = spc.StopBits;
          Parity = spc.Parity;
          BreakDuration = spc.BreakDuration;
        }
      }
      catch (Exception)
      {
      }

      return m_bChanged;
    }

    public override string ToString()  => "Serial";

    public string GetPortId() => PortId;

    public void SetPortId(string s)
    {
      PortId = s;
    }

    public string GetBaudRate() => BaudRate;

    public void SetBaudRate(string s)
    {
      BaudRate = s;
    }

    public string GetDataBits() => DataBits;

    public void SetDataBits(string s)
    {
      DataBits = s;
    }

    public string GetStopBits() => StopBits;

    public void SetStopBits(string s)
    {
      StopBits = s;
    }

    public string GetParity() => Parity;

    public void SetParity(string s)
    {
      Parity = s;
    }

    public string GetBreakDuration() => BreakDuration;

    public void SetBreakDuration(string s)
    {
      BreakDuration = s;
    }

    /// <summary>
    /// The summary is the port id alone, while ToString gives the type name "Serial".
    /// </summary>
    public override string GetSummary() => m_portId;

    public override IConnection CreateConnection() => new SerialStream(this);
  }
}
