using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Class that decodes time stamped roll, pitch and heading messages, angle values are scaled from thousandths
    /// </summary>
    public class TMSYS_SON2_Parser : TelegramParser
    {
        #region Constructors

        public TMSYS_SON2_Parser()
		{
			ParamList = new List<CmdParams>();
			ParamList.Add(new CmdParams("Hours"));            // hours part of time value
			ParamList.Add(new CmdParams("Minutes"));          // minutes of time value
			ParamList.Add(new CmdParams("Seconds"));          // seconds of time value
			ParamList.Add(new CmdParams("Milliseconds"));     // milliseconds value of ...
			ParamList.Add(new CmdParams("Roll"));             // roll angle time stamp ...
			ParamList.Add(new CmdParams("Pitch"));            // pitch angle ...
			ParamList.Add(new CmdParams("Heading"));          // heading angle ...
			ParamList.Add(new CmdParams("EstimatedVariance"));// EstimatedVariance angle ...
			ParamList.Add(new CmdParams("State"));            // heave oscillation status ( N = No, M = Measured, P = prediction, E = Measured time matching error )
			// Angles are fixed six-digit fields in thousandths, and Roll and Pitch carry a leading
			// sign or space.
			ConfigureDecoder(@"(:(?<Hours>\d{2})(?<Minutes>\d{2})(?<Seconds>\d{2})(?<Milliseconds>\d{3})(?<Roll>[-\s]\d{6})(?<Pitch>[-\s]\d{6})\s?(?<Heading>-?\d{6})\s?(?<EstimatedVariance>\d+)(?<State>[a-zA-Z]?))");
		} 	

        #endregion

        #region Public Access Methods

        /// <summary>
        /// Every numeric field except Hours, Minutes, Seconds and Milliseconds is divided by 1000; for
        /// example, 012345 gives 12.345.
        /// </summary>
        public override double DGetParam(string sName)
        {
            if (IsTimeField(sName))
                return base.DGetParam(sName);
            return base.DGetParam(sName) / 1000;
        }

        public override double DGetParam(string sName, out bool bValid)
        {
            if (IsTimeField(sName))
                return base.DGetParam(sName, out bValid);
            return base.DGetParam(sName, out bValid) / 1000;
        }

        private static bool IsTimeField(string sName)
        {
            return new[] { "Hours", "Minutes", "Seconds", "Milliseconds" }.Contains(sName);
        }


        #endregion

        #region Event Function Section

        static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
                DecodeEventHandler -= ev;
        }

        void FireDecodeEventHandler(Ixmebex.A5Wrapper.TelegramWrapper tw)
        {
            DecodeEventHandler?.Invoke(this, tw);
        }

        public override bool Decode(ref Ixmebex.A5Wrapper.TelegramWrapper tw)
        {
            bool ret = base.Decode(ref tw);

            if (ret == true)
            {
                this.FireDecodeEventHandler(tw);
            }

            return ret;
        }
        #endregion
    }
}
