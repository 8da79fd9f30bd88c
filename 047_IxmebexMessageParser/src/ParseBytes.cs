/*
 * Routes each received telegram to a decoder chosen by its message type and keeps the result for
 * later retrieval. The constructor registers one TelegramParser per message type. ProcessData
 * first tries MatchBinaryTelegram, which pairs the registered parser with a freshly created binary
 * decoder. If that fails, it falls back either to EM3000-style handling for six keys or to the
 * registered parser's own Decode. The EM3000 path writes into public RubberVal fields that GetVal
 * reads back, while the other paths leave their output in the parser that GetParsedTelegram
 * returns.
 */
using System;
using System.Collections.Generic;
using Ixmebex;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;
using Ixmebex.UID;

namespace Ixmebex.MessageParser
{
    // private helper functions for Ixmebex::MessageParser
    public class ParseBytes
    {
        /// <summary>
        /// Raw bytes of the current telegram. ProcessData sets this field so that MsgEM3000, which
        /// takes no arguments, can read them.
        /// </summary>
        private byte[] m_buffer;

        /// <summary>
        /// The hash value for the current telegram and entry in the map of telegram types
        /// </summary>
        public int m_trueKey;

        /// <summary>
        /// Parser selected by the latest ProcessData call. It is stored even when decoding failed,
        /// and it is null when no type matched.
        /// </summary>
        private TelegramParser m_gTelegramParser;

