/*
 * Handles decoded telegrams and status records for the main window, and tears the window down when
 * it closes. GGA and SON2 handlers re-post themselves onto the UI thread. GGA fixes are corrected,
 * converted to UTM and stored in the shared ChartData fields as a previous/latest pair. The same
 * fix is copied into m_extPos and shown through UpdateNavTextPanel. Status objects become rows in
 * dgvStatusMsg, and AddStatus trims those rows per component. The closing handler unsubscribes
 * handlers before it disconnects ports and closes child forms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System.Globalization;

using Ixmebex.FeedPages;
using Ixmebex.HubComms;

using Ixmebex.INSUtilityLib;

using Ixmebex.LodestarTime;

using Ixmebex.A5Wrapper;
using Ixmebex.CustomExtension;

using Ixmebex.UIChart;

using Ixmebex.MessageParser;

using Ixmebex.UISprintConfiguration;

using Ixmebex.GeodesyLib;

using Ixmebex.PageInterfaces;
using Ixmebex.ModuleConfigForms;


namespace Ixmebex.UISubseaINS
{
  public partial class MainForm : Form, IErrorReport

  {
    #region Message Parsing Functions

    #region GGA Message Handler

    /// <summary>
    /// Turns one GGA telegram into a signed latitude and longitude. A LeverArm of 4 sends the fix
    /// down the USBL path, and a LeverArm of 0 sends it down the GPS path. Any other value,
    /// including 4 once its USBL block ends, returns at the LeverArm check without touching the GPS
    /// fields.
    /// </summary>
    private void GGADataHandler(TelegramParser parser, TelegramWrapper tw)
    {
      if (InvokeRequired)
      {
        // BeginInvoke queues the call and returns at once. The queued call runs on the UI thread,
        // where InvokeRequired is false, so every later step touches controls from that thread
        // only.
        BeginInvoke(new MessageParserDecodedDelegate(GGADataHandler), parser, tw);
        return;
      }
      // If the first parameter is not set, the telegram decoded nothing usable and is ignored.
      if (!parser.ParamList[0].m_bSet)
        return;

      int hourGGA    = (int) parser.I64GetParam("Hours");
      int minutesGGA  = (int) parser.I64GetParam("Minutes");
      // Seconds may be fractional. The int cast truncates it and the modulo keeps 0–59. For
      // example, 12.5 gives 12 seconds here and (12500 % 1000) = 500 milliseconds on the next
      // line.
      int secondsGGA  = ((int) parser.DGetParam("Seconds"))% 60;
      int msGGA     = ((int) (parser.DGetParam("Seconds") * 1000.0)) %1000;

      // The hemisphere letter is applied after GGAHelper, so an "S" (or "s", because of ToUpper)
      // negates the latitude. "W" does the same to the longitude.
      double lat     = INSStatisticsData.GGAHelper(parser.GetParam("Latitude"),  true);
      string NS      = parser.GetParam("NS");

      if (NS.ToUpper() == "S")
      {
        lat = -lat;
      }

      double lon      = INSStatisticsData.GGAHelper(parser.GetParam("Longitude"), false);
      string EW      = parser.GetParam("EW");

      if (EW.ToUpper() == "W")
      {
        lon = -lon;
      }

      // The zone comes from the uncorrected fix and is passed to both UTM conversions. Eastings
      // and northings therefore stay in that zone even if the CRP correction moves the point
      // across a zone edge.
      string utmZone   = GeodesyLib.GeodesyLib.GetUTMZone(lat, lon);

      // This call runs before the IGGAMessage check, so it happens even when the parser is not a
      // GGA message.
      CheckForXPOSToUse(tw);

      IGGAMessage GGAMessage = parser as IGGAMessage;
      double alt; bool bAltValid;

      if (GGAMessage == null)
        return;

      // Records this message's counter. Both branches compare against it again after their
      // corrections and drop the fix if the field no longer matches.
      m_latestGGAMessageCounter = GGAMessage.MessageCounter;

      // Antenna altitude is negated so that it is carried as depth, positive downward. bAltValid
      // reports whether the parameter was present.
      alt  = -parser.DGetParam("AntennaAltitude", out bAltValid);


      if (GGAMessage.LeverArm == 4)
      {
        int receivingBeacon = (int)parser.I64GetParam("DifferentialReferenceStationID");

        LeverArmCfg lCfg  = LeverArmCfg.GetSpecificLeverArm(LeverArms.USBL, true);

        // && binds tighter than ||. The fix is therefore used when transponder filtering is off,
        // or when it is on and the station ID equals the configured transponder. For example, with
        // the filter on, transponder 3 and station ID 5, the fix is skipped.
        if (lCfg.SusblTransponderNumber == receivingBeacon && lCfg.IsSusblFilterTransponder || !lCfg.IsSusblFilterTransponder)
        {
          // Time of validity comes from the GGA clock unless the lever arm is set to use PC time.
          // In that case it is rebuilt from the telegram wrapper's timestamp.
          DateTime tov  = LSTime.GetDTfromHrsMinsSecs(hourGGA, minutesGGA, secondsGGA, msGGA);

          if (lCfg.SusblTimeOfValiditySource == TimeOfValiditySource.PCTime)
          {
            tov  = LSTime.TimeObj.GetTeleTime((long)tw.m_timeStamp.ToExtUInt64(tw.m_timeStamp, 6u, 0u));
          }

          // Crp and TovCorrection
          INSStatisticsData.GetXposatCrp("USBL", lat, lon, alt, tov, out lat, out lon, out alt);

          // Latitude and longitude here are already corrected by GetXposatCrp, which overwrote
          // them through its out parameters.
          GeodesyLib.GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, lat, lon, out double north, out double east, utmZone);

          if (GGAMessage.MessageCounter != m_latestGGAMessageCounter)
          {
            return;
          }

          // ChartData keeps a current and a new sample. On the first fix m_OneSUSBL is false, so
          // only the new slot is filled. From the second fix on, the previous new sample moves to
          // current and m_SUSBLReady is raised.
          if (ChartData.m_OneSUSBL)
          {
            ChartData.m_SUSBLEast = ChartData.m_New_SUSBLEast;
            ChartData.m_SUSBLNorth = ChartData.m_New_SUSBLNorth;
            ChartData.SUSBL_UTC_TOV = ChartData.New_SUSBL_UTC_TOV;
            ChartData.m_SUSBLReady = true;
          }
          ChartData.m_New_SUSBLEast = east;
          ChartData.m_New_SUSBLNorth = north;
          ChartData.New_SUSBL_UTC_TOV = tov;

          ChartData.m_OneSUSBL = true;
          ChartData.m_New_SUSBL_Data_Available = true;
          // Only the USBL path sets the aiding type. The GPS path leaves it as it was.
          ChartData.m_AidingType = "USBL";

          m_extPos.Lat       = lat;
          m_extPos.L        = lon;
          m_extPos.NorthSouth   = NS;
          m_extPos.EastWest     = EW;
          m_extPos.North     = north;
          m_extPos.East       = east;
          m_extPos.CalledFrom   = "USBL";
          m_extPos.Depth      = alt;
          m_extPos.DepthValid   = bAltValid;
          // The quality value for USBL comes from HorizontalDilution, while the GPS path reads
          // GPSQuality. The valid flag is written straight into m_extPos.
          m_extPos.Quality    = parser.DGetParam("HorizontalDilution", out m_extPos.m_bQualityValid);

          UpdateNavTextPanel(m_extPos);

          if (ChartData.m_SUSBLReady)
          {
            // The chart gets the latest sample, and only once a previous one exists, so nothing is
            // plotted for the very first fix.
            AddSUSBL_XYToChart(ChartData.m_New_SUSBLEast, ChartData.m_New_SUSBLNorth);
          }
        }
      }

      if (GGAMessage.LeverArm != 0)
      {
        return;
      }
      // Crp and TovCorrection
      INSStatisticsData.GetXposatCrp("GPS", lat, lon, alt, LSTime.GetDTfromHrsMinsSecs(hourGGA, minutesGGA, secondsGGA, msGGA), out lat, out lon, out alt);

      // Uses the same precomputed zone as the USBL path.
      GeodesyLib.GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, lat, lon, out double n, out double e, utmZone);

      if (GGAMessage.MessageCounter != m_latestGGAMessageCounter)
      {
        return;
      }

      // Same previous/latest swap as the USBL branch: m_GPSReady is raised from the second GPS fix
      // onward.
      if (ChartData.m_OneGPS)
      {
        ChartData.m_GPSEast = ChartData.m_New_GPSEast;
        ChartData.m_GPSNorth= ChartData.m_New_GPSNorth;
        ChartData.GPS_UTC_TOV = ChartData.New_GPS_UTC_TOV;
        ChartData.m_GPSReady = true;
      }

      ChartData.m_New_GPSEast= e;
      ChartData.m_New_GPSNorth= n;
      // The stored time of validity is rebuilt with zero milliseconds, so it holds whole seconds.
      // The CRP correction above was given msGGA.
      ChartData.New_GPS_UTC_TOV = LSTime.GetDTfromHrsMinsSecs(hourGGA, minutesGGA, secondsGGA, 0);

      ChartData.m_OneGPS = true;
      ChartData.m_New_GPS_Data_Available = true;
      m_extPos.Lat      = lat;
      m_extPos.L        = lon;
      m_extPos.NorthSouth = NS;
      m_extPos.EastWest  = EW;
      m_extPos.North    = n;
      m_extPos.East     = e;
      m_extPos.CalledFrom = "GPS";
      m_extPos.Depth    = alt;
      m_extPos.DepthValid = bAltValid;
      // GPS quality is read from GPSQuality, which RefreshExternalPositionDisplay shows without a
      // unit label.
      m_extPos.Quality  = parser.DGetParam("GPSQuality", out m_extPos.m_bQualityValid);

      UpdateNavTextPanel(m_extPos);

      if (ChartData.m_GPSReady)
      {
        AddGpsXyToChart(ChartData.m_New_GPSEast, ChartData.m_New_GPSNorth);
      }
    }
    #endregion

    #region NavTextPanel

    /// <summary>
    /// Routes a position by its CalledFrom. An external source is drawn only when the ChartData
    /// flags select it as the external position. Otherwise the panel is reset to the label of
    /// another source. "INS" fills the INS boxes. Any other string does nothing.
    /// </summary>
    private void UpdateNavTextPanel(SPosition pos)
    {
      switch (pos.CalledFrom)
      {
        case "USBL":
          // Evaluates as A || (B && !C) || (B && !D). When Chart_GPS_Use_Diff is set, a USBL fix
          // is never drawn and control drops through to the GPS reset.
          if (ChartData.m_bUse_SUSBL_As_XPOS || (ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_GPS_As_XPOS) || ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_XPOS_As_XPOS)
          {
            // Difference mode keeps the external panel for GPS, so other sources skip the refresh.
            if (!ChartSettings.Chart_GPS_Use_Diff)
            {
              RefreshExternalPositionDisplay(pos);
              break;
            }
          }

          if (ChartData.m_bUse_XPOS_As_XPOS || (ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_GPS_As_XPOS))
          {
            if (!ChartSettings.Chart_GPS_Use_Diff)
            {
              ResetExternalPositionDisplay("ExternalPosition");
              break;
            }
          }

          ResetExternalPositionDisplay("GPS");
          break;
        case "GPS":
          // A GPS fix is drawn whenever GPS is selected or difference mode is on. There is no
          // Chart_GPS_Use_Diff check on the fallbacks below.
          if (ChartData.m_bUse_GPS_As_XPOS || ChartSettings.Chart_GPS_Use_Diff)
          {
            RefreshExternalPositionDisplay(pos);
            break;
          }

          if (ChartData.m_bUse_SUSBL_As_XPOS || (ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_XPOS_As_XPOS))
          {
            ResetExternalPositionDisplay("USBL");
            break;
          }

          ResetExternalPositionDisplay("ExternalPosition");
          break;
        case "ExternalPosition":
          if (ChartData.m_bUse_XPOS_As_XPOS || (ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_GPS_As_XPOS) || (ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_SUSBL_As_XPOS))
          {
            if (!ChartSettings.Chart_GPS_Use_Diff)
            {
              RefreshExternalPositionDisplay(pos);
              break;
            }
          }

          if (ChartData.m_bUse_SUSBL_As_XPOS || (ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_GPS_As_XPOS))
          {
            if (!ChartSettings.Chart_GPS_Use_Diff)
            {
              ResetExternalPositionDisplay("USBL");
              break;
            }
          }

          ResetExternalPositionDisplay("GPS");
          break;
        case "INS":
          // If the navigation solution is invalid, the INS fields are cleared instead of showing
          // the last values.
          if (INSStatisticsData.m_bNavValid)
          {
            // The same two boxes hold either latitude/longitude strings or east/north metres,
            // depending on the chart setting.
            if (ChartSettings.Chart_Show_Position_In_Lat_Long)
            {
              tbINSLat_East.Text = pos.Lat.DegreeToString(true) + " " + pos.NorthSouth;
              tbINSLong_North.Text = pos.L.DegreeToString(false) + " " + pos.EastWest;
            }
            else
            {
              tbINSLat_East.Text = string.Format("{0:F2} m", pos.East);
              tbINSLong_North.Text = string.Format("{0:F2} m", pos.North);
            }
            tbINSDepth.Data = pos.Depth;
            tbINSAltitude.Data = INSStatisticsData.m_insAltitude;
            tbVelFwd.Data = INSStatisticsData.m_insVelbFwd;
            tbVelDown.Data = INSStatisticsData.m_insVelbDown;
          }
          else
          {
            ResetINSPositionDisplay();
          }
          break;
      }
    }

    /// <summary>
    /// Writes a fix into the external position boxes. The label text records which source is
    /// showing. Only when it changes are the difference box title and the observation count reset,
    /// so repeated fixes from one source keep their count.
    /// </summary>
    private void RefreshExternalPositionDisplay(SPosition extPos)
    {
      switch (extPos.CalledFrom)
      {
        case "USBL":
          if (lblXPOS.Text != "USBL (CRP)")
          {
            lblXPOS.Text = "USBL (CRP)";
            UpdateInsXposBox("INS to USBL Difference");
            m_obvXPOS.ResetObservationCount();
          }

          if (ChartSettings.Chart_Show_Position_In_Lat_Long)
          {
            tbExtPosLat_East.Text = extPos.Lat.DegreeToString(true) + " " + extPos.NorthSouth;
            tbExtPosLong_North.Text = extPos.L.DegreeToString(false) + " " + extPos.EastWest;
          }
          else
          {
            tbExtPosLong_North.Text = string.Format("{0:F2} m", extPos.North);
            tbExtPosLat_East.Text = string.Format("{0:F2} m", extPos.East);
          }
          // Passes null instead of a number when depth or quality was not valid.
          tbExtPosDepth.Data = extPos.DepthValid ? extPos.Depth : (object) null;
          tbExtPosQuality.Data = extPos.m_bQualityValid ?   extPos.Quality : (object) null;
          // The quality unit label is shown for USBL and External Position and hidden for GPS.
          lblExtPosQualityUnit.Visible = true;

          // Stamps the last update in UTC for the XPOS update tracker.
          m_luXPOS.LastUpdateTime = DateTime.UtcNow;

          break;

        case "ExternalPosition":
          if (lblXPOS.Text != "External Position (CRP)")
          {
            lblXPOS.Text = "External Position (CRP)";
            UpdateInsXposBox("INS to Ext Pos Difference");
            m_obvXPOS.ResetObservationCount();
          }

          if (ChartSettings.Chart_Show_Position_In_Lat_Long)
          {
            tbExtPosLat_East.Text = extPos.Lat.DegreeToString(true) + " " + extPos.NorthSouth;
            tbExtPosLong_North.Text = extPos.L.DegreeToString(false) + " " + extPos.EastWest;
          }
          else
          {
            tbExtPosLong_North.Text = string.Format("{0:F2} m", extPos.North);
            tbExtPosLat_East.Text = string.Format("{0:F2} m", extPos.East);
          }
          tbExtPosDepth.Data = extPos.DepthValid ? extPos.Depth : (object) null;
          tbExtPosQuality.Data = extPos.m_bQualityValid ?  extPos.Quality : (object) null;
          lblExtPosQualityUnit.Visible = true;

          m_luXPOS.LastUpdateTime = DateTime.UtcNow;
          break;

        case "GPS":
          if (lblXPOS.Text != "GPS (CRP)")
          {
            lblXPOS.Text      = "GPS (CRP)";
            UpdateInsXposBox("INS to GPS Difference");
            m_obvXPOS.ResetObservationCount();
          }

          if (ChartSettings.Chart_Show_Position_In_Lat_Long)
          {
            tbExtPosLat_East.Text  = extPos.Lat.DegreeToString(true) + " " + extPos.NorthSouth;
            tbExtPosLong_North.Text  = extPos.L.DegreeToString(false) + " " + extPos.EastWest;
          }
          else
          {
            tbExtPosLong_North.Text = string.Format("{0:F2} m", extPos.North);
            tbExtPosLat_East.Text   = string.Format("{0:F2} m", extPos.East);
          }
          tbExtPosDepth.Data    = extPos.DepthValid ? extPos.Depth : (object) null;
          tbExtPosQuality.Data  = extPos.m_bQualityValid ? extPos.Quality : (object) null;
          lblExtPosQualityUnit.Visible = false;

          m_luXPOS.LastUpdateTime = DateTime.UtcNow;
          break;
      }
    }

    /// <summary>
    /// In difference mode the title stays "INS to GPS Difference" whatever the caller passes.
    /// </summary>
    private void UpdateInsXposBox(string text)
    {
      gbINSXPOSDiff.Text = ChartSettings.Chart_GPS_Use_Diff? "INS to GPS Difference" : text;
    }

    /// <summary>
    /// Switches the panel to another source's label and clears its values and the east/north
    /// difference. It acts only when the label differs, so repeated calls for the same source leave
    /// the display alone. Unknown names are ignored.
    /// </summary>
    private void ResetExternalPositionDisplay(string calledFrom)
    {
      switch (calledFrom)
      {
        case "GPS":
          if (lblXPOS.Text != "GPS (CRP)")
          {
            lblXPOS.Text      = "GPS (CRP)";
            tbExtPosLat_East.Text  = "";
            tbExtPosLong_North.Text  = "";
            tbExtPosDepth.Data    = null;
            tbExtPosQuality.Text  = null;
            UpdateInsXposBox("INS to GPS Difference");
            tbENDiff.Data      = null;

            m_obvXPOS.ResetObservationCount();
          }

          break;
        case "ExternalPosition":
          if (lblXPOS.Text != "External Position (CRP)")
          {
            lblXPOS.Text = "External Position (CRP)";
            tbExtPosLat_East.Text = "";
            tbExtPosLong_North.Text = "";
            tbExtPosDepth.Data = null;
            tbExtPosQuality.Text = null;
            UpdateInsXposBox("INS to Ext Pos Difference");
            tbENDiff.Data = null;
            m_obvXPOS.ResetObservationCount();
          }
          break;

        case "USBL":
          if (lblXPOS.Text != "USBL (CRP)")
          {
            lblXPOS.Text = "USBL (CRP)";
            tbExtPosLat_East.Text = "";
            tbExtPosLong_North.Text = "";
            tbExtPosDepth.Data = null;
            tbExtPosQuality.Text = null;
            UpdateInsXposBox("INS to USBL Difference");
            tbENDiff.Data = null;
            m_obvXPOS.ResetObservationCount();
          }
          break;
      }
    }
    #endregion

    #region TP Message Handler
    /// <summary>
    /// Scales signed 32-bit binary angles: raw / 2^31 × 90 for latitude and × 180 for longitude.
    /// For example, a raw value of 2^30 gives 45° latitude or 90° longitude.
    /// </summary>
    static private void BinaryLatLongToDegrees(ref double rawLat, ref double rawLon)
    {
      rawLat = rawLat * Math.Pow(2, -31) * 90;
      rawLon = rawLon * Math.Pow(2, -31) * 180;
    }
    #endregion

    #region SON2 Message Handler
    /// <summary>
    /// Stores SON2 heading, pitch and roll in degrees in ChartData. It passes them in radians to
    /// AddAhrsAttitude with the telegram time, in the order heading, roll, pitch.
    /// </summary>
    private void SON2DataHandler(TelegramParser parser, TelegramWrapper tw)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MessageParserDecodedDelegate(SON2DataHandler), parser, tw);
        return;
      }
      if (!parser.ParamList[0].m_bSet)
        return;

      int hour    = (int) parser.I64GetParam("Hours");
      int minutes  = (int) parser.I64GetParam("Minutes");
      int seconds  = (int) parser.I64GetParam("Seconds");
      int ms     = (int) parser.I64GetParam("Milliseconds");

      double heading  = parser.DGetParam("Heading");
      double pitch  = parser.DGetParam("Pitch");
      double roll   = parser.DGetParam("Roll");

      ChartData.m_Heading = heading;
      ChartData.m_Pitch = pitch;
      ChartData.m_Roll = roll;

      INSStatisticsData.AddAhrsAttitude(LSTime.GetDTfromHrsMinsSecs(hour, minutes, seconds, ms), heading*DEG2RAD, roll*DEG2RAD, pitch*DEG2RAD);
    }
    #endregion

    #endregion

    #region Addition of Status Messages
    #region Population of status message

    /// <summary>
    /// Appends one row to the status grid and tags it with the Status. The cells are time,
    /// component, level text and description. The row is found as the last visible row, so the new
    /// row is assumed to be visible and last.
    /// </summary>
    private  void  PopulateStatusMessage(Status status)
    {
      Ixmebex.UISprintConfiguration.StatusDescriptions statusDescriptions  = Ixmebex.UISprintConfiguration.StatusDescriptions.GetStatusDescSingleton();

      dgvStatusMsg.Rows.Add();
      int  position  = dgvStatusMsg.Rows.GetLastRow(DataGridViewElementStates.Visible);
      DataGridViewRow currentRow = dgvStatusMsg.Rows[position];
      currentRow.Tag  = status;

      // PC clock time, marked " PC Time", is used when the status asks for it before the time
      // source is initialised, or when no telegram time was set.
      if ((!m_lsTime.m_bInitialised && status.m_bUsePCTime) || status.m_telegramTOV == DateTime.MinValue)
      {
        currentRow.Cells[0].Value    = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture) + " PC Time";
      }
      else
      {
        currentRow.Cells[0].Value    = status.m_telegramTOV.ToString(CultureInfo.InvariantCulture);
      }

      // Levels 1, 2 and 3 map to OK, Warning and Critical. Any other value shows "Unknown".
      switch (status.StatusLevel)
      {
        case 1:
          currentRow.Cells[2].Value =  "OK";
            break;
        case 2:
          currentRow.Cells[2].Value =  "Warning";
            break;
        case 3:
          currentRow.Cells[2].Value =  "Critical";
          break;
        default:
          currentRow.Cells[2].Value =  "Unknown";
          break;
      }

      currentRow.Cells[1].Value =  status.m_componentName;

      // Rejection reasons are joined with ", ". For ["A","B","C"], Count − reasonCount is 3 and 2
      // for the first two items, so they get a separator, and the last does not: "A, B, C".
      if (status.m_criticalFeature == "REJECTION" && status.m_bUseSpecialRejectionDescriptions && status.m_rejectionDescriptions != null && status.m_rejectionDescriptions.Count != 0)
      {
        int  reasonCount      = 0;
        // LBL status rows are prefixed with the beacon tag, so that rows for different beacons can
        // be told apart.
        if (status == m_lblStatus && status.m_tag != null)
        {
          currentRow.Cells[3].Value  +=  string.Format("Beacon {0} ", status.m_tag);
        }

        foreach (string  description  in status.m_rejectionDescriptions)
        {
          if (status.m_rejectionDescriptions.Count - reasonCount > 1)
          {
            currentRow.Cells[3].Value  +=  description + ", ";
          }
          else
          {
            currentRow.Cells[3].Value  +=  description;
          }
          reasonCount++;
        }
      }
      else if (statusDescriptions.GetDescription(status.m_descriptionCode) != null)
      {
        // Timeout descriptions for LBL omit the beacon prefix.
        if (status == m_lblStatus && status.m_tag != null && !status.m_criticalFeature.Contains("TIMEOUT"))
          currentRow.Cells[3].Value =  string.Format("Beacon {0} ", status.m_tag)  +  statusDescriptions.GetDescription(status.m_descriptionCode).Text;
        else
          currentRow.Cells[3].Value =  statusDescriptions.GetDescription(status.m_descriptionCode).Text;
      }
      else
      {
        // A COMMS status with no catalogued description gets text only for the LBL status with a
        // tag. Otherwise the method returns early, leaving the row with an empty description and
        // no cell tag.
        if (status.m_criticalFeature == "COMMS" && statusDescriptions.GetDescription(status.m_descriptionCode) == null)
        {
          if (status != m_lblStatus || status.m_tag == null)
          {
            return;
          }

          if (status.m_bUseSpecialRejectionDescriptions && status.m_rejectionDescriptions != null && status.m_rejectionDescriptions.Count != 0)
          {
            int    reasonCount      = 0;
            currentRow.Cells[3].Value =  string.Format("Beacon {0} ", status.m_tag);

            foreach (string  description  in status.m_rejectionDescriptions)
            {
              if (status.m_rejectionDescriptions.Count - reasonCount > 1)
              {
                currentRow.Cells[3].Value  +=  description + ", ";
              }
              else
              {
                currentRow.Cells[3].Value  +=  description;
              }
              reasonCount++;
            }
          }
          else
          {
            currentRow.Cells[3].Value =  string.Format("Beacon {0} ", status.m_tag);
          }
        }
      }
      // The beacon tag on the description cell is what AddStatus matches to remove earlier rows
      // for the same beacon.
      currentRow.Cells[3].Tag = status.m_tag;
    }
    #endregion

    #region Status Adder

    /// <summary>
    /// LBL statuses with a tag replace every earlier LBL row for the same beacon. Other statuses
    /// are added, older rows of the same component are greyed, and the oldest are trimmed to the
    /// configured entry count.
    /// </summary>
    private  void  AddStatus(Status  statusObject)
    {
      UiSprintDefaults softwareConst  = UiSprintDefaults.GetSoftwareConstSingleton();

      List<int>  sameComponentMessages  = new List<int>();

      if (statusObject.m_componentName == "LBL" && statusObject.m_tag != null)
      {
        string  address = statusObject.m_tag.ToString();
        Stack<int> messageToRemove  = new Stack<int>();

        // Matching row indices are found in ascending order. The stack pops them highest first, so
        // each removal cannot shift an index still waiting. For example, rows 2 and 5 are removed
        // as 5 then 2.
        foreach (DataGridViewRow row in dgvStatusMsg.Rows.Cast<DataGridViewRow>().Select(row => new {row, status= row.Tag as Status}).Where(@t => @t.status != null && @t.row.Cells[3].Tag != null && @t.status.m_componentName == "LBL" && address == @t.row.Cells[3].Tag.ToString()).Select(@t => @t.row))
        {
          messageToRemove.Push(row.Index);
        }

        while (messageToRemove.Any())
        {
          dgvStatusMsg.Rows.RemoveAt(messageToRemove.Pop());
        }

        PopulateStatusMessage(statusObject);
      }

      else
      {
        // The new row is added first, so it is counted below and is the last entry in
        // sameComponentMessages.
        PopulateStatusMessage(statusObject);
        int  remove;

        for (int index  = 0; index < dgvStatusMsg.Rows.Count; index++)
        {
          Status  currentStat  = dgvStatusMsg.Rows[index].Tag as Status;
          if (currentStat != null && currentStat.m_componentName  == statusObject.m_componentName)
          {
             sameComponentMessages.Add(index);
          }
        }

        // Every entry but the last, which is the newest row, is greyed. Rows greyed earlier are
        // greyed again with no effect.
        for (int index  = 0; index < sameComponentMessages.Count - 1; index++)
        {
          GreyOut(sameComponentMessages[index]);
        }

        // For example, with a limit of 10 and 12 rows for this component, remove is 2. List
        // entries 1 and then 0, the two oldest, are deleted in descending order so the other
        // indices stay valid.
        remove  = sameComponentMessages.Count - softwareConst.GetNumberOfStatusEntries();

        if (remove <= 0)
        {
          return;
        }

        for (int  index  = remove - 1; index >= 0; index--)
        {
          dgvStatusMsg.Rows.RemoveAt(sameComponentMessages[index]);
        }
      }
    }

    private void OnStatusMsg_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new DataGridViewRowsAddedEventHandler(OnStatusMsg_RowsAdded), sender, e);
        return;
      }

      // The grid scrolls so the newest row is always visible: the current cell is scrolled into
      // view (Mono's grid does not scroll for FirstDisplayedScrollingRowIndex).
      dgvStatusMsg.CurrentCell  = dgvStatusMsg.Rows[dgvStatusMsg.RowCount - 1].Cells[0];
    }

    /// <summary>
    /// Only the text colour changes. The row keeps its data and tag.
    /// </summary>
    private void GreyOut(int pos)
    {
      dgvStatusMsg.Rows[pos].DefaultCellStyle.ForeColor = Color.Gray;
    }
    #endregion
    #endregion

    #region Requisite Component Functions

    /// <summary>
    /// Maps a component name to its status field. Names not listed return null.
    /// </summary>
    private Status  GetStatusObj(string name)
    {
      switch (name)
      {
        case "Depth":
          return m_pDepthStatus;
        case "DVL":
          return m_multiDVLStatus;
        case "GPS":
          return m_gpsStatus;
        case "LBL":
          return m_lblStatus;
        case "AHRS":
          return m_ahrsStatus;
        case "SPRINT":
          return m_lodestarStatus;
        case "INS":
          return m_ainsStatus;
        case "Logging":
          return m_loggingStatus;
        case "SoundVelocity":
          return m_svStatus;
        case "USBL":
          return m_susblStatus;
        case "TimeSynch":
          return m_timeSynchStatus;
        case "ZeroVelocityUpdate":
          return m_zuptStatus;
        case "ZeroMeanDepth":
          return m_zmdStatus;
        case "ExternalPosition":
          return m_xposStatus;
      }
      return null;
    }
    #endregion

    #region Form closing functions

    /// <summary>
    /// Unless m_bForm1Close is set, the shutdown dialog must return Yes, or closing is cancelled.
    /// Handlers are unsubscribed before their ports disconnect. After that, the child forms are
    /// exited, closed and disposed.
    /// </summary>
    private void Form1_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (!m_bForm1Close)
      {
        DialogResult choice  = SprintServerShutdown.GetSprintShutdown().ShowDialog(Owner);
        if (choice != DialogResult.Yes)
        {
          e.Cancel  = true;
          return;
        }
      }

      NavChartSettings.UnsubscribeToChartSettings(RefreshChartSettings);
      AlarmPort.GetPort().UnsubscribeFromCommandResponse(AlarmPortMessageHandler);
      m_hubAlarms?.Dispose();

      m_lsTelegramPort?.UnsubscribeToTelegrams(PortTelegram);
      m_lsTelegramPort?.Disconnect();

      m_lsPort.UnsubscribeFromCommandResponse(PortCommandResponse);
      m_lsPort.UnsubscribeToQueueState(QueueHandler);
      m_lsPort.UnsubscribeToCurrentCommandInQueue(CurrentCommandInQueueHandler);

      FmProgress.Exit();

      m_lsPort.Disconnect();
      m_manager.Exit();
      m_fmTerminal.Exit();
      m_fmTerminal.Close();
      m_fmTerminal.Dispose();

      m_fmDongleAlert.Exit();
      m_fmDongleAlert.Close();
      m_fmDongleAlert.Dispose();

      m_fmHub.Close();
      m_fmHub.Dispose();

      Wait(true, 5000);

      try
      {
        // taskkill /f /im force-ends the hub process by its image name. Any failure to start
        // taskkill is swallowed so the form can still dispose.
        Process.Start("taskkill", "/f /im _SN_SprintHub.exe");
      }
      catch (Exception)
      {
        // ignored
      }

      Dispose();
    }

    #endregion

    #region Module Form Handler
    /// <summary>
    /// Opens the Lodestar dialog modally only when no child form is active. The port is passed by
    /// ref, so the dialog can reassign m_lsPort before the connection is re-checked.
    /// </summary>
    private void LodestarToolStripMenuItem1_Click(object sender, EventArgs e)
    {
      if (m_activeForm == null)
      {
        Ixmebex.ModuleConfigForms.Lodestar fm  = new Lodestar(ref m_lsPort);
        fm.ShowDialog();
        fm.Dispose();
        CheckPortConnection();
      }
      else
      {
        m_activeForm.BringToFront();
      }
    }

    /// <summary>
    /// Clearing the active form lets the menu open a new child form again.
    /// </summary>
    private void ActiveChildFormClosing(object sender, FormClosingEventArgs e)
    {
      m_activeForm  = null;
    }

    /// <summary>
    /// The pass-through monitor is a single shared form. It is shown owned by this window, or
    /// brought forward if already visible, and becomes the active form until its closing event
    /// clears it.
    /// </summary>
    private void PowerPassThroughToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (m_activeForm == null)
      {
        MonitorPowerPassThrough  nextForm  = MonitorPowerPassThrough.GetStaticForm();
        nextForm.FormClosing  +=  new FormClosingEventHandler(ActiveChildFormClosing);

        if (nextForm.Visible)
        {
          nextForm.BringToFront();
        }
        else
        {
          nextForm.Show(this);
        }
        m_activeForm  = nextForm;
      }
      else
      {
        m_activeForm.BringToFront();
      }
    }
    #endregion
  }
}
