/*
 * Defines the parameter layout for the DVL observation-status telegram and a binary decoder that
 * fills it. ParseBytes registers one ObservationStatusMessage_DVLParser in its type map. For each
 * DVL telegram it creates a new ObservationStatusMessageBin_DVLParser and passes that registered
 * parser to Decode. Decode copies fixed byte ranges into the parser's ParamList by position and
 * then raises a static event that all decoder instances share.
 */
using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;
using Ixmebex.PageInterfaces;
using Ixmebex.HubHelper;

namespace Ixmebex.MessageParser
{
    internal class ObservationStatusMessage_DVLParser : TelegramParser
    {
        /// <summary>
        /// Observation Status (DVL?) - 235
        /// 
        /// </summary>
        public ObservationStatusMessage_DVLParser()
            : base()
        {
            // Order matters: entry i is filled from s_pack[i] in the binary decoder, so inserting
            // or reordering names here moves decoded values into the wrong slots.
            ParamList = new List<CmdParams>
            {
                new CmdParams( "timeTag"),
                new CmdParams( "reject"),
                new CmdParams( "mahad"),
                new CmdParams( "Source" ),
                new CmdParams( "ResidualLat" ),
                new CmdParams( "ResidualLong" ),
                new CmdParams( "SystemType" )
            };
        }
    }

    public class ObservationStatusMessageBin_DVLParser
    {
        /// <summary>
        /// Each tuple is (byte offset, byte count, type name given to DecodeHelper). The ranges are
        /// contiguous and end at byte 25; for example, the single uint8 at offset 12 lands in the
        /// fourth parameter.
        /// </summary>
        private static readonly Tuple<int, int, string>[] s_pack = new List<Tuple<int, int, string>>()
        {
            new Tuple<int, int, string>(0, 6, Ixmebex.Parser.uint48),
            new Tuple<int, int, string>(6, 2, Ixmebex.Parser.uint16),
            new Tuple<int, int, string>(8, 4, Ixmebex.Parser.float32),
            new Tuple<int, int, string>(12, 1, Ixmebex.Parser.uint8),
            new Tuple<int, int, string>(13, 4, Ixmebex.Parser.float32),
            new Tuple<int, int, string>(17, 4, Ixmebex.Parser.float32),
            new Tuple<int, int, string>(21, 4, Ixmebex.Parser.float32)
        }.ToArray();

        public bool Decode( ref TelegramWrapper tw, ref TelegramParser tp )
        {
            byte[] data = tw.m_data; // get the data packet

            bool retVal = true;

            try
            {
                // After the first range that yields null, retVal is false and the loop stops.
                // Parameters already filled keep their values and m_bSet flags, but SetAllTrue and
                // the event are skipped.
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
                    UtilFunctions.SetAllTrue( tp );
                    FireDecodeEventHandler( tp, tw );
                }
            }
            catch
            {
                // Any exception, such as ParamList having fewer entries than s_pack, is swallowed
                // and reported only as false.
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Static, so a handler subscribed once still receives events from the new decoder instance
        /// that ParseBytes creates for every telegram.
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
