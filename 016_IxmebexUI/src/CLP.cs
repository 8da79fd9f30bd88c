using System;
using System.ComponentModel;

namespace Ixmebex.UI
{
	/// <summary>
	/// The chart's licence provider (named by the LicenseProvider attribute on D2DChartCore). What
	/// the original provider checked is not known, so this one grants no licence:
	/// LicenseManager.Validate then throws a LicenseException and the licence check stays in force.
	/// </summary>
	internal class CLP : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			return null;
		}
	}
}
