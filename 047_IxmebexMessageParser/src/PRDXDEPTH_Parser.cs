/*
 * Parses a depth sentence whose prefix ends in DEPTH into time, depth, depth deviation and a spare
 * field. After each successful base Decode it raises a static event shared by all instances.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public class PRDXDEPTH_Parser : TelegramParser
    {
        public PRDXDEPTH_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Hours"));
            ParamList.Add(new CmdParams("Minutes"));
            ParamList.Add(new CmdParams("Seconds"));
            ParamList.Add(new CmdParams("Depth"));
            ParamList.Add(new CmdParams("DepthSD"));
            ParamList.Add(new CmdParams("Spare"));

            // Trace: "$XXDEPTH,123045.5,12.3,0.1,,*4A" gives Hours 12, Minutes 30, Seconds 45.5,
            // Depth 12.3 and DepthSD 0.1, while Spare is empty and stays unset. Checksum is
            // captured but has no ParamList entry, so it is not kept.
            this.ConfigureDecoder(@"(\$.+DEPTH,(?<Hours>\d{2})(?<Minutes>\d{2})(?<Seconds>[0-9.]+)?,(?<Depth>[-+]?[0-9]+\.?[0-9]*)?,(?<DepthSD>[-+]?[0-9]+\.?[0-9]*)?,(?<Spare>.*)?\*(?<Checksum>[a-fA-F0-9]*))");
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

        #region Event Function Section

        static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData(Ixmebex.MessageParser.MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeToDecodeData(Ixmebex.MessageParser.MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
                DecodeEventHandler -= ev;
        }

        private void FireDecodeEventHandler(Ixmebex.A5Wrapper.TelegramWrapper tw)
        {
            DecodeEventHandler?.Invoke(this, tw);
        }

        #endregion
    }
}
