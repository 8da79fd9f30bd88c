using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.PageInterfaces
{
    /// <summary>
    /// One telegram type that the unit sends or takes: its message type id, name and description,
    /// and the observation values it carries. The static list is loaded from the settings file
    /// (seeded from the embedded DefaultTelegrams.xml).
    /// </summary>
    public class TelegramCfg
    {
        /// <summary>
        /// Message type ids (TelegramUid.MsgType). The values are the unit's telegram codes, as the
        /// hub numbers them (HubCore LodestarTelegrams); the comment names the hub's member where
        /// the name differs.
        /// </summary>
        public enum TelegramMsgs : ushort
        {
            PSON1 = 1,                          // SON1
            HEHDT = 2,                          // HDT
            Heading = 3,                        // THS
            TSS1 = 4,
            HeadRoll = 5,                       // TSS2 (HHRP2 format)
            TSS3 = 6,
            TemperaturePressure = 20,           // PHTRO
            PRDID = 24,
            ExternalPosition_2 = 40,            // XPOS
            XPOS_1_SECOND = ExternalPosition_2,
            OtherDepthMeter = 41,               // PRDXDEPTH
            GGA = 64,
            GPS_POSITION_ONE_SECOND = GGA,
            SUSBL_10M_DATA = GGA,               // a GGA tagged with the USBL beacon lever arm
            PSON1PST = 100,                     // INSON1
            HEHDTPSM = 101,                     // INHDT
            HeadRollPSM = 102,                  // INTSS2
            TemperaturePressurePSM = 108,       // INPHTRO
            PRDIDPST = 109,                     // INPRDID
            PSONTRG = 110,                      // TRG
            Time_2 = 120,                       // SON2
            DvlPDxBinPst = 140,                 // PD4_5
            DvlPDxBin = 141,                    // PD0 (0x8d)
            SVSPosition_2 = 143,                // SVS
            IxmebexPressurePPM = 144,           // PRDDIGIQM
            IxmebexPressure = 145,              // PRDSONDEPM
            DPT = 147,                          // PRDDPT
            IxmebexPressureOPSI = 148,          // PRDDIGIQOPSI
            IxmebexMM = 152,                    // PSIMSSB
            PSIMSSB_ANNOUNCE = IxmebexMM,
            IxmebexPressurePSI = 158,           // PRDDIGIQPSI
            IxmebexPressurekPa = 159,           // PRDDIGIQKPA
            PSONLBLBCN = 160,
            PSONLBLOBS = 163,
            TritechVisionPressureMeter = 166,   // WINSON
            IxmebexBeaconTide = 167,            // PSONBCNTIDE
            DXcd = 168,                         // PRDSVX2DBAR
            ObservationStatusBinary_ZMD = 170,
            ObservationStatusBinary_GPS = 172,  // ObStGPSPos
            ObservationStatusBinary_USBL = 174, // ObStSUSBL
            ObservationStatusBinary_XPOS = 175,
            ObservationStatusBinary_Depth = 176,// ObStPDepth
            ObservationStatusBinary_SVS = 177,
            ObservationStatusBinary_LBL_BCN = 179,
            ObservationStatusBinary_ZUPT = 180,
            LoadDiag = 205,                     // Pdiag
            LoadDX = 207,                       // DxFull
            ObservationStatusBinary_TimeSys = 208, // TimeSys
            LSP_DEPTH = 211,                    // PRESS
            Navigation_2 = 213,                 // NAV
            Qualifiers_2 = 214,                 // NAVQUAL
            ObservationStatusBinary_Sys = 217,  // BIST
            PassThroughBin = 222,               // PassThru
            DVLASON = 227,                      // ASONDV
            PRDKELLBIN = 233,
            ObservationStatusBinary_DVL = 235,  // ObStDVL
            Progress_2 = 248,                   // Loading

            // External depth and altimeter formats that the hub's table does not number. These
            // ids are placeholders in a range the hub leaves unused (see the README).
            DEPTH_OPERATE = 181,
            DEPTH_BIST,
            LEVEL_OPERATE,
            LEVEL_BIST,
            ALTIMETER_OPERATE,
            ALTIMETER_BIST,
            ALTIMETER_UTCTOV,
            SANDPIPER_72,
            SANDPIPER_105
        }

        /// <summary>
        /// The selections a telegram picker offers.
        /// </summary>
        public enum TelegramFilters
        {
            Clear,
            ASample,
            Sprint,
            InFilterMask,
            DestFilterMask
        }

        public static string m_configListId = "TelegramMap";
        private static string m_configId = "Telegram";
        private static readonly List<TelegramCfg> s_telegramList = new List<TelegramCfg>();

        public readonly ushort m_nId;
        public readonly string m_sName;
        public readonly string m_sDescription;
        public readonly List<EObservationSubType> m_subTypes = new List<EObservationSubType>();
        public readonly EObservationType m_eoType;

        /// <summary>
        /// SubTypes is a comma separated list of EObservationSubType names; unknown names are
        /// skipped.
        /// </summary>
        protected TelegramCfg(IXmlLoad xl)
        {
            m_nId = xl.Load("Id", (ushort)0);
            m_sName = xl.Load("Name", "Unused");
            m_sDescription = xl.Load("Description", m_sName);
            // SubTypes and ObservationType are optional, so they are read only when present.
            if (xl.ContainsAttribute("ObservationType"))
                Enum.TryParse(xl.Load("ObservationType", ""), out m_eoType);
            if (xl.ContainsAttribute("SubTypes"))
                foreach (var s in xl.Load("SubTypes", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (Enum.TryParse(s.Trim(), out EObservationSubType st))
                        m_subTypes.Add(st);
                }
        }

        public static void LoadConfig(IXmlLoad xl)
        {
            lock (s_telegramList)
            {
                s_telegramList.Clear();
                s_telegramList.AddRange(xl.GetArray(m_configId).Select(ln => new TelegramCfg(ln)));
            }
        }

        public static void SetConfigList(IXmlSave xs)
        {
            xs = xs.GetChild(m_configListId);
            lock (s_telegramList)
                foreach (var t in s_telegramList)
                    t.SetConfig(xs);
        }

        public void SetConfig(IXmlSave xs)
        {
            xs = xs.GetChild(m_configId);
            xs.Save("Id", m_nId);
            xs.Save("Name", m_sName);
            xs.Save("Description", m_sDescription);
            xs.SaveIfNotNull("SubTypes", string.Join(",", m_subTypes));
            if (m_eoType != EObservationType.Unknown)
                xs.Save("ObservationType", m_eoType.ToString());
        }

        /// <summary>
        /// Returns null for an id that is not in the list.
        /// </summary>
        public static TelegramCfg FindTelegramFromId(ushort nId)
        {
            lock (s_telegramList)
                return s_telegramList.FirstOrDefault(t => t.m_nId == nId);
        }

        /// <summary>
        /// Finds a telegram by the unit's message name; returns null if none has that name.
        /// </summary>
        public static TelegramCfg FindTelegramFromMsgName(string sName, bool bMatchCase)
        {
            var cmp = bMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            lock (s_telegramList)
                return s_telegramList.FirstOrDefault(t => string.Equals(t.m_sName, sName, cmp));
        }

        public override string ToString()
        {
            return m_sName;
        }
    }
}
