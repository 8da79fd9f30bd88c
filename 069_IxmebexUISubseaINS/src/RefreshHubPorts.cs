/*
 * Runs one supervision pass over the hub connections each time it is called. It reconnects the
 * monitor and command ports and returns early when one of them needed action. It watches the
 * telegram port for silence and escalates through a three-step recovery held in static state
 * across calls. The alarm and management ports are reconnected at the end.
 */
using Ixmebex.FeedPages;
using Ixmebex.PageInterfaces;
using Ixmebex.ModuleConfigForms;
using System;

namespace Ixmebex.UISubseaINS
{
    internal static class RefreshHubPorts
    {
        /// <summary>
        /// Recovery steps in escalation order; Refresh moves to the next step on every call and
        /// wraps back after DeletePort.
        /// </summary>
        private enum TelegramPortResetStateMachine
        {
            ResetConnection = 0,
            DisconnectPort,
            DeletePort,
        };

        /// <summary>
        /// Starts at ResetConnection (value 0) and persists between calls to CheckHubConnections.
        /// </summary>
        private static TelegramPortResetStateMachine s_telegramPortResetStateMachine;

        public static void CheckHubConnections(FmConnectToLodestar lsConnect,
            IConfiguration settings,
            ISprintTelegramConnection telegramConfig,
            ILodestarTelegramPort telePort, IManagementPort manager)
        {
            var monitorPort = MonitorPort.GetPort();
            // A down monitor port ends the pass after Connect, so the remaining ports wait for the
            // next call.
            if (monitorPort != null)
            {
                var status = monitorPort.GetStatus();
                if (status == Ixmebex.HubHelper.ConnectionStatus.Disconnected 
                    || status == Ixmebex.HubHelper.ConnectionStatus.ConnectionFailed)
                {
                    monitorPort.Connect();
                    GenericPage.s_Report.LogMsg("MonitorPort trying to connect");
                    return;
                }
            }

            var lsp = LodestarPort.GetPort();
            // The command port is only supervised when no connect dialog was passed in. A
            // disconnected port gets Connect, while a failed one gets ResetConnection instead.
            if (lsp != null && lsConnect == null)
            {
                var status = lsp.GetStatus();
                if (status == Ixmebex.HubHelper.ConnectionStatus.Disconnected)
                {
                    lsp.Connect();
                    GenericPage.s_Report.LogMsg("CommandPort trying to connect");
                    return;
                }
                else if (status == Ixmebex.HubHelper.ConnectionStatus.ConnectionFailed)
                {
                    lsp.ResetConnection();
                    GenericPage.s_Report.LogMsg("CommandPort resetting the connection");
                    return;
                }
            }

            ILodestarTelegramPort telegramPort = LodestarTelegramPort.GetPort();
            if (telegramPort != null)
            {
                // Silence is checked when the port is connected, or after more than five retries
                // even if it is not connected.
                if (telegramPort.GetStatus() == Ixmebex.HubHelper.ConnectionStatus.Connected
                    || telegramPort.ConnectionRetries > 5)
                {
                    // At least 8 seconds of quiet, as judged by HasBeenQuietFor, leads to a
                    // recovery step, but only while the hub reports "SPRINT" connected. Every
                    // branch below calls Refresh and differs only in the log text.
                    if (telegramPort.HasBeenQuietFor(new TimeSpan(0, 0, 8)))
                    {
                        var hubConfig = Ixmebex.FeedPages.HubConfigMain.GetConfig();
                        if (hubConfig?.IsConnected("SPRINT") == true)
                        {
							if (hubConfig.IsConnected("_SprintTelegrams"))
							{
								GenericPage.s_Report.LogMsg("We've not received telegrams from Lodestar for over 4 seconds");
					
								Refresh(telegramConfig, telePort, manager);
							}
							else if ((telegramPort as LodestarTelegramPort) is LodestarTelegramPort portA)
							{
								if (portA.Status != Ixmebex.HubHelper.ConnectionStatus.Connected)
								{
									GenericPage.s_Report.LogMsg($"hub Telegram port not connected {portA.Status}- call refresh");
                                    Refresh(telegramConfig, telePort, manager);
								}
								else
								{
									GenericPage.s_Report.LogMsg($"Telegram port is {portA.Status} but the hub connection is not - calling Refresh");
                                    Refresh(telegramConfig, telePort, manager);
								}
							}
							else
							{
								GenericPage.s_Report.LogMsg("Telegram port may be connected but we can't find it");
                                Refresh(telegramConfig, telePort, manager);
							}
						}
                    }
                    else if (telegramPort.HasBeenQuietFor(new TimeSpan(0, 0, 2)))
                    {
                        if (lsp != null)
                        {
                            lsp.SendCmd("tsys time", true);
                        }
                        GenericPage.s_Report.LogMsg("TelegramPort has been quiet for 2 seconds");
                    }
                }
            }
            else if (settings.Telegram != null)
            { 
                // With no telegram port but telegram settings present, a fresh configuration is
                // requested from the management port.
                manager.GetConfig(null);
            }

            // Alarm and management ports are reconnected on every pass that gets this far, without
            // returning early.
            var aPort = AlarmPort.GetPort();
            if (aPort != null)
            {
                var status = aPort.GetStatus();
                if (status == Ixmebex.HubHelper.ConnectionStatus.Disconnected 
                    || status == Ixmebex.HubHelper.ConnectionStatus.ConnectionFailed)
                {
                    aPort.Connect();
                }
            }

            var man = ManagementPort.GetPort();
            if (man != null)
            {
                var status = man.GetStatus();
                if (status == Ixmebex.HubHelper.ConnectionStatus.Disconnected 
                    || status == Ixmebex.HubHelper.ConnectionStatus.ConnectionFailed)
                {
                    man.Connect();
                }
            }
        }

