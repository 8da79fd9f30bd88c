/*
 * Configuration for an outgoing network connection: the address and socket from NetConfigBase plus
 * a retry switch, saved under "NetClient" and opened as a ClientStream. Save is virtual and
 * returns its node so subclasses can store more values under their own name. Setters set
 * m_bChanged only on real changes, and UpdateDetails returns that flag.
 */
using System;
using System.Net;
using static Ixmebex.HubComms.StreamFormat;
using Ixmebex.HubComms;
using Ixmebex.Helpers;

namespace Ixmebex.HubConfig
{
  public class NetClient : NetConfigBase, INetClient
  {
    protected bool m_bRetry;
    public bool Retry
    {
      get { return m_bRetry; }
      set
      {
        if (m_bRetry == value) return;
        m_bRetry = value;
        m_bChanged = true;
      }
    }
    /// <summary>
    /// Factory to create a NetClient configuration
    /// </summary>
    /// <param name="xl">Load infomation or NULL</param>
    /// <returns>Port configuration object</returns>
    public static PortConfig Factory(IXmlLoad xl)
    {
      return xl != null ? new NetClient(xl) : new NetClient();
    }
    public NetClient(bool protect = false) : base(protect)
    {
      // Replaces the host address chosen by the base constructor with loopback. Retry is already
      // false, so that assignment marks no change.
      SocketId = 4000u + Uid;
      IpAddress = IPAddress.Loopback;
      Retry = false;
    }
    public NetClient(IXmlLoad xl) : base(xl)
    {
      Retry = xl.Load("Retry", false);
    }
    public override void SetConfig(IXmlSave xs)
    {
      Save(xs, "NetClient");
    }
    protected virtual IXmlSave Save(IXmlSave xs, string name)
    {
      xs = xs.GetChild(name);
      // The common port settings go into the same child, ahead of the network values.
      base.SetConfig(xs);
      xs.Save("SocketId", SocketId);
      // An IPv4-mapped address is written in IPv4 form; any other address as it is.
      xs.Save("IpAddress", (IpAddress.IsIPv4MappedToIPv6 ? IpAddress.MapToIPv4() : IpAddress).ToString());
      xs.Save("Retry", Retry);

      return xs;
    }
    public override string ToString()
    {
      return "NetClient";
    }

    public bool GetRetry()
    {
      return Retry;
    }
    public void SetRetry(bool b)
    {
      Retry = b;
    }
    public override bool UpdateDetails(IPortConfig pc)
    {
      m_bChanged = base.UpdateDetails(pc);
      try
      {
        // A source that is not an INetClient throws here and is ignored, so nothing is copied and
        // only the base update's result is returned.
        INetClient client = (INetClient)pc;
        SocketId = client.GetSocketId();
        IpAddress = client.GetIpAddress();
        Retry = client.GetRetry();
      }
      catch (Exception)
      {
      }
      return m_bChanged;
    }
    public override IConnection CreateConnection()
    {
      return new ClientStream(this);
    }
  }
}
