/*
 * Keeps one shared list of recently added custom colors for the whole process, capped at eight,
 * with the oldest entry dropped first.
 */
using System.Collections.Generic;
using System.Windows.Media;
using CommonUtils;

namespace BrasaTro.ColorPickerControl
{
    static class DefaultColors
    {
        #region Properties
        private static List<Color> m_lstCustomColors;
        public static List<Color> CustomColors
        {
            get { return m_lstCustomColors; }
            set { m_lstCustomColors = value; }
        }
        #endregion

        #region Constructor
        static DefaultColors()
        {
            m_lstCustomColors = new List<Color>();
        }
        #endregion

        /// <summary>
        /// Adding a ninth color makes Count 9, so index 0 (the oldest) is removed and eight remain.
        /// Assigning CustomColors directly skips the cap until the next add.
        /// </summary>
        public static void AddCustomColor(Color color)
        {
            m_lstCustomColors.Add(color);
            if(m_lstCustomColors.Count > 8)
            {
                m_lstCustomColors.RemoveAt(0);
            }
        }
    }
}
