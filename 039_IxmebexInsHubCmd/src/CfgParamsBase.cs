using System.Net;

namespace Ixmebex.InsHubCmd
{
    /// <summary>
    /// Changes to one port (CFPT) or pipe (CFPP): the id followed by only the fields that are set.
    /// </summary>
    public abstract class CfgParamsBase
    {
        protected CfgParamsBase(ushort nId)
        {
            Id = nId;
        }

        public ushort Id { get; }

        protected abstract string GetFields();

        public string GetParams()
        {
            return "ID" + Id + "," + GetFields().TrimEnd(',');
        }
    }

    /// <summary>
    /// Pipe fields for CFPP: name (NM), input port (IN), output port (OT) and filter tag (FL).
    /// </summary>
    public class PipeCfg : CfgParamsBase
    {
        public PipeCfg(ushort nId) : base(nId)
        {
        }

        public string Name { get; set; }
        public ushort? InPort { get; set; }
        public ushort? OutPort { get; set; }
        public string Filter { get; set; }

        protected override string GetFields()
        {
            var s = "";
            if (Name != null) s += "NM" + Name + ",";
            if (InPort.HasValue) s += "IN" + InPort.Value + ",";
            if (OutPort.HasValue) s += "OT" + OutPort.Value + ",";
            if (Filter != null) s += "FL" + Filter + ",";
            return s;
        }
    }

    /// <summary>
    /// Network port fields for CFPT: the address (IP).
    /// </summary>
    public class ServerCfg : CfgParamsBase
    {
        public ServerCfg(ushort nId) : base(nId)
        {
        }

        public IPAddress IpAddress { get; set; }

        protected override string GetFields()
        {
            return IpAddress != null ? "IP" + IpAddress + "," : "";
        }
    }
}
