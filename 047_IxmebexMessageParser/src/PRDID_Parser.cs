using System.Collections.Generic;


namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to a Honeywell Surface Inertial Compass (PRDID) compass sensor.
    /// The following commands can be used: $PRDID. The standard NMEA checksum is reused for this
    /// parser.
    /// </summary>
    public class PRDID_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message. Used to decode $PRDID telegram.
        /// There will be one object created for each string.
        /// ex:  $PRDID,-10.01,-13.50,026.38*50
        /// </summary>
        
        public PRDID_Parser()
        {
            // The telegram order is Pitch, Roll, Heading. Named groups map them to these
            // parameters regardless of list position.
            ParamList = new List<CmdParams>
            {
                new CmdParams("Heading"),       // 0      
                new CmdParams("Roll"),      // 1
                new CmdParams("Pitch")      // 2      
            };

            // Heading is not allowed a sign. Each value must have exactly two decimals, and the
            // telegram must end with CR LF.
            ConfigureDecoder(@"\$PRDID,(?<Pitch>\-?[0-9]+[\.][0-9][0-9]),(?<Roll>\-?[0-9]+[\.][0-9][0-9]),(?<Heading>[0-9]+[\.][0-9][0-9])\*[0-9a-zA-Z][0-9a-zA-Z]\r\n");
        }
    }
}
