using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.SensorGraphicalDisplay
{
    /// <summary>
    /// A class to keep track of the details per panel.
    /// </summary>
    public class PanelDetails
    {
        /// <summary>
        /// store each panel's pixel to meter ratio (updated if the display is scaled).
        /// </summary>
        public float PixelsPerMeter
        {
            get;
            private set;
        }

        /// <summary>
        /// float.MinValue marks a reference point that has not been set yet; the constructor always
        /// replaces both fields.
        /// </summary>
        public PointF m_crpPoint = new PointF(float.MinValue, float.MinValue);
        public PointF m_originalCRPPoint = new PointF(float.MinValue, float.MinValue);

        public PanelDetails(Control panel, float fPixelsPerMetre = 1.0f)
        {
            PixelsPerMeter = fPixelsPerMetre;
            // Both points start at the panel centre in pixels, e.g. an 800 by 600 panel gives
            // (400, 300).
            m_originalCRPPoint.X = m_crpPoint.X = panel.Size.Width / 2.0f;
            m_originalCRPPoint.Y = m_crpPoint.Y = panel.Size.Height / 2.0f;
        }

        /// <summary>
        /// this method changes the metrics....in the panel details class.
        /// </summary>
        /// <param name="fPixelsPerMetre"></param>
        public void ScaleParameters(float fPixelsPerMetre)
        {
            // Only the scale changes; the reference point stays in pixels and is not moved to
            // match.
            PixelsPerMeter = fPixelsPerMetre;
        }

        /// <summary>
        /// scale the the cartesian reference point for this displayed panel in x and y axes.
        /// </summary>
        /// <param name="pixelsInX">in pixels</param>
        /// <param name="pixelsInY">in pixels</param>
        public void ScaleCRP(float pixelsInX, float pixelsInY)
        {
            // Shifts add up, so moving by (10, -5) twice moves the point (20, -10) away from where
            // it started.
            m_crpPoint.X += pixelsInX;
            m_crpPoint.Y += pixelsInY;
        }

        /// <summary>
        /// sets the cartesian reference point for this panel back to its starting point.
        /// </summary>
        public void ResetCRP()
        {
            // Copies the X and Y values out of the original point, so later shifts leave the
            // original untouched.
            m_crpPoint.X = m_originalCRPPoint.X;
            m_crpPoint.Y = m_originalCRPPoint.Y;
        }
    }
}
