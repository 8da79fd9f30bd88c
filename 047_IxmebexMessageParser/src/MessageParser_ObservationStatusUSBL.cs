/*
 * Defines the parameter layout for the USBL observation-status telegram and its binary decoder.
 * ParseBytes keeps one registered ObservationStatusMessage_USBLParser and, for each USBL telegram,
 * passes it to the Decode method of a newly created ObservationStatusMessageBin_USBLParser. Decode
 * copies eight fixed byte ranges into the first eight parameters and writes a constant tag into
 * the ninth. It then marks the parser set and raises a static event shared by all decoder
 * instances.
 */
using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;

namespace Ixmebex.MessageParser
{
    internal class ObservationStatusMessage_USBLParser : TelegramParser
    {

        /// <summary>
        /// Observation Status (USBL) - 174
        /// </summary>
        public ObservationStatusMessage_USBLParser()
            : base()
        {
            // Positions 0 to 7 are filled from s_pack by index. MessageName at position 8 has no
            // bytes of its own; Decode writes it only after all eight fields succeed.
            ParamList = new List<CmdParams>
            {
                new CmdParams( "timeTag"),
                new CmdParams( "reject"),
                new CmdParams( "mahad"),
                new CmdParams( "BCNId" ),
                new CmdParams( "USBLType" ),
                new CmdParams( "ResidualLat" ),
                new CmdParams( "ResidualLong" ),
                new CmdParams( "ResidualDepth" ),
                new CmdParams( "MessageName" )
            };
        }
    }

    public class ObservationStatusMessageBin_USBLParser
    {
        /// <summary>
        /// Entries are (offset, length, type). BCNId is the 2-byte uint16 at offset 12 and USBLType
        /// the single byte at 14. The layout ends at byte 27.
        /// </summary>
        private static readonly Tuple<int, int, string>[] s_pack = new List<Tuple<int, int, string>>
        {
            new Tuple<int, int, string>(0, 6, "uint48"),
            new Tuple<int, int, string>(6, 2, "uint16"),
            new Tuple<int, int, string>(8, 4, "float32"),
            new Tuple<int, int, string>(12, 2, "uint16"),
            new Tuple<int, int, string>(14, 1, "uint8"),
            new Tuple<int, int, string>(15, 4, "float32"),
            new Tuple<int, int, string>(19, 4, "float32"),
            new Tuple<int, int, string>(23, 4, "float32")
        }.ToArray();

        public bool Decode( ref TelegramWrapper tw, ref TelegramParser tp )
        {
            byte[] data = tw.m_data; // get the data packet

            bool retVal = true;

            try
            {
                // The loop ends at the first range that yields null. Earlier entries stay filled,
                // but the tag, SetAllTrue and the event are all skipped.
                for( int i = 0; i < s_pack.Length & retVal; i++ )
                {
                    Tuple<int, int, string> t = s_pack[i];

                    List<byte> lsBytes = UtilFunctions.ByteArrayToList( data, t.Item1, t.Item2 );

                    if( lsBytes != null )
                    {
                        tp.ParamList[i].m_sValue = UtilFunctions.DecodeHelper( lsBytes, t.Item3, 1.0, false );
                        tp.ParamList[i].m_byValue = lsBytes;
                        tp.ParamList[i].m_bSet = true;
                    }
                    else
                    {
                        retVal = false;
                    }
                }

                if( retVal == true )
                {
                    // The tag is written before SetAllTrue and the event, so listeners already see
                    // it when they are called.
                    tp.ParamList[8].m_sValue = "obStSUSBL";
                    UtilFunctions.SetAllTrue( tp );
                    FireDecodeEventHandler( tp, tw );
                }
            }
            catch
            {
                // Exceptions, including an index past the end of ParamList, become a false return
                // with no event.
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Static, so subscriptions outlive the per-telegram decoder instances created by
        /// ParseBytes.
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData( MessageParserDecodedDelegate ev )
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeFromDecodeData( MessageParserDecodedDelegate ev )
        {
            if( DecodeEventHandler != null )
            {
                DecodeEventHandler -= ev;
            }
        }

        protected void FireDecodeEventHandler( TelegramParser tp, TelegramWrapper tw )
        {
            if( DecodeEventHandler != null )
            {
                // fire decode event handler for all listeners
                DecodeEventHandler( tp, tw );
            }
        }
    }
}
