/*
 * Builds printable and exportable reports for analysis results, calibrations and method settings
 * by filling a PrinterExporterBase with sections, column headers, text lines and images. Every
 * method is static and keeps no state of its own; all output goes through the printer object
 * passed in. Each section-building method adds a new PrinterExporterSection and then, in that
 * order, sets its section header, adds its column headers and adds its lines. PrintResults also
 * reads the channel data held by OfflineActiveResult.Instance. PrintCalibration calls
 * ExportCalibSummary to produce its summary block, so that summary section comes right after the
 * calibration result heading.
 */
using SyviRix;
using TALRARIO.Model;
using TALRARIO.Model.Calibration;
using TALRARIO.Model.Results;
using TALRARIO.View;
using FileDbHandler;
using CydaLor;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TALRARIO.Controller
{
    /// <summary>
    /// Stateless helper whose methods each append one or more report blocks to the printer they are
    /// given; the caller chooses which blocks to build and in what order.
    /// </summary>
    public static class PrintService
    {
        /// <summary>
        /// Adds a channel's results to the printer: the full peak graph as a portrait image, one
        /// landscape image per segmented peak with a caption, and the peak table as column headers
        /// and rows. Nothing is added when both peak data and peak graph are switched off, or when
        /// there is no graph, even if the segmented graph option is set.
        /// </summary>
        public static void PrintResults(int channelIndex, ControlChannelGraph channelGraph, PrintExportBase config, PrinterExporterBase printer)
        {
            // Returns early when neither peak data nor peak graph is wanted, so the segmented
            // graph option alone adds nothing.
            if (config.IncludePeakData == false && config.IncludePeakGraph == false) return;

            // Both the graph image and the table data come from channelGraph, so a null graph
            // leaves the printer untouched.
            if (channelGraph == null) return;

            if (config.IncludePeakGraph)
            {
                // The empty caption means the full graph is printed without a text line.
                ImageField channelGraphField = new ImageField(channelGraph.GetBitmap(), "", ImageOrientation.Portrait);
                printer.ImageFields.Add(channelGraphField);
            }

            // Segmented images depend on the raw channel data held by OfflineActiveResult.Instance
            // and on the peak list of the graph, so both must describe the same result.
            if (config.IncludeSegmentedGraph)
            {
                // The plotter is created only to render bitmaps and is closed as soon as
                // GetSegmentedPeakBitmaps has returned.
                SegmentedGraph segPlot = new SegmentedGraph();
                int totalChannels = OfflineActiveResult.Instance.RSTData.m_Result.ChannelsData.Count;
                // Defaults to entry 0, so when no ChannelIdx matches, the first channel's data is
                // used.
                int channelData = 0;

                // ChannelIdx is 1-based while channelIndex is 0-based: for channelIndex 2 the loop
                // looks for ChannelIdx 3. The loop runs to the end, so with duplicate matches the
                // last one wins.
                for (int itr = 0; itr < totalChannels; itr++)
                {
                    if (OfflineActiveResult.Instance.RSTData.m_Result.ChannelsData[itr].ChannelIdx == channelIndex + 1)
                        channelData = itr;
                }

                // Passing the peak list of the graph means the segments line up with the peaks in
                // its table, which the caption loop below relies on.
                var segBitmaps = segPlot.GetSegmentedPeakBitmaps(OfflineActiveResult.Instance.RSTData.m_Result.ChannelsData[channelData], channelGraph.PeakList);
                segPlot.Close();

                // Counts the bitmaps so each one can be paired with the table row of the same
                // index.
                int loop = 0;
                foreach (var bmp in segBitmaps)
                {
                    List<List<string>> dataContents;
                    List<StringAlignment> alignment;
                    List<string> dataHeaders;

                    // The type check is exact, so only an instance of Printer itself passes true
                    // for the last argument, which by the inline comment includes the peak header;
                    // subclasses of Printer and all other exporters pass false.
                    if (printer.GetType() == typeof(Printer))
                    {
                        // The table is fetched again for every bitmap with the same arguments, so
                        // each caption is built from the table as it stands at that moment.
                        channelGraph.GetTableData(config, out dataHeaders, out dataContents, out alignment, true); //Includes peak header in print settings                      
                    }
                    else
                    {
                        channelGraph.GetTableData(config, out dataHeaders, out dataContents, out alignment, false);
                    }

                    string peakHeight = string.Empty;

                    // A caption is built only while rows remain; later bitmaps get an empty
                    // caption. For a row {"P1","x","0.52","1.20"} and dataHeaders[2] "H2", the
                    // caption becomes a newline followed by "P1 - H2 0.52 - 1.20". Each row needs
                    // at least four cells and the header list at least three.
                    if (loop < dataContents.Count)
                        peakHeight = Environment.NewLine + dataContents[loop][0] + " - " + dataHeaders[2] + " " + dataContents[loop][2] + " - " + dataContents[loop][3];

                    // Segment images are added in landscape, unlike the portrait full graph, and
                    // come after it in ImageFields.
                    printer.ImageFields.Add(new ImageField(bmp, peakHeight, ImageOrientation.Landscape));

                    loop++;
                }
            }

            // The peak table is fetched with the same Printer-or-not rule as the segmented
            // captions, so the table and captions agree.
            if (config.IncludePeakData)
            {
                List<string> dataHeaders;
                List<List<string>> dataContents;
                List<StringAlignment> alignment;

                if (printer.GetType() == typeof(Printer))
                {
                    channelGraph.GetTableData(config, out dataHeaders, out dataContents, out alignment, true); //Includes peak header in print settings
                }
                else
                {
                    channelGraph.GetTableData(config, out dataHeaders, out dataContents, out alignment, false);
                }

                // Header i takes alignment i, so GetTableData must return an alignment list at
                // least as long as the header list.
                for (int itrHdr = 0; itrHdr < dataHeaders.Count; itrHdr++)
                {
                    printer.Headers.Add(new ColumnInfo(dataHeaders[itrHdr], alignment[itrHdr]));
                }

                // Rows are added as returned, in table order, with no check that each row's cell
                // count matches the header count.
                for (int itrLines = 0; itrLines < dataContents.Count; itrLines++)
                {
                    printer.Lines.Add(dataContents[itrLines]);
                }
            }

        }

        /// <summary>
        /// Adds a calibration summary section laid out as five columns: a label and value on the
        /// left, an empty spacer column, and a label and value on the right. Values that do not
        /// apply to the chosen curve fit stay as the localized N/A text.
        /// </summary>
        public static void ExportCalibSummary(PrinterExporterBase printer, CurveFitting curveFit, CalibAnaStatistics calibAnaStatistics)
        {
            printer.Sections.Add(new PrinterExporterSection());
            // The section title is set right after the section is added so it belongs to this
            // summary and not to a previous section.
            printer.SetSectionHeader(LocalizedStrings.GetLocalizedString("IDS_Print_Calibration_Summary"));

            string curveName = "";
            string slopeVal = LocalizedStrings.GetLocalizedString("IDS_NA");
            // R² is computed and shown for every fit type, with 8 decimals; 0.5 prints as
            // "0.50000000".
            string correlationValR2 = calibAnaStatistics.GetR2(curveFit).ToString("F8");
            string offsetVal = LocalizedStrings.GetLocalizedString("IDS_NA");
            string equationValA = LocalizedStrings.GetLocalizedString("IDS_NA");
            string equationValB = LocalizedStrings.GetLocalizedString("IDS_NA");
            string equationValC = LocalizedStrings.GetLocalizedString("IDS_NA");
            string equationValD = LocalizedStrings.GetLocalizedString("IDS_NA");

            // Only the coefficients of the selected fit are read. Linear fits fill slope and
            // offset; polynomial fits fill A to D with the highest power first. Any other
            // CurveFitting value leaves curveName empty and every value at N/A.
            switch (curveFit)
            {
                case CurveFitting.FirstOrder:
                    curveName = LocalizedStrings.GetLocalizedString("IDS_Print_Linear");
                    // Index 1 is used as the slope and index 0 as the offset. "E" prints
                    // scientific notation, so 0.00123 becomes "1.230000E-003".
                    slopeVal = calibAnaStatistics.LinearCoeffs[1].ToString("E");
                    offsetVal = calibAnaStatistics.LinearCoeffs[0].ToString("F8");
                    break;
                case CurveFitting.WeightedLinear:
                    curveName = LocalizedStrings.GetLocalizedString("IDS_Print_Weighted_Linear");
                    slopeVal = calibAnaStatistics.WeightedCoeffs[1].ToString("E");
                    offsetVal = calibAnaStatistics.WeightedCoeffs[0].ToString("F8");
                    break;
                case CurveFitting.SecondOrder:
                    curveName = LocalizedStrings.GetLocalizedString("IDS_Print_SecondOrder");
                    // For a second-order fit, A is the squared-term coefficient at index 2, B the
                    // linear term and C the constant; D stays N/A and its row is not printed.
                    equationValA = calibAnaStatistics.SecondOrderCoeffs[2].ToString("E");
                    equationValB = calibAnaStatistics.SecondOrderCoeffs[1].ToString("E");
                    equationValC = calibAnaStatistics.SecondOrderCoeffs[0].ToString("E");
                    break;
                case CurveFitting.ThirdOrder:
                    curveName = LocalizedStrings.GetLocalizedString("IDS_Print_ThirdOrder");
                    // Third-order coefficients are listed from index 3 down to index 0 so that A
                    // is always the highest power.
                    equationValA = calibAnaStatistics.ThirdOrderCoeffs[3].ToString("E");
                    equationValB = calibAnaStatistics.ThirdOrderCoeffs[2].ToString("E");
                    equationValC = calibAnaStatistics.ThirdOrderCoeffs[1].ToString("E");
                    equationValD = calibAnaStatistics.ThirdOrderCoeffs[0].ToString("E");
                    break;
            }

            //Add print column headers
            printer.Headers.Add(new ColumnInfo("", StringAlignment.Near));
            // The five headers have empty text, so only their alignments matter: labels near,
            // values far, and the spacer near.
            printer.Headers.Add(new ColumnInfo("", StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo("", StringAlignment.Near));
            printer.Headers.Add(new ColumnInfo("", StringAlignment.Near));
            printer.Headers.Add(new ColumnInfo("", StringAlignment.Far));

            //Add print values
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_CURVEFIT") + " =", curveName, "", LocalizedStrings.GetLocalizedString("IDS_RSE_PERCENTAGE") + " =", calibAnaStatistics.RSEPercentage });
            // Each AddLine passes exactly five cells to match the five columns; the third cell is
            // the empty spacer.
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_R") + " =", correlationValR2, "", LocalizedStrings.GetLocalizedString("IDS_A") + " =", equationValA });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_RF") + " =", slopeVal, "", LocalizedStrings.GetLocalizedString("IDS_B") + " =", equationValB});
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_OFFSET") + " =", offsetVal, "", LocalizedStrings.GetLocalizedString("IDS_C") + " =", equationValC});
            // The D row is only added for a third-order fit, since only that fit fills
            // equationValD; its left label and value are empty.
            if (curveFit == CurveFitting.ThirdOrder)
                printer.AddLine(new string[] { "", "", "", LocalizedStrings.GetLocalizedString("IDS_D") + " =", equationValD });
            // The last row shows the two average values from the statistics with 8 decimals and,
            // unlike the rows above, no " =" after its labels.
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_HLCAG"), calibAnaStatistics.HLC_Avg.ToString("F8"), "", LocalizedStrings.GetLocalizedString("IDS_LHCAG"), calibAnaStatistics.LHC_Avg.ToString("F8") });

        }


        /// <summary>
        /// Adds a calibration report for one channel: a result heading, the summary from
        /// ExportCalibSummary, then a details section with an optional calibration plot and an
        /// optional table with one row per standard. Nothing is added when both flags are false.
        /// </summary>
        public static void PrintCalibration(int channelIndex, RSTMethodChannel rstMethodChannel, CalibAna calibAna, Bitmap bmp, PrinterExporterBase printer, bool includeCalibData, bool includeCalibGraph)
        {
            if (includeCalibData == false && includeCalibGraph == false)
                return;

            // Whether peaks are measured by height or by area picks both the statistics and the
            // average and RSD columns used below.
            var measureBy = rstMethodChannel.MethodPeakSettings.MeasurePeak;
            var curveFit = rstMethodChannel.MethodCalibration.CurveFittingMethod;
            var calibUnit = rstMethodChannel.MethodCalibration.CalibrantUnits;
            var finalUnit = rstMethodChannel.MethodCalibration.FinalUnits;

            printer.Sections.Add(new PrinterExporterSection());
            // Channel numbers are shown 1-based, so channelIndex 0 prints as channel 1; the
            // trailing CRLF ends the heading line.
            string printerHeader = LocalizedStrings.GetLocalizedString("IDS_Calibration_Result") + (channelIndex + 1).ToString() + "\r\n";
            printer.SetSectionHeader(printerHeader);
            // Statistics are fetched for the same measurement mode the table uses, so the summary
            // and the details describe the same data.
            var statistics = calibAna.GetStatistics(measureBy);
            // ExportCalibSummary adds its own section, so the heading section above holds only its
            // title.
            ExportCalibSummary(printer, curveFit, statistics);

            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(LocalizedStrings.GetLocalizedString("IDS_Print_Calibration_Details"));
            // The plot bitmap is added only when the graph flag is set; it is not checked for null
            // here.
            if (includeCalibGraph)
            {
                ImageField calibPlotField = new ImageField(bmp, "");
                printer.ImageFields.Add(calibPlotField);

            }

            // The table has ten columns, and each row below adds exactly ten cells in the same
            // order as the headers.
            if (includeCalibData)
            {
                //create print header

                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_USERPREF_NM")));
                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_TYPE")));
                // Unit labels are built into the header text, for example "(mg/L)" when
                // CalibrantUnits is "mg/L".
                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Print_STDCONC") + "(" + calibUnit + ")", StringAlignment.Far));

                // The fourth column title follows the measurement mode so it matches the averages
                // printed in each row.
                if (measureBy == MeasurePeakBy.Height)
                    printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_HT"), StringAlignment.Far));
                else
                    printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_AREA"), StringAlignment.Far));

                string calcAvg = LocalizedStrings.GetLocalizedString("IDS_Print_CalcAvg") + "(" + finalUnit + ")";
                printer.Headers.Add(new ColumnInfo(calcAvg, StringAlignment.Far));
                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_PRINT_RSD"), StringAlignment.Far));
                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_RE_PERCENTAGE"), StringAlignment.Far));
                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_RE_TOL"), StringAlignment.Far));

                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_USERPREF_FLAGS")));
                printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_USERPREF_DT_TIME")));

                // One row per standard, in the order held in calibAna.Stds; an empty list leaves
                // only the header row.
                for (int itrStd = 0; itrStd < calibAna.Stds.Count; itrStd++)
                {
                    var std = calibAna.Stds[itrStd];

                    var lineContent = new List<string>();
                    lineContent.Add(std.StdName.ToString());
                    lineContent.Add(std.SampleType.ToString());
                    // Concentrations are printed with 4 decimals, so 1.5 becomes "1.5000".
                    lineContent.Add(std.AvgConcByHeight.ToString("F4"));

                    // The average and RSD are taken from the height or the area figures to match
                    // the chosen mode; both use 1 decimal.
                    if (measureBy == MeasurePeakBy.Height)
                    {
                        lineContent.Add(std.AvgHeight.ToString("F1"));
                        lineContent.Add(std.ConcInFinalUnit.ToString("F4"));
                        lineContent.Add(std.RSDByHeight.ToString("F1"));
                    }
                    else
                    {
                        lineContent.Add(std.AvgArea.ToString("F1"));
                        lineContent.Add(std.ConcInFinalUnit.ToString("F4"));
                        lineContent.Add(std.RSDByArea.ToString("F1"));
                    }

                    // Relative error, tolerance and flag are already strings and are added without
                    // formatting.
                    lineContent.Add(std.RelativeError);
                    lineContent.Add(std.RETolerance);
                    lineContent.Add(std.Flag);
                    // The time uses a month/day/year pattern with a 12-hour clock and an AM/PM
                    // designator.
                    lineContent.Add(std.AnalysisStartTime.ToString("MM/dd/yyyy h:mm:ss tt"));

                    printer.Lines.Add(lineContent);
                }
            }
        }

        /// <summary>
        /// Sets the report header text and, when the header is included, the footer, operator flag
        /// and method name of the printer. ReportInfo is always assigned, so with the header off it
        /// is set to an empty string.
        /// </summary>
        public static void PrintHeader(int channelIndex, PrintExportBase config, PrinterExporterBase printer, ActiveResultBase activeResult)
        {
            string printerReportInfo = "";

            var rstData = activeResult.RSTData;

            // Footer, IncludeOperator and SupportingInfo are only set inside this block, so with
            // the header off they keep whatever values they held before.
            if (config.IncludeHeader)
            {
                // Header versions above 110 take the instrument ID from the file; older versions
                // use the ID of the running application instead.
                if (rstData.m_RSTFileHeader.Version > 110)
                    printerReportInfo = LocalizedStrings.GetLocalizedString("IDS_PRINT_InstrumentID") + " " + rstData.m_RSTFileHeader.InstrumentID + "\r\n";
                else
                    printerReportInfo = LocalizedStrings.GetLocalizedString("IDS_PRINT_InstrumentID") + " " + App.InstrumentId.ToString() + "\r\n";

                printerReportInfo = printerReportInfo + LocalizedStrings.GetLocalizedString("IDS_RST_Operator_ID") + " " + activeResult.OperatorID + "\r\n";
                // The methodology line is added only for a channelIndex from 0 to 5 that also
                // exists in the method's channel list; a negative index skips it without error.
                if (channelIndex >= 0 && channelIndex < 6)
                {
                    if (channelIndex < rstData.m_Method.MethodChannels.Count)
                        printerReportInfo = printerReportInfo + LocalizedStrings.GetLocalizedString("IDS_PRINT_Methodology") + " " + rstData.m_Method.MethodChannels[channelIndex].CartridgeSettings.Methodology + "\r\n";
                }
                // File version, creation time and last-modified time are joined with CRLF; the
                // last one has no line break, which the next step adds.
                printerReportInfo = printerReportInfo + LocalizedStrings.GetLocalizedString("IDS_PRINT_FILE_VERSION") + " " + rstData.m_RSTFileHeader.Version.ToString() + "\r\n" +
                         LocalizedStrings.GetLocalizedString("IDS_TRAY_TXTBOX_CREATE_ON") + " " + rstData.m_RSTFileHeader.CreatedOn + "\r\n" +
                         LocalizedStrings.GetLocalizedString("IDS_TRAY_TXTBOX_LST_MOD_ON") + " " + rstData.m_RSTFileHeader.LastModifiedOn;

                printerReportInfo += "\r\n";
                // The export time is the current local time in the default format of the current
                // culture, so it differs between runs of the same file.
                printerReportInfo = printerReportInfo + LocalizedStrings.GetLocalizedString("IDS_PRINT_EXPORTED_ON") + " " + DateTime.Now.ToString();

                string footerText = activeResult.FullFilePath + "\r\n";
                printer.FooterText = footerText;
                printer.IncludeOperator = config.IncludeOperator;

                if (config.IncludeMethod)
                {
                    // A null method name becomes an empty string so SupportingInfo is never null
                    // when this line runs.
                    printer.SupportingInfo = rstData.m_Method.GetMethodName(channelIndex) ?? "";
                }


            }

            printer.ReportInfo = printerReportInfo;
        }

        /// <summary>
        /// Adds a pump configuration section with two unlabeled columns and three lines per
        /// chassis: the start speed, the end speed and a blank separator line.
        /// </summary>
        public static void PrintConfigPumps(PrinterExporterBase printer, RSTMethod mthData)
        {
            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(LocalizedStrings.GetLocalizedString("IDS_PRINT_Configuration"));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            // Chassis 0 is labeled as the primary; each later one is labeled as auxiliary with its
            // index, so index 2 prints that label followed by " 2:".
            for (int itr = 0; itr < mthData.MethodChassises.Count; itr++)
            {
                string rowData1 = itr == 0 ? LocalizedStrings.GetLocalizedString("IDS_PRINT_Primary") : LocalizedStrings.GetLocalizedString("IDS_PRINT_AUX") + " " + itr.ToString() + ":";
                string[] headerData = new string[] { rowData1, LocalizedStrings.GetLocalizedString("IDS_Start_AT") + mthData.MethodChassises[itr].AtStartPumpSpeed.ToString() + " %" };
                // Only the primary chassis shows the start and end pump times; these are formatted
                // with a HH:mm:ss pattern and marked with "(HH:MM:SS)".
                if (itr == 0)
                    headerData[1] += "," + LocalizedStrings.GetLocalizedString("IDS_PRINT_FOR_TIME") + " " + mthData.MethodChassises[itr].AtStartPumpTime.ToString("HH:mm:ss") + "  (HH:MM:SS)";
                printer.AddLine(headerData); 
                // A new array is built for the end-speed line with an empty first cell, so it sits
                // under the chassis label of the line above.
                headerData = new string[] { "", LocalizedStrings.GetLocalizedString("IDS_End_AT") + mthData.MethodChassises[itr].AtEndPumpSpeed.ToString() + " %" };
                if (itr == 0)
                    headerData[1] += ", " + LocalizedStrings.GetLocalizedString("IDS_PRINT_FOR_TIME") + mthData.MethodChassises[itr].RunPumpAtEndWaitingTime.ToString("HH:mm:ss") + "  (HH:MM:SS)";
                printer.AddLine(headerData);
                printer.AddLine(new string[] { "", "" });
            }
        }

        /// <summary>
        /// Adds a dilutor section as two-column label and value lines, one per dilutor setting,
        /// with fixed label text rather than localized strings.
        /// </summary>
        public static void PrintConfigDilutor(PrinterExporterBase printer, RSTMethod mthData)
        {
            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader("Configuration - Dilutor");
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            // The same two-element array is refilled before each AddLine; each label ends with
            // tabs and a colon.
            string[] headerData = new string[] { "Is Enabled\t\t: ", mthData.MethodAutoDilutor.IsEnabled.ToString() };
            printer.AddLine(headerData);
            headerData[0] = "SampleSyringe\t\t: ";
            // Syringe settings are cast to int, so their numeric values are printed rather than
            // names.
            headerData[1] = ((int)mthData.MethodAutoDilutor.SampleSyringe).ToString();
            printer.AddLine(headerData);
            headerData[0] = "DiluentSyringe\t\t: ";
            headerData[1] = ((int)mthData.MethodAutoDilutor.DiluentSyringe).ToString();
            printer.AddLine(headerData);
            headerData[0] = "DilVolume30ml\t\t: ";
            // Volume, speed and prime values below are printed with their default ToString output
            // and no unit text.
            headerData[1] = mthData.MethodAutoDilutor.DilVolume30ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DilVolume12ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DilVolume12ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DilVolume8ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DilVolume8ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DilVolume4ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DilVolume4ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DilVolume2ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DilVolume2ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "STOKVolume30ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.STOKVolume30ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "STOKVolume12ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.STOKVolume12ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "STOKVolume8ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.STOKVolume8ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "STOKVolume4ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.STOKVolume4ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "STOKVolume2ml\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.STOKVolume2ml.ToString();
            printer.AddLine(headerData);
            headerData[0] = "AspirateSpeed10000ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.AspirateSpeed10000ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "AspirateSpeed5000ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.AspirateSpeed5000ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "AspirateSpeed1000ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.AspirateSpeed1000ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "AspirateSpeed500ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.AspirateSpeed500ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "AspirateSpeed250ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.AspirateSpeed250ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DispenseSpeed10000ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DispenseSpeed10000ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DispenseSpeed5000ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DispenseSpeed5000ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DispenseSpeed1000ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DispenseSpeed1000ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DispenseSpeed500ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DispenseSpeed500ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DispenseSpeed250ul\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DispenseSpeed250ul.ToString();
            printer.AddLine(headerData);
            headerData[0] = "PrimeAtStart\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.PrimeAtStart.ToString();
            printer.AddLine(headerData);
            headerData[0] = "DilutionAbortCleanupTime\t\t: ";
            headerData[1] = mthData.MethodAutoDilutor.DilutionAbortCleanupTime.ToString();
            printer.AddLine(headerData);
        }

        /// <summary>
        /// Adds a channel configuration table of eight columns with one line per method channel,
        /// each supplying eight cells in header order.
        /// </summary>
        public static void PrintConfigChannels(PrinterExporterBase printer, RSTMethod mthData)
        {
            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(LocalizedStrings.GetLocalizedString("IDS_PRINT_Configuration_Channel"));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Enable"), StringAlignment.Center));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Channel"), StringAlignment.Center));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Method")));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Mode")));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Load_Time"), StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Cycle_Time"), StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Heater"), StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_UV"), StringAlignment.Center));
            // Channel numbers are printed 1-based from the loop index, not from a field of the
            // channel.
            for (int itr = 0; itr < mthData.MethodChannels.Count; itr++)
            {
                var chanData = mthData.MethodChannels[itr];
                // The mode cell shows "FIA" when the valve is enabled and "SFA" otherwise; the
                // enable flag prints as "Y" or "N" and the UV lamp as localized on or off text.
                printer.AddLine(new string[] { chanData.Enabled ? "Y" : "N", (itr + 1).ToString(), chanData.MethodName,
                    chanData.ValveSettings.IsValveEnabled ? "FIA" : "SFA",
                    chanData.ValveSettings.LoadTime.ToString(), chanData.CartridgeSettings.CycleDuration.ToString(),
                    chanData.HeaterSettings.HeaterSetPoint.ToString(),
                    chanData.UVLampSettings.IsUVLampEnable ? LocalizedStrings.GetLocalizedString("IDS_PRINT_ON") : LocalizedStrings.GetLocalizedString("IDS_PRINT_OFF")});
            }
        }

        /// <summary>
        /// Adds a detector configuration table of eight columns with one line per method channel,
        /// in the same channel order and numbering as the channel table.
        /// </summary>
        public static void PrintConfigDetectors(PrinterExporterBase printer, RSTMethod mthData)
        {
            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(LocalizedStrings.GetLocalizedString("IDS_PRINT_Configuration_Detectors"));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Enable"), StringAlignment.Center));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Channel"), StringAlignment.Center));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Mode")));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Detector_Polarity")));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Detector_Sample"), StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Detector_Reference"), StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Detector_Source"), StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_Detector_Applied"), StringAlignment.Far));

            for (int itr = 0; itr < mthData.MethodChannels.Count; itr++)
            {
                var chanData = mthData.MethodChannels[itr];
                // Enum-valued settings go through Enums.ToString, while source intensity and cell
                // potential use their plain ToString.
                printer.AddLine(new string[] { chanData.Enabled ? "Y" : "N", (itr + 1).ToString(), Enums.ToString(chanData.DetectorType),
                Enums.ToString(chanData.SignalPolarity),
                Enums.ToString(chanData.DetectorSettings.SampleGain), Enums.ToString(chanData.DetectorSettings.ReferenceGain),
                chanData.DetectorSettings.SourceIntensity.ToString(), chanData.DetectorSettings.CellPotential.ToString() });
            }
        }

        /// <summary>
        /// Adds a sampler configuration section with four unlabeled columns; indentation comes from
        /// leading empty cells, so group titles sit in column 1 and their items start in column 2.
        /// </summary>
        public static void PrintConfigSampler(PrinterExporterBase printer, MethodPrimary mthPrimary)
        {
            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(LocalizedStrings.GetLocalizedString("IDS_PRINT_Configuration _ Sampler"));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));

            // Group title lines pass a single cell and leave the other columns unfilled.
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_Select_Sampler") });
            // Each sampler type is marked "Y" only when SamplerType equals it, so at most one of
            // the four is "Y"; any other value marks all four "N".
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_3090_One_Try"), (mthPrimary.SamplerType == SamplerTypes.SamplerTypeOneTry ? "Y" : "N") });
            printer.AddLine(new string[] { "", Enums.ToString(mthPrimary.StandardPosition3090) });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_3180_Two_Try"), (mthPrimary.SamplerType == SamplerTypes.SamplerTypeTwoTry ? "Y" : "N") });
            printer.AddLine(new string[] { "", Enums.ToString(mthPrimary.StandardPosition3180) });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_3360_Four_Try"), (mthPrimary.SamplerType == SamplerTypes.SamplerTypeFourTry ? "Y" : "N") });
            printer.AddLine(new string[] { "", Enums.ToString(mthPrimary.StandardPosition3360) });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_3360_Plus_Four_Try"), (mthPrimary.SamplerType == SamplerTypes.SamplerTypeOneOfFour ? "Y" : "N") });
            printer.AddLine(new string[] { "", Enums.ToString(mthPrimary.StandardPosition3360Plus) });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_Try_Type") });
            // One line per entry of TraySamplerOption, labeled with a 1-based tray number.
            for (int itr = 0; itr < mthPrimary.TraySamplerOption.Length; itr++)
            {
                printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_PRINT_Tray") + (itr + 1).ToString() + ":", Enums.ToString(mthPrimary.TraySamplerOption[itr]) });
            }
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_Pos_At_End") });
            // An exception while writing the end-position lines is logged with its message and the
            // rest of the section is still printed.
            try
            {
                // FIA and SFA each print both mode lines with opposite True/False values plus the
                // rinse pump line; any other PumpMode adds no lines under this title.
                switch (mthPrimary.PumpMode)
                {
                    case NeedlePosAtTheEndOfSequence.FIA:
                        printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_Fia_Mode"), "True" });
                        printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_SFA_Mode"), "False" });
                        printer.AddLine(new string[] { "", "", LocalizedStrings.GetLocalizedString("IDS_TurnRinsePump_Off"), mthPrimary.TurnRinsePumpOff.ToString() });
                        break;
                    case NeedlePosAtTheEndOfSequence.SFA:
                        printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_Fia_Mode"), "False" });
                        printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_SFA_Mode"), "True" });
                        printer.AddLine(new string[] { "", "", LocalizedStrings.GetLocalizedString("IDS_TurnRinsePump_Off"), mthPrimary.TurnRinsePumpOff.ToString() });
                        break;
                }
            }
            catch (Exception exp)
            {
                DebugLog.Add("Error: " + exp.Message);
            }

            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_Needle_Rinsing") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_During_Rinsing") + mthPrimary.PeckProbeDuringRinsing.ToString() });

            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_PRINT_CUPS") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_Cup_Type"), LocalizedStrings.GetLocalizedString("IDS_DesCription"), LocalizedStrings.GetLocalizedString("IDS_Image_Depth") });
            // One line per configured cup type, labeled with a 1-based type number, followed by
            // its needle depth.
            for (int itr = 0; itr < mthPrimary.CupTypesnDepthsConfigs.Length; itr++)
            {
                printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_PRINT_Type") + (itr + 1).ToString(), Enums.ToString(mthPrimary.CupTypesnDepthsConfigs[itr].CupTypesnDepth), mthPrimary.CupTypesnDepthsConfigs[itr].NeedleDepth.ToString() });
            }
            // The default cup type line starts in column 1, unlike the indented cup lines above
            // it.
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_Image_Default_cup_type"), Enums.ToString(mthPrimary.CupType) });
        }

        /// <summary>
        /// Adds a quality-control table section for a method, followed by a second two-column
        /// section with calibration, curve fitting and unit settings as label and value lines.
        /// </summary>
        public static void PrintCalibrationTable(PrinterExporterBase printer, ACA3700MethodData mthData)
        {
            var channelIndex = mthData.ChannelIndex;

            string calibTableStr = LocalizedStrings.GetLocalizedString("IDS_PRINT_METHOD_CALIB_TABLE");
            // A channel tag such as " [ <Channel>3 <name> ]" is added for ChannelIndex 2; a
            // negative ChannelIndex leaves the plain title.
            if (channelIndex >= 0)
            {
                string chnlStr = LocalizedStrings.GetLocalizedString("IDS_Channel");
                calibTableStr = calibTableStr + " [ " + chnlStr + (channelIndex + 1).ToString() + " " + mthData.MethodName + " ]";
            }

            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(calibTableStr);
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_CHKBOX"), StringAlignment.Center));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_PRINT_Type"), StringAlignment.Center));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_CONC") + " (" + mthData.MethodCalibration.CalibrantUnits + ")", StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_QCTOL"), StringAlignment.Far));
            printer.Headers.Add(new ColumnInfo(LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_QCACT"), StringAlignment.Near));

            // One line per QC row with five cells matching the five headers; the included flag
            // prints as "Y" or "N".
            for (int itr = 0; itr < mthData.MethodQualityControl.QCRows.Count; itr++)
            {
                var qcRow = mthData.MethodQualityControl.QCRows[itr];
                printer.AddLine(new string[] { (qcRow.Included ? "Y" : "N"), Enums.ToString(qcRow.SampleType), qcRow.TargetConcentration.ToString(), qcRow.Tollerence.ToString(), Enums.ToString(qcRow.Action) });
            }

            // The second section gets no section header of its own and uses two unlabeled columns.
            printer.Sections.Add(new PrinterExporterSection());

            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));

            // A single empty cell makes a blank spacer line between groups.
            printer.AddLine(new string[] { "" });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_RECALL_CALIB_RUN_SEQ"), mthData.MethodCalibration.RecallLatestCalibration ? "Yes" : "No" });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_RSE_TOL") + ":", mthData.MethodQualityControl.RSETolValue.ToString() });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_CALIB_TABLE_MDL") + ":", mthData.MethodQualityControl.EnableMDL ? "Yes" : "No" });

            // The MDL value line appears only when MDL is enabled, so the number of lines depends
            // on that setting.
            if (mthData.MethodQualityControl.EnableMDL)
                printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_CALIB_TABLE_MDL_VALUE"), mthData.MethodQualityControl.MDLValue.ToString() });

            printer.AddLine(new string[] { "" });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_CURVE_FITTING") });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_FITTING_METHOD") + ": ", Enums.ToString(mthData.MethodCalibration.CurveFittingMethod) });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_CURVE_LOGARITHM") + ": ", mthData.MethodCalibration.CurveFittingLogrithmic ? "Yes" : "No" });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_CURVE_INCL_ORG") + ": ", mthData.MethodCalibration.IncludeOriginCalibrationPoint ? "Yes" : "No" });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_CURVE_EXCL_OUT") + ": ", mthData.MethodCalibration.ExcludeOutliersCalculations ? "Yes" : "No" });

            printer.AddLine(new string[] { "" });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_COMPUTED_VCHNL") });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_COMPUTED_CALIB_UNITS_LBL") + ": ", mthData.MethodCalibration.CalibrantUnits });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_COMPUTED_FINAL_UNITS_LBL") + ": ", mthData.MethodCalibration.FinalUnits });
            // The conversion factor is printed with its default ToString output, beneath the
            // calibrant and final unit labels.
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_COMPUTED_CONV_FAC_LBL") + ": ", mthData.MethodCalibration.ConversionFactor.ToString() });
        }

        /// <summary>
        /// Adds a peak marking section with five unlabeled columns, split into measurement,
        /// smoothing and peak detection groups, with settings indented by one or two leading empty
        /// cells.
        /// </summary>
        public static void PrintSignalPeakMarking(PrinterExporterBase printer, RSTMethodPeakSettings signalPeakMarking)
        {
            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(LocalizedStrings.GetLocalizedString("IDS_PRINT_PEAK_MARKING"));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));

            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_UCS_PEAK_MEASURE") });
            // The measurement mode is printed with its plain ToString, not through Enums.ToString.
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_MEASURE_PEAK_BY"), signalPeakMarking.MeasurePeak.ToString() });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_BASELINE_VALUE_PEAK_MARKING"), signalPeakMarking.BaselineValue.ToString() });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_APPLY_CARRYOVER_SMPL"), signalPeakMarking.CarryOverCorrectionToAllSamples ? "Y" : "N" });

            printer.AddLine(new string[] {LocalizedStrings.GetLocalizedString("IDS_UCS_SMOOTHING") });
            // Each smoothing option is marked "Y" only when the Smoothing value equals it, so at
            // most one of the three shows "Y".
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_NONE"), signalPeakMarking.Smoothing == Smoothing.None ? "Y" : "N" });
            // The smoothing lines carry five cells: indent, option, Y/N flag, a points label and
            // the point count.
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_MOVE_AVG"), signalPeakMarking.Smoothing == Smoothing.MovingAverage ? "Y" : "N", LocalizedStrings.GetLocalizedString("IDS_UCS_POINTS"), signalPeakMarking.MovingAverageSmoothingPoints.ToString() });
            // This line reads the same point-count field as the moving average line above.
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_SAVITSKY_GOLEY"), signalPeakMarking.Smoothing == Smoothing.SavitskyGolay ? "Y" : "N", LocalizedStrings.GetLocalizedString("IDS_UCS_POINTS"), signalPeakMarking.MovingAverageSmoothingPoints.ToString() });
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_UCS_SYNC_PEAK_MARK") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_REC_PEAK_RISE_BY_RISE"), signalPeakMarking.RiseSlopCountPerSec.ToString() });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_PRINT_TOTAL_COUNT"), signalPeakMarking.RiseDuration.ToString() });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_PRINT_IGNORE_TIME"), signalPeakMarking.IgnoreSYNCPeaksForTime.ToString() });
            // Sub-settings under return to baseline and the following option are indented by two
            // cells, so they sit under the option they belong to.
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_RET_TO_BASE"), signalPeakMarking.EnableReturnToBaseline ? "Y" : "N" });
            printer.AddLine(new string[] { "", "", LocalizedStrings.GetLocalizedString("IDS_UCS_RET_TO_BASE_PERCENT"), signalPeakMarking.ReturnToBaselinePCT.ToString() });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_UCS_USE_DIV"), signalPeakMarking.EnableD1V ? "Y" : "N" });
            printer.AddLine(new string[] { "", "", LocalizedStrings.GetLocalizedString("IDS_UCS_MIN_RET_BASE"), signalPeakMarking.MinimumReturnToBaseline.ToString() });
            printer.AddLine(new string[] { "", "", LocalizedStrings.GetLocalizedString("IDS_UCS_MIN_PEAK_HEIGHT"), signalPeakMarking.MinimumPeakHeight.ToString() });
            printer.AddLine(new string[] { "", "", LocalizedStrings.GetLocalizedString("IDS_UCS_MIN_PEAK_WIDTH"), signalPeakMarking.MinimumPeakWidth.ToString() });
            printer.AddLine(new string[] { "", "", LocalizedStrings.GetLocalizedString("IDS_UCS_CUTOFF_COUNTER_END_OF_PEAK"), signalPeakMarking.CutoffCounterForEndOfPeak.ToString() });
        }

        /// <summary>
        /// Adds a method configuration section of four unlabeled columns with analysis, heater, UV
        /// and detector groups, each opened by a title line and separated by blank four-cell lines.
        /// </summary>
        public static void PrintMethodConfig(PrinterExporterBase printer, ACA3700MethodData mthData)
        {
            var channelIndex = mthData.ChannelIndex;

            string methodConfigStr = LocalizedStrings.GetLocalizedString("IDS_PRINT_Method_Configuration");
            // As in the calibration table, the channel tag and method name are appended only for a
            // ChannelIndex of 0 or more, with the channel shown 1-based.
            if (channelIndex >= 0)
            {
                methodConfigStr = methodConfigStr + " [" + LocalizedStrings.GetLocalizedString("IDS_Channel") + (channelIndex + 1).ToString() + " " + mthData.MethodName + " ]";
            }
            printer.Sections.Add(new PrinterExporterSection());
            printer.SetSectionHeader(methodConfigStr);
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));
            printer.Headers.Add(new ColumnInfo(""));

            // Group titles are padded with empty cells to the four columns, while setting lines
            // may pass three or four cells.
            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_ANALYSIS"), "", "", "" });
            // The mode prints "FIA" when the valve is enabled and "SFA" otherwise, the same rule
            // as the channel table.
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_MODE"), (mthData.ValveSettings.IsValveEnabled ? "FIA" : "SFA") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_LOAD"), mthData.ValveSettings.LoadTime.ToString(), LocalizedStrings.GetLocalizedString("IDS_SECONDS") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_CYCLE"), mthData.CartridgeSettings.CycleDuration.ToString(), LocalizedStrings.GetLocalizedString("IDS_SECONDS") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_METHODOLOGY"), mthData.CartridgeSettings.Methodology });
            printer.AddLine(new string[] { "", "", "", "" });

            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_HEATER"), "", "", "" });
            // Yes/No values on these lines are fixed English text, not localized strings.
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_Enable") + ": ", (mthData.HeaterSettings.IsHeaterEnable ? "Yes" : "No") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_PRINT_Temperture") + ": ", mthData.HeaterSettings.HeaterSetPoint.ToString(), LocalizedStrings.GetLocalizedString("IDS_DEGREES") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_TURN"), (mthData.HeaterSettings.TurnOFFHeaterAfterRun ? "Yes" : "No"), LocalizedStrings.GetLocalizedString("IDS_SECONDS") });
            printer.AddLine(new string[] { "", "", "", "" });

            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_UV"), "", "", "" });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_Enable") + ": ", (mthData.UVLampSettings.IsUVLampEnable ? "Yes" : "No") });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_PRINT_TRURN_OFF_LAMP"), (mthData.UVLampSettings.IsUVLampOffAtEnd ? "Yes" : "No"), LocalizedStrings.GetLocalizedString("IDS_SECONDS") });
            printer.AddLine(new string[] { "", "", "", "" });

            printer.AddLine(new string[] { LocalizedStrings.GetLocalizedString("IDS_DETECTOR"), "", "", "" });
            // Detector type and signal polarity are printed through Enums.ToString as in the
            // detector table, and this last group has no blank line after it.
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_MODE") , Enums.ToString(mthData.DetectorType) });
            printer.AddLine(new string[] { "", LocalizedStrings.GetLocalizedString("IDS_POLARITY"), Enums.ToString(mthData.SignalPolarity) });


        }

    }
}
