using System.Collections.Generic;


namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to a Honeywell Tilt And Rate of rate (PHTRO) compass sensor.
    /// The following commands can be used: $PHTRO. The standard NMEA checksum is reused for this
    /// parser.
    /// </summary>
    public class PHTRO_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message. Used to decode $PHTRO telegram.
        /// There will be one object created for each string.
        /// ex: $PHTRO,-06.39,P,-174.90,T*6E<CR><LF>
        /// </summary>
        
        public PHTRO_Parser()
        {
            // Only Roll and Pitch are stored. The mounting letters and the checksum are matched by
            // the pattern but not kept.
            ParamList = new List<CmdParams>
            {
                new CmdParams("Roll"),       // 0      
                new CmdParams("Pitch"),      // 1
                
            };

            // The telegram must end with CR LF. The checksum characters are matched by form only,
            // not verified here.
            ConfigureDecoder(@"\$PHTRO,(?<Pitch>[-0-9]+[\.][0-9]+),(?<Mounting0>[MP]),(?<Roll>[-0-9]+[\.][0-9]+),(?<Mounting1>[BT])\*[a-zA-Z0-9][a-zA-Z0-9]\r\n");
        }
    }
}
