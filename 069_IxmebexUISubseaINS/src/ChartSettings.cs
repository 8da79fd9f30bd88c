/*
 * Holds the chart and text panel settings as process-wide static properties, so every reader sees
 * the last value written and no instance is passed around. Nothing here checks ranges or keeps
 * settings consistent; each property simply stores what it is given. Numbers start at zero and
 * flags at false, apart from the defaults set inline below.
 */
using System;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// The nav chart and text panel settings in force. MainForm.RefreshChartSettings fills them
    /// from the software constants (UISPRINTSettings.xml); NavChartSettings shows and changes them.
    /// </summary>
    public static class ChartSettings
    {
        public static int INS_Shape_Number { get; set; }
        public static int SUSBL_Shape_Number { get; set; }
        public static int XPOS_Shape_Number { get; set; }

        /// <summary>
        /// The four centre flags are separate; nothing here keeps more than one of them from being
        /// true.
        /// </summary>
        public static bool Chart_Centre_On_INS { get; set; }
        public static bool Chart_Centre_On_SUSBL { get; set; }
        public static bool Chart_Centre_On_XPOS { get; set; }
        public static bool Chart_Centre_On_Reference { get; set; }

        public static bool Chart_INS_Use_Shape { get; set; }
        public static bool Chart_SUSBL_Use_Shape { get; set; }
        public static bool Chart_XPOS_Use_Shape { get; set; }
        public static bool Chart_GPS_Use_Diff { get; set; }

        /// <summary>
        /// The file names start as empty strings rather than null, so they can be read before any
        /// load.
        /// </summary>
        public static string Chart_INS_Shape_File { get; set; } = "";
        public static string Chart_SUSBL_Shape_File { get; set; } = "";
        public static string Chart_XPOS_Shape_File { get; set; } = "";
        public static double Chart_INS_Shape_X_Offset { get; set; }
        public static double Chart_INS_Shape_Y_Offset { get; set; }
        public static double Chart_SUSBL_Shape_X_Offset { get; set; }
        public static double Chart_SUSBL_Shape_Y_Offset { get; set; }
        public static double Chart_XPOS_Shape_X_Offset { get; set; }
        public static double Chart_XPOS_Shape_Y_Offset { get; set; }

        /// <summary>
        /// Starts at 1.0, not zero like the other numbers.
        /// </summary>
        public static double Chart_INS_Err_Ellipse_Scale_Factor { get; set; } = 1.0;
        public static string Chart_INS_Accuracy_Measures { get; set; } = "";

        public static int INSHistoryLength { get; set; }
        public static int SUSBLHistoryLength { get; set; }
        public static int XPOSHistoryLength { get; set; }
        /// <summary>
        /// A double, where the other history lengths are ints.
        /// </summary>
        public static double LBLHistoryLength { get; set; }
        /// <summary>
        /// Read from the UTC clock when the type initializes, and kept until something assigns it.
        /// </summary>
        public static DateTime LBLHistoryStartTime { get; set; } = DateTime.UtcNow;
        public static double TimeSeries_HistoryLengthInMins { get; set; }

        public static double Manual_XPOS_Latitude { get; set; }
        public static double Manual_XPOS_Longitude { get; set; }
        public static string Lodestar_MAC_Address { get; set; } = "";
        /// <summary>
        /// Held as decimal, unlike the other numeric settings.
        /// </summary>
        public static decimal JobfileBackupRate { get; set; }

        public static bool Chart_Show_LBL_BCNs_And_Ranges { get; set; }
        public static bool Chart_Show_LBL_BCNs_Range_Hist { get; set; }
        public static bool Chart_Show_Position_In_Lat_Long { get; set; }

        public static bool Chart_UserLimit_Enable { get; set; }
        public static double Chart_Horiz_INS_Quality_Limit { get; set; }
        public static double Chart_Depth_INS_Quality_Limit { get; set; }
        public static double Chart_Heading_INS_Quality_Limit { get; set; }
    }
}
