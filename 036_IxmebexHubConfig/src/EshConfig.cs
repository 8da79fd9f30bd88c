/*
 * A NetClient configuration with an extra port number and device address, saved under "EshConfig"
 * next to the inherited client settings. CreateConnection derives the socket from the port before
 * opening a ClientStream.
 */
using System.Net;
using static Ixmebex.HubComms.StreamFormat;
using Ixmebex.HubComms;
using Ixmebex.Helpers;

namespace Ixmebex.HubConfig
{
  public class EshConfig : NetClient, IEshConfig
  {
    /// <summary>
    /// Factory to create an EshConfig configuration
    /// </summary>
    /// <param name="xl">Load infomation or NULL</param>
    /// <returns>Port configuration object</returns>
    public static PortConfig Factory(IXmlLoad xl)
    {
      return xl != null ? new EshConfig(xl) : new EshConfig();
    }
    public EshConfig() : base()
    {
      Port = 0;
      EshIp = IPAddress.Parse("192.168.179.80");
    }
    public EshConfig(IXmlLoad xl) : base(xl)
    {
        Port = xl.Load("Port", (byte)0);
        EshIp = IPAddress.Parse(xl.Load("EshIp", "192.168.179.80"));
    }

    public byte Port { get; set; }
    public IPAddress EshIp { get; set; }


    public override void SetConfig(IXmlSave xs)
    {
      xs = Save(xs, "EshConfig");
      xs.Save("Port", Port);
      xs.Save("EshIp", EshIp.ToString());
    }
    public override string ToString()
    {
      return "EshConfig";
    }
    public override bool UpdateDetails(IPortConfig pc)
    {
      m_bChanged = base.UpdateDetails(pc);
      // The inherited step copies socket, address and retry. Only an IEshConfig source also
      // supplies Port and EshIp, and each value that differs marks the config changed.
      if (!(pc is IEshConfig ec)) return m_bChanged;
      if (Port != ec.Port)
      {
        m_bChanged = true;
        Port = ec.Port;
      }
      if (!Equals(EshIp, ec.EshIp))
      {
        m_bChanged = true;
        EshIp = ec.EshIp;
      }
      return m_bChanged;
    }
    public override IConnection CreateConnection()
    {
      // Ports 4, 5 and 6 select sockets 4000, 4001 and 4002, so Port 5 connects on 4001. Any other
      // port keeps the current SocketId.
      switch(Port)
      {
        case 4: SocketId = 4000; break;
        case 5: SocketId = 4001; break;
        case 6: SocketId = 4002; break;
      }
      return new ClientStream(this);
    }
  }
}
