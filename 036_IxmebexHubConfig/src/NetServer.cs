/*
 * Configuration for a listening network endpoint: the address and socket from NetConfigBase plus a
 * connection limit, saved under "NetServer" and opened as a ServerStream. Setters set m_bChanged
 * only on real changes. UpdateDetails copies all three values from another INetServer.
 */
using System;
using System.Net;
using static Ixmebex.HubComms.StreamFormat;
using Ixmebex.HubComms;
using Ixmebex.Helpers;

namespace Ixmebex.HubConfig
{
  public class NetServer : NetConfigBase, INetServer
  {
    protected ushort m_maxConnections;
    public ushort MaxConnections
    {
      get { return m_maxConnections; }
      set
      {
        if (m_maxConnections == value) return;
        m_maxConnections = value;
        m_bChanged = true;
      }
    }
    public static PortConfig Factory(IXmlLoad xl)
    {
      return xl != null ? new NetServer(xl) : new NetServer();
    }
    /// <summary>
    /// The address is the first local host address unless bUseLoopBackIpAddress asks for loopback.
    /// MaxConnections starts at 1, which is also the default when loading from XML.
    /// </summary>
    public NetServer(bool bUseLoopBackIpAddress = false, bool protect = false) : base(protect)
    {
      if (bUseLoopBackIpAddress)
      {
        IpAddress = IPAddress.Loopback;
      }
      MaxConnections = 1;
    }
    public NetServer(IXmlLoad xl) : base(xl)
    {
      MaxConnections = xl.Load("MaxConnections", (ushort)1);
    }
    public override void SetConfig(IXmlSave xs)
    {
      Save(xs, "NetServer");
    }

    public IXmlSave Save(IXmlSave xs, string name)
    {
      xs = xs.GetChild(name);
      // The common port settings go into the named child before the address, socket and limit.
      base.SetConfig(xs);
      xs.Save("IpAddress", (IpAddress.IsIPv4MappedToIPv6 ? IpAddress.MapToIPv4() : IpAddress).ToString());
      xs.Save("SocketId", SocketId);
      xs.Save("MaxConnections", MaxConnections);

      return xs;
    }
    public override string ToString()
    {
      return "NetServer";
    }
    public ushort GetMaxConnections()
    {
      return MaxConnections;
    }
    public void SetMaxConnections(ushort n)
    {
      MaxConnections = n;
    }
    public override bool UpdateDetails(IPortConfig pc)
    {
      m_bChanged = base.UpdateDetails(pc);
      try
      {
        // A source that is not an INetServer throws here and is ignored, so nothing is copied and
        // only the base update's result is returned.
        INetServer ip = (INetServer)pc;
        SocketId = ip.GetSocketId();
        IpAddress = ip.GetIpAddress();
        MaxConnections = ip.GetMaxConnections();
      }
      catch (Exception)
      {
      }
      return m_bChanged;
    }
    public override IConnection CreateConnection()
    {
      return new ServerStream(this);
    }
  }
}
