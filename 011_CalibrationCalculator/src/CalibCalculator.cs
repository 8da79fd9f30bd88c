/*
 * Declares an empty calculator class with a constructor that takes no arguments and does nothing.
 */
using FileDbHandler;

namespace CalibrationCalculator
{
    public class CalibCalculator
    {
        public CalibCalculator()
        { }
    }
}
