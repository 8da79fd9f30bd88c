using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to the $PSIMSSB cmd
    /// Example:
    /// Input: $PSIMSSB,001833.874,1,0*1D\r\n
    /// </summary>
    public class PSIMSSB_Parser : TelegramParser
    {
        /// <summary>
        /// Constructor to initialize the command parameter strings and to set
        /// the regex for decoding a message. Used to decode $PSIMSSB telegram.
        /// There will be one object created for each string
        /// </summary>
        
        public PSIMSSB_Parser()
        {
            // Hours and Minutes are split from the time field, two digits each; for example,
            // "001833.874" gives 00, 18 and 33.874.
            ParamList = new List<CmdParams>
            {
                new CmdParams("Hours"),                //0
                new CmdParams("Minutes"),              //1
                new CmdParams("Seconds"),              //2    
                new CmdParams("TpdrCode"),             //3
                new CmdParams("Status"),               //4
                new CmdParams("ErrorCode"),            //5
                new CmdParams("CoordinateSystem"),     //6
                new CmdParams("Orientation"),          //7
                new CmdParams("SoftwareFilter"),       //8
                new CmdParams("X"),                    //9
                new CmdParams("Y"),                    //10
                new CmdParams("Depth"),                //11
                new CmdParams("ExpectedAccuracy"),     //12
                new CmdParams("AdditionalInfo"),       //13
                new CmdParams("FirstAddValue"),        //14
                new CmdParams("SecondAddValue"),       //15
            };
            // This is a verbatim string, so the line breaks and indentation are part of the
            // pattern. Without an ignore-whitespace option in ConfigureDecoder, a single-line
            // telegram cannot match.
            ConfigureDecoder(@"\$.*SSB,(?<Hours>\d{2})(?<Minutes>\d{2})(?<Seconds>[0-9.]*),
                [A-Za-z]?(?<TpdrCode>\d*),(?<Status>[AV]),
                (?<ErrorCode>[a-zA-Z1-9]{3})?,(?<CoordinateSystem>[CPUR]),
                (?<Orientation>[HNE]),(?<SoftwareFilter>[MFP]),
                (?<X>[+-]?(?:\d+\.?\d*|\d*\.?\d+)),(?<Y>[+-]?(?:\d+\.?\d*|\d*\.?\d+)),
                (?<Depth>[+-]?(?:\d+\.?\d*|\d*\.?\d+)),(?<ExpectedAccuracy>[+-]?(?:\d+\.?\d*|\d*\.?\d+)),
                (?<AdditionalInfo>[NCTDI]),(?<FirstAddValue>[+-]?(?:\d+\.?\d*|\d*\.?\d+))?,
                (?<SecondAddValue>[+-]?(?:\d+\.?\d*|\d*\.?\d+))?");
        }

        ///******METHODS******///

        /// <summary>
        /// Event handler that is triggered when there is a successful decode message.
        /// Call the method SubscribeToDecodeData to subscribe and give the user a 
        /// function to call when event occurs.
        /// E.g. MessageParserDecodedDelegate decoder = (tp, tw) => { ... }
        ///      PSIMSSB_Parser.SubscribeToDecodeData(decoder);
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


        ///******METHODS******///
        /// <summary>
        /// Method to decode the ASCII telegram $PSIMSSB.
        /// If the message is successfully decoded then the Event is called to run the subscribers
        /// </summary>
        /// <param name="tw"> Reference to TelegramWrapper</param>
        /// <returns> True if success else false </returns>
        
        public override Boolean Decode(ref TelegramWrapper tw)
        {
            // FireDecodeEventHandler is called only when the base decode succeeds.
            Boolean success = base.Decode(ref tw);
            if (success == true)
            {
                FireDecodeEventHandler(tw);
            }
            
            return success;
        }
    }
}
