/*
 * Turns incoming telegrams into the INS monitor's display state. Status and BIST telegrams update
 * per-sensor status objects through m_statusLookUp. Navigation, quality, Kalman-state, depth and
 * external-position telegrams are scaled into engineering values and written to the shared
 * INSStatisticsData and ChartData stores. Most handlers re-post themselves with BeginInvoke when
 * called off the UI thread, so their writes happen on the UI thread; NAVDataHandler runs on the
 * caller's thread and uses Invoke only to stamp its last-update time. DVL statuses are counted per
 * telegram and turned into a rejection figure when timDVL ticks, while the PSIMSSB and XPOS
 * handlers share CheckForXPOSToUse and a two-slot previous/new chart buffer.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.CustomExtension;
using Ixmebex.DotNetMatrix;
using Ixmebex.GeodesyLib;
using Ixmebex.HubComms;
using Ixmebex.INSUtilityLib;
using Ixmebex.LodestarTime;
using Ixmebex.MessageParser;
using Ixmebex.ModuleConfigForms;
using Ixmebex.PageInterfaces;
using Ixmebex.TextBoxForTimeSeriesPlot;
using Ixmebex.UISprintConfiguration;


namespace Ixmebex.UISubseaINS
{
    public partial class MainForm : Form, IErrorReport
    {
        //------------------------------------------------------------------------------------ -
        // Description:
        //    This method is called when StatusLookUp process a BIST telegram
        //
        // Arguments:
        //   parser              The message parser
        //   messageType         The message type (AHRS, GPS etc)
        //
        // Returns:
        //    None
        // --------------------------------------------------------------------------------- --
        private void StatusMessageHandler(ITelegramParser parser, string messageType)
        {
            // Dispatches on the message type string, and any type not listed is ignored. Each case
            // hands the parser to the status look-up with a sensor name and the status object that
            // receives the result.
            switch (messageType)
            {
                case "obStSUSBL":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "USBL", m_susblStatus);
                    break;
                case "BIST":
                    var rawAins = parser.GetParamAsBytes("AINS");
                    // Bit value 2 of the first AINS byte marks the INS as not initialised. It is
                    // read before the slam-mode step below can overwrite the last byte of the same
                    // parameter.
                    m_insNotInitialised = (rawAins[0] & 2) == 2;
                    m_statusLookUp.UpdateStatusOnObservation(parser, "SPRINT", m_lodestarStatus);
                    m_statusLookUp.UpdateStatusOnObservation(parser, "AHRS", m_ahrsStatus);

                    // Slam mode: We are in slam mode and we haven't received a predefined filter
                    // reset from SprintUI.
                    if (m_lsPort?.SlamModeDetected ?? false)
                    {
                        // When m_lsPort is null, the null-conditional yields false and no flag is
                        // raised. The flag is written into the parser before the INS status
                        // update, so that update sees it; moving this step after the INS update
                        // would leave the INS status untouched by slam mode.
                        RaiseInsResetRequiredFlagInAinsBist(parser);
                    }

                    // Runs last in this case so it reads the AINS bytes as possibly modified by
                    // the slam-mode step.
                    m_statusLookUp.UpdateStatusOnObservation(parser, "INS", m_ainsStatus);
                    break;
                case "obStPDEPTH":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "Depth", m_pDepthStatus);
                    break;
                case "obStDVL":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "DVL", m_singleDVLStatus);
                    // Each DVL status also feeds the pass/fail counters that OnDVL_Tick later
                    // turns into a rejection figure.
                    CountDVLPassFail();
                    break;
                case "obStSVS":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "SoundVelocity", m_svStatus);
                    break;
                case "obStZUPT":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "ZeroVelocityUpdate", m_zuptStatus);
                    break;
                case "obStZMD":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "ZeroMeanDepth", m_zmdStatus);
                    break;
                case "obStGPSPos":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "GPS", m_gpsStatus);
                    break;
                case "obStXPOS":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "ExternalPosition", m_xposStatus);
                    break;
                case "TIMESYS":
                    m_statusLookUp.UpdateStatusOnObservation(parser, "TimeSynch", m_timeSynchStatus);
                    break;
            }
        }

        //------------------------------------------------------------------------------ -
        // Description:
        //    Searches the parsed message for the "AINS" parameter. If found, it raises the
        //    invalid slam flag.
        // Arguments:
        //   parser              Telegram parser with data for the decoded message.
        //
        // Returns:
        //    None.
        // ---------------------------------------------------------------------------- --
        private static void RaiseInsResetRequiredFlagInAinsBist(ITelegramParser parser)
        {
            const string INS_STATUS_PARAM = "AINS";
            // Looks up the AINS entry directly in ParamList so the change lands in the parser's
            // stored bytes, which the following status update reads from the same parser. If
            // several entries share the name only the first is changed, and if none exists nothing
            // happens.
            var insParam = parser.ParamList.FirstOrDefault(x => x.m_sName == INS_STATUS_PARAM);

            // The index Count - 1 needs at least one byte in m_byValue; with an empty list the
            // index is -1 and the write throws. Writing 128 replaces the whole last byte, not a
            // single bit of it.
            if (insParam != null)
            {
                // The INS status field is the last byte in the data
                insParam.m_byValue[insParam.m_byValue.Count - 1] = 128;
            }
        }

        /// <summary>
        /// Counts the pass fail of the DVL, relative to what they should have been
        /// </summary>
        private void CountDVLPassFail()
        {
            // The first DVL status after a tick starts a new counting window. Later statuses in
            // the same window only add to the counters, because OnDVL_Tick disables the timer
            // again.
            if(!timDVL.Enabled)
            {
                timDVL.Enabled = true;
                timDVL.Start();
            }

            // Any RejectedLevel other than 1 counts as a reject, so level 1 is the only value
            // counted as an accept.
            if (m_singleDVLStatus.RejectedLevel != 1)
            {
                m_numberOfRejects++;
            }
            else
            {
                m_numberOfAccepts++;
            }
        }

        /// <summary>
        /// Determines the DVL percentage status
        /// </summary>
        private void OnDVL_Tick(object sender, EventArgs e)
        {
            int percentageRejected;
            // With no accepts in the window the figure is forced to 10. Otherwise the ratio is an
            // integer division of rejects by accepts and truncates: 3 rejects and 6 accepts give
            // 0, while 12 rejects and 4 accepts give 3.
            if(m_numberOfAccepts == 0)
            {
                percentageRejected = 10;
            }
            else
            {
                percentageRejected = m_numberOfRejects / m_numberOfAccepts;
            }

            // Passes the figure with both DVL status objects to the look-up overload that rates
            // the DVL from this ratio.
            m_statusLookUp.UpdateStatusOnObservation(percentageRejected, m_multiDVLStatus, m_singleDVLStatus);
            // Stopping the timer and clearing both counters means the next window opens only when
            // CountDVLPassFail next sees a DVL status.
            timDVL.Enabled = false;
            m_numberOfRejects = 0;
            m_numberOfAccepts = 0;
        }
        
        //-----------------------------------------------------------------------------
        //
        // Description
        //
        //    Stores the INS sensor bias and DVL error states from DXMat
        //
        //
        // Inputs
        //
        // Returns    None
        //-----------------------------------------------------------------------------
        //
        private void DXMatHandler(TelegramParser parser, TelegramWrapper tw)
        {
            // When called from a non-UI thread, the handler queues itself on the UI thread with
            // the same arguments and returns at once. The queued call then finds InvokeRequired
            // false and does the work.
            if (InvokeRequired)
            {
                BeginInvoke(new MessageParserDecodedDelegate(DXMatHandler), parser, tw);
                return;
            }

            // Kalman states 10 to 12 are scaled by RAD2DEG and 3600, and states 13 to 15 by
            // 100000. State 16 is stored unscaled, and states 17 to 19 are converted by RAD2DEG
            // only.
            INSStatisticsData.m_biasGyroX = (parser.DGetParam("KalState10"))*(RAD2DEG)*(3600.0);
            INSStatisticsData.m_biasGyroY = (parser.DGetParam("KalState11"))*(RAD2DEG)*(3600.0);
            INSStatisticsData.m_biasGyroZ = (parser.DGetParam("KalState12"))*(RAD2DEG)*(3600.0);
            INSStatisticsData.m_biasAccX = (parser.DGetParam("KalState13"))*(100000.0);
            INSStatisticsData.m_biasAccY = (parser.DGetParam("KalState14"))*(100000.0);
            INSStatisticsData.m_biasAccZ = (parser.DGetParam("KalState15"))*(100000.0);
            INSStatisticsData.m_dvlScaleFactorErr = (parser.DGetParam("KalState16"));
            INSStatisticsData.m_dvlMAAplhaErr = (parser.DGetParam("KalState17"))*(RAD2DEG);
            INSStatisticsData.m_dvlMABetaErr = (parser.DGetParam("KalState18"))*(RAD2DEG);
            INSStatisticsData.m_dvlMAGammaErr = (parser.DGetParam("KalState19"))*(RAD2DEG);
        }
        //-----------------------------------------------------------------------------
        //
        // Description
        //
        //    Stores the standard deviations of the INS sensor bias and DVL error
        //    states from PDiagMat
        //
        //
        // Inputs
        //
        // Returns    None
        //-----------------------------------------------------------------------------
        //
        private void PDiagMatHandler(TelegramParser parser, TelegramWrapper tw)
        {
            // Marshals to the UI thread in the same way as DXMatHandler before touching the shared
            // statistics.
            if (InvokeRequired)
            {
                BeginInvoke(new MessageParserDecodedDelegate(PDiagMatHandler), parser, tw);
                return;
            }

            // Each PDiag entry is square-rooted and then scaled exactly like the matching KalState
            // entry in DXMatHandler, so each bias and its deviation share units. For example, a
            // PDiag13 of 1e-10 gives a square root of 1e-5, times 100000 = 1. A negative entry
            // yields NaN from Math.Sqrt.
            INSStatisticsData.m_stdBiasGyroX = Math.Sqrt(parser.DGetParam("PDiag10"))*(RAD2DEG)*(3600.0);
            INSStatisticsData.m_stdBiasGyroY = Math.Sqrt(parser.DGetParam("PDiag11"))*(RAD2DEG)*(3600.0);
            INSStatisticsData.m_stdBiasGyroZ = Math.Sqrt(parser.DGetParam("PDiag12"))*(RAD2DEG)*(3600.0);
            INSStatisticsData.m_stdBiasAccX = Math.Sqrt(parser.DGetParam("PDiag13"))*(100000.0);
            INSStatisticsData.m_stdBiasAccY = Math.Sqrt(parser.DGetParam("PDiag14"))*(100000.0);
            INSStatisticsData.m_stdBiasAccZ = Math.Sqrt(parser.DGetParam("PDiag15"))*(100000.0);
            INSStatisticsData.m_dvlStdScaleFactorErr = Math.Sqrt(parser.DGetParam("PDiag16"));
            INSStatisticsData.m_dvlStdMAAplhaErr = Math.Sqrt(parser.DGetParam("PDiag17"))*(RAD2DEG);
            INSStatisticsData.m_dvlStdMABetaErr = Math.Sqrt(parser.DGetParam("PDiag18"))*(RAD2DEG);
            INSStatisticsData.m_dvlStdMAGammaErr = Math.Sqrt(parser.DGetParam("PDiag19"))*(RAD2DEG);
        }

        //-----------------------------------------------------------------------------
        //
        // Description
        //
        //    Interprets a NAVQUAL message.
        //
        //
        // Inputs
        //
        // Returns    None
        //-----------------------------------------------------------------------------
        //
        private void NAVQUALDataHandler(TelegramParser parser, TelegramWrapper tw)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MessageParserDecodedDelegate(NAVQUALDataHandler), parser, tw);
                return;
            }
            // Only the first parameter's m_bSet flag decides validity. When it is clear, the
            // previous quality values stay in the store and only m_bNavQualValid is cleared.
            if (parser.ParamList[0].m_bSet)
            {
                double dPosMajor = parser.DGetParam("posMajor");
                double dPosMinor = parser.DGetParam("posMinor");
                double dHeadingStdDev = parser.DGetParam("stdHeading");
                double dPosMajorDir = parser.DGetParam("dirPMajor");
                double dDepthStdDev = parser.DGetParam("stdDepth");
                double dVelDown = parser.DGetParam("velDown");
                double dVelMaj = parser.DGetParam("velMajor");
                double dVelMin = parser.DGetParam("velMinor");
                double dStdLevN = parser.DGetParam("stdLevN");
                double dStdLevE = parser.DGetParam("stdLevE");

                // Combines the two ellipse axes into one figure by root-sum-square, so semi-axes
                // of 3 and 4 give 5, stored as m_1Drms. The velocity major and minor values are
                // combined the same way.
                double posMajorRtMinor = Math.Sqrt(Math.Pow(dPosMajor, 2.0) + Math.Pow(dPosMinor, 2.0));
                double velMajorRtMinor = Math.Sqrt(Math.Pow(dVelMaj, 2.0) + Math.Pow(dVelMin, 2.0));

                INSStatisticsData.m_semiMajor = dPosMajor;
                INSStatisticsData.m_semiMinor = dPosMinor;
                INSStatisticsData.m_qualDirPMaj = dPosMajorDir;
                INSStatisticsData.m_qualDepth = dDepthStdDev;
                INSStatisticsData.m_1Drms = posMajorRtMinor;
                INSStatisticsData.m_velMajorMinor = velMajorRtMinor;
                INSStatisticsData.m_qualVelDown = dVelDown;
                INSStatisticsData.m_qualHeading = dHeadingStdDev;
                // Keeps the larger of the north and east levelling figures, so 0.02 and 0.05 give
                // 0.05.
                INSStatisticsData.m_qualLevNe = Math.Max(dStdLevN, dStdLevE);
                INSStatisticsData.m_bNavQualValid = true;
            }
            else
            {
                INSStatisticsData.m_bNavQualValid = false;
            }
        }

        //-----------------------------------------------------------------------------
        //
        // Description
        //
        //    Interprets a Depth message.
        //
        // Inputs
        //
        // Returns    None
        //-----------------------------------------------------------------------------
        //
        private void DepthHandler(TelegramParser parser, TelegramWrapper tw)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MessageParserDecodedDelegate(DepthHandler), parser, tw);
                return;
            }
            // Stays false unless a message type below reads its depth parameter successfully. A
            // message type not listed leaves it false, so the readout is cleared.
            bool bWaterDepthOrMeasurementDataUsed = false;

            // The telegram must start with a set "Sys Time" parameter; otherwise the depth readout
            // is cleared.
            if ((parser.ParamList[0].m_sName == "Sys Time") && (parser.ParamList[0].m_bSet))
            {
                double dPressure = 0;
                // MinValue means no telegram time was decoded. Only the ALTIMETER_UTCTOV and
                // LSP_DEPTH cases set it, so every other type uses the latest AHRS attitude
                // instead of an interpolated one.
                DateTime depthTeleTime = DateTime.MinValue;

                // Maps each message type to the parameter that holds its depth value, and the out
                // flag reports whether that parameter was set.
                switch ((TelegramCfg.TelegramMsgs)tw.m_tuid.MsgType)
                {
                    case TelegramCfg.TelegramMsgs.DEPTH_OPERATE:
                        dPressure = parser.DGetParam("WaterDepth", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.DEPTH_BIST:
                        dPressure = parser.DGetParam("Depth", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.LEVEL_BIST:
                        dPressure = parser.DGetParam("MeasurementData", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.LEVEL_OPERATE:
                        dPressure = parser.DGetParam("MeasurementData", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.ALTIMETER_BIST:
                        dPressure = parser.DGetParam("MeasurementData", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.ALTIMETER_OPERATE:
                        dPressure = parser.DGetParam("MeasurementData", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.SANDPIPER_72:
                        dPressure = parser.DGetParam("Depth", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.SANDPIPER_105:
                        dPressure = parser.DGetParam("Depth", out bWaterDepthOrMeasurementDataUsed);
                        break;
                    case TelegramCfg.TelegramMsgs.ALTIMETER_UTCTOV:
                        dPressure = parser.DGetParam("Depth", out bWaterDepthOrMeasurementDataUsed);
                        int hours = (int) parser.I64GetParam("Hours");
                        int minutes = (int) parser.I64GetParam("Minutes");
                        // Seconds arrives as a real number. A value of 75.25 gives a seconds field
                        // of 75 % 60 = 15 and a millisecond field of 75250 % 1000 = 250, so any
                        // whole minutes inside Seconds are dropped.
                        int seconds = (int) parser.DGetParam("Seconds") % 60;
                        int ms = (int) (parser.DGetParam("Seconds") * 1000) % 1000;
                        depthTeleTime = LSTime.GetDTfromHrsMinsSecs(hours, minutes, seconds, ms);
                        break;
                    case TelegramCfg.TelegramMsgs.LSP_DEPTH:
                        // The pressure is divided by 1000 and multiplied by a fixed factor, and
                        // the time of validity comes from the telegram's time tag through
                        // m_lsTime.
                        dPressure = parser.DGetParam("Pressure", out bWaterDepthOrMeasurementDataUsed)/1000.0*0.0993871; //Pressure is millibar
                        depthTeleTime = m_lsTime.GetTeleTime(parser.I64GetParam("timeTag"));
                        break;
                }

                if (bWaterDepthOrMeasurementDataUsed == true)
                {
                    // The value before the lever-arm correction is kept in Depth.m_externalDepth;
                    // only the displayed value is corrected.
                    Depth.m_externalDepth = dPressure;

                    // Picks the attitude for the lever-arm correction: interpolated at the
                    // telegram time when one was decoded, otherwise the latest stored one. A null
                    // result skips the correction, and the raw value is shown.
                    var ahrsElement = depthTeleTime > DateTime.MinValue
                        ? INSStatisticsData.InterpolateAhrs(depthTeleTime)
                        : INSStatisticsData.GetLatestAhrsAttitude();

                    if (ahrsElement != null)
                    {
                        // Calculate the body velocity using the latest ahrs attitudes
                        var dirCos = Datawell.Datawell2DirCos(ahrsElement.Roll, ahrsElement.Pitch, ahrsElement.Heading, 0);

                        // Get the latest sensor data
                        var sensorLookUpPosition = LeverArmCfg.GetLeverArmInUse(LeverArms.LA_DEPTH);

                        // Builds a 3x1 column from the depth sensor's lever arm.
                        var lever = new GeneralMatrix(sensorLookUpPosition.LeverArm, 3);

                        // Apply the look up offset
                        var correctedVel = dirCos * (GeneralMatrix.Identity(3, 3, -1) * lever);

                        // Element (2,0) is the third component of the lever arm after it is
                        // multiplied by Identity(3, 3, -1) and rotated by the attitude. That
                        // component minus the configured offset is added to the depth, so a
                        // component of 0.4 and an offset of 0.1 turn 100.0 into 100.3.
                        dPressure += correctedVel.GetElement(2, 0) - sensorLookUpPosition.Offset;

                        // The three matrices are disposed explicitly once their values have been
                        // read.
                        dirCos.Dispose();
                        lever.Dispose();
                        correctedVel.Dispose();
                    }
                    
                    tbPressureDepth.Data = dPressure;
                }
                else
                {
                    tbPressureDepth.Data = null;
                }
            }
            else
            {
                tbPressureDepth.Data = null;
            }

            // The last-update time is stamped for every depth telegram, including ones that clear
            // the readout.
            m_luPressureDepth.LastUpdateTime = DateTime.UtcNow;
        }

        //-----------------------------------------------------------------------------
        //
        // Description
        //
        //    Intreprets a NAV data message.
        //
        // Inputs
        //
        // Returns    None
        //-----------------------------------------------------------------------------
        //
        private void NAVDataHandler(TelegramParser parser, TelegramWrapper tw)
        {
            // No InvokeRequired check is made here, so the handler runs on the calling thread;
            // only the last-update stamp is marshalled to the UI thread.
            double dLat = parser.DGetParam("Latitude");
            double dLon = parser.DGetParam("Longitude");

            // A position whose raw latitude and longitude are both within m_tolerance of zero is
            // treated as absent. The test uses the values before their conversion to degrees.
            var lessThanTolerance = Math.Abs(dLat) < m_tolerance && Math.Abs(dLon) < m_tolerance;

            if (parser.ParamList[0].m_bSet && lessThanTolerance == false)
            {
                // The time of validity comes from the SysTime tag through m_lsTime.
                DateTime navUTCTime = m_lsTime.GetTeleTime(parser.I64GetParam("SysTime"));

                BinaryLatLongToDegrees(ref dLat, ref dLon);

                // Depth and the three velocity components are divided by 1000 and altitude by 100,
                // while heading, pitch and roll share one fixed multiplier.
                double dDepth = (parser.DGetParam("Depth")) / 1000.0;
                double dAlt = (parser.DGetParam("Altitude")) / 100.0;

                // The zone is chosen from the converted position and passed to the conversion, so
                // easting and northing are expressed in that zone.
                string utmZone = GeodesyLib.GeodesyLib.GetUTMZone(dLat, dLon);

                double easting, northing;

                GeodesyLib.GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, dLat, dLon, out northing, out easting, utmZone);

                double dSogNorth = (parser.DGetParam("Vx")) / 1000.0;
                double dSogEast = (parser.DGetParam("Vy")) / 1000.0;
                double dSogDown = (parser.DGetParam("Vz")) / 1000.0;
                var dHeading = (parser.DGetParam("Heading"))*(0.0054931640624999);
                var dPitch = (parser.DGetParam("Pitch"))*(0.0054931640624999);
                var dRoll = (parser.DGetParam("Roll"))*(0.0054931640624999);

                // Hemisphere letters come from the sign: a negative latitude gives "S" and a
                // negative longitude gives "W", and zero counts as north or east.
                var ns = dLat < 0.0 ? "S" : "N";
                var ew = dLon < 0.0 ? "W" : "E";

                // Datawell dir cos - using Heading, Pitch, Roll from INS - Navagation Package to convert
                // between the body frame and the NED tangent plane
                var datawell = Datawell.Datawell2DirCos(dRoll*DEG2RAD, dPitch*DEG2RAD, dHeading*DEG2RAD, 0);

                // Store the sog vector
                var sog = new GeneralMatrix(new[] {dSogNorth, dSogEast, dSogDown}, 3);

                // The transpose of the direction cosine matrix reverses its rotation, taking the
                // NED speed-over-ground vector into the body frame. Rows 0, 1 and 2 of the result
                // are forward, starboard and down.
                var navBodyVelocities = datawell.Transpose()*sog;

                INSStatisticsData.m_insVelbFwd = navBodyVelocities.GetElement(0, 0);
                INSStatisticsData.m_insVelbStbd = navBodyVelocities.GetElement(1, 0);
                INSStatisticsData.m_insVelbDown = navBodyVelocities.GetElement(2, 0);
                
                INSStatisticsData.m_insLat = dLat;
                INSStatisticsData.m_insNorth = northing;
                INSStatisticsData.m_insNs = ns;
                INSStatisticsData.m_insLong = dLon;
                INSStatisticsData.m_insEast = easting;
                INSStatisticsData.m_insEw = ew;
                INSStatisticsData.m_insDepth = dDepth;
                
                INSStatisticsData.m_insAltitude = dAlt;
                INSStatisticsData.m_insVelNorth = dSogNorth;
                INSStatisticsData.m_insVelEast = dSogEast;
                INSStatisticsData.m_insVelDown = dSogDown;
                INSStatisticsData.m_insHeading = dHeading;
                INSStatisticsData.m_insPitch = dPitch;
                INSStatisticsData.m_insRoll = dRoll;
                INSStatisticsData.m_insNavUTCTOV = navUTCTime;
                INSStatisticsData.m_bNavValid = true;

                // Invoke blocks until the UI thread has set the INS nav last-update time, and the
                // stamp is UtcNow at the call, not the telegram time.
                Invoke(new Action<DateTime>(UpdateInsNav), DateTime.UtcNow);

                // AddNavData receives the telegram time and UTM position only after all fields
                // above are written.
                INSStatisticsData.AddNavData(navUTCTime, easting, northing, dDepth);

                datawell.Dispose();
                navBodyVelocities.Dispose();
                sog.Dispose();
            }
            else
            {
                // Invalid or near-zero positions only clear m_bNavValid, and earlier values stay
                // in the store.
                INSStatisticsData.m_bNavValid = false;
            }
        }

        /// <summary>
        /// Sets the INS nav last-update time; NAVDataHandler calls it through Invoke so it runs on
        /// the UI thread.
        /// </summary>
        private void UpdateInsNav(DateTime dt)
        {
            m_luINSNav.LastUpdateTime = dt;
        }

        //-----------------------------------------------------------------------------
        //
        // Description
        //
        //    Interprets a PSIMSSB message.
        //
        // Inputs
        //
        // Returns    None
        //-----------------------------------------------------------------------------
        //
        private void PSIMSSBDataHandler(TelegramParser parser, TelegramWrapper tw)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MessageParserDecodedDelegate(PSIMSSBDataHandler), parser, tw);
                return;
            }

            // Source selection runs before the validity check, so a telegram whose first parameter
            // is unset can still switch the external-position source.
            CheckForXPOSToUse(tw);

            if (parser.ParamList[0].m_bSet == false)
            {
                return;
            }

            // is it the right transponder
            var tpdr = (int) parser.I64GetParam("TpdrCode");
            var leverArm = LeverArmCfg.GetSpecificLeverArm(LeverArms.LA_SUSBLTPDR, true);
            // Returns only when the lever arm marks a filter transponder and TpdrCode differs from
            // its number. The condition reduces to that because its second operand requires
            // IsSusblFilterTransponder, so with the filter flag off, fixes from every transponder
            // pass.
            if ((leverArm.SusblTransponderNumber != tpdr || !leverArm.IsSusblFilterTransponder) &&
                leverArm.IsSusblFilterTransponder)
                return;

            int hours = (int)parser.I64GetParam("Hours");
            int minutes = (int)parser.I64GetParam("Minutes");
            int seconds = (int)parser.DGetParam("Seconds") % 60;
            int ms = (int)(parser.DGetParam("Seconds") * 1000) % 1000;

            // X and Y are read as radians and converted to degrees. The UTM zone is chosen from
            // this position before the CRP correction and reused after it.
            double dLat = (parser.DGetParam("X")) * (RAD2DEG);
            double dLon = (parser.DGetParam("Y")) * (RAD2DEG);

            string utmZone = GeodesyLib.GeodesyLib.GetUTMZone(dLat, dLon);

            double dDepth;
            bool isDepthValid;

            // isDepthValid records whether the Depth parameter was set and is shown on the panel.
            dDepth = (parser.DGetParam("Depth", out isDepthValid));

            DateTime susblTov = LSTime.GetDTfromHrsMinsSecs(hours, minutes, seconds, ms);

            // With the TPDR time source, the time of validity is replaced by one decoded from the
            // wrapper's m_timeStamp bytes. Otherwise the telegram's own hours, minutes and seconds
            // are used.
            if (leverArm.SusblTimeOfValiditySource == TimeOfValiditySource.TPDR)
            {
                susblTov = LSTime.TimeObj.GetTeleTime((long)BitConverterExtension.ToExtUInt64(tw.m_timeStamp, tw.m_timeStamp, 6u, 0u));
            }

            // Moves the fix to the CRP using the time of validity, and the corrected latitude,
            // longitude and depth overwrite the inputs.
            INSStatisticsData.GetXposatCrp("USBL", dLat, dLon, dDepth, susblTov, out dLat, out dLon, out dDepth);

            double easting, northing;

            GeodesyLib.GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, dLat, dLon, out northing, out easting, utmZone);

            var ns = dLat < 0.0 ? "S" : "N";
            var ew = dLon < 0.0 ? "W" : "E";

            // ChartData keeps a previous and a new fix. On the first fix only the new slot is
            // filled. From the second fix on, the new fix moves to the previous slot and
            // m_SUSBLReady is set, so a segment between the two can be plotted.
            if (ChartData.m_OneSUSBL == true)
            {
                ChartData.m_SUSBLEast = ChartData.m_New_SUSBLEast;
                ChartData.m_SUSBLNorth = ChartData.m_New_SUSBLNorth;
                ChartData.SUSBL_UTC_TOV = ChartData.New_SUSBL_UTC_TOV;

                ChartData.m_SUSBLReady = true;
            }

            ChartData.m_New_SUSBLEast = easting;
            ChartData.m_New_SUSBLNorth = northing;
            ChartData.New_SUSBL_UTC_TOV = susblTov;
            ChartData.m_New_SUSBL_Data_Available = true;

            ChartData.m_OneSUSBL = true;
            // Records USBL as the latest aiding source.
            ChartData.m_AidingType = "USBL";

            // Post this data to the text panel on the UI
            m_extPos.Lat = dLat;
            // m_extPos is shared with XPOSDataHandler, and both handlers rewrite the same fields
            // before calling UpdateNavTextPanel.
            m_extPos.L = dLon;
            m_extPos.NorthSouth = ns;
            m_extPos.EastWest = ew;
            m_extPos.North = northing;
            m_extPos.East = easting;
            m_extPos.CalledFrom = "USBL";
            m_extPos.Depth = dDepth;
            m_extPos.DepthValid = isDepthValid;
            // Quality is the ExpectedAccuracy parameter, and its set flag is written straight into
            // m_bQualityValid through out.
            m_extPos.Quality = parser.DGetParam("ExpectedAccuracy", out m_extPos.m_bQualityValid);
            UpdateNavTextPanel(m_extPos);
            
            if (ChartData.m_SUSBLReady)
            {
                // Plots the new fix only once a previous fix exists.
                AddSUSBL_XYToChart(ChartData.m_New_SUSBLEast, ChartData.m_New_SUSBLNorth);
            }
        }

        /// <summary>
        /// Determines which source to use for the xpos data, the GPS or SUSBL or External.
        /// </summary>
        private void CheckForXPOSToUse(TelegramWrapper tw)
        {
            // If GPS is enabled and we're getting GPS data use it as the xposition source
            if(CheckMonitorEnabled("GPS") && tw.m_tuid.LeverArm == 0 && tw.m_tuid.MsgType == (byte)TelegramCfg.TelegramMsgs.GPS_POSITION_ONE_SECOND)
            {
                // Each branch selects one source and clears the others. Branches are tried in
                // order: GPS, then USBL, then ExternalPosition, each when its monitor is enabled
                // and the telegram matches; then the case with all four monitors disabled; then
                // LBL. A telegram matching no branch leaves the flags unchanged.
                ChartData.m_bUse_GPS_As_XPOS = true;
                ChartData.m_bUse_SUSBL_As_XPOS = false;
                ChartData.m_bUse_LBL_As_XPOS = false;
                ChartData.m_bUse_XPOS_As_XPOS = false;
            }
            else if(CheckMonitorEnabled("USBL") && 
                (tw.m_tuid.LeverArm == (byte)LeverArms.LS_SUSBLBEACON && tw.m_tuid.MsgType == (byte)TelegramCfg.TelegramMsgs.SUSBL_10M_DATA ||
                tw.m_tuid.LeverArm == 0 && tw.m_tuid.MsgType == (byte)TelegramCfg.TelegramMsgs.PSIMSSB_ANNOUNCE))
            {
                // USBL data matches either the SUSBL 10M telegram on the beacon lever arm or the
                // PSIMSSB announce telegram on lever arm 0.
                ChartData.m_bUse_SUSBL_As_XPOS = true;
                ChartData.m_bUse_GPS_As_XPOS = false;
                ChartData.m_bUse_LBL_As_XPOS = false;
                ChartData.m_bUse_XPOS_As_XPOS = false;
            }
            else if (CheckMonitorEnabled("ExternalPosition") && tw.m_tuid.LeverArm == 0 && tw.m_tuid.MsgType == (byte)TelegramCfg.TelegramMsgs.XPOS_1_SECOND)
            {
                ChartData.m_bUse_SUSBL_As_XPOS = false;
                ChartData.m_bUse_GPS_As_XPOS = false;
                ChartData.m_bUse_LBL_As_XPOS = false;
                ChartData.m_bUse_XPOS_As_XPOS = true;
            }
            else if(!CheckMonitorEnabled("USBL") && !CheckMonitorEnabled("GPS") && !CheckMonitorEnabled("LBL") && !CheckMonitorEnabled("ExternalPosition"))
            {
                // With no monitor enabled, the source follows the telegrams seen and the flags
                // persist between calls. SUSBL wins, XPOS is taken only while SUSBL is not
                // selected, and GPS only while neither is. Once a SUSBL telegram has set its flag,
                // later GPS and XPOS telegrams leave it selected.
                if (tw.m_tuid.LeverArm == (byte) LeverArms.LS_SUSBLBEACON &&
                    tw.m_tuid.MsgType == (byte) TelegramCfg.TelegramMsgs.SUSBL_10M_DATA ||
                    tw.m_tuid.LeverArm == 0 &&
                    tw.m_tuid.MsgType == (byte) TelegramCfg.TelegramMsgs.PSIMSSB_ANNOUNCE)
                {
                    ChartData.m_bUse_SUSBL_As_XPOS = true;
                    ChartData.m_bUse_GPS_As_XPOS = false;
                    ChartData.m_bUse_LBL_As_XPOS = false;
                    ChartData.m_bUse_XPOS_As_XPOS = false;
                }

                if (tw.m_tuid.LeverArm == 0 && tw.m_tuid.MsgType == (byte) TelegramCfg.TelegramMsgs.XPOS_1_SECOND &&
                    !ChartData.m_bUse_SUSBL_As_XPOS)
                {
                    // The SUSBL flag is already false whenever this runs, and the GPS step below
                    // likewise leaves the SUSBL and XPOS flags as they are.
                    ChartData.m_bUse_GPS_As_XPOS = false;
                    ChartData.m_bUse_LBL_As_XPOS = false;
                    ChartData.m_bUse_XPOS_As_XPOS = true;
                }

                if (tw.m_tuid.LeverArm == 0 &&
                    tw.m_tuid.MsgType == (byte) TelegramCfg.TelegramMsgs.GPS_POSITION_ONE_SECOND &&
                    !ChartData.m_bUse_SUSBL_As_XPOS && !ChartData.m_bUse_XPOS_As_XPOS)
                {
                    ChartData.m_bUse_GPS_As_XPOS = true;
                    ChartData.m_bUse_LBL_As_XPOS = false;
                }
            }
            else if (CheckMonitorEnabled("LBL"))
            {
                // Reached when LBL is enabled and no earlier branch matched, so any such telegram
                // selects LBL. With only GPS and LBL enabled, a PSIMSSB telegram selects LBL.
                ChartData.m_bUse_XPOS_As_XPOS = false;
                ChartData.m_bUse_SUSBL_As_XPOS = false;
                ChartData.m_bUse_GPS_As_XPOS = false;
                ChartData.m_bUse_LBL_As_XPOS = true;
            }
        }

        //-----------------------------------------------------------------------------
        //
        // Description
        //
        //    Intreprets a ExternalPosition data message.
        //
        // Inputs
        //
        // Returns    None
        //-----------------------------------------------------------------------------
        //
        private void XPOSDataHandler(TelegramParser parser, TelegramWrapper tw)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MessageParserDecodedDelegate(XPOSDataHandler), parser, tw);
                return;
            }

            // An unset first parameter ends processing before source selection, unlike in
            // PSIMSSBDataHandler.
            if (parser.ParamList[0].m_bSet == false)
            {
                return;
            }

            int hours = (int)parser.I64GetParam("Hours");
            int minutes = (int)parser.I64GetParam("Minutes");
            int seconds = (int)parser.DGetParam("Seconds") % 60;
            int ms = (int)(parser.DGetParam("Seconds") * 1000) % 1000;

            // GGAHelper turns the latitude and longitude text into degrees, with its flag marking
            // the latitude field. The NS and EW letters then set the sign, compared
            // case-insensitively.
            var dLat = INSStatisticsData.GGAHelper(parser.GetParam("Latitude"), true);
            var ns = parser.GetParam("NS");
            if (ns.ToUpper() == "S")
            {
                dLat = -dLat;
            }

            var dLon = INSStatisticsData.GGAHelper(parser.GetParam("Longitude"), false);
            var ew = parser.GetParam("EW");
            if (ew.ToUpper() == "W")
            {
                dLon = -dLon;
            }


            // The zone comes from the uncorrected position and is reused for the corrected one.
            var utmZone = GeodesyLib.GeodesyLib.GetUTMZone(dLat, dLon);

            CheckForXPOSToUse(tw);

            bool valid;
            // Depth and its set flag are read before the CRP correction. The correction then
            // replaces latitude, longitude and depth using the telegram time, milliseconds
            // included.
            var depth = parser.DGetParam("Depth", out valid);

            // correct the external position to CRP position
            INSStatisticsData.GetXposatCrp("ExternalPosition", dLat, dLon, depth,
                LSTime.GetDTfromHrsMinsSecs(hours, minutes, seconds, ms), out dLat, out dLon, out depth);

            double easting, northing;

            GeodesyLib.GeodesyLib.ConvertLLtoUTM(Ellipsoids.WGS84, dLat, dLon, out northing, out easting, utmZone);

            // Uses the same two-slot previous/new buffer as the SUSBL fixes.
            if (ChartData.m_OneXPOS == true)
            {
                ChartData.m_XPOSEast = ChartData.m_New_XPOSEast;
                ChartData.m_XPOSNorth = ChartData.m_New_XPOSNorth;
                ChartData.XPOS_UTC_TOV = ChartData.New_XPOS_UTC_TOV;

                ChartData.m_XPOSReady = true;
            }
           
            ChartData.m_New_XPOSEast = easting;
            ChartData.m_New_XPOSNorth = northing;
            // The chart time of validity is built with a millisecond field of 0, so it carries
            // whole seconds only, unlike the time passed to the CRP correction.
            ChartData.New_XPOS_UTC_TOV = LSTime.GetDTfromHrsMinsSecs(hours, minutes, seconds, 0);

            ChartData.m_OneXPOS = true;
            ChartData.m_New_XPOS_Data_Available = true;

            // Post this data to the text panel on the UI
            m_extPos.Lat = dLat;
            m_extPos.L = dLon;
            // ns and ew go to the panel as received, without upper-casing.
            m_extPos.NorthSouth = ns;
            m_extPos.EastWest = ew;
            m_extPos.North = northing;
            m_extPos.East = easting;
            m_extPos.CalledFrom = "ExternalPosition";
            m_extPos.Depth = depth;
            m_extPos.DepthValid = valid;
            // Quality comes from PosMajor, and its set flag fills m_bQualityValid.
            m_extPos.Quality = parser.DGetParam("PosMajor", out m_extPos.m_bQualityValid);
            UpdateNavTextPanel(m_extPos);

            if (ChartData.m_XPOSReady)
            {
                // Plots the new fix only once a previous fix exists.
                AddXPOS_XYToChart(ChartData.m_New_XPOSEast, ChartData.m_New_XPOSNorth);
            }
        }
    }
}
