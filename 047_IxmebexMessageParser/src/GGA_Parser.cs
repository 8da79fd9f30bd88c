using System.Collections.Generic;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /* 
     * Global Positioning System Fix Data
 
     *$GPGGA,hhmmss.ss,llll.ll,a,yyyyy.yy,a,x,xx,x.x,x.x,M,x.x,M,x.x,xxxx*hh<CR><LF>
 
     * Field 0: $GPGGA Global Positioning System Fix Data 
     * Field 1: hhmmss.ss UTC time (not necessarily valid if position fix invalid) 
     * Field 2: llll.ll Latitude of fix (DDMM.MMMM) 
     * Field 3: a Hemisphere of Latitude N = North, S = South 
     * Field 4: yyyyy.yy Longitude of fix (DDDMM.MMMM) 
     * Field 5: a Hemisphere of longitude E = East, W = West 
     * Field 6: x GPS Quality 0 = position fix unavailable 1 = valid position fix, SPS mode 2 = valid position fix, differential GPS mode 
     * Field 7: xx Number of satellites in use 
     * Field 8: x.x Horizontal Dilution of Precision 
     * Field 9: x.x M Antenna Altitude above/below mean sea level (geoid) 
     * Field 10: M Units of antenna altitude, meters 
     * Field 11: x.x M Geoidal separation, the difference between WGS-84 earth ellipsoid and mean sea level (geoid), "-" means mean sea level below ellipsoid 12: Units of geoidal separation, meters * Field 12: x.x Age of differential GPS data (seconds) 
     * Field 13: xxxx Differential reference station ID (0000-1023) 
     * Field 14: hh Check sum (<CR>,<LF> are ignored in calculating checksums, all other characters between $ and * are.) 
     * <CR><LF> ASCII carriage return and line feed
     */
    public class GGA_Parser : TelegramParser, IGGAMessage
    {
        public long MessageCounter { get; private set; }
        public byte LeverArm { get; private set; }

        private static long s_messageCounter = 0;

        public GGA_Parser()
        {
            ParamList = new List<CmdParams>
                {        new CmdParams("Hours"), new CmdParams("Minutes"), new CmdParams("Seconds"),
                        new CmdParams("Latitude"), new CmdParams("NS"),
                        new CmdParams("Longitude"), new CmdParams("EW"),
                        new CmdParams("GPSQuality"), new CmdParams("NumberOfSatellites"), new CmdParams("HorizontalDilution"),
                        new CmdParams("AntennaAltitude"), new CmdParams("GeoidalSeperation"), 
                        new CmdParams("AgeOfDifferentialData"), new CmdParams("DifferentialReferenceStationID")
                }
            ;

            // Any talker prefix before GGA is accepted. Quality must be exactly one digit, and the
            // altitude and geoid unit letters are matched but not captured.
            ConfigureDecoder("\\$?.*GGA,"        + // GPGGA or GLGGA or GNGGA                                                                                                                                  
                  "(?<Hours>\\d{2})" + // Time Hour                                                                                                                                
                  "(?<Minutes>\\d{2})" + // Time Minutes                                                                                                                                 
                  "(?<Seconds>[0-9.]+)?,"        + // Seconds                                                                                                                             
                  "(?<Latitude>(\\d+\\.?\\d*|\\d*\\.?\\d+)),"        + // Latitude                                                                      
                  "(?<NS>[NS])," +                // N = North, S = South, A = always North            
                  "(?<Longitude>(\\d+\\.?\\d*|\\d*\\.?\\d+))," + // Longitude                                                                     
                  "(?<EW>[EW])," +          // E = East,  W = West, A = always East   
                  "(?<GPSQuality>\\d{1})," + // GPS Quality                                                                                                                            
                  "(?<NumberOfSatellites>[0-9]*)," + // Number of Satellite                                                                                                                            
                  "(?<HorizontalDilution>[-+]?[0-9]*\\.?[0-9]+)?," + // Horizontal Dilution	
                  "(?<AntennaAltitude>[-+]?[0-9]*\\.?[0-9]+)?"        + // Antenna Altitude
                  ",[A-Z]?"        + // Antenna Altitude
                  ",(?<GeoidalSeperation>[-+]?[0-9]*\\.?[0-9]+)?" + // Geoidal Seperation 
                  ",[A-Z]?"        + // Geoidal Seperation Units
                  "," +
                  "(?<AgeOfDifferentialData>[-+]?[0-9]*\\.?[0-9]+)?," + // Age of Differntial Data(seconds)  
                  "(?<DifferentialReferenceStationID>\\d*)?" + // Differential Reference Station ID  
                  "(\\*[0-9a-fA-F]*)"); // Checksum                                                                                                                                     
        }

        #region DecodeEvent
        /// <summary>
        /// static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="ev"> new method to call on decoded message </param>
        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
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
        /// Decode event static method to allow other objects to be passed on
        /// any decoded messages.
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;
        #endregion

        /// <summary>
        /// Decode Method, used to call the internal decode and then extract any 
        /// other info ahich is created by the message. Add this info to the telegram
        /// wrapper and call the static event.
        /// </summary> 
        public override bool Decode(ref TelegramWrapper tw)
        {
            if (!base.Decode(ref tw))
            {
                return false;
            }
			// The counter is static and shared across instances, so numbering is global. The
			// instance gets the value before the increment, so the first message is 0. The
			// increment is not atomic.
			MessageCounter = s_messageCounter++;
            // Copied before firing so that subscribers see it on this parser.
            LeverArm = tw.m_tuid.LeverArm;
            FireDecodeEventHandler(tw);

            return true;
        }
    }
}
