using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    /* 
 * $PSONHR(s,sssss,aaaabb,aaaabbb,bbbb)*cc<cr>, where
s   Derived sensor (R)  UNKNOWN
sssss   Ship name UNKNOWN
aaaabb heading: hhh.hh deg. 195.03
aaaabbb heave: -hhhh metres    1.61
a   ‘H’ = Heading reliable     H
‘F’ = Heading data “frozen”    F
bbbb    roll: ±rr.rr deg   0.25
bbbb    pitch: ±pp.pp deg  -0.17

* rem * read HEHRP2 ship, inform, rollpitchheave, calcheading ascii

$PSONHR,,23893,0.05, 37.71*12
$PSONHR,,23886,0.05, 37.83*16
$PSONHR,,23886,0.05, 37.79*16
$PSONHR,,23908,0.05, 37.84*12
$PSONHR,,23852,0.10, 38.25*14
$PSONHR,,23828,0.10, 38.25*14
$PSONHR,,23773,0.19, 38.45*12
$PSONHR,,23886,0.19, 38.48*1A
$PSONHR,,23689,0.19, 38.41*17
$PSONHR,,23669,0.20, 38.69*16
$PSONHR,,23845,0.10, 39.10*18
$PSONHR,,23825,0.06, 39.29*1A
$PSONHR,,23838,0.06, 39.27*1D
$PSONHR,,23859,0.06, 39.22*18
$PSONHR,,23823,0.05, 38.96*13
$PSONHR,,23807,0.04, 38.79*14
$PSONHR,,23784,0.04, 38.82*11
$PSONHR,,23832,0.02, 38.64*14
$PSONHR,,23816,0.03, 38.40*17
$PSONHR,,23811,0.03, 38.41*18
$PSONHR,,23833,0.03, 38.60*15
$PSONHR,,23794,0.02, 38.49*18
$PSONHR,,23850,0.01, 38.54*18
$PSONHR,,23827,0.03, 38.44*14
$PSONHR,,23799,0.06, 38.53*13
$PSONHR,,23834,0.07, 38.50*10
$PSONHR,,23826,0.06, 38.29*13
$PSONHR,,23851,0.03, 37.75*14
$PSONHR,,23858,0.02, 37.53*17
$PSONHR,,23849,0.02, 37.46*16
$PSONHR,,23837,0.01, 37.51*19
$PSONHR,,23832,0.00, 37.67*19
$PSONHR,,23828,0.01, 38.01*15
$PSONHR,,23849,0.00, 38.11*14
$PSONHR,,23838,0.00, 38.20*13
$PSONHR,,23855,0.01, 38.10*14
$PSONHR,,23844,0.03, 37.80*14
$PSONHR,,23849,0.07, 37.65*18
$PSONHR,,23839,0.05, 37.23*18
$PSONHR,,23876,0.03, 37.13*17
$PSONHR,,23825,0.13, 37.07*11
$PSONHR,,23867,0.12, 36.99*0F
$PSONHR,,23854,0.08, 36.88*16
$PSONHR,,23845,0.09, 36.54*16
$PSONHR,,23839,0.10, 36.67*14
$PSONHR,,23834,0.16, 36.63*11
$PSONHR,,23824,0.19, 36.53*19
$PSONHR,,23769,0.11, 36.64*0E
$PSONHR,,23768,0.10, 36.89*0D
$PSONHR,,23853,0.07, 37.05*16
$PSONHR,,23853,0.09, 37.00*1C
$PSONHR,,23823,0.08, 36.76*1C
	 */

    /// <summary>
    /// HHRP2 message parser
    /// </summary>
    public class HHRP2_Parser : TelegramParser
    {
        public HHRP2_Parser()
        {
            // These are the names read back through DGetParam. Heave is captured by the regex but
            // is not in this list.
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("Heading"), new CmdParams("Roll"), new CmdParams("Pitch"), new CmdParams("Heave")
                }
            ;
			
			/*
			* Field #1 Heading in nn.nn format
			* Field #2 heave in nn.nn format
			* Field #3 H or F
			* Field #4 roll in nn.nn format
			* Field #5 pitch in nn.nn format
			*/
        ConfigureDecoder(":(?<Heading>[0-9][0-9][0-9][0-9][0-9])" +
                         "[ ]+(?<Heave>[-]?[0-9][0-9][0-9][0-9])" +
                         "(?<a3>[HhFf])" +
                         "(?<Roll>[ -][0-9][0-9][0-9][0-9])" +
                         "[ ]+(?<Pitch>[-]?[0-9][0-9][0-9][0-9])" +
                         "[a-zA-Z]\\r\\n");
        }

        #region SpecificGetInterface
        /// <summary>
        /// derived sensor pitch and tilt parameters have a multplier of 100
        /// </summary>
        /// <param name="sName"> Field Name </param>
        public override double DGetParam(string sName)
        {
            // Stored values are hundredths, so 19503 is returned as 195.03.
            return base.DGetParam(sName) / 100.0;
        }

        /// <summary>
        /// derived sensor pitch and tilt parameters have a multplier of 100
        /// </summary>
        /// <param name="sName">Field Name</param>
        /// <param name="bValid">Whether the set command was valid</param>
        public override double DGetParam(string sName, out bool bValid)
        {
            double dRet = base.DGetParam(sName, out bValid);
            if (bValid)
            {
                // The scale is applied only to valid values, so an invalid result passes through
                // unscaled.
                dRet /= 100.0;
            }
            return dRet;
        }
        #endregion
    }
}
