using System.Collections.Generic;
using System.Linq;
using Ixmebex.LeverArmsPage;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// USBL aiding: lever arm, transponder filter, Kalman position qualities, quality limits,
    /// time source and latency, and whether the USBL depth is used (SystemCfg).
    /// </summary>
    public class FmUSBL : ParamForm
    {
        /// <summary>Input messages that carry a USBL fix.</summary>
        public static readonly string[] USBLMessages = { "PSIMSSB" };

        private static FmUSBL s_form;
        public static FmUSBL GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new FmUSBL()) : s_form;

        private FmUSBL() : base("USBL Aiding")
        {
            Parser.GetCfg();
            SystemCfg.GetCfg();
            AddRow("Lever Arm", "susbl la", () => LeverArmText(Lever(LeverArms.Susbl)));
            AddRow("Transponder Filter", "susbl tpdr", () => (Lever(LeverArms.Susbl).IsSusblFilterTransponder ? "1 " : "0 ") + Lever(LeverArms.Susbl).SusblTransponderNumber);
            AddRow("Horizontal Quality", "ins susbl kfhpos", () => Format(Lever(LeverArms.Susbl).SusblHQuality));
            AddRow("Vertical Quality", "ins susbl kfvpos", () => Format(Lever(LeverArms.Susbl).SusblVQuality));
            AddRow("Quality Minimum", "ins susbl kfqmin", () => Format(Lever(LeverArms.Susbl).SusblQualityMinimum) + (Lever(LeverArms.Susbl).SusblQualityMinimumEnabled ? " 1" : " 0"));
            AddRow("Quality Maximum", "ins susbl kfqmax", () => Format(Lever(LeverArms.Susbl).SusblQualityMaximum) + (Lever(LeverArms.Susbl).SusblQualityMaximumEnabled ? " 1" : " 0"));
            AddRow("Acoustic Scale", "ins kfacouqscale", () => Format(Lever(LeverArms.SYSTEM).InsAcousticScale));
            AddRow("Time Source", "susbl tsource", () => TimeSourceText(Lever(LeverArms.Susbl).SusblTimeOfValiditySource));
            AddRow("Latency", "susbl latency", () => Format(Lever(LeverArms.Susbl).SusblLatency));
            AddRow("Time Sync SD Limit", "susbl tsyncsdlim", () => Format(Lever(LeverArms.Susbl).SusblTimeSystemSdLimit));
            AddRow("Use Vertical", "ins susbl usevertical", () => SystemCfg.GetCfg().UseUsblDepth ? "1" : "0");
            m_queries.AddRange(new[] { "susbl la", "susbl tpdr", "ins susbl", "ins kfacouqscale", "susbl tsource", "susbl latency", "susbl tsyncsdlim", "ins susbl usevertical" });
        }

        /// <summary>The unit's words for the time source: AUTO, TTAG (time in message), TOA (time of arrival).</summary>
        internal static string TimeSourceText(TimeOfValiditySource source)
        {
            switch (source)
            {
                case TimeOfValiditySource.Auto: return "AUTO";
                case TimeOfValiditySource.UseTimeFromMessage: return "TTAG";
                default: return "TOA";
            }
        }
    }

    /// <summary>External position aiding: lever arm, Kalman position qualities and vertical use.</summary>
    public class FmExternalPosition : ParamForm
    {
        public static readonly string[] XPOSMessages = { "XPOS" };

        private static FmExternalPosition s_form;
        public static FmExternalPosition GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new FmExternalPosition()) : s_form;

        private FmExternalPosition() : base("External Position Aiding")
        {
            Parser.GetCfg();
            SystemCfg.GetCfg();
            AddRow("Lever Arm", "xpos la", () => LeverArmText(Lever(LeverArms.Xpos)));
            AddRow("Horizontal Quality", "ins xpos kfhpos", () => Format(Lever(LeverArms.Xpos).XposHorizontalQuality));
            AddRow("Vertical Quality", "ins xpos kfvpos", () => Format(Lever(LeverArms.Xpos).XposVerticalQuality));
            AddRow("Use Vertical", "ins xpos usevertical", () => SystemCfg.GetCfg().UseXPOSDepth ? "1" : "0");
            m_queries.AddRange(new[] { "xpos la", "ins xpos", "ins xpos usevertical" });
        }
    }

    /// <summary>Pressure depth aiding: sensor lever arm and depth offset.</summary>
    public class Depth : ParamForm
    {
        public static readonly string[] PressureMessages =
        {
            "PRDDIGIQKPA", "PRDDIGIQPSI", "PRDDIGIQM", "PRDDIGIQOPSI", "PRDDPT", "PRDSONDEPM", "PRDXDEPTH",
            "WINSON", "PRDSVX2DBAR", "PRDKELLBIN"
        };

        /// <summary>The depth from an external depth source, as the main window last received it (m).</summary>
        public static double m_externalDepth;

        private static Depth s_form;
        public static Depth GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new Depth()) : s_form;

        private Depth() : base("Pressure Depth Aiding")
        {
            Parser.GetCfg();
            AddRow("Lever Arm", "press la", () => LeverArmText(Lever(LeverArms.Pressure)));
            AddRow("Offset", "press offset", () => Format(Lever(LeverArms.Pressure).Offset));
            AddInfo("ZMD CRP Depth", () => Format(SystemCfg.GetCfg().ZmdCrpDepth));
            AddInfo("External Depth", () => Format(m_externalDepth));
            m_queries.AddRange(new[] { "press la", "press offset" });
        }
    }

    /// <summary>
    /// Sound velocity has no window of its own: its settings are on the DVL window (the SV light
    /// opens it). This holds the input messages that carry it.
    /// </summary>
    public static class SoundVelocity
    {
        public static readonly string[] SoundVelocityMessages = { "SVS" };
    }

    /// <summary>GPS aiding: antenna lever arm and the accepted fix quality range.</summary>
    public class FmGps : ParamForm
    {
        public static readonly string[] GpsMessages = { "GGA" };

        private static FmGps s_form;
        public static FmGps GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new FmGps()) : s_form;

        private FmGps() : base("GPS Aiding")
        {
            Parser.GetCfg();
            AddRow("Lever Arm", "gps la", () => LeverArmText(Lever(LeverArms.Gps)));
            AddRow("Quality", "gps quality", () => Lever(LeverArms.Gps).GpsQualityMin + " " + Lever(LeverArms.Gps).GpsQualityMax);
            m_queries.AddRange(new[] { "gps la", "gps quality" });
        }
    }

    /// <summary>
    /// DVL aiding (and the sound velocity the DVL uses): lever arm, mounting angle, scale factor,
    /// latency, minimum beams, trigger, output format, Kalman settings, SVS lever arm and type,
    /// salinity and sound speed.
    /// </summary>
    public class DVL : ParamForm
    {
        public static readonly string[] DvlMessages = { "PD0", "PD4_5", "ASONDV" };

        private static DVL s_form;
        public static DVL GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new DVL()) : s_form;

        private DVL() : base("DVL Aiding")
        {
            Parser.GetCfg();
            AddRow("Lever Arm", "dvl la", () => LeverArmText(Lever(LeverArms.Dvl)));
            AddRow("Mounting Angle", "dvl ma", () => MountText(Lever(LeverArms.Dvl)));
            AddRow("Scale Factor Error", "dvl sferror", () => Format(Lever(LeverArms.Dvl).DvlScaleFactor));
            AddRow("Latency", "dvl latency", () => Format(Lever(LeverArms.Dvl).DvlLatency));
            AddRow("Minimum Beams", "dvl minbeams", () => Lever(LeverArms.Dvl).DvlMinimumBeams + " " + Format(Lever(LeverArms.Dvl).DvlBoost));
            AddRow("Trigger", "dvl trig", () => Lever(LeverArms.Dvl).TriggerPort);
            AddRow("Output Format", "dvl opformat", () => Lever(LeverArms.Dvl).DvlOpFormat);
            AddRow("Kalman Scale Factor", "ins dvl kfsf", () => Format(Lever(LeverArms.Dvl).DvlKalmanScaleFactorRms) + " " + Format(Lever(LeverArms.Dvl).DvlKalmanScaleFactorTc));
            AddRow("Kalman Mounting Angle", "ins dvl kfma", () => Format(Lever(LeverArms.Dvl).DvlKalmanMountingAngleRms) + " " + Format(Lever(LeverArms.Dvl).DvlKalmanMountingAngleRmsTc));
            AddRow("SVS Lever Arm", "svs la", () => LeverArmText(Lever(LeverArms.Svs)));
            AddRow("SVS Type", "svs type", () => Lever(LeverArms.Svs).SvsType);
            AddRow("Salinity", "ins xsal", () => Format(Lever(LeverArms.Svs).Salinity));
            AddRow("Sound Speed", "ins xsv", () => Format(Lever(LeverArms.Svs).SoundSpeed));
            m_queries.AddRange(new[] { "dvl la", "dvl ma", "dvl sferror", "dvl latency", "dvl minbeams", "dvl trig", "dvl opformat", "ins dvl kfsf", "ins dvl kfma", "svs la", "svs type", "ins xsal", "ins xsv" });
        }

        /// <summary>
        /// A DVL feeds the unit on one serial port only. When its messages are routed to more
        /// than one serial port, the routes after the first are dropped ("in n msg - X").
        /// </summary>
        public static void LimitDvlOnSerial()
        {
            var port = GenericPage.s_Port;
            if (port == null)
                return;
            List<AidingMsg> serial = CommCfg.GetMultipleAiding(DvlMessages, 0).Where(m => string.IsNullOrEmpty(m.m_sNet)).ToList();
            foreach (var extra in serial.Skip(1).Where(m => m.m_port != serial[0].m_port))
            {
                port.SendCmd($"in {extra.GetPort()} msg - {extra.m_sMsg}", false);
                CommCfg.RemoveAiding(extra);
            }
        }
    }

    /// <summary>LBL aiding: transducer lever arm and the range acceptance limits.</summary>
    public class FmLBL : ParamForm
    {
        public static readonly string[] LblMessages = { "PSONLBLOBS" };

        private static FmLBL s_form;
        public static FmLBL GetStaticForm() => s_form == null || s_form.IsDisposed ? (s_form = new FmLBL()) : s_form;

        private FmLBL() : base("LBL Aiding")
        {
            Parser.GetCfg();
            AddRow("Lever Arm", "lbl la", () => LeverArmText(Lever(LeverArms.Lbl)));
            AddRow("Range Limits", "lbl range", () =>
            {
                var la = Lever(LeverArms.Lbl);
                return Format(la.MinimumLblRange) + " " + Format(la.MaximumLblRange) + " " + Format(la.MaximumLblRangeRate) + " " + Format(la.MaximumLblRangePredictionError);
            });
            m_queries.AddRange(new[] { "lbl la", "lbl range" });
        }
    }
}
