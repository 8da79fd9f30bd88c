/*
 * Holds one timestamped position sample as east and north values plus depth.
 */
using System;

namespace Ixmebex.INSUtilityLib
{
    public class NavElement
    {
        public DateTime TOV { get; set; }
        public double East { get; set; }
        public double North { get; set; }
        public double Depth { get; set; }
    }
}
