/*
 * Defines the parameter layout for the XPOS observation-status telegram and the binary decoder
 * that fills it. ParseBytes registers one ObservationStatusMessage_XPOSParser and hands it to a
 * newly created ObservationStatusMessageBin_XPOSParser for each XPOS telegram. Decode copies seven
 * fixed byte ranges into ParamList by position and sets the eighth entry to a constant tag. It
 * then raises a static event that all instances share.
 */
using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;

namespace Ixmebex.MessageParser
{
    internal class ObservationStatusMessage_XPOSParser : TelegramParser
    {
        /// <summary>
        /// Observation Status (XPOS) - 175
        /// </summary>
        public ObservationStatusMessage_XPOSParser()
            : base()
        {
            // Decode fills the first seven names from s_pack by index, and MessageName at index 7
            // receives the constant tag. Keep this order aligned with s_pack.
            ParamList = new List<CmdParams>
            {
                new CmdParams( "timeTag"),
                new CmdParams( "reject"),
                new CmdParams( "mahad"),
                new CmdParams( "Source" ),
                new CmdParams( "ResidualLat" ),
                new CmdParams( "ResidualLong" ),
                new CmdParams( "ResidualDepth" ),
                new CmdParams( "MessageName" )
            };
        }
    }

    public class ObservationStatusMessageBin_XPOSParser
    {
        /// <summary>
        /// Entries are (offset, length, type). Source is the one-byte uint8 at offset 12, followed
        /// by three float32 residuals that end at byte 25.
        /// </summary>
        private static readonly Tuple<int, int, string>[] s_pack = new List<Tuple<int, int, string>>
        {
            new Tuple<int, int, string>(0, 6, "uint48"),
            new Tuple<int, int, string>(6, 2, "uint16"),
            new Tuple<int, int, string>(8, 4, "float32"),
            new Tuple<int, int, string>(12, 1, "uint8"),
            new Tuple<int, int, string>(13, 4, "float32"),
            new Tuple<int, int, string>(17, 4, "float32"),
            new Tuple<int, int, string>(21, 4, "float32")
        }.ToArray();

        public bool Decode( ref TelegramWrapper tw, ref TelegramParser tp )
        {
            byte[] data = tw.m_data; // get the data packet

            bool retVal = true;

            try
            {
                // Once a range yields null, the loop stops. The parameters filled so far keep
                // their values, and no tag or event follows.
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
                    // The tag is written only on full success and before the event fires, so
                    // listeners see it.
                    tp.ParamList[7].m_sValue = "obStXPOS";
                    UtilFunctions.SetAllTrue( tp );
                    FireDecodeEventHandler( tp, tw );
                }
            }
            catch
            {
                // Any exception is swallowed and reported only as false.
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Static, because ParseBytes creates a fresh decoder for every telegram, and subscriptions
        /// must span all of them.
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
