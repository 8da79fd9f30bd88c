using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /* 
	 * $PSONPOS(s,xxx)*<cr>, where
     * 
     * s          Message sender   UNKNOWN   
     * xxx        System  ID   UNKNOWN
     * hhmmss.ss  current  UTC time   07:03:12.34
     * llll.llll  position  latitude  5231.1234 for 52 deg 31.1234 N
     * a          position N / S (hemisphere indicator)   N
     * yyyyy.yyyy position longitude 09120.1234  for 091 deg 20.1234 E
     * b          position E / W (hemisphere indicator)   W
     * xxxx.x     position semi - major error estimate   2.3 metres
     * xxxx.x     position semi - minor error estimate   1.8 metres
     * xxx.         ° direction of error ellipse major contribution from true north  156.2
     * xxxxx.x depth  9232.2 metres
     * xxxx.x depth error statistic RMS   3.2 metres
     * abcd spare UNKNOWN
     */

    /// <summary>
    /// ExternalPosition message parser
    /// </summary>
    public class ExternalPosition_Parser : TelegramParser
    {
        public ExternalPosition_Parser()
        {
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("Hours"), new CmdParams("Minutes"), new CmdParams("Seconds"),
                    new CmdParams("Latitude"), new CmdParams("NS"),
                    new CmdParams("Longitude"), new CmdParams("EW"),
                    new CmdParams("PosMajor"), new CmdParams("PosMinor"), new CmdParams("DirPMajor"),
                    new CmdParams("Depth"), new CmdParams("StdDepth")
                }
            ;

            // The checksum is captured but never checked here. Every numeric field after the
            // hemispheres is optional, but its comma is required.
            ConfigureDecoder("(\\$.*XPOS"        + // Sentence identifier
                 ",(?<Hours>\\d{2})" + // Time Hour
                 "(?<Minutes>\\d{2})" + // Time Minutes
                 "(?<Seconds>[0-9.]*)" + // Seconds
                 ",(?<Latitude>(\\d+\\.?\\d*|\\d*\\.?\\d+))" + // Latitude
                 ",(?<NS>[NS])" +  // Latitude Hemisphere
                 ",(?<Longitude>(\\d+\\.?\\d*|\\d*\\.?\\d+))" + // Longitude
                 ",(?<EW>[EW])" +    // Longitude Hemisphere
                 ",(?<PosMajor>[-+]?[0-9]*\\.?[0-9]+)?" + // Position Semi-Major Error
                 ",(?<PosMinor>[-+]?[0-9]*\\.?[0-9]+)?" + // Position Semi - Minor Error
                 ",(?<DirPMajor>[-+]?[0-9]*\\.?[0-9]+)?" + // Direction of error Major
                 ",(?<Depth>[-+]?[0-9]*\\.?[0-9]+)?" + // Depth
                 ",(?<StdDepth>[-+]?[0-9]*\\.?[0-9]+)?" + // Depth error Statistic
                 ",(?<Spare>.*)?" +  // Spare
                 "\\*(?<Checksum>[a-fA-F0-9]*))"); // Checksum   	
        }


        /// <summary>
        /// static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="ev"> new method to call on decoded message </param>
        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            // The event is static, so subscribers get data from every instance of this parser.
            DecodeEventHandler += ev;
        }

        /// <summary>
        /// static method to remove subscribers from the decode event
        /// </summary>
        /// <param name="ev"></param>
        public static void UnsubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }
        private void FireDecodeEventHandler(TelegramWrapper tw)
        {
            DecodeEventHandler?.Invoke(this, tw);
        }


        /// <summary>
        /// Decode Method, used to call the internal decode and then extract any
        /// other info which is created by the message. Add this info to the telegram
        /// wrapper and call the static event.
        /// </summary> 
        public override bool Decode(ref TelegramWrapper tw)
        {
            // Subscribers are notified only when the regex decode in the base class succeeds.
            bool bOK = base.Decode(ref tw);

            if (bOK)
            {
                FireDecodeEventHandler(tw);
            }
            return bOK;
        }
        /// <summary>
        /// Decode event static method to allow other objects to be passed on
        /// any decoded messages.
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;
    }
}