        /// <summary>
        /// Each call carries out only the current step and then advances the state. Three silent
        /// periods in a row therefore go reset, then disconnect/connect, then delete and
        /// reconfigure, and then start again. Every call ends by requesting the hub configuration.
        /// </summary>
        private static void Refresh(ISprintTelegramConnection telegramConfig,
            ILodestarTelegramPort telegramPort, IManagementPort manager)
        {
            // invalidate and reset state
            var portConfig = HubConfigMain.GetConfig().FindPortFromName(telegramConfig.Name);

            switch (s_telegramPortResetStateMachine)
            {
                case TelegramPortResetStateMachine.ResetConnection:
                    GenericPage.s_Report.LogMsg("RefreshHubConnection #### First attempt - reset connection");
                    telegramPort.ResetConnection();
                    s_telegramPortResetStateMachine = TelegramPortResetStateMachine.DisconnectPort;
                    break;

                case TelegramPortResetStateMachine.DisconnectPort:
                    GenericPage.s_Report.LogMsg("RefreshHubConnection #### Second attempt - reconnect port");
                    // If the port name is not found in the hub config, the manager calls are
                    // skipped but the state still advances.
                    if (portConfig != null)
                    {
                        manager.DisconnectPort(portConfig.Uid, null);
                        manager.ConnectPort(portConfig.Uid, null);
                    }
                    s_telegramPortResetStateMachine = TelegramPortResetStateMachine.DeletePort;
                    break;

                case TelegramPortResetStateMachine.DeletePort:
                    GenericPage.s_Report.LogMsg("RefreshHubConnection #### Third attempt - delete port and rebuild it");
                    if (portConfig != null)
                    {
                        manager.DeletePort(portConfig.Uid, null);
                    }
                    // Reconfiguring runs even when no port was deleted.
                    telegramConfig.ConfigurePort();
                    s_telegramPortResetStateMachine = TelegramPortResetStateMachine.ResetConnection;
                    break;
            }
            manager.GetConfig(null);
        }
    }
}
