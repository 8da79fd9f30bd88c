/*
 * Holds shared navigation state as public static fields, with no methods or locking. It covers
 * positions, timestamps and ready flags for the INS and for the SUSBL, XPOS and GPS sources, plus
 * error-ellipse values and attitude. Each source has a current east/north pair and a New_ pair
 * with a matching data-available flag. ChartHandling reads the ellipse fields and m_AidingType
 * from here, and every reader and writer shares this single copy.
 */
using System;

namespace Ixmebex.UISubseaINS
{
	internal class ChartData
	{
		/// <summary>
		/// m_posMajor, m_posMinor and m_dirPMajor feed UpdateNavErrorElipse in ChartHandling, which
		/// passes them to each chart type in a different order.
		/// </summary>
		public static double m_posMajor = 0.0;

		public static double m_posMinor = 0.0;

		public static double m_dirPMajor = 0.0;

		public static double m_ipol_INS_East = 0.0;

		public static double m_ipol_INS_North = 0.0;

		public static double m_INSEast = 0.0;

		public static double m_INSNorth = 0.0;

		public static double m_New_INSEast = 0.0;

		public static double m_New_INSNorth = 0.0;

		public static long INS_UTC_Timestamp = 0L;

		public static DateTime m_INS_UTC_TOV;

		public static DateTime SUSBL_UTC_TOV;

		public static DateTime New_SUSBL_UTC_TOV;

		public static DateTime XPOS_UTC_TOV;

		public static DateTime New_XPOS_UTC_TOV;

		public static DateTime GPS_UTC_TOV;

		public static DateTime New_GPS_UTC_TOV;

		public static long New_INS_UTC_Timestamp = 0L;

		public static bool m_OneINS = false;

		public static bool m_INSReady = false;

		public static double m_SUSBLEast = 0.0;

		public static double m_SUSBLNorth = 0.0;

		public static double m_New_SUSBLEast = 0.0;

		public static double m_New_SUSBLNorth = 0.0;

		/// <summary>
		/// Starts as "XPOS"; on the D2D chart, AddObject colours an object magenta when its name
		/// equals this value, unless a later name or LBL check overrides it.
		/// </summary>
		public static string m_AidingType = "XPOS";

		public static bool m_New_SUSBL_Data_Available = false;

		public static bool m_OneSUSBL = false;

		public static bool m_SUSBLReady = false;

		public static double m_XPOSEast = 0.0;

		public static double m_XPOSNorth = 0.0;

		public static double m_New_XPOSEast = 0.0;

		public static double m_New_XPOSNorth = 0.0;

		public static bool m_New_XPOS_Data_Available = false;

		public static bool m_OneXPOS = false;

		public static bool m_XPOSReady = false;

		public static double m_GPSEast = 0.0;

		public static double m_GPSNorth = 0.0;

		public static double m_New_GPSEast = 0.0;

		public static double m_New_GPSNorth = 0.0;

		public static bool m_New_GPS_Data_Available = false;

		public static bool m_OneGPS = false;

		public static bool m_GPSReady = false;

		public static double m_ENDiff = 0.0;

		public static double m_Heading = 0.0;

		public static double m_Pitch = 0.0;

		public static double m_Roll = 0.0;

		public static bool m_bUse_SUSBL_As_XPOS = false;

		public static bool m_bUse_GPS_As_XPOS = false;

		public static bool m_bUse_LBL_As_XPOS = false;

		public static bool m_bUse_XPOS_As_XPOS = false;
	}
}
