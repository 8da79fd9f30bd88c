/*
 * Parses a sentence ending in TRG and raises a static event after each successful base Decode. The
 * regex checks time, trigger sign and pulse fields, but only SprintTime, PortNo and Direction are
 * kept in ParamList.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public class PSONTRG_Parser : TelegramParser
    {
        public PSONTRG_Parser()
        {
				ParamList = new List<CmdParams>();
				ParamList.Add(new CmdParams("SprintTime"));
                ParamList.Add(new CmdParams("PortNo"));
                ParamList.Add(new CmdParams("Direction"));

				// SprintTime stays as hex text, and the numeric getters parse it as decimal, so a
				// value containing A to F reads as 0. Direction may be empty, which leaves it
				// unset.
				ConfigureDecoder(@"(\$.*TRG,(?<SprintTime>[A-F0-9]*),(?<Hour>\d{2})(?<Minute>\d{2})(?<Second>[0-9.]*)?,(?<PortNo>\d*),(?<Direction>A|B)?,(?<TrigSign>[+-])?,(?<PulseWidth>[A-F0-9]*),(?<PulsePeriod>[A-F0-9]*)\*(?<Checksum>[a-fA-F0-9]*))");
        }

		private static event Ixmebex.MessageParser.MessageParserDecodedDelegate DecodeEventHandler;
		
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

        public override bool Decode(ref Ixmebex.A5Wrapper.TelegramWrapper tw)
        {
            bool ret = base.Decode(ref tw);

            if(ret == true)
            {
                this.FireDecodeEventHandler(tw);
            }

            return ret;
        }
    }
}
