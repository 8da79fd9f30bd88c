/*
 * Turns a long-baseline observation sentence into an immutable IPsonLblObservation and hands it to
 * subscribers of a static Action event. Decode lets the base class fill ParamList from the regex
 * and converts SprintTime from seconds to microseconds for LSTime.TimeObj.GetTeleTime. It then
 * reads the other fields back through the typed getters and packs them into the private
 * Observation struct. Subscribers receive that struct, not the parser.
 */
using Ixmebex.LodestarTime;
using System;
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public class PSONLBLOBS_Parser : TelegramParser
    {
        public PSONLBLOBS_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("SprintTime"));
            ParamList.Add(new CmdParams("BCNAddress"));
            ParamList.Add(new CmdParams("TravelTime"));
            ParamList.Add(new CmdParams("sosTcvr"));
            ParamList.Add(new CmdParams("sosR"));
            ParamList.Add(new CmdParams("snr"));
            ParamList.Add(new CmdParams("SL"));
            ParamList.Add(new CmdParams("xcor"));
            ParamList.Add(new CmdParams("status"));

            // Fields are comma separated, with no checksum group and no end anchor. BCNAddress and
            // xcor may be empty, in which case I64GetParam and DGetParam fall back to 0.
            ConfigureDecoder(
                @"\$PSONLOBS," +
                @"(?<SprintTime>[-+]?[0-9]*\.?[0-9]+)," +
                @"(?<BCNAddress>\d*)," +
                @"(?<TravelTime>[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][+-]?[0-9]+)?)," +
                @"(?<sosTcvr>[-+]?[0-9]*\.?[0-9]+)," +
                @"(?<sosR>[-+]?[0-9]*\.?[0-9]+)," +
                @"(?<snr>[-+]?[0-9]*\.?[0-9]+)," +
                @"(?<SL>[-+]?[0-9]*\.?[0-9]+)," +
                @"(?<xcor>[-+]?[0-9]*\.?[0-9]+)?," +
                @"(?<status>[VA])"
                );
        }

        static event Action<IPsonLblObservation> DecodeEventHandler;
        
        public static void SubscribeToDecodeData(Action<IPsonLblObservation> ev) {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeToDecodeData(Action<IPsonLblObservation> ev)
        {
            if (DecodeEventHandler != null)
                DecodeEventHandler -= ev;
        }

        static void FireDecodeEventHandler(IPsonLblObservation msg) {
            DecodeEventHandler?.Invoke(msg);
        }
        
        public override bool Decode(ref A5Wrapper.TelegramWrapper tw)
        {
            // A failed match returns before the event is raised, so subscribers only see sentences
            // that matched.
            if (!base.Decode(ref tw))
                return false;
            // interrogation elapsed time is measured with uSec resolution, hence scale the measurement 
            // result to uSec if necessary
            var dt = 1E6 * DGetParam("SprintTime");
            var sprintTime = LSTime.TimeObj.GetTeleTime((long)dt);
            FireDecodeEventHandler(new Observation(
                sprintTime,
                travelTime: DGetParam("TravelTime"), 
                address: I64GetParam("BCNAddress"),
                sl: DGetParam("SL"),
                snr: DGetParam("snr"),
                svRange: DGetParam("sosR"),
                xCorr: DGetParam("xcor"),
                status: GetParam("status")
            ));
            return true;
        }

        /// <summary>
        /// Readonly value type with getter-only properties, so an observation cannot change after
        /// it reaches subscribers. IsValid is true only for status "A".
        /// </summary>
        readonly struct Observation : IPsonLblObservation
        {
            public Observation(DateTime sprintTime, double travelTime, long address, double sl, double snr, double svRange, double xCorr, string status)
            {
                this.SprintTime = sprintTime;
                this.Address = address;
                this.SL = sl;
                this.SNR = snr;
                this.SvRange = svRange;
                this.XCorr = xCorr;
                this.IsValid = status == "A";
                this.TravelTime = travelTime;
            }

            public DateTime SprintTime { get; }
            public long Address { get; }
            public double SL { get; }
            public double SNR { get; }
            public double SvRange { get; }
            public double XCorr { get; }
            public bool IsValid { get; }
            public double TravelTime { get; }
        }
    }
}
