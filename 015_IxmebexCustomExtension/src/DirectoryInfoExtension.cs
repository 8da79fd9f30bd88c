/*
 * Extension helpers: one gathers files matching several wildcard patterns, the other formats a
 * coordinate in decimal degrees as whole degrees plus zero-padded decimal minutes through
 * FixFormat.
 */
using Ixmebex.Helpers;
using System;
using System.Collections;
using System.IO;

namespace Ixmebex.CustomExtension
{
    public static class DirectoryInfoExtension
    {
        public static FileInfo[] GetFilesForMultipleExtension(this DirectoryInfo dr, string searchPattern, SearchOption searchOption)
        {
			ArrayList files = new ArrayList();

			// A pattern such as "*.jpg|*.png" runs one GetFiles per part; a file matching two
			// parts is added twice.
			string[] patterns = searchPattern.Split('|');

			foreach (string pattern in patterns)
				files.AddRange(dr.GetFiles(pattern, searchOption));

			return (FileInfo[])files.ToArray(typeof(FileInfo));
		}

		public static string DegreeToString(this double degrees, bool lat)
		{
			int deg;
			double minutes;

			try
			{
				deg = Convert.ToInt32(Math.Floor(Math.Abs(degrees)));
				// The remainder keeps the sign of degrees, so Abs below drops it; the text carries
				// no hemisphere sign.
				minutes = degrees % 1;
				minutes *= 60;
				minutes = Math.Abs(minutes);
				// Minutes that round up to 60 carry into the degrees.
				if (Math.Round(minutes, 4) >= 60) { deg++; minutes = 0; }
			}
			catch (Exception e)
			{
				// Convert.ToInt32 throws for NaN or out-of-range values, which end here.
				WindowsEvent.Log(e);
				return "0° ";
			}

			if (lat)
				return deg.ToString("D2") + "° " + FixFormat(minutes, 2, 4) + "'";

			return deg.ToString("D3") + "° " + FixFormat(minutes, 2, 4) + "'";
		}

		private static string FixFormat(double number, int beforePointCount, int afterPointCount)
		{
			if (afterPointCount <= 0 || beforePointCount <= 0)
			{
				return "";
			}
			else
			{
				string formatBeforePoint = "D" + beforePointCount.ToString();
				string formatAfterPoint = "{0:F" + afterPointCount.ToString() + "}";
				// Rounded before the split, so a fraction that rounds up carries into the whole part.
				number = Math.Round(number, afterPointCount);
				int beforePoint = (int)number;
				int absBeforePoint = Math.Abs(beforePoint);
				string strBeforePoint = beforePoint.ToString(formatBeforePoint);
				double dAfterPoint = number - absBeforePoint;
				string strAfterPoint = string.Format(formatAfterPoint, dAfterPoint);
				// Drops the leading "0" of "0.xxxx", leaving the separator and the four decimal
				// digits.
				strAfterPoint = strAfterPoint.Remove(0, 1);
				return strBeforePoint + strAfterPoint;
			}
		}
    }
}
