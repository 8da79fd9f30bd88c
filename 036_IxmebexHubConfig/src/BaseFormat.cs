/*
 * Holds the settings shared by every stream format: the format kind, format flags, terminator
 * bytes, and an optional telegram filter with its path. The static CreateFormat factories pick
 * AsciiFormat, BinaryFormat or this base class from a format kind, which is either read from XML
 * or given directly. MakeRoot writes the shared settings into a "Format" child and returns it, so
 * subclass SetConfig overrides append their values to the same node. SetTerminators, SetFilter and
 * SetFormatFlags return true when they replaced a value.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using static Ixmebex.HubComms.FormatFlags;


namespace Ixmebex.HubConfig
{
  public class BaseFormat : IBaseFormat
  {
    /// <summary>
    /// These named flags are what ConvertLogFlags compares by name as its last fallback for a
    /// single token.
    /// </summary>
    public static FormatFlags[] m_formatFlags = { eDefault, eLocalMux, eStripEmptyFrames };
    public StreamFormat Format { get { return m_sf; } }
    protected StreamFormat m_sf = StreamFormat.eAscii;
    public bool StripEmptyTelegrams
    {
      get { return m_flags.HasFlag(eStripEmptyFrames); }
      private set
      {
        if (value)
        {
          m_flags |= eStripEmptyFrames;
        }
      }
    }
    protected FormatFlags m_flags = eDefault;
    protected ITgFilter m_iFilter;
    private string m_filterPath;

    protected List<byte> m_lsTerminators = new List<byte>();
    public const string m_cName = "Format";
    /// <summary>
    /// Matching ignores case; the enum names written by MakeRoot are read back, and any unknown
    /// text falls back to eAscii.
    /// </summary>
    public static StreamFormat ConvertStreamFormat(string s)
    {
      StreamFormat sf = StreamFormat.eAscii;
      switch (s.ToLower())
      {
      case "a5": sf = StreamFormat.eA5; break;
      case "ascii": case "a": sf = StreamFormat.eAscii; break;
      case "bytestuffed": case "b": sf = StreamFormat.eByteStuffed; break;
      case "multiplex": case "m": sf = StreamFormat.eMultiplex; break;
      case "nshbinary": sf = StreamFormat.eNSHBinary; break;
      case "nshascii": sf = StreamFormat.eNSHAscii; break;
      case "sfbinary": sf = StreamFormat.eSFBinary; break;
      default:
        // the enum names that MakeRoot writes, e.g. "A5" or "NshASCII"
        if (!Enum.TryParse(s, true, out sf)) sf = StreamFormat.eAscii;
        break;
      }
      return sf;
    }

    static StreamFormat GetFormat(IXmlLoad xl)
    {
      return ConvertStreamFormat(xl.Load(m_cName, "ASCII"));
    }
    /// <summary>
    /// The kind read from XML decides the class: eAscii and eNSHAscii share AsciiFormat, and
    /// eSFBinary and eNSHBinary share BinaryFormat, with the base constructor keeping the exact
    /// kind read. Any other kind gets a plain BaseFormat.
    /// </summary>
    public static BaseFormat CreateFormat(IXmlLoad xl)
    {
      BaseFormat bf;
      StreamFormat sf = GetFormat(xl);
      switch (sf)
      {
        case StreamFormat.eAscii:
        case StreamFormat.eNSHAscii:
          bf = new AsciiFormat(xl);
          break;
        case StreamFormat.eSFBinary:
        case StreamFormat.eNSHBinary:
          bf = new BinaryFormat(xl);
          break;
        default:
          bf = new BaseFormat(xl);
          bf.m_sf = sf;
          break;
      }
      return bf;
    }
    public static BaseFormat CreateFormat(StreamFormat sf)
    {
      BaseFormat bf;
      switch (sf)
      { 
        case StreamFormat.eAscii:
        case StreamFormat.eNSHAscii:
          bf = new AsciiFormat();
          break;
        case StreamFormat.eSFBinary:
        case StreamFormat.eNSHBinary:
          bf = new BinaryFormat();
          break;
        default:
          bf = new BaseFormat();
          break;
        }
      // This is set after construction because the parameterless AsciiFormat and BinaryFormat
      // constructors fix eAscii and eSFBinary; it is what makes, for example, eNSHBinary stick.
      bf.m_sf = sf;
      return bf;
    }
    protected BaseFormat() { }
    public BaseFormat(IXmlLoad xl)
    {
      m_sf = ConvertStreamFormat(xl.Load(m_cName, "ASCII"));
      if (xl.TryGetChild("Filter", out IXmlLoad xlFilter))
      {
        Tuple<string, ITgFilter> t = TgFilter.LoadFilter(xlFilter);
        if (t != null)
        {
          m_iFilter = t.Item2;
          m_filterPath = t.Item1;
        }
      }
      foreach (IXmlLoad xlTerminator in xl.GetArray("Terminator"))
      {
        // Each Terminator entry adds one byte, which defaults to 10 when its value is absent.
        // Entries are appended, so duplicates are kept.
        byte b = xlTerminator.Load("Terminator", (byte)10);
        m_lsTerminators.Add(b);
      }
      // The setter only ever sets the strip bit, so a false value leaves the flags as they are.
      StripEmptyTelegrams = xl.Load("StripEmptyTelegrams", true);
      // The saved flags, when present, replace the ones above; a cleared strip bit stays cleared.
      m_flags = ConvertLogFlags(xl.Load("FormatFlags", m_flags.ToString()));
    }
    public virtual void SetConfig(IXmlSave xs)
    {
      MakeRoot(xs);
    }
    /// <summary>
    /// Returns the "Format" child so a subclass can write its own values after the shared ones.
    /// </summary>
    protected IXmlSave MakeRoot(IXmlSave xs)
    {
      xs = xs.GetChild(m_cName);
      xs.Save(m_cName, m_sf.ToString());
      xs.Save("FormatFlags", m_flags.ToString());

      foreach (byte b in m_lsTerminators)
      {
        MakeTerminator(xs, b);
      }
      if (m_iFilter == null) return xs;

      IXmlSave xsF = xs.GetChild("Filter");
      xsF.Save("Path", m_filterPath);
      m_iFilter?.SetConfig(xsF);

      return xs;
    }
    static void MakeTerminator(IXmlSave xs, byte b)
    {
      xs = xs.GetChild("Terminator");
      xs.Save("Terminator", b);
    }

    /// <summary>
    /// Parses the text MakeRoot writes. A number is cast straight to flags, a single name is looked
    /// up, and a comma list is split with each piece converted recursively and ORed. For example,
    /// "eLocalMux, eStripEmptyFrames", as ToString gives for two set bits, splits into two names
    /// (Trim drops the leading space), and their flags are combined. Unrecognised text yields
    /// eDefault.
    /// </summary>
    public FormatFlags ConvertLogFlags(string sFlag)
    {
      FormatFlags ff = eDefault;
      string[] sFlags = sFlag.Split(',');
      if (sFlags.Length <= 1)
      {
        if (int.TryParse(sFlag, out int n))
        {
          ff = (FormatFlags)n;
        }
        // any name of the flag (a flag has several names)
        else if (Enum.TryParse(sFlag.Trim(), out FormatFlags named))
        {
          ff = named;
        }
        else
        {
          foreach (FormatFlags l in m_formatFlags)
          {
            if (l.ToString() == sFlag.Trim())
            {
              ff = l;
            }
          }
        }
      }
      else
      {
        ff = sFlags.Aggregate(ff, (current, s) => current | ConvertLogFlags(s));
      }
      return ff;
    }

    public byte[] GetTerminators()
    {
      return m_lsTerminators.ToArray();
    }
    public bool IsTerminator(byte b)
    {
      return m_lsTerminators.Contains(b);
    }
    public bool SetTerminators(byte[] bT)
    {
      // The list counts as different when a new byte is missing from it or the counts differ.
      // Order is ignored, so {13, 10} over {10, 13} returns false and keeps the list.
      bool bDifferent = bT.Any(b => !m_lsTerminators.Contains(b));
      if (bDifferent == false)
        bDifferent = (m_lsTerminators.Count != bT.Length);

      if (bDifferent)
      {
        m_lsTerminators.Clear();
        m_lsTerminators.AddRange(bT);
      }
      return bDifferent;
    }
    public bool HasFilter()
    {
      return m_iFilter != null;
    }
    public string FilterPath
    {
      set
      {
        m_filterPath = value;
        m_iFilter = TgFilter.LoadFilter(m_filterPath);
      }
      get { return m_filterPath; }
    }
    public ITgFilter GetFilter()
    {
      return m_iFilter;
    }
    public bool SetFilter(string filter)
    {
      bool bDifferent = false;
      XmlDocument doc = new XmlDocument();
      // With no resolver, external resources referenced by the XML are not fetched.
      doc.XmlResolver = null;
      try
      {
        // Blank text removes the filter and is always reported as a change.
        if(string.IsNullOrWhiteSpace(filter))
        {
          m_iFilter = null;
          m_filterPath = "";
          bDifferent = true;
        }
        else
        {
          doc.LoadXml(filter);


          IXmlLoad xl = XmlSupport.XmlLoad(doc.DocumentElement);
          Tuple<string, ITgFilter> t = null;
          // Either a Filter root, as GetFilterConfiguration produces, or any root with a Filter
          // child is accepted.
          if (doc.DocumentElement?.Name == "Filter")
          {
            t = TgFilter.LoadFilter(xl);
          }
          else if (xl.TryGetChild("Filter", out IXmlLoad xlt))
          {
            t = TgFilter.LoadFilter(xlt);
          }
          // Only a filter that actually loaded replaces the current one; otherwise the old filter
          // stays and false is returned.
          if (t != null)
          {
            m_iFilter = t.Item2;
            m_filterPath = t.Item1;
            bDifferent = true;
          }
        }
      }
      catch (Exception ex)
      {
        // Unparseable XML or a load failure is logged, and the filter is left as it was.
        WindowsEvent.Log(string.Format("Unable to load Filter {0}", ex));
      }
      return bDifferent;
    }
    public string GetFilterConfiguration()
    {
      if (HasFilter() == false) return null;

      XmlDocument doc = new XmlDocument();
      IXmlSave xss = XmlSupport.XmlSaveRoot(doc, "Filter");

      xss.Save("Path", m_filterPath);
      m_iFilter?.SetConfig(xss);
      return doc.OuterXml;
    }
    public FormatFlags GetFormatFlags()
    {
      return m_flags;
    }
    public bool SetFormatFlags(FormatFlags f)
    {
      if (m_flags == f) return false;
      m_flags = f;
      return true;
    }
    /// <summary>
    /// Returns true when any bit of ff is set, not only when all of them are.
    /// </summary>
    public bool CheckFlag(FormatFlags ff)
    {
      return (m_flags & ff) != 0;
    }
    public void UpdateFlag(FormatFlags ff, bool bSet)
    {
      // Because of CheckFlag's any-bit rule, a request to set a multi-bit ff that is already
      // partly set does nothing.
      if (CheckFlag(ff) == bSet) return;
      if (bSet)
        m_flags |= ff;
      else
        m_flags &= ~ff;
    }
  }
}
