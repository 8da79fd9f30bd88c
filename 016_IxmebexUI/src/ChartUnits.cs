using System;

namespace Ixmebex.UI
{
	/// <summary>
	/// Conversion between the chart's internal unit (metres) and the display <see cref="Unit"/>.
	/// Latitude/longitude is shown through the IGeodesyHelper, so its grid values stay in metres.
	/// </summary>
	public static class ChartUnits
	{
		/// <summary>
		/// Metres in one US survey foot (1200/3937 m).
		/// </summary>
		public const double MetresPerUSSurveyFoot = 1200.0 / 3937.0;
		/// <summary>
		/// Metres in one international foot.
		/// </summary>
		public const double MetresPerInternationalFoot = 0.3048;

		static double MetresPerDisplayUnit(Unit unit)
		{
			switch (unit)
			{
				case Unit.DistanceUSSurveyFeet:
					return MetresPerUSSurveyFoot;
				case Unit.DistanceMilliMetres:
					return 0.001;
				case Unit.DistanceInternationalFeet:
					return MetresPerInternationalFoot;
				default:
					return 1.0;
			}
		}

		/// <summary>
		/// Converts a value in metres into the given display unit.
		/// </summary>
		public static double ConvertInternalToDisplayValue(Unit unit, double metres)
		{
			return metres / MetresPerDisplayUnit(unit);
		}

		/// <summary>
		/// Converts a value in the given display unit into metres.
		/// </summary>
		public static double ConvertDisplayToInternalValue(Unit unit, double displayValue)
		{
			return displayValue * MetresPerDisplayUnit(unit);
		}

		/// <summary>
		/// The symbol shown after a value in the given display unit.
		/// </summary>
		public static string GetSpecificDisplayUnitAsString(Unit unit)
		{
			switch (unit)
			{
				case Unit.DistanceMetres:
				case Unit.LatLong:
					return "m";
				case Unit.DistanceUSSurveyFeet:
					return "usft";
				case Unit.DistanceMilliMetres:
					return "mm";
				case Unit.DistanceInternationalFeet:
					return "ft";
				default:
					return String.Empty;
			}
		}
	}
}
