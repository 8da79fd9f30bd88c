namespace CalibrationCalculator
{
    #region "definitions supporting the class: moved from CCalibration.h: - seems redundant"
    /// <summary>
    /// The numeric values are used as fit orders: StandardCurveFit casts 2 and 3 to this enum, and
    /// the int-based setters use 1 to 4.
    /// </summary>
    public enum FitMethod
    {
        None = 0,
        FirstOrder = 1,
        SecondOrder = 2,
        ThirdOrder = 3,
        WeightedLinear = 4
    }
    #endregion

    #region "public methods"
    /// <summary>
    /// Calibration point is defined as two calibration curves by conc (aka 4PL).
    /// The height and the conc are defined as doubles. The concentration could be zero.
    /// The calibration points could be disable - used for calibration without load points removing.
    /// </summary>
    public partial class CalibPoint
    {
        /// <summary>
        /// A disabled point stays stored but is left out of every fit and count of enabled
        /// readings.
        /// </summary>
        public double Conc { get; set; }
        public double Height { get; set; }
        public bool Enabled { get; set; }
    }

    public partial class CalibInfo
    {
        public double R2 { get; set; }
        /// <summary>
        /// Ascending powers: Coeffs[0] is the constant term. Linear fits use only [0] and [1], and
        /// StandardCurveFit writes at most MAX_COEFFS entries.
        /// </summary>
        public double[] Coeffs = new double[4];
        public string EquationStr { get; set; }
        public bool CoeffsValid { get; set; }

        public CalibInfo()
        {
            R2 = 0.0;

            for (int nCtr = 0; nCtr < 4; nCtr++)
            {
                Coeffs[nCtr] = 0.0;
            }
            EquationStr = "";
            CoeffsValid = false;
        }
    }
    #endregion
}
