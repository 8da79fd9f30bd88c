/*
 * Hands out plot colours in a fixed rotating order from one static palette, so every caller in the
 * process draws from, and advances, the same shared position.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Ixmebex.UIControls
{
    public static class GraphColours
    {
        /// <summary>
        /// Sixteen named colours, handed out in list order; reordering the list changes the
        /// sequence callers see.
        /// </summary>
        private static List<Color> m_Colours = new List<Color>()
                                                               {
                                                                   Color.Orange,
                                                                   Color.LimeGreen,
                                                                   Color.DeepSkyBlue,
                                                                   Color.Fuchsia,
                                                                   Color.OrangeRed,
                                                                   Color.Yellow,
                                                                   Color.LightSeaGreen,
                                                                   Color.LightSkyBlue,
                                                                   Color.MediumPurple,
                                                                   Color.DeepPink,
                                                                   Color.Coral,
                                                                   Color.YellowGreen,
                                                                   Color.Aquamarine,
                                                                   Color.LightSteelBlue,
                                                                   Color.Plum,
                                                                   Color.LightSalmon,
                                                               };

        /// <summary>
        /// Index of the colour the next GetColour call returns; GetColour wraps it, so it stays in
        /// 0..15.
        /// </summary>
        private static int m_nNextAvailableColourIndex = 0;

        public static Color GetColour()
        {
            // Reads before advancing, so the first call returns Orange and the sixteenth returns
            // LightSalmon.
            var retval = m_Colours[m_nNextAvailableColourIndex];

            ++m_nNextAvailableColourIndex;
            // Wraps to the start once the index passes the last entry: after LightSalmon at index
            // 15 the index becomes 0, so the seventeenth call returns Orange again.
            if (m_nNextAvailableColourIndex >= m_Colours.Count)
                m_nNextAvailableColourIndex = 0;

            return retval;
        }
    }
}
