/*
 * Shared address and socket settings for network port configurations. Both setters mark m_bChanged
 * only when the value really differs, with addresses compared by value. Without XML, the address
 * is the first one DNS returns for the local host name, and the socket is 4000 plus Uid. The XML
 * constructor computes these same defaults, then replaces them with any stored values.
 */
using System.Net;
using Ixmebex.HubComms;
using Ixmebex.Helpers;

namespace Ixmebex.HubConfig
{
  public abstract class NetConfigBase : PortConfig
  {
    protected IPAddress m_ipAddress;
    protected uint m_socketId;

    public IPAddress IpAddress
    {
        get { return m_ipAddress; }
        set
        {
          if (Equals(m_ipAddress, value)) return;
          m_ipAddress = value;
          m_bChanged = true;
        }
    }
    public uint SocketId
    {
        get { return m_socketId; }
        set
        {
          if (m_socketId != value)
          {
            m_socketId = value;
            m_bChanged = true;
          }
        }
    }
    protected NetConfigBase(bool protect = false) : base(protect)
    {
      IpAddress = Dns.GetHostAddresses(Dns.GetHostName())[0];
      SocketId = 4000u + Uid;
    }

    protected NetConfigBase(IXmlLoad xl) : base(xl)
    {
      SocketId = 4000u + Uid;
      SocketId = xl.Load("SocketId", SocketId);
      IpAddress = Dns.GetHostAddresses(Dns.GetHostName())[0];
      IpAddress = IPAddress.Parse(xl.Load("IpAddress", IpAddress.ToString()));
    }
    public override string GetSummary()
    {
      return $"{IpAddress.MapToIPv4()}:{SocketId}";
    }
    public uint GetSocketId()
    {
      return SocketId;
    }
    public void SetSocketId(uint n)
    {
      SocketId = n;
    }
    public IPAddress GetIpAddress()
    {
      return IpAddress;
    }
    public void SetIpAddress(IPAddress n)
    {
      IpAddress = n;
    }
  }
}
