/*
 * Lists the fit method codes; FittingMethodMax sits one past the highest code, 11.
 */
namespace CalibrationCalculator
{
    public enum FitMethod : int
    {
        None = 0,
        FirstOrder = 1,
        SecondOrder = 2,
        ThirdOrder = 3,
        WeightedLinear = 11,

        FittingMethodMax = 12
    }
}