        /// <summary>
        /// Maps each telegram msgType to its associated Parser object
        /// </summary>
        private readonly Dictionary<TelegramCfg.TelegramMsgs, TelegramParser> m_lsTelegramTypes =
            new Dictionary<TelegramCfg.TelegramMsgs, TelegramParser>();

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ParseBytes()
        {
            // Dictionary.Add throws on a duplicate key, so each message type can be registered
            // only once. Types that share a parser class, such as PSON1 and PSON1PST, still get
            // separate instances. These instances are reused for every telegram of their type, so
            // each new telegram overwrites the previous values.
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.Heading, new THS_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PSON1, new PSON1_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PSON1PST, new PSON1_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PRDID, new PRDID_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PRDIDPST, new PRDID_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.HEHDT, new HEHDT_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.HEHDTPSM, new HEHDT_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.TSS1, new TSS1_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.HeadRoll, new HHRP2_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.HeadRollPSM, new HHRP2_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.TSS3, new TSS3_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.TemperaturePressure, new PHTRO_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.TemperaturePressurePSM, new PHTRO_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.Time_2,
                new TMSYS_SON2_Parser() ); // SonTiming - 120

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.Navigation_2, new Nav_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.IxmebexMM,
                new PSIMSSB_Parser() ); // PSIMSSB Message - 152

            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.IxmebexPressurePPM, new PRDDIGIQM_Parser() );
            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.IxmebexPressurePSI, new PRDDIGIQPSI_Parser() );
            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.IxmebexPressurekPa, new PRDDIGIQKPA_Parser() );

            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.TritechVisionPressureMeter,
                new TritechWinsonDepth_Parser() ); // Tritech Winson

            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.IxmebexPressure, new PSONDEP_Parser() );
            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.OtherDepthMeter, new PRDXDEPTH_Parser() );
            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.DPT, new DPT_Parser() );

            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.IxmebexPressureOPSI, new PRDDIGIQOPSI_Parser() );

            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.DXcd, new PRDSVX2DBAR_Parser() );
            m_lsTelegramTypes.Add(TelegramCfg.TelegramMsgs.IxmebexBeaconTide, new PSONBCNTIDE_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_Sys, new BIST_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_TimeSys, new TimeSys_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_Depth,
                new ObservationStatusMessage_DepthParser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_USBL,
                new ObservationStatusMessage_USBLParser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_XPOS,
                new ObservationStatusMessage_XPOSParser() );
            // SVS, ZMD and ZUPT each get their own ObservationStatusMessage_Parser instance.
            // MatchBinaryTelegram nevertheless sends all three to one binary decoder, which tags
            // them by message type.
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_SVS,
                new ObservationStatusMessage_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZMD,
                new ObservationStatusMessage_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZUPT,
                new ObservationStatusMessage_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_DVL,
                new ObservationStatusMessage_DVLParser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_GPS,
                new ObservationStatusMessage_GPSParser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ObservationStatusBinary_LBL_BCN,
                new ObservationStatusMessage_LBLParser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PSONLBLBCN, new PSONLBLBCN_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PSONLBLOBS, new PSONLBLOBS_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PSONTRG, new PSONTRG_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.Qualifiers_2, new NavQual_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.SVSPosition_2, new SVS_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.GGA, new GGA_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.ExternalPosition_2, new ExternalPosition_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.LoadDX, new DXMatrixData_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.LoadDiag, new PDiagMatrixData_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.Progress_2, new Loading_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.DvlPDxBinPst, new DVLPDxData_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.DvlPDxBin, new DVLPDxData_Parser() );

            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PassThroughBin, new PassThrough_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.PRDKELLBIN, new PRDKELLBIN_Parser() );
            m_lsTelegramTypes.Add( TelegramCfg.TelegramMsgs.DVLASON, new DvlAsonDv_Parser() );
        }

        /// <summary>
        /// Joins the decimal text of each byte in the range with no separator; for example, bytes
        /// {0x01, 0x17} give "123". Returns null when index + length runs past the end of the
        /// array.
        /// </summary>
        public static string ByteArrayToString( byte[] bArray, int index, int length )
        {
            if( (index + length) <= bArray.Length )
            {
                byte[] dest = new byte[length];
                Array.Copy( bArray, index, dest, 0, length );
                string Answer = "";
                foreach( byte temp in dest )
                {
                    Answer += Convert.ToString( temp );
                }
                return Answer;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the last telegram parsed.
        /// </summary>
        /// <returns>the parser telegram object</returns>
        public TelegramParser GetParsedTelegram()
        {
            return m_gTelegramParser;
        }

        /// <summary>
        /// Each case fetches the registered parser into tp, stamps it with the telegram's UID
        /// before decoding, and runs a type-specific binary decoder on it. Every key listed here is
        /// added in the constructor, so the indexer lookups do not throw. tp reaches the caller
        /// even when Decode fails, while unlisted types return false and leave tp as passed in.
        /// </summary>
        private bool MatchBinaryTelegram( ref TelegramWrapper tw,
            ref TelegramParser tp ) // the binary telegrams that could be encoutered
        {
            TelegramUid uid = tw.m_tuid;
            int key = uid.MsgType;

            bool bRetVal = false;

            switch( (TelegramCfg.TelegramMsgs)key )
            {
                case TelegramCfg.TelegramMsgs.Navigation_2:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    Nav_BinParser n = new Nav_BinParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = n.Decode( ref tw, ref tp );
                    }
                    break;
                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_Sys:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    BIST_BinParser bist = new BIST_BinParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = bist.Decode( ref tw, ref tp );
                    }
                    break;
                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_TimeSys:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    TimeSysBin_Parser ts = new TimeSysBin_Parser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = ts.Decode( ref tw, ref tp );
                    }
                    break;

                // These three types share one binary decoder, which reads the message type itself
                // to choose the tag it stores.
                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZMD:
                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_SVS:
                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_ZUPT:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    ObservationStatusMessageBin_Parser osm = new ObservationStatusMessageBin_Parser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = osm.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_GPS:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    ObservationStatusMessageBin_GPSParser osm_2 = new ObservationStatusMessageBin_GPSParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = osm_2.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_Depth:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    ObservationStatusMessageBin_DepthParser osm_3 = new ObservationStatusMessageBin_DepthParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = osm_3.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_USBL:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    ObservationStatusMessageBin_USBLParser osm_4 = new ObservationStatusMessageBin_USBLParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = osm_4.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_XPOS:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    ObservationStatusMessageBin_XPOSParser osm_5 = new ObservationStatusMessageBin_XPOSParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = osm_5.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_DVL:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    ObservationStatusMessageBin_DVLParser osm_6 = new ObservationStatusMessageBin_DVLParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = osm_6.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.ObservationStatusBinary_LBL_BCN:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    ObservationStatusMessageBin_LBLParser osm_7 = new ObservationStatusMessageBin_LBLParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = osm_7.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.Qualifiers_2: // Nav Qulat Bin Message - 214
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    NavQual_BinParser q = new NavQual_BinParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = q.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.LoadDiag:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    PDiagMatrixData_BinParser a = new PDiagMatrixData_BinParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = a.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.LoadDX:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    DXMatrixData_BinParser dx = new DXMatrixData_BinParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = dx.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.IxmebexPressureOPSI:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    PRDDIGIQOPSI_BinParser b = new PRDDIGIQOPSI_BinParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = b.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.DvlPDxBin:
                case TelegramCfg.TelegramMsgs.DvlPDxBinPst:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    DVLPDxData_BinParser dvl = new DVLPDxData_BinParser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = dvl.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.PassThroughBin:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    PassThroughBin_Parser pt = new PassThroughBin_Parser();
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = pt.Decode( ref tw, ref tp );
                    }
                    break;

                // This decoder's Decode is static, so unlike the other cases no decoder instance
                // is created.
                case TelegramCfg.TelegramMsgs.PRDKELLBIN:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    if( tp != null )
                    {
                        tp.m_teleUID = uid;
                        bRetVal = PRDKELLBIN_BinParser.Decode( ref tw, ref tp );
                    }
                    break;

                case TelegramCfg.TelegramMsgs.DVLASON:
                    tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                    if( tp != null )
                    {
                        DvlAsonDvBin_Parser dvlAson = new DvlAsonDvBin_Parser();
                        tp.m_teleUID = uid;
                        bRetVal = dvlAson.Decode( ref tw, ref tp );
                    }
                    break;
                // Returning false here sends ProcessData on to its fallback paths.
                default:
                    break;
            }
            return bRetVal;
        }

        /// <summary>
        /// Sets the telegram to be parsed.
        /// Returns true if the parse is succsessful.
        /// </summary>
        /// <param name="tw">TelegramWraper: passed by reference</param>
        public bool ProcessData( ref TelegramWrapper tw )
        {
            TelegramUid uid = tw.m_tuid;
            int key = uid.MsgType;
            // MsgEM3000 reads this field, so the assignment must come before that call.
            m_buffer = tw.m_data;
            TelegramParser tp = null;
            // Records the raw message type even when no parser is registered for it.
            m_trueKey = key;

            bool bRetVal = MatchBinaryTelegram( ref tw, ref tp );

            // A failed binary decode takes the same fallbacks as an unknown type. A registered
            // binary type whose value is 0 to 255 is therefore retried with its parser's own
            // Decode.
            if( !bRetVal ) // try to parse for a second time.
            {
                // These six keys take the EM3000 path, which fills the RubberVal fields instead of
                // a parser. tp stays as MatchBinaryTelegram left it.
                if( key == 7 || key == 8 || key == 9 || key == 10 || key == 103 || key == 104 )
                {
                    bRetVal = MsgEM3000();
                }
                else
                {
                    // Only keys that fit in a byte are looked up in the map; larger or negative
                    // keys end with false.
                    if( key >= 0 && key <= 0xff ) // key is a byte
                    {
                        if( m_lsTelegramTypes.ContainsKey( (TelegramCfg.TelegramMsgs)key ) )
                        {
                            tp = m_lsTelegramTypes[(TelegramCfg.TelegramMsgs)key];
                            if( tp != null )
                            {
                                tp.m_teleUID = uid;
                                if( tp.Decode( ref tw ) )
                                {
                                    bRetVal = true;
                                }
                            }
                        }
                    }
                }
            }

            // Stored whatever the outcome, so callers should check the return value before relying
            // on GetParsedTelegram.
            m_gTelegramParser = tp;
            return bRetVal; // the telegram has been successfully parsed
        }

        /// <summary>
        /// Gets a double value. Can not use dynamic memory management DLL in thread and hence 
        /// method used to return primitive type instead.
        /// </summary>
        /// <param name="t">the telegram type wanted: EObservationSubType - see UID</param>
        /// <returns></returns>
        public double GetVal( EObservationSubType t )
        {
            // Subtypes without a case return 0.0. The other values come from the RubberVal fields
            // that MsgEM3000 writes.
            double d = 0.0;
            switch( t )
            {
                case EObservationSubType.Heading:
                    d = m_dHeading.Value;
                    break;
                case EObservationSubType.Heave:
                    d = m_dHeave.Value;
                    break;
                case EObservationSubType.Pitch:
                    d = m_dPitch.Value;
                    break;
                case EObservationSubType.Roll:
                    d = m_dRoll.Value;
                    break;
                case EObservationSubType.Surge:
                    d = m_dSurge.Value;
                    break;
                case EObservationSubType.Sway:
                    d = m_dSway.Value;
                    break;
            }
            return d;
        }

        /// <summary>
        /// Sets the rubber value to nullable in the event of a disconnect
        /// </summary>
        /// <param name="rv"></param>
        /// <param name="sVal"></param>
        protected void SetValue( ref RubberVal rv, string sVal )
        {
            if( string.IsNullOrEmpty( sVal ) )
            {
                rv.Clear();
            }
            else
            {
                rv.Value = Convert.ToDouble( sVal );
            }
        }

        /// <summary>
        /// Public outputs of the EM3000 path, read by GetVal. MsgEM3000 overwrites the first four
        /// and clears Surge and Sway on every telegram it accepts.
        /// </summary>
        public RubberVal m_dHeading = new RubberVal();
        public RubberVal m_dRoll = new RubberVal();
        public RubberVal m_dPitch = new RubberVal();
        public RubberVal m_dHeave = new RubberVal();
        public RubberVal m_dSurge = new RubberVal();
        public RubberVal m_dSway = new RubberVal();

        /// <summary>
        /// Can be used to convert the heave amount.
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        protected double ConvertValue( byte b1, byte b2 )
        {
            double d;
            ushort k = HelperFunctions.GetUInt16( b1, b2 );

            // Treats the 16 bits as two's complement and divides by 100, giving -327.68 to 327.67.
            // For example, k = 0xFF9C gives ~k + 1 truncated to ushort = 0x0064 = 100, so d =
            // -1.00, while k = 0x0064 gives +1.00.
            if( (k & 0X8000) == 0X8000 )
            {
                d = -(Convert.ToDouble( (ushort)(~k + 1) ) / 100);
            }
            else
            {
                d = (Convert.ToDouble( k ) / 100);
            }
            return d;
        }

        /// <summary>
        /// Converts heading bytes into heading double
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        protected double ConvertHeading( byte b1, byte b2 )
        {
            // Unsigned value divided by 100, so the range is 0 to 655.35; for example, 36000
            // (0x8CA0) gives 360.00.
            return (Convert.ToDouble( HelperFunctions.GetUInt16( b1, b2 ) ) / 100);
        }

        /// <summary>
        /// Address the EM3000 style of messaging.
        /// </summary>
        /// <returns></returns>
        protected bool MsgEM3000()
        {
            bool bRetVal = false;

            // Only a buffer of exactly 10 bytes, with a first byte of 0x00 or 0x90 and a second
            // byte of 0x90, is accepted. Anything else returns false and leaves the RubberVal
            // fields unchanged.
            if( m_buffer.Length == 10 ) // special case for length!
            {
                if( m_buffer[0] == 0x00 || m_buffer[0] == 0x90 )
                {
                    if( m_buffer[1] == 0x90 )
                    {
                        // Bytes 2 to 9 form four 16-bit pairs in the order roll, pitch, heave and
                        // heading. The first three are decoded as signed and heading as unsigned.
                        m_dRoll.Value = ConvertValue( m_buffer[2], m_buffer[3] );
                        m_dPitch.Value = ConvertValue( m_buffer[4], m_buffer[5] );
                        m_dHeave.Value = ConvertValue( m_buffer[6], m_buffer[7] );
                        m_dHeading.Value = ConvertHeading( m_buffer[8], m_buffer[9] );
                        m_dSurge.Clear();
                        m_dSway.Clear();
                        bRetVal = true;
                    }
                }
            }
            return bRetVal;
        }
    }
}
