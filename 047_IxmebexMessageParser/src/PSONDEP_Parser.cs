using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to the $PSONDEP message which is sent by
    /// Rovins.
    /// </summary>
    public class PSONDEP_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message. Used to decode Ixmebex telegram.
        /// There will be one object created for each string
        /// </summary>
        
        public PSONDEP_Parser()
        {
            // Units can be M or F, and no conversion is applied here.
            ParamList = new List<CmdParams>
            {
                new CmdParams("Depth"),                // 0
                new CmdParams("ObservationError"),     // 1
                new CmdParams("Units")                 // 2
            };
            // Every field is optional, so "$PSONDEP,,,*" also decodes. Depth is then unset, and
            // the caller should read it with bValid.
            ConfigureDecoder(@"(\$.*SONDEP,(?<Depth>[-+]?[0-9]+\.?[0-9]*)?,(?<ObservationError>[0-9]+\.?[0-9]*)?,(?<Units>[MF])?\*(?<Checksum>[a-fA-F0-9]*))");
        }

        ///******METHODS******///

        /// <summary>
        /// Method to decode the ASCII telegram $PSONDEP.
        /// If the message is successfully decoded then the Event handler is run to call the subscribers
        /// </summary>
        /// <param name="tw"> Reference to TelegramWrapper</param>
        /// <returns> True if success else false</returns>
        
        public override Boolean Decode(ref TelegramWrapper tw)
        {
            Boolean success = base.Decode(ref tw);
            if (success == true)
            {
                FireDecodeEventHandler(tw);
            }

            return success;
        }

        /// <summary>
        /// Event handler that is triggered when there is a successful decode message.
        /// Call the method SubscribeToDecodeData to subscribe and give the app a 
        /// function to call when event occurs.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PSONDEP_Parser.SubscribeToDecodeData(decoder);
        /// </summary>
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

        private void FireDecodeEventHandler(TelegramWrapper tw)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(this, tw);
            }
        }

    }//end class 


    /// <summary>
    /// Provides an interface to the $PSONLBLBCN message which is sent by
    /// Rovins. The message contains a LNAV observation.
    /// ex: $PSONBCN,4987.993,1359,33.5547985450681,149.897693473625,-65.96289,1.499744,12290*1A
    /// Required for LNAV observation from 500, add as many fields as possible.
    /// </summary>
    public class PSONLBLBCN_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message. Used to decode $PSONLBLBCN telegram.
        /// There will be one object created for each string.
        /// </summary>
        public PSONLBLBCN_Parser()
        {
            // The first seven fields are required. The error and ellipse fields are optional
            // trailing groups.
            ParamList = new List<CmdParams>
            {
                new CmdParams("SprintTime"),                // 0
                new CmdParams("BCNAddress"),                // 1
                new CmdParams("BCNLat"),                    // 2
                new CmdParams("BCNLon"),                    // 3
                new CmdParams("Depth"),                     // 4
                new CmdParams("TAT"),                       // 5
                new CmdParams("CarrierFreq"),               // 6
                new CmdParams("HorizontalError"),           // 7
                new CmdParams("DepthError"),                // 8
                new CmdParams("Minor"),                     // 9
                new CmdParams("Direction")                  // 10
            };
            // The pattern is anchored on "$PSONBCN", not on the class name. The checksum also
            // accepts the letter 'z'.
            ConfigureDecoder(@"\$PSONBCN,(?<SprintTime>[-+]?[0-9]*\.?[0-9]+),(?<BCNAddress>\d*),(?<BCNLat>[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][+-]?[0-9]+)?),(?<BCNLon>[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][+-]?[0-9]+)?),(?<Depth>[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][+-]?[0-9]+)?),(?<TAT>[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][+-]?[0-9]+)?),(?<CarrierFreq>[0-9]*)(,(?<HorizontalError>[0-9]+\.?[0-9]*))?(,(?<DepthError>[0-9]+\.?[0-9]*))?(,(?<Minor>[0-9]+\.?[0-9]*))?(,(?<Direction>[0-9]+\.?[0-9]*))?\*(?<Checksum>[0-9A-Fa-fz]*)");
        }


        /// <summary>
        /// Event handler that is triggered when there is a successful decode message.
        /// Call the method SubscribeToDecodeData to subscribe and give the app a 
        /// function to call when event occurs.
        /// E.g. Action&lt;IPsonLblbcn&gt; decoder = (msg) => { ... }
        ///      PSONLBLBCN_Parser.SubscribeToDecodeData(decoder);
        /// </summary>
        private static event Action<IPsonLblbcn> DecodeEventHandler;

        /// <summary>
        /// A static Action event, shared by all instances of this parser.
        /// </summary>
        public static void SubscribeToDecodeData(Action<IPsonLblbcn> ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeToDecodeData(Action<IPsonLblbcn> ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }

        private static void FireDecodeEventHandler(IPsonLblbcn msg)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(msg);
            }
        }

        ///******METHODS******///
        /// <summary>
        /// Method to decode the ASCII telegram $PSONLBLBCN.
        /// If the message is successfully decoded then the Event handler is run to call the subscribers
        /// </summary>
        /// <param name="tw"> Reference to TelegramWrapper of the ASCII message received.</param>
        /// <returns> True if success else false </returns>
        public override Boolean Decode(ref TelegramWrapper tw)
        {
            // Subscribers are not notified when the decode fails.
            if (base.Decode(ref tw) == false)
            {
                return false;
            }

            // Only five values are published. The error and ellipse fields are decoded but not
            // passed on.
            FireDecodeEventHandler(new Observation(
                I64GetParam("BCNAddress"),
                DGetParam("BCNLat"),
                DGetParam("BCNLon"),
                DGetParam("Depth"),
                DGetParam("TAT")));

            return true;
        }

        
        /// <summary>
        /// An immutable value copy, so handlers cannot alter this parser's state through the
        /// message.
        /// </summary>
        private struct Observation : IPsonLblbcn
        {
            public long Address { get; }
            public double Lat { get; }
            public double Lon { get; }
            public double Depth { get; }
            public double TAT { get; }

            public Observation(long address, double lat, double lon, double depth, double tat)
            {
                Address = address;
                Lat = lat;
                Lon = lon;
                Depth = depth;
                TAT = tat;
            }
        }
    }
}
