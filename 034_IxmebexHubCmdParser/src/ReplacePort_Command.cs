/*
 * Handles RPPT, which replaces an existing port's settings. The constructor matches the whole
 * command against one pattern and copies every non-empty named group into m_paramList. Execute
 * runs ProcessParameters, which turns those strings into a typed parameter object chosen by the
 * Type text, and passes that object to the manager's ReplacePort. If a value cannot be converted,
 * the conversion message becomes the reply instead of the manager's answer.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixmebex.HubCmdParser
{

    class ReplacePort_Command : HubParser_Command
    {
        /// <summary>
        /// Common port fields. The protected constructor means only the three subclasses create
        /// instances.
        /// </summary>
        class Params: IPortParams
        {
            public ushort Id { get; }
            public string Name { get; }
            public string Type { get; }
            public string Format { get; }

            protected Params(IManager manager, ushort id, string name, string type, string format)
            {
                Name = name;
                // When the given id is zero, the manager resolves it from the name. For example,
                // an empty ID with NM Com1 gives id 0, so the id comes from PortNameToId('Com1').
                // A nonzero ID skips the lookup.
                Id = id == 0 ? manager.PortNameToId(name) : id;
                Type = type;
                Format = format;
            }
        }

        /// <summary>
        /// Serial settings: PortId from the PT field and Baud from BD, both kept as text.
        /// </summary>
        class SerialParams : Params, ISerialParams
        {
            public string PortId { get; }
            public string Baud { get; }

            public SerialParams(IManager manager, ushort id, string name, string type, string format,
                string portId, string baud) : base(manager, id, name, type, format)
            {
                PortId = portId;
                Baud = baud;
            }
        }

        /// <summary>
        /// Network settings: Server is whether the Type text contains 'Server', Address comes from
        /// either IP form, and Socket comes from SK.
        /// </summary>
        class NetParams : Params, INetParams
        {
            public bool Server { get; }
            public string Address { get; }
            public string Socket { get; }

            public NetParams(IManager manager, ushort id, string name, string type, string format, bool server,
                string address, string socket) : base(manager, id, name, type, format)
            {
                Server = server;
                Address = address;
                Socket = socket;
            }
        }

        /// <summary>
        /// UDP settings: the IP value, SendPort from UO and ReceivePort from UI.
        /// </summary>
        class UdpParams : Params, IUdpParams
        {
            public string Address { get; }
            public string SendPort { get; }
            public string ReceivePort { get; }

            public UdpParams(IManager manager, ushort id, string name, string type, string format, string address,
                string sendPort, string receivePort) : base(manager, id, name, type, format)
            {
                Address = address;
                SendPort = sendPort;
                ReceivePort = receivePort;
            }
        }

        /// <summary>
        /// Null until ProcessParameters finds a recognised type.
        /// </summary>
        private Params m_params;
        private string m_sRet = "";

        public ReplacePort_Command(IManager m, string sParams): base(m)
        {
            // Entry names must equal the regex group names, because DecodeCmd looks groups up by
            // them. IpAddress and IpV6 are separate entries that ProcessParameters merges into one
            // address.
            m_paramList = new List<CmdParams>
            {
                new CmdParams("Id"),
                new CmdParams("Name"),
                new CmdParams("Baud"),
                new CmdParams("PortId"),
                new CmdParams("IpAddress"),
                new CmdParams("IpV6"),
                new CmdParams("SocketId"),
                new CmdParams("Format"),
                new CmdParams("Type"),
                new CmdParams("SendPort"),
                new CmdParams("ReceivePort")
            };
            // The command starts with ID, optional digits and a comma. Then come one or more
            // option fields in any order, each optionally followed by a comma, and it ends with FM
            // and TP. When a field repeats, a .NET group's Value is its last capture, so the last
            // occurrence wins. For example, 'ID,NM Com1,PT COM3,BD 9600,FM Ascii,TP Serial' leaves
            // Id empty and sets Name 'Com1', PortId 'COM3', Baud '9600', Format 'Ascii' and Type
            // 'Serial'.
            ConfigureDecoder(@"[ ]*ID[ ]*(?<Id>[0-9]*),((([ ]*NM[ ]*?(?<Name>[A-Za-z0-9_]+))|([ ]*BD[ ]*(?<Baud>[0-9]*))|([ ]*PT[ ]*(?<PortId>[A-Za-z0-9]*))|([ ]*IP[ ]*(?<IpAddress>[0-9]*\.[0-9]*\.[0-9]*\.[0-9]*))|([ ]*IP[ ]*(?<IpV6>[0-9a-fA-F]+::[0-9a-fA-F]+:[0-9a-fA-F]+:[0-9a-fA-F]+:[0-9a-fA-F]+%[0-9a-fA-F]+))|([ ]*SK[ ]*(?<SocketId>[0-9]*))|([ ]*UI[ ]*(?<ReceivePort>[0-9]*))|([ ]*UO[ ]*(?<SendPort>[0-9]*)))[,]?)+[ ]*FM[ ]*?(?<Format>[A-Za-z0-9]+)[ ]*,[ ]*TP[ ]*(?<Type>[A-Za-z0-9]*)[ ]*\r?\n?");
            m_isValid = DecodeCmd(sParams);
        }

        override public bool Execute()
        {
            if(!IsValid())
                return false;

            m_sRet = ProcessParameters();
            // Returns true without calling the manager in three cases. A conversion message may be
            // waiting as the reply. The Type text may have named no known kind, leaving m_params
            // null and the reply empty. Or no id was given and the name lookup produced zero.
            if (m_sRet != "" || m_params == null || m_params.Id == 0)
                return true;

            m_sRet = m_manager.ReplacePort(m_params);

            return true;
        }

        override public string CreateReply()
        {
            return IsValid()? m_sRet : FormatError("Failed - RPPT:ID&ltid&gt,NM&ltPort Name&gt[,BD,PT,IP,SK,UI,UO],FM,TP");
        }

        override public bool DecodeCmd(string sParams)
        {
             bool bRet = false;
            if(!CommandParser.IsMatch(sParams))
                return false;

            Match m = CommandParser.Match(sParams);

            foreach (var param in m_paramList)
            {
                Group group = m.Groups[param.m_sName];
                if (!string.IsNullOrEmpty(group?.Value))
                {
                    param.m_sValue = group.Value;
                    param.m_bSet = true;
                }
            }

            // A match that captured neither Id digits nor a Name still decodes as invalid.
            if (IsParamSet("Id") || IsParamSet("Name"))
                bRet = true;

            return bRet;
        }

        /// <summary>
        /// Copies each set entry into a local and builds the typed parameter object into m_params.
        /// It returns the text of the last conversion failure, or an empty string.
        /// </summary>
        protected string ProcessParameters()
        {
            ushort     id = 0;
            string     name = "";
            string     type = "";
            string     baud="";
            string     format = "";
            string     portid="";
            string     ip = "";
            string     socket="";
            string     sendPort="";
            string     recvPort="";
            bool server = false;

            foreach (var param in m_paramList)
            {
                if (param.m_bSet) {
                    try {
                        switch (param.m_sName)
                        {
                        case "Id":
                            // The regex allows only digits here, so only values above 65535 make
                            // Convert.ToUInt16 throw. The catch then records the message and id
                            // stays zero.
                            id = Convert.ToUInt16(param.m_sValue);
                            break;

                        case "Name":
                            name = param.m_sValue;
                            break;

                        case "Baud":
                            baud = param.m_sValue;
                            break;

                        case "PortId":
                            portid = param.m_sValue;
                            break;

                        // Both address forms feed one value. If both are present, IpV6 wins
                        // because it comes later in m_paramList.
                        case "IpAddress":
                        case "IpV6":
                            ip = param.m_sValue;
                            break;

                        case "SocketId":
                            socket = param.m_sValue;
                            break;

                        case "SendPort":
                            sendPort = param.m_sValue;
                            break;

                        case "ReceivePort":
                            recvPort = param.m_sValue;
                            break;

                        case "Type":
                            type = param.m_sValue;
                            // Contains is ordinal and case-sensitive, so 'NetServer' sets the flag
                            // but 'netserver' does not.
                            server = type.Contains("Server");
                            break;

                        case "Format":
                            format = param.m_sValue;
                            break;
                    }
                    }
                    catch (Exception ex) {
                        // The loop continues after a failure, so later entries are still copied
                        // and only the last failure's text is kept.
                        m_sRet = string.Format("RPPT: Unable to set {0} to {1}, {2}", param.m_sName, param.m_sValue, ex);;
                    }
                }
            }

            // Types are checked in the order Serial, Net, Udp using the same case-sensitive
            // Contains. A Type matching none leaves m_params null.
            if (type.Contains("Serial"))
                m_params = new SerialParams(m_manager, id, name, type, format, portid, baud);

            else if (type.Contains("Net"))
                m_params = new NetParams(m_manager, id, name, type, format, server, ip, socket);

            else if (type.Contains("Udp"))
                m_params = new UdpParams(m_manager, id, name, type, format, ip, sendPort, recvPort);

                return m_sRet;
        }
    }
}
