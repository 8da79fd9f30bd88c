using System;
using System.Net;
using Ixmebex.Helpers;
using Ixmebex.HubComms;



namespace Ixmebex.HubConfig;

public class UdpConfig : PortConfig, IUdpConfig
{
    #region public functions
    // Static Factory method used by Hub Manager and HubConfig to reconstruct this object
    new public static PortConfig Factory(IXmlLoad xl)
    {
        // A null loader yields a blank link listening on no port and sending nowhere, so CanSend
        // starts false.
        return (xl != null) ? new UdpConfig(xl) : new UdpConfig(IPAddress.Any, 0, 0);
    }

    #region IUdpConfig properties which Hub Manager and HubConfig use to configure the stream
    // RW properties
    public bool CanSend { get; private set; }
    public IPAddress Address { get; set; }
    public int SendPort { get; set; }
    public int ReceivePort { get; set; }
    #endregion

    #region IPortConfigProperties
    // Returns a string for Hub Manager and HubConfig to display in their lists
    public override string GetSummary()
    {
        var s = (ReceivePort > 0) ? String.Format("Listen on {0}", ReceivePort) : "";
        // The address is shown as IPv4 even when stored as an IPv4-mapped IPv6 address.
        var o = CanSend ? $"{Address.MapToIPv4()}:{SendPort}" : "";
        return (!string.IsNullOrEmpty(s) && !string.IsNullOrEmpty(o)) ? "UDP " + o + ", " + s : "UDP " + s + o;
    }

    // Saves this configuration to file
    public override void SetConfig(IXmlSave xs)
    {
        Save(xs, "Udp");
    }

    // Returns a new XML node with values written to it
    public virtual IXmlSave Save(IXmlSave xs, string name)
    {
        xs = xs.GetChild(name);
        base.SetConfig(xs);

        // CanSend is recomputed before saving so Address and SendPort are written only when
        // sending is on; a zero send port leaves them out of the file.
        CanSend = SendPort > 0;
        if (CanSend)
        {
            xs.Save("Address", (Address.IsIPv4MappedToIPv6 ? Address.MapToIPv4() : Address).ToString());
            xs.Save("SendPort", SendPort);
        }

        xs.Save("ReceivePort", ReceivePort);
        return xs;
    }

    // Used by Hub Manager and HubConfig to update this configuration
    public override bool UpdateDetails(IPortConfig pc)
    {
        // The base result is kept, and any differing UDP field also marks the config as changed.
        m_bChanged = base.UpdateDetails(pc);

        if (!(pc is IUdpConfig udp))
            return m_bChanged;

        if (!Equals(Address, udp.Address))
        {
            m_bChanged = true;
            Address = udp.Address;
        }

        if (SendPort != udp.SendPort)
        {
            m_bChanged = true;
            SendPort = udp.SendPort;
        }

        if (ReceivePort != udp.ReceivePort)
        {
            ReceivePort = udp.ReceivePort;
            m_bChanged = true;
        }

        // CanSend follows the merged SendPort, so setting it to zero turns sending off.
        CanSend = SendPort > 0;
        return m_bChanged;
    }

    // Hub Manager uses this to establish a connection on this port
    public override IConnection CreateConnection()
    {
        return new UdpStream(this);
    }
    #endregion

    // Returns a string used to store this configuration as an object in the form of an XML node name
    public override string ToString()
    {
        return "Udp";
    }
    #endregion

    #region construction/destruction
    // Loads values from file
    public UdpConfig(IXmlLoad xl) : base(xl)
    {
        // An unparsable address leaves Address unset rather than falling back to Any.
        if (IPAddress.TryParse(xl.Load("Address", IPAddress.Any.ToString()), out IPAddress ip))
            Address = ip;

        SendPort = xl.Load("SendPort", 0);
        ReceivePort = xl.Load("ReceivePort", 0);

        CanSend = SendPort > 0;
        // A sending link loaded with no specific address targets the local machine instead of Any.
        if (CanSend && Address.Equals(IPAddress.Any))
            Address = IPAddress.Loopback;
    }

    public UdpConfig(IPAddress address, int send, int receive) : base(false)
    {
        Address = address;
        SendPort = send;
        ReceivePort = receive;
        CanSend = send > 0;
    }
    #endregion
}
