/*
 * Holds one calibration result: the R2 value, an equation string, a coefficient array and a flag
 * saying whether the coefficients are valid. The constructor calls Initialise, which also lets
 * callers reset a reused instance.
 */
using System;

namespace CalibrationCalculator
{
    public class CalibInfo
    {
        private double m_dR2 = 0;
        private string m_chEquationStr = "";
        /// <summary>
        /// Starts with four elements, but the Coeffs setter can swap in an array of any length or
        /// null.
        /// </summary>
        private double[] m_dCoeffs = new double[4];
        private bool m_bCoeffsValid = false;

        public double R2
        {
            get { return m_dR2; }
            set { m_dR2 = value; }
        }

        public string EquationStr
        {
            get { return m_chEquationStr; }
            set { m_chEquationStr = value; }
        }

        public double[] Coeffs
        {
            get { return m_dCoeffs; }
            set { m_dCoeffs = value; }
        }

        public bool CoeffsValid
        {
            get { return m_bCoeffsValid; }
            set { m_bCoeffsValid = value; }
        }

        public CalibInfo()
        {
            Initialise();
        }

        /// <summary>
        /// Zeroes the existing array in place rather than allocating a new one, so anyone already
        /// holding that array reference sees the cleared values.
        /// </summary>
        public void Initialise()
        {
            m_dR2 = 0;
            m_chEquationStr = "";
            if (m_dCoeffs != null)
                Array.Clear(m_dCoeffs, 0, m_dCoeffs.Length);
            m_bCoeffsValid = false;
        }
    }
}
