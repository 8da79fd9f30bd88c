/*
 * Defines the telegram message kinds as an enum nested in an internal class, grouped in numbered
 * blocks. A member without an initializer takes the previous value plus one, so each block counts
 * up from its explicit start.
 */
namespace Ixmebex.HubCore
{
    internal class LodestarTelegrams
    {
        // Telegram messages
        public enum TelegramMsgs : ushort
        {
            LsCommand = 0,
            SON1,
            HDT,
            THS,
            TSS1,
            TSS2,
            TSS3,
            EM1000,
            EM1000R,
            EM3000,
            EM3000R,
            MK39,
            Atlas,
            AtlasR,
            BMT1,

            /// <summary>
            /// The first block ends at BMT1 = 14, so 15 to 19 are unused.
            /// </summary>
            PHTRO = 20,
            PHLIN,
            PHSPD,
            PHCMP,
            PRDID,
            PSXN,
            PTVF,
            PTVG,
            DCN,
            EIVA,
            MDL,
            POSMV111,
            POSMV113,
            PSONH,
            /// <summary>
            /// PSONH is 33, so 34 to 38 are unused; XPOS is 40 and PRDXDEPTH is 41.
            /// </summary>
            ZEUS = 39,
            XPOS,
            PRDXDEPTH,

            PSONFGV = 50,
            SMS,
            TRIMB = 60,
            ZDA,
            INZDA,
            Navstar,
            GGA,
            GLL,
            VTG,
            RMC,
            GSA,
            GSV,
            ALM,
            STN,
            VBW,
            DTM,
            GNS,
            GPS,

            ALR = 90,
            ACK,
            TXT,
            INSON1 = 100,
            INHDT,
            INTSS2,
            INEM1000,
            INEM3000,
            INGGA,
            INGLL,
            INVTG,
            INPHTRO,
            INPRDID,
            TRG,
            PSONALL,
            /// <summary>
            /// PSONALL is 111, so 112 is skipped.
            /// </summary>
            PSIMLBL = 113,
            HiPAP,
            HPR418,
            ATS,
            Simrad90,

            /// <summary>
            /// 118 is also what counting on from Simrad90 (117) gives, so this initializer only
            /// pins the value; PSONSTS = 122 works the same way after SON3 (121).
            /// </summary>
            INTHS = 118,
            INROT,
            SON2,
            SON3,


            PSONSTS = 122,
            PSONA,
            PSONB,
            PSONBCN,
            PSONLVR,
            PSONLID,
            PSONUOBS,
            PSONTMS,
            USBL,
            USBLo,
            LBL,
            LBLo,
            HPT,
            HPTo,
            LBL6G,
            LBL6Go,

            PD4_5 = 140,
            PD0,
            PRDKELLBAR,
            SVS,
            PRDDIGIQM,
            PRDSONDEPM,
            PSONSS,
            PRDDPT,
            PRDDIGIQOPSI,

            PSONALLin = 150,
            PASHRin,
            PSIMSSB,
            PSIMLBLin,
            HiPAPin,
            HPR418in,
            ATSin,
            SimRad90in,
            PRDDIGIQPSI,
            PRDDIGIQKPA,
            PSONLBLBCN,
            PSONLBLLVR,
            PSONLBLLID,
            PSONLBLOBS,
            /// <summary>
            /// PSONLBLOBS is 163, so 164 and 165 are unused.
            /// </summary>
            WINSON = 166,
            PSONBCNTIDE,
            PRDSVX2DBAR,

            ObStZMD = 170,
            ObStVUSBL,
            ObStGPSPos,
            ObStGPSVel,
            ObStSUSBL,
            ObStXPOS,
            ObStPDepth,
            ObStSVS,
            /// <summary>
            /// ObStSVS is 177, so 178 is skipped.
            /// </summary>
            ObStLBL = 179,
            ObStZUPT,

            /// <summary>
            /// This block runs from 200 up to PassThru = 222.
            /// </summary>
            RawISA = 200,
            ISA,
            RawIMU,
            IMU,
            NavState,
            Pdiag,
            Pfull,
            DxFull,
            TimeSys,
            MDVL,
            RPHSSH,
            PRESS,
            TEMP,
            NAV,
            NAVQUAL,
            MUSBL,
            SETTINGS,
            BIST,
            CIMU,
            MLBL,
            SnoopDataTx,
            SnoopDataRx,
            PassThru,

            LNAV = 224,
            ASONDV = 227,

            LNAVUTC = 232,
            PRDKELLBIN,

            ObStDVL = 235,

            Loading = 248,

            /// <summary>
            /// This is the highest value in the enum.
            /// </summary>
            Undefined = 255
        }
    }
}
