/*
 * Declares the contract through which hub commands reach the manager that owns the configuration,
 * ports, pipes and logging. The port-parameter interfaces form one family: IUdpParams,
 * ISerialParams and INetParams each extend IPortParams with the settings for one kind of
 * transport. Ports and pipes are addressed by ushort ids, with name-to-id conversions to bridge
 * the two.
 */
using System;
using System.IO.Ports;
using Ixmebex.Helpers;

namespace Ixmebex.HubCmdParser
{
    /// <summary>
    /// Most operations return a string result. The exceptions are the two name-to-id conversions,
    /// which return ushort, and UpdatePortConfig, which returns nothing.
    /// </summary>
    public interface IManager
    {
        string LoadCommandFromXml(IXmlLoad xl);
        string LoadConfigurationFromXml(string xml);
        string LoadCfg(string newFile);
        string GetCfg();
        string SaveCfg();
        string SaveCfg(string newFile);
        string ExitApp();


        // status
        string GetStatus();
        string GetStatus(ushort nId);
        string MonitorHub(bool bOn);

        // hub  logging
        string SetLogPath(string sPath);
        string SetLogSize(string sSize);
        string SetLogPeriod(string sPeriod);
        string GetLogSettings();
        string Flush();
        string GetLogFile(ushort nId);
        string ConfigPortLogSuffix(ushort nId, string sSuffix);
        string ConfigPortLogPeriod(ushort nId, string sPeriod);
        string ConfigPortFlags(ushort nId, string sFlags);

        // port
        string NewPort(string name, string type, string format);
        /// <summary>
        /// ReplacePort accepts the base parameter type, so a UDP, serial or network parameter
        /// object can each be passed here, and an implementation tells them apart itself.
        /// </summary>
        string ReplacePort(IPortParams portParams);
        string GetPort(string name);
        string GetPort(ushort nId);
        string MonitorPort(ushort nId);
        string DeletePort(ushort nId);
        string ListSerialPorts();
        string ListFiles();
        string ConfigPortName(ushort nId, string name);
        string ConfigPortPortId(ushort nId, string portId);
        string ConfigPortBaud(ushort nId, string baud);
        string ConfigPortData(ushort nId, string data);
        string ConfigPortStop(ushort nId, string stop);
        string ConfigPortParity(ushort nId, string parity);
        string ConfigPortIpAddress(ushort nId, string ipAddress);
        string ConfigPortSocket(ushort nId, string socket);
        string ConfigPortUdpReceiver(ushort nId, string udpReceiver);
        string ConfigPortRetry(ushort nId, bool retry);
        string ConfigPortMaxConnections(ushort nId, ushort nMaxConnections);
        string ConfigPortTerminators(ushort nId, string sTerminators);
        string ConfigPortFormat(ushort nId, string sFormat);
        string ConfigPortFilter(ushort id, string sFilter);
        string ConnectPort(ushort nId, bool sendState);
        /// <summary>
        /// This default of false applies only to calls made through IManager. A call on the
        /// implementing class uses whatever default that class declares.
        /// </summary>
        string DisconnectPort(ushort nId, bool bEnabledInHubXML=false);

        // pipe
        string NewPipe(string name, ushort nIn, ushort nOut, string sFilter);
        string GetPipe(ushort nId);
        string ConfigPipeName(ushort nId, string name);
        string ConfigPipeIn(ushort nId, ushort inport);
        string ConfigPipeOut(ushort nId, ushort outport);
        string ConfigPipeFilter(ushort nId, string sFilter);
        string DeletePipe(ushort nId);
        string DeletePipes(string pipes);
        string DisablePipe(ushort nId);
        string EnablePipe(ushort nId);

        // conversions
        ushort PortNameToId(string sName);
        ushort PipeNameToId(string sName);
        void UpdatePortConfig(ushort nId, bool bDisconnect);
        string GetDongleInfo();

    }
    public interface IUdpParams : IPortParams
    {
        string Address { get; }
        string SendPort { get; }
        string ReceivePort { get; }
    }
    public interface ISerialParams : IPortParams
    {
        string PortId { get; }
        string Baud { get; }
    }
    public interface INetParams : IPortParams
    {
        bool Server { get; }
        string Address { get; }
        string Socket { get; }
    }
    /// <summary>
    /// Every member is read-only here. The derived interfaces expose their transport settings as
    /// strings, apart from INetParams.Server, so baud, socket and port numbers stay unparsed at
    /// this level.
    /// </summary>
    public interface IPortParams
    {
        ushort Id { get;  }
        string Name { get;  }
        string Type { get;  }
        string Format { get;  }
    }

}
