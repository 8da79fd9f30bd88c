/*
 * Binary decoder shared by the SVS, ZUPT and ZMD observation-status telegrams, which ParseBytes
 * routes here together. It reads three fixed fields into the first three ParamList entries of the
 * given parser. It then writes a tag chosen by message type into the fourth, marks the parser set
 * and raises a static event.
 */
using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;

namespace Ixmebex.MessageParser
{
    public class ObservationStatusMessageBin_Parser
    {
        /// <summary>
        /// Covers bytes 0 to 11: a 6-byte uint48, a 2-byte uint16 and a 4-byte float32, filling
        /// ParamList[0] to [2] in that order.
        /// </summary>
        private static readonly Tuple<int, int, string>[] s_pack = new List<Tuple<int, int, string>>
        {
            new Tuple<int, int, string>(0, 6, "uint48"),
            new Tuple<int, int, string>(6, 2, "uint16"),
            new Tuple<int, int, string>(8, 4, "float32")
        }.ToArray();

        public bool Decode( ref TelegramWrapper tw, ref TelegramParser tp )
        {
            // Read up front; after every field decodes, this value selects the tag written to
            // ParamList[3].
            int messageType = tw.m_tuid.MsgType;

            byte[] data = tw.m_data; // get the data packet

            bool retVal = true;

            try
            {
                // Stops at the first range that yields null and returns false. Earlier entries
                // stay filled, but no tag or event follows.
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
                    // Any other message type matches no case, so ParamList[3] keeps its previous
                    // value. Writing index 3 needs a parser with at least four entries; otherwise
                    // the exception is caught and false returned.
                    switch( (TelegramCfg.TelegramMsgs)messageType )
                    {
                        case TelegramCfg.TelegramMsgs.ObservationStatusBinary_SVS:
                            tp.ParamList[3].m_sValue = "obStSVS";
                            break;
                        case TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZUPT:
                            tp.ParamList[3].m_sValue = "obStZUPT";
                            break;
                        case TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZMD:
                            tp.ParamList[3].m_sValue = "obStZMD";
                            break;
                    }
                    UtilFunctions.SetAllTrue( tp );
                    FireDecodeEventHandler( tp, tw );
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Static, so one subscription receives events for all three message types and from every
        /// per-telegram instance.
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
