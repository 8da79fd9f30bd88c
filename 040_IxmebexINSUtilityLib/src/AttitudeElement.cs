/*
 * Holds one timestamped attitude sample; the interpolation code treats its heading, roll and pitch
 * as radians.
 */
using System;

namespace Ixmebex.INSUtilityLib
{
    public class AttitudeElement
    {
        public DateTime TOV { get; set; }
        public double Heading { get; set; }
        public double Roll { get; set; }
        public double Pitch { get; set; }
    }
}
