// Display labels of the method editor fields (uccalibcurvefitting, ControlPeakSettings).
namespace TALRARIO.Properties
{
    internal static class Resources
    {
        internal static string CurveFittings => "Curve Fitting";
        internal static string IsLogarithmic => "Logarithmic";
        internal static string IsCalibPoint => "Calibration Point";
        internal static string IsExcludeOutlier => "Exclude Outlier";
        internal static string RiseSlopCountPerSec => "Rise Slope (Counts/Sec)";
        internal static string RiseDuration => "Rise Duration";
        internal static string BaselineValue => "Baseline Value";
        internal static string EnableReturnToBaseline => "Enable Return To Baseline";
        internal static string ReturnToBaselinePCT => "Return To Baseline (%)";
        internal static string EnableD1V => "Enable D1V";
        internal static string MinimumReturnToBaseline => "Minimum Return To Baseline";
        internal static string CutoffCounterForEndOfPeak => "Cutoff Counter For End Of Peak";
        internal static string MinimumPeakHeight => "Minimum Peak Height";
        internal static string MinimumPeakWidth => "Minimum Peak Width";
    }
}
