/*
 * Models one analogue output pin: which measurement it carries, its scale and its lever-arm value.
 * SetParams fills these fields from the set parameters of a parsed reply, and IsModified compares
 * candidate values against the stored ones. SetCmd builds the command text for an output chosen by
 * list index, and ToString gives a readable label for the current output.
 */
using System;

namespace Ixmebex.ALogPage
{
    /// <summary>
    /// Values start at 1, so Pin0 to Pin3 are 1 to 4.
    /// </summary>
    public enum AlogPins : byte
    {
        Pin0 = 1,
        Pin1,
        Pin2,
        Pin3,
    }
    /// <summary>
    /// Values run 0 to 7 in declaration order; IsModified and the id-based helpers in AlogCfg
    /// depend on these integers.
    /// </summary>
    public enum AlogOutput
    {
        None,
        Pitch,
        Roll,
        Yaw,
        HdgSin,
        HdgCos,
        Heave,
        Vz,
    }


    public class Alog
    {
        public AlogPins m_pin;
        public AlogOutput m_output;
        public double m_scale;
        public byte m_leverArm;
        public bool m_bEnabled;

        public Alog(AlogPins p)
        {
            m_pin = p;
            m_output = AlogOutput.None;
            m_scale = 0;
            m_leverArm = 0;
        }

        /// <summary>
        /// Reports a change if the output differs, or if the lever arm differs. The scale is
        /// compared only when the stored output is not None, with a tolerance of 0.0001: stored
        /// Pitch 1.0 against dScale 1.00005 counts as unchanged.
        /// </summary>
        public bool IsModified(int nOutput, double dScale, byte la)
        {
            if (nOutput != Convert.ToInt32(m_output))
                return true;

            if (m_output != AlogOutput.None)
            {
                if (Math.Abs(dScale - m_scale) > 0.0001)
                    return true;
            }

            return (la != m_leverArm);
        }

        /// <summary>
        /// Only parameters with m_bSet are applied. Output must be handled before Hdg:
        /// StringToOutput maps "HDG" to HdgSin, and a later Hdg of "COS" turns it into HdgCos.
        /// </summary>
        public void SetParams(Ixmebex.PageInterfaces.CommandSet cmd)
        {
            foreach (Ixmebex.PageInterfaces.ParseCfgParam p in cmd.m_lsParams)
            {
                if (p.m_bSet)
                {
                    switch (p.m_sName)
                    {
                        case "Output":
                            m_output = AlogCfg.StringToOutput(p.Value);
                            break;
                        case "Scale":
                        {
                            // An empty Scale becomes 0. InvariantCulture makes "1.5" parse the
                            // same under any locale.
                            m_scale = (!String.IsNullOrEmpty(p.Value)) ? Convert.ToDouble(p.Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                            break;
                        }
                        case "Hdg":
                        {
                            if ((m_output == AlogOutput.HdgSin) && (p.Value == "COS"))
                                m_output = AlogOutput.HdgCos;
                            break;
                        }
                        case "Lid":
                            // Convert.ToByte throws on non-numeric text or values above 255.
                            m_leverArm = Convert.ToByte(p.Value);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The two heading variants get descriptive labels; every other output uses its enum name.
        /// </summary>
        public override string ToString()
        {
            string sOutput;

            switch (m_output)
            {
                case AlogOutput.HdgSin:
                    sOutput = "Heading (Sine)";
                    break;
                case AlogOutput.HdgCos:
                    sOutput = "Heading (Cosine)";
                    break;
                default:
                    sOutput = m_output.ToString();
                    break;
            }

            return sOutput;
        }

        /// <summary>
        /// Listed in enum order, so a SetCmd index equals the enum value; an index outside 0 to 7
        /// throws IndexOutOfRangeException.
        /// </summary>
        static readonly AlogOutput[] s_outputs = new AlogOutput[] { 
            AlogOutput.None,
            AlogOutput.Pitch,
            AlogOutput.Roll,
            AlogOutput.Yaw,
            AlogOutput.HdgSin,
            AlogOutput.HdgCos,
            AlogOutput.Heave,
            AlogOutput.Vz
            }; 
        /// <summary>
        /// Index 4 with "2.5" gives "hdg 2.5 SIN", index 1 gives "Pitch 2.5", and index 0 gives
        /// "none" with the scale ignored.
        /// </summary>
        public static string SetCmd(int nIndex, string sScale)
        {
            string cmdStr = "none";

            AlogOutput m = s_outputs[nIndex];
            switch (m)
            {
                case AlogOutput.HdgSin:
                    cmdStr = $"hdg {sScale} SIN";
                    break;
                case AlogOutput.HdgCos:
                    cmdStr = $"hdg {sScale} COS";
                    break;
                case AlogOutput.None: 
                    break;
                default:
                    cmdStr = $"{m} {sScale}";
                    break;
            }

            return cmdStr;
        }
    }
}
