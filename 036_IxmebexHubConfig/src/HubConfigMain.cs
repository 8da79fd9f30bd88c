/*
 * Turns XML or interface descriptions into port configurations, and those into connections and
 * formatters. A name-to-factory table drives LoadPortConfig and CreatePortConfig. It is filled
 * lazily with the built-in kinds and accepts extra registrations, and each factory builds from XML
 * or, given null, a default object. CreateStream and CreateFormatter pick concrete stream and
 * formatter classes from the configuration's type and format.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.HubComms;

namespace Ixmebex.HubConfig
{
  public static class HubConfigMain
  {
    private static Dictionary<string, Func<IXmlLoad, PortConfig>> s_dicPortConfigLoaders;
    public static IErrorReport Reporter { get; set; }
    /// <summary>
    /// The registry methods call this first, so the table exists before any lookup or registration.
    /// </summary>
    private static void InitConfigurations()
    {
      if (s_dicPortConfigLoaders == null)
      {
        s_dicPortConfigLoaders = new Dictionary<string, Func<IXmlLoad, PortConfig>>
        {
          { "Serial", SerialPortConfig.Factory },
          { "NetServer", NetServer.Factory },
          { "NetClient", NetClient.Factory },
          { "Udp", UdpConfig.Factory },
          { "EshConfig", EshConfig.Factory }
        };
      }
    }

    public static void RegisterCustomConfigurations(string name, Func<IXmlLoad, PortConfig> func)
    {
      InitConfigurations();
      // An existing name is kept, so a later factory cannot replace a built-in one or an earlier
      // registration.
      if (s_dicPortConfigLoaders.ContainsKey(name) == false)
        s_dicPortConfigLoaders.Add(name, func);
    }
    public static PortConfig LoadPortConfig(IXmlLoad xl)
    {
      InitConfigurations();
      PortConfig pCfg = null;
      // The first key, in dictionary enumeration order, that has a matching child element wins;
      // the result is null when none does.
      foreach (string cName in s_dicPortConfigLoaders.Keys)
      {
        if (xl.TryGetChild(cName, out IXmlLoad xlc))
        {
          pCfg = s_dicPortConfigLoaders[cName]?.Invoke(xlc);
          break;
        }
      }
      return pCfg;
    }
    /// <summary>
    /// Create a port configuration from an interface
    /// </summary>
    /// <param name="ipc">Interface to a Serial or NetClient configuration</param>
    /// <returns>A real port configuration object as a base port configuration</returns>
    public static PortConfig CreatePortConfig(IPortConfig ipc)
    {
      InitConfigurations();
      PortConfig pCfg = null;
      // The key is the config's ToString, for example "NetClient". The factory makes a default
      // object that UpdateDetails then fills from ipc, and an unknown name gives null.
      if (s_dicPortConfigLoaders.ContainsKey(ipc.ToString()))
      {
        pCfg = s_dicPortConfigLoaders[ipc.ToString()]?.Invoke(null);
      }
      pCfg?.UpdateDetails(ipc);
      return pCfg;
    }
    public static Connection CreateStream(IPortConfig pCfg)
    {
      Connection comms = null;
      if (pCfg is ISerialConfig sc)
      {
        comms = new SerialStream(sc);
      }
      else if (pCfg is INetClient nc)
      {
        comms = new ClientStream(nc);
      }
      return comms;
    }
    public static StreamFormatter CreateFormatter(PortConfig pCfg, Connection conn)
    {
      StreamFormatter formatter = null;
      // The format is masked with eFormat before matching. The eAscii and eSFBinary cases also
      // need the matching format subclass, and anything unmatched returns null.
      switch (pCfg.GetFormat() & StreamFormat.eFormat)
      {
        case StreamFormat.eA5:
          formatter = new A55AStreamFormatter(conn, pCfg.m_baseFormat);
          break;
        case StreamFormat.eAscii:
          if (pCfg.m_baseFormat is AsciiFormat sf)
          {
            formatter = new AsciiStreamFormatter(conn, sf);
          }
          break;
        case StreamFormat.eByteStuffed:
          formatter = new ByteStuffedStreamFormatter(conn, pCfg.m_baseFormat);
          break;
        case StreamFormat.eMultiplex:
          formatter = new MultiplexedStreamFormatter(conn, pCfg.m_baseFormat);
          break;
        case StreamFormat.eSFBinary:
          {
            if (pCfg.m_baseFormat is BinaryFormat bf)
            {
              formatter = new BinaryStreamFormatter(conn, bf);
            }
            break;
          }
      }
      // Alarm triggers and flags are copied from the port config only when a formatter was built.
      if (formatter != null)
      {
        formatter.m_nAlarmTriggerRecv = pCfg.m_nAlarmTriggerRx;
        formatter.m_nAlarmTriggerTx = pCfg.m_nAlarmTriggerTx;
        formatter.m_formatFlags = pCfg.GetFormatFlags();
      }
      return formatter;
    }
  }
}
