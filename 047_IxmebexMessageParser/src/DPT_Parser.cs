/*
 * Parses depth sentences using the pattern below. On a successful base decode it raises a static
 * event, passing this parser and the wrapper. Subscribers are shared by all instances.
 */
namespace Ixmebex.MessageParser
{
    public class DPT_Parser : TelegramParser
    {
        public DPT_Parser()
        {
            ParamList = new System.Collections.Generic.List<CmdParams>()
            {
                new CmdParams("WaterDepth"),
                new CmdParams("Offset"),
                new CmdParams("Maximum")
            };

            // Each of the three fields must contain a decimal point, with digits optional on
            // either side, so 12.5, .5 and . match but 12 does not; the two header letters must be
            // uppercase.
            ConfigureDecoder(@"\$[A-Z]{2}DPT,(?<WaterDepth>\d*\.\d*),(?<Offset>\d*\.\d*),(?<Maximum>\d*\.\d*)");
        }

        public override bool Decode(ref Ixmebex.A5Wrapper.TelegramWrapper tw)
        {
            // The event fires only after the base Decode reports success.
            var bRes = base.Decode(ref tw);
            if (bRes) FireDecodeEventHandler(tw);
            return bRes;
        }

        private static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }

        private void FireDecodeEventHandler(Ixmebex.A5Wrapper.TelegramWrapper tw)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(this, tw);
            }
        }
    }
}
