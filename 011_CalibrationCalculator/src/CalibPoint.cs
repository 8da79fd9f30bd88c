/*
 * Stores one calibration point as a height, a concentration and an enabled flag, each exposed as a
 * read-write property. A new point starts disabled, with height and concentration at zero.
 */
namespace CalibrationCalculator
{
    public class CalibPoint
    {
        private bool m_benabled = false;
        private double m_dHeight = 0;
        private double m_dConc = 0;

        public bool Enabled
        {
            get { return m_benabled; }
            set { m_benabled = value; }
        }

        public double Height
        {
            get { return m_dHeight; }
            set { m_dHeight = value; }
        }


        public double Conc
        {
            get { return m_dConc; }
            set { m_dConc = value; }
        }

        public CalibPoint()
        {
            Initialise();
        }

        /// <summary>
        /// Private, so it runs only from the constructor, and it sets the same values as the field
        /// initialisers.
        /// </summary>
        private void Initialise()
        {
            m_benabled = false;
            m_dHeight = 0;
            m_dConc = 0;
        }
    }
}
