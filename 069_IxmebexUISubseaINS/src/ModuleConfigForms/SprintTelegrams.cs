using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;
using Ixmebex.PcPortHelper;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>The hub port that carries the unit's telegrams to this program.</summary>
    public interface ISprintTelegramConnection
    {
        string Name { get; }
        void ConfigurePort();
        void CheckIfWeShouldUpdate();
    }

    /// <summary>
    /// Sets up, on the hub, the server port "_SprintTelegrams" that this program's telegram link
    /// (LodestarTelegramPort, settings Telegram) connects to, with one pipe from the SPRINT port
    /// for each telegram the main window decodes.
    /// </summary>
    public class SprintTelegrams : PcPortConfig, ISprintTelegramConnection
    {
        private static readonly TelegramCfg.TelegramMsgs[] s_decoded =
        {
            TelegramCfg.TelegramMsgs.GGA, TelegramCfg.TelegramMsgs.ExternalPosition_2, TelegramCfg.TelegramMsgs.Time_2,
            TelegramCfg.TelegramMsgs.IxmebexMM, TelegramCfg.TelegramMsgs.PSONLBLBCN, TelegramCfg.TelegramMsgs.PSONLBLOBS,
            TelegramCfg.TelegramMsgs.Navigation_2, TelegramCfg.TelegramMsgs.Qualifiers_2, TelegramCfg.TelegramMsgs.LoadDX,
            TelegramCfg.TelegramMsgs.LoadDiag, TelegramCfg.TelegramMsgs.ObservationStatusBinary_Sys,
            TelegramCfg.TelegramMsgs.ObservationStatusBinary_TimeSys, TelegramCfg.TelegramMsgs.ObservationStatusBinary_GPS,
            TelegramCfg.TelegramMsgs.ObservationStatusBinary_USBL, TelegramCfg.TelegramMsgs.ObservationStatusBinary_XPOS,
            TelegramCfg.TelegramMsgs.ObservationStatusBinary_Depth, TelegramCfg.TelegramMsgs.ObservationStatusBinary_SVS,
            TelegramCfg.TelegramMsgs.ObservationStatusBinary_LBL_BCN, TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZUPT,
            TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZMD, TelegramCfg.TelegramMsgs.ObservationStatusBinary_DVL,
            TelegramCfg.TelegramMsgs.IxmebexPressurePPM, TelegramCfg.TelegramMsgs.IxmebexPressurePSI,
            TelegramCfg.TelegramMsgs.IxmebexPressurekPa, TelegramCfg.TelegramMsgs.DPT, TelegramCfg.TelegramMsgs.IxmebexPressureOPSI,
            TelegramCfg.TelegramMsgs.TritechVisionPressureMeter, TelegramCfg.TelegramMsgs.DXcd, TelegramCfg.TelegramMsgs.IxmebexPressure,
            TelegramCfg.TelegramMsgs.OtherDepthMeter, TelegramCfg.TelegramMsgs.PRDKELLBIN,
        };

        public SprintTelegrams() : base("_SprintTelegrams")
        {
            foreach (var id in s_decoded)
                AddTelegram(true, new TelegramUid(0, (ushort)id));
            // A GGA tagged with the USBL beacon lever arm is a USBL fix.
            AddTelegram(true, new TelegramUid((byte)LeverArms.LS_SUSBLBEACON, (ushort)TelegramCfg.TelegramMsgs.GGA));
        }

        public string Name => m_sName;

        /// <summary>Sends the port and its pipes to the hub (no command when it has them already).</summary>
        public void ConfigurePort()
        {
            var link = UISubseaINS.Settings.GetSettings()?.Telegram as INetClient ?? new LodestarTelegramPortCfg();
            m_pc = new NetServer { IpAddress = link.GetIpAddress(), SocketId = link.GetSocketId() };
            ClearTerminators();
            UpdateFormat(StreamFormat.LengthEncodedTelegram);
            ConfigurePcPort();
        }

        /// <summary>Resends the port when a change has not reached the hub yet.</summary>
        public void CheckIfWeShouldUpdate()
        {
            if (!IsUpToDate && m_pc != null)
                ConfigurePcPort();
        }
    }
}
