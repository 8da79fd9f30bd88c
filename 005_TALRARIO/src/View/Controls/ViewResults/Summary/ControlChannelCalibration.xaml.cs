/*
 * Shows one channel's calibration results: a grid of calibration standards, labels with the fit
 * statistics, and a plot of every replicate point with the fitted curve drawn over it. Assigning
 * Method copies the peak mode, curve fit, conversion factor and units from the method, then
 * retitles the plot axes and the unit-bearing columns. Assigning ChannelCalibrationAna copies the
 * analysis into a display copy and fills each standard's converted concentration, relative error
 * and flag. It also computes an RSE figure and sets up the coefficient labels for the chosen fit.
 * UpdateValue then binds the grid and DataContext to that display copy and redraws the plot.
 * Method must be set before the analysis, because SetDataSource reads tolerances from it and its
 * catch block silently drops any failure.
 */
using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Model.Calibration;
using FileDbHandler;
using NorleZa;
using CydaLor;
using GalmeTro;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static TALRARIO.View.UserPreference;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    public partial class ControlChannelCalibration : UserControl, IPrintable
    {
        #region Variables

        /// <summary>
        /// Used here only as the channel number handed to the print service.
        /// </summary>
        private int m_channelIndex;

        /// <summary>
        /// Setting this through the Method property also pulls the peak mode, fit, factor and units
        /// out of it.
        /// </summary>
        private RSTReader.RSTMethodChannel m_method;

        /// <summary>
        /// Chooses between height and area everywhere: the response values, concentrations, visible
        /// columns and plotted points.
        /// </summary>
        private RSTReader.MeasurePeakBy m_measurePeakBy;

        /// <summary>
        /// Chooses the label layout in SetDataSource and the curve shape in PlotCalibrationGraph.
        /// </summary>
        private RSTReader.CurveFitting m_currentCurveFitting;

        /// <summary>
        /// The analysis as it was handed in; SetDataSource copies it into m_calibAnaForDisplay and
        /// works only on that copy's standards.
        /// </summary>
        private CalibAna m_chCalibrationAna;

        /// <summary>
        /// Created once and refilled in place by CopyFrom, so it is non-null unless the
        /// CalibAnaForDisplay setter replaces it with null.
        /// </summary>
        private CalibAna m_calibAnaForDisplay = new CalibAna();

        /// <summary>
        /// These defaults and a factor of 1 apply until a method is assigned.
        /// </summary>
        private string finalUnit = "PPB";
        private string calibrantlUnit= "PPB";
        private double m_dConversionFactor = 1;

        #endregion

        #region Properties
        /// <summary>
        /// The setter's OnMethodChanged call overwrites MeasurePeakBy, CurrentCurveFitting,
        /// ConversionFactor and both units.
        /// </summary>
        public RSTReader.RSTMethodChannel Method
        {
            get
            {
                return m_method;
            }
            set
            {
                m_method = value;
                OnMethodChanged();
            }
        }

        public int ChannelIndex
        {
            get
            {
                return m_channelIndex;
            }
            set
            {
                m_channelIndex = value;
            }
        }

        public RSTReader.MeasurePeakBy MeasurePeakBy
        {
            get
            {
                return m_measurePeakBy;
            }
            set
            {
                m_measurePeakBy = value;
            }
        }
        
        /// <summary>
        /// Each assignment recomputes the displayed results, and a null assignment clears the
        /// controls.
        /// </summary>
        public CalibAna ChannelCalibrationAna
        {
            get
            {
                return m_chCalibrationAna;
            }
            set
            {
                m_chCalibrationAna = value;

                SetDataSource();
            }
        }

        public CalibAna CalibAnaForDisplay
        { 
            get
            {
                return m_calibAnaForDisplay;
            }
            set
            {
                m_calibAnaForDisplay = value; 
            }
        }

        /// <summary>
        /// The setter reapplies the unit text to the plot axes and the column headers.
        /// </summary>
        public string FinalUnit
        {
            get
            {
                return this.finalUnit;
            }
            set
            {
                this.finalUnit = value;
                OnFinalUnit();
            }
        }
        public string CalibrantlUnit
        {
            get
            {
                return this.calibrantlUnit;
            }
            set
            {
                this.calibrantlUnit = value;
            }
        }        
        /// <summary>
        /// Multiplies both the curve-derived and the measured concentrations, so relative errors
        /// compare values in the same unit.
        /// </summary>
        public double ConversionFactor
        {
            get
            {
                return this.m_dConversionFactor;
            }
            set
            {
                this.m_dConversionFactor = value;
            }
        }
        public RSTReader.CurveFitting CurrentCurveFitting
        {
            get
            {
                return m_currentCurveFitting;
            }
            set
            {
                m_currentCurveFitting = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns statistics for the current peak mode from the display copy, not from the source
        /// analysis.
        /// </summary>
        public CalibAnaStatistics GetStatistics()
        {
            if (m_calibAnaForDisplay == null)
            {
                return null;
            }
            return m_calibAnaForDisplay.GetStatistics(m_measurePeakBy);
        }

        #region Data Source
        /// <summary>
        /// Recomputes per-standard results and the summary labels; it does not rebind the grid or
        /// replot, which is left to UpdateValue.
        /// </summary>
        private void SetDataSource()
        {
            try
            {
                // A null analysis blanks the labels, grid and plot instead of leaving the previous
                // channel's values on screen.
                if (m_chCalibrationAna == null)
                {
                    ClearControls();
                    return;
                }

                // All later writes, such as ConcInFinalUnit, RelativeError and Flag, land on this
                // copy.
                m_calibAnaForDisplay.CopyFrom(m_chCalibrationAna);
                CalibAnaStatistics stats = GetStatistics();
                if (stats != null)
                {
                    double sumOfRE2 = 0.0;
                    int validPoints = 0;
                    for (int i = 0; i < m_calibAnaForDisplay.Stds.Count; i++)
                    {
                        CalibAnaStandard std = m_calibAnaForDisplay.Stds[i];
                        bool byHeight = (MeasurePeakBy == RSTReader.MeasurePeakBy.Height);
                        // Peak mode picks the response and the matching average concentration, for
                        // example AvgHeight with AvgConcByHeight.
                        double response = byHeight ? std.AvgHeight : std.AvgArea;
                        double measuredConc = byHeight ? std.AvgConcByHeight : std.AvgConcByArea;
                        // Inverts the fitted curve at the standard's response and scales the
                        // result, so a factor of 1000 and a curve concentration of 0.5 give 500.
                        std.ConcInFinalUnit = ConversionFactor * CalibrationHandlerBase.GetConc(stats, response, m_currentCurveFitting, measuredConc);

                        string flag = string.Empty;
                        // Each standard's tolerance comes from the quality-control row for its
                        // sample type.
                        double tolerance = Method.GetQualityControlRow(std.SampleType).Tollerence;
                        // Relative error compares the converted concentration with the average
                        // concentration for the current peak mode, scaled into the same unit.
                        // A result of NaN means that average was zero, and that standard is
                        // skipped.
                        double relativeError = CalculateRE(std.ConcInFinalUnit, ConversionFactor * measuredConc, tolerance, out flag);
                        // A NaN result leaves that standard's previous RelativeError, tolerance
                        // and flag untouched and keeps it out of the RSE sums.
                        if (!double.IsNaN(relativeError))
                        {
                            // The stored text is a percentage with four decimals, so 0.0123
                            // becomes "1.2300", while the squared sum below uses the raw fraction.
                            std.RelativeError = (relativeError * 100.0).ToString("F4", CultureInfo.CurrentCulture);
                            std.RETolerance = tolerance.ToString("F1");
                            std.Flag = flag;
                            sumOfRE2 += Math.Pow(relativeError, 2);
                            validPoints++;
                        }
                    }

                    string rseFlag = string.Empty;
                    // An empty string comes back when there are no more valid points than the fit
                    // has parameters, and then no flag is set.
                    lblRSE.Text = GetRSE(sumOfRE2, validPoints, out rseFlag);
                    // A failing RSE is drawn red and semi-bold, and the flag text is also appended
                    // in parentheses to the statistics' RSEPercentage.
                    if (!string.IsNullOrEmpty(rseFlag))
                    {
                        lblRSE.Foreground = System.Windows.Media.Brushes.Red;
                        lblRSE.FontWeight = FontWeights.SemiBold;
                        stats.RSEPercentage = lblRSE.Text + " (" + rseFlag + ")";
                    }
                    else
                    {
                        lblRSE.Foreground = System.Windows.Media.Brushes.Black;
                        lblRSE.FontWeight = FontWeights.Normal;
                        stats.RSEPercentage = lblRSE.Text;
                    }
                }

                // The R² value depends on the fit type; RF, offset and both averages are written
                // for every fit and then overwritten below where a fit needs other text.
                lblR2.Text = stats.GetR2(m_currentCurveFitting).ToString("F8", CultureInfo.CurrentCulture);
                lblRF.Text = stats.RF.ToString("E", CultureInfo.CurrentCulture) + " (" + FinalUnit + LocalizedStrings.GetLocalizedString("IDS_NA") + ")";
                lblOffset.Text = stats.Offset.ToString("F8", CultureInfo.CurrentCulture) + " (" + FinalUnit + ")";
                lblHLCAVG.Text = stats.HLC_Avg.ToString("F8", CultureInfo.CurrentCulture);
                lblLHCAVG.Text = stats.LHC_Avg.ToString("F8", CultureInfo.CurrentCulture);

                // Hides every optional coefficient label and separator first, so each branch below
                // only re-shows what it uses and no stale column survives a change of fit.
                labelABSeparator.Visibility = Visibility.Collapsed;
                labelBCSeparator.Visibility = Visibility.Collapsed;
                labelCDSeparator.Visibility = Visibility.Collapsed;
                labelDSeparator.Visibility = Visibility.Collapsed;
                lblB.Visibility = lblC.Visibility = lblD.Visibility = Visibility.Collapsed;
                LableB.Visibility = LableC.Visibility = LableD.Visibility = Visibility.Collapsed;

                // A linear fit shows one equation line spread over 8 grid columns; coefficient
                // index 1 is the slope and index 0 the intercept.
                if (m_currentCurveFitting == RSTReader.CurveFitting.FirstOrder)
                {
                    lblCurveFit.Text = LocalizedStrings.GetLocalizedString("IDS_Print_Linear");
                    lblRF.Text = stats.RF.ToString("E", CultureInfo.CurrentCulture) + " (" + FinalUnit + ")/cnts";
                    LabelA.Text = "Ht";
                    Grid.SetColumnSpan(lblA, 8);
                    lblA.Text = FormatStraightLineEquation(stats.LinearCoeffs[1], stats.LinearCoeffs[0]);

                    LableRF.Visibility = Visibility.Visible;
                    LableOFFSet.Visibility = lblOffset.Visibility = Visibility.Visible;
                    labelRFSeparator.Visibility = Visibility.Visible;
                    Grid.SetColumnSpan(lblRF, 1);
                }
                else if (m_currentCurveFitting == RSTReader.CurveFitting.SecondOrder)
                {
                    // Coefficient arrays hold the constant term at index 0, so index 2 is a, the
                    // x² term, shown in lblA.
                    lblB.Visibility = lblC.Visibility = Visibility.Visible;
                    LableB.Visibility = LableC.Visibility = Visibility.Visible;
                    labelABSeparator.Visibility = Visibility.Visible;
                    labelBCSeparator.Visibility = Visibility.Visible;
                    LabelA.Text = "a:";
                    Grid.SetColumnSpan(lblA, 1);

                    lblCurveFit.Text = LocalizedStrings.GetLocalizedString("IDS_STRING_2ND_ORDER");
                    lblA.Text = stats.SecondOrderCoeffs[2].ToString("E", CultureInfo.CurrentCulture);
                    lblB.Text = stats.SecondOrderCoeffs[1].ToString("E", CultureInfo.CurrentCulture);
                    lblC.Text = stats.SecondOrderCoeffs[0].ToString("E", CultureInfo.CurrentCulture);
                    lblOffset.Text = LocalizedStrings.GetLocalizedString("IDS_NA");

                    LableRF.Visibility = Visibility.Collapsed;
                    LableOFFSet.Visibility = lblOffset.Visibility = Visibility.Collapsed;
                    labelRFSeparator.Visibility = Visibility.Collapsed;
                    // With no RF or offset to show, lblRF is widened to 4 columns and reused for
                    // the equation form.
                    Grid.SetColumnSpan(lblRF, 4);
                    lblRF.Text = string.Format("Y = Ht, X = {0}  Y = aX² + bX + c", FinalUnit);
                }
                else if (m_currentCurveFitting == RSTReader.CurveFitting.ThirdOrder)
                {
                    // Same layout as second order with one more coefficient; index 3 is the x³
                    // term.
                    lblB.Visibility = lblC.Visibility = lblD.Visibility = Visibility.Visible;
                    LableB.Visibility = LableC.Visibility = LableD.Visibility = Visibility.Visible;
                    labelABSeparator.Visibility = Visibility.Visible;
                    labelBCSeparator.Visibility = Visibility.Visible;
                    labelCDSeparator.Visibility = Visibility.Visible;
                    labelDSeparator.Visibility = Visibility.Visible;
                    LabelA.Text = "a:";
                    Grid.SetColumnSpan(lblA, 1);

                    lblCurveFit.Text = LocalizedStrings.GetLocalizedString("IDS_3RD_ORDER");
                    lblA.Text = stats.ThirdOrderCoeffs[3].ToString("E", CultureInfo.CurrentCulture);
                    lblB.Text = stats.ThirdOrderCoeffs[2].ToString("E", CultureInfo.CurrentCulture);
                    lblC.Text = stats.ThirdOrderCoeffs[1].ToString("E", CultureInfo.CurrentCulture);
                    lblD.Text = stats.ThirdOrderCoeffs[0].ToString("E", CultureInfo.CurrentCulture);
                    lblOffset.Text = LocalizedStrings.GetLocalizedString("IDS_NA");

                    LableRF.Visibility = Visibility.Collapsed;
                    LableOFFSet.Visibility = lblOffset.Visibility = Visibility.Collapsed;
                    labelRFSeparator.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(lblRF, 4);
                    lblRF.Text = string.Format("Y = Ht, X = {0}  Y = aX³ + bX² + cX + d", FinalUnit);
                }
                else
                {
                    // Every fit other than the three above, including weighted linear, uses the
                    // weighted coefficients in the linear layout.
                    lblCurveFit.Text = LocalizedStrings.GetLocalizedString("IDS_STRING_WEIGHTED");
                    lblRF.Text = stats.RF.ToString("E", CultureInfo.CurrentCulture) + " (" + FinalUnit + ") /cnts";
                    LabelA.Text = "Ht";
                    Grid.SetColumnSpan(lblA, 8);
                    lblA.Text = FormatStraightLineEquation(stats.WeightedCoeffs[1], stats.WeightedCoeffs[0]);

                    LableRF.Visibility = Visibility.Visible;
                    LableOFFSet.Visibility = lblOffset.Visibility = Visibility.Visible;
                    labelRFSeparator.Visibility = Visibility.Visible;
                    Grid.SetColumnSpan(lblRF, 1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the fitted line with the intercept's sign pulled out; for example slope 2.5,
        /// intercept -0.3 and unit PPB give "(cnts) = 2.500000E+000 cnts/PPB* conc(PPB) -
        /// 0.30000000 cnts".
        /// </summary>
        private string FormatStraightLineEquation(double slope, double intercept)
        {
            string sSlope = slope.ToString("E", CultureInfo.CurrentCulture);
            if (intercept < 0)
            {
                return string.Format("(cnts) = {0} cnts/{1}* conc({1}) - {2} cnts", sSlope, FinalUnit, Math.Abs(intercept).ToString("F8", CultureInfo.CurrentCulture));
            }
            return string.Format("(cnts) = {0} cnts/{1}* conc({1}) + {2} cnts", sSlope, FinalUnit, intercept.ToString("F8", CultureInfo.CurrentCulture));
        }
        #endregion

        #region Constructor/Initializer
        public ControlChannelCalibration()
        {
            // Named XAML parts must exist before the labels and columns below are set.
            InitializeComponent();
            SetLocalizedStrings();
            // Grid columns are built once here, with nothing bound yet, because
            // ChannelCalibrationAna is still null.
            UpdateColumns();
        }

        private void SetLocalizedStrings()
        {
            this.lblCurV.Text = LocalizedStrings.GetLocalizedString("IDS_CURVEFIT");
            this.LableRF.Text = LocalizedStrings.GetLocalizedString("IDS_RF");
            this.LableB.Text = LocalizedStrings.GetLocalizedString("IDS_B");
            this.LableR.Text = LocalizedStrings.GetLocalizedString("IDS_R");
            this.LabelA.Text = LocalizedStrings.GetLocalizedString("IDS_A");
            this.LableOFFSet.Text = LocalizedStrings.GetLocalizedString("IDS_OFFSET");
            this.LableC.Text = LocalizedStrings.GetLocalizedString("IDS_C");
            this.LableHlcg.Text = LocalizedStrings.GetLocalizedString("IDS_HLCAG");
            this.LableLHCAG.Text = LocalizedStrings.GetLocalizedString("IDS_LHCAG");
            this.LableRSE.Text = LocalizedStrings.GetLocalizedString("IDS_RSE_PERCENTAGE");

        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Copies the method's settings into this control; it does not recompute or redraw
        /// anything.
        /// </summary>
        private void OnMethodChanged()
        {
            if (this.Method == null)
            {
                return;
            }

            // The method is read through its RSTReader.ACA3700MethodData form to reach the peak,
            // calibration and unit settings.
            RSTReader.ACA3700MethodData methodData = Method;
            MeasurePeakBy = methodData.MethodPeakSettings.MeasurePeak;
            CurrentCurveFitting = methodData.MethodCalibration.CurveFittingMethod; 
            ConversionFactor = methodData.MethodCalibration.ConversionFactor;
            CalibrantlUnit = methodData.MethodCalibration.CalibrantUnits;
            // Assigned last because its setter runs OnFinalUnit, which also reads CalibrantlUnit
            // and must see the new value.
            FinalUnit = methodData.MethodCalibration.FinalUnits;
        }
        #endregion

        #region Columns
        /// <summary>
        /// Columns are appended in the order of CalibrationResultFieldArray, so a grid column index
        /// equals the array index that ShowColumn and SetColumnTitle get from Find.
        /// </summary>
        public void UpdateColumns()
        {
            // Create all columns
            for (int i = 0; i < UserPreference.CalibrationResultFieldArray.Length; i++)
            {
                // Every field gets a column, and visibility is handled separately by UpdateValue.
                DataGridColumn col = this.CreateColumns(UserPreference.CalibrationResultFieldArray[i]);
                this.dgCalibrationAnalysis.Columns.Add(col);
            }

            // Update value
            this.UpdateValue();
        }

        /// <summary>
        /// Builds a text column bound by property name to each standard row, with the header
        /// localized from the field title.
        /// </summary>
        private DataGridColumn CreateColumns(ResultField resultField)
        {
            DataGridTextColumn col = new DataGridTextColumn
            {
                Header = LocalizedStrings.GetLocalizedColumnHeader(resultField.FieldTitle)
            };

            Binding bind = new Binding(resultField.PropertyName)
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // Create Binding
            if (resultField.DefaultPrecision > 0)
            {
                // A precision of 3 gives "{0:f3}", so 1.23456 shows as "1.235"; a precision of 0
                // or less leaves the value unformatted.
                bind.StringFormat = "{0:f" + resultField.DefaultPrecision.ToString() + "}";
                bind.ConverterCulture = System.Globalization.CultureInfo.CurrentCulture;
            }
            col.Binding = bind;

            // Applies the style that UserPreference defines for this field.
            UserPreference.SetColumnStyle(col, resultField);

            return col;
        }

        /// <summary>
        /// A negative index means the field isn't in the preference array, and the grid is left
        /// unchanged.
        /// </summary>
        private void ShowColumn(ResultFieldEnum fieldId, bool show)
        {
            ResultField resultField;
            int index = UserPreference.Find(UserPreference.CalibrationResultFieldArray, fieldId, out resultField);
            if (index >= 0)
            {
                this.dgCalibrationAnalysis.Columns[index].Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Changes the grid header and also writes the title back to the ResultField that Find
        /// returned.
        /// </summary>
        private void SetColumnTitle(ResultFieldEnum fieldId, string title)
        {
            ResultField resultField = null;
            int index;
            index = UserPreference.Find(UserPreference.CalibrationResultFieldArray, fieldId, out resultField);
            if (index >= 0 && resultField != null)
            {
                resultField.FieldTitle = title;
                this.dgCalibrationAnalysis.Columns[index].Header = title;
            }
        }
        #endregion

        #region UpdateValue

        /// <summary>
        /// Column visibility is updated even without an analysis, so the height and area columns
        /// follow the peak mode at all times.
        /// </summary>
        public void UpdateValue()
        {
            bool height = (m_measurePeakBy == RSTReader.MeasurePeakBy.Height);

            this.ShowColumn(ResultFieldEnum.CalibrationAvgHeight, height);
            this.ShowColumn(ResultFieldEnum.CalibrationAvgArea, !height);
            // Height and area columns are shown in pairs: the average and %RSD for the active
            // mode, with the other pair collapsed.
            this.ShowColumn(ResultFieldEnum.CalibrationPersentageRSDHeight, height);
            this.ShowColumn(ResultFieldEnum.CalibrationPersentageRSDArea, !height);

            if (ChannelCalibrationAna == null)
            { return; }
            
            CalibAnaStatistics m_stats = m_calibAnaForDisplay.GetStatistics(m_measurePeakBy);
            // Clearing first forces bindings to refresh even when the same statistics object comes
            // back.
            DataContext = null;
            DataContext = m_stats;

            // The standards list may be the same object with changed values, so resetting
            // ItemsSource makes the grid re-read every row.
            dgCalibrationAnalysis.ItemsSource = null;
            dgCalibrationAnalysis.ItemsSource = m_calibAnaForDisplay.Stds;

            // update the graph
            PlotCalibrationGraph();
            return;
        }

        /// <summary>
        /// Rebuilds the plot from scratch: every replicate of every standard becomes a point, and
        /// the fit is drawn from x = 0 to the right edge of the axis.
        /// </summary>
        private void PlotCalibrationGraph()
        {
            CalibAna curCalAna = m_calibAnaForDisplay;
            CalibAnaStatistics stats = curCalAna.GetStatistics(m_measurePeakBy);
            if (stats == null) return;
            plot.Clear();
            InitializeGraphControl();
            List<double> XList = new List<double>();
            List<double> YList = new List<double>();
            // X is the replicate's measured concentration and Y its height or area, according to
            // the peak mode.
            for (int i = 0; i < curCalAna.Stds.Count; i++)
            {
                for (int j = 0; j < curCalAna.Stds[i].ReplicateResults.Count; j++)
                {
                    if (m_measurePeakBy == RSTReader.MeasurePeakBy.Height)
                    { 
                        XList.Add(curCalAna.Stds[i].ReplicateResults[j].ConcByHeight);
                        YList.Add(curCalAna.Stds[i].ReplicateResults[j].Height);
                    }
                    else
                    { 
                        XList.Add(curCalAna.Stds[i].ReplicateResults[j].ConcByArea);  // measure conc
                        YList.Add(curCalAna.Stds[i].ReplicateResults[j].Area);
                    }
                }
            }

            // With no replicates the plot stays cleared, with axes but no data.
            if (XList.Count == 0 || YList.Count == 0) return;

            plot.AddPointsChannel("PointsChannel", "Results", Color.Red, 1, XList.ToArray(), YList.ToArray());



            double curMaxX = XList[XList.Count - 1];
            double[] xCurveData = new double[0];
            double[] yCurveData = new double[0];
            double yInterval, xMax, xMin, yMax, yMin;
            double xBuffer = (XList.Max() - XList.Min()) * 0.01;
            
            // X is padded by 10% of the largest concentration on both sides, so x values up to 100
            // give an axis from -10 to 110.
            double xBufferExten = XList.Max() * 0.1;

            xMin = -xBufferExten;
            xMax = XList.Max() + xBufferExten;
            yMin = YList.Min();
            yMax = YList.Max();
            // Y headroom is 20% above the highest response, and the lower bound is pulled down to
            // 0 when all responses are positive, so the origin stays visible.
            yMax += yMax * 0.2;

            if(yMin > 0) { yMin = 0; }
            

            // A straight fit needs only its two end points, at x = 0 and at xMax.
            if (m_currentCurveFitting == RSTReader.CurveFitting.FirstOrder)
            {
                if (stats != null)
                {
                    double xCur1 = 0.0;
                    double xCur2 = xMax;
                    double yCur1 = stats.LinearCoeffs[1] * xCur1 + stats.LinearCoeffs[0];
                    double yCur2 = stats.LinearCoeffs[1] * xCur2 + stats.LinearCoeffs[0];

                    xCurveData = new double[] { xCur1, xCur2 };
                    yCurveData = new double[] { yCur1, yCur2 };
                }
            }
            else if (m_currentCurveFitting == RSTReader.CurveFitting.WeightedLinear)
            {
                if (stats != null)
                {
                    double xCur1 = 0.0;
                    double xCur2 = xMax;
                    double yCur1 = stats.WeightedCoeffs[1] * xCur1 + stats.WeightedCoeffs[0];
                    double yCur2 = stats.WeightedCoeffs[1] * xCur2 + stats.WeightedCoeffs[0];

                    xCurveData = new double[] { xCur1, xCur2 };
                    yCurveData = new double[] { yCur1, yCur2 };
                }
            }
            else if (m_currentCurveFitting == RSTReader.CurveFitting.SecondOrder)
            {
                // Curves are sampled from an ini setting, with 50 segments when it is zero or
                // negative; xMax 110 and 50 segments give a step of 2.2 and 51 points from 0 to
                // 110.
                int numOfSegments = SyviRix.ACA3700IniConfig.NumberOfSegmentsFor2ndOrderCurve;
                if (numOfSegments <= 0) numOfSegments = 50;
                yInterval = xMax / numOfSegments;
                xCurveData = new double[numOfSegments + 1];
                yCurveData = new double[numOfSegments + 1];
                double x = 0.0;

                for (int i = 0; i <= numOfSegments; i++)
                {
                    yCurveData[i] = stats.SecondOrderCoeffs[2] * x * x + stats.SecondOrderCoeffs[1] * x + stats.SecondOrderCoeffs[0];
                    xCurveData[i] = x;
                    x += yInterval;
                }
            }
            else if (m_currentCurveFitting == RSTReader.CurveFitting.ThirdOrder)
            {
                int numOfSegments = SyviRix.ACA3700IniConfig.NumberOfSegmentsFor3ndOrderCurve;
                if (numOfSegments <= 0) numOfSegments = 50;
                yInterval = xMax / numOfSegments;
                xCurveData = new double[numOfSegments + 1];
                yCurveData = new double[numOfSegments + 1];
                double x = 0.0;

                for (int i = 0; i <= numOfSegments; i++)
                {
                    yCurveData[i] = stats.ThirdOrderCoeffs[3] * x * x * x + stats.ThirdOrderCoeffs[2] * x * x + stats.ThirdOrderCoeffs[1] * x + stats.ThirdOrderCoeffs[0];
                    xCurveData[i] = x;
                    x += yInterval;
                }
            }



            // Widens the axis ranges so that parts of the curve outside the data, such as a
            // negative intercept, are not clipped.
            if (yCurveData.Max() > yMax) yMax = yCurveData.Max();
            if (yCurveData.Min() < yMin) yMin = yCurveData.Min();
            if (xCurveData.Max() > xMax) xMax = xCurveData.Max();
            if (xCurveData.Min() < xMin) xMin = xCurveData.Min();

            try
            {
                if (xCurveData != null && yCurveData != null)
                {
                    // A plotting failure is only logged, so the points and axis spans are still
                    // applied.
                    plot.AddDataArray(0, xCurveData, yCurveData);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Add("Error occurred during ploting calibration graph.\nReason: " + ex.Message);
            }
                
            // Adds 1% of the span at both ends, so a Y range of 0 to 6000 becomes -60 to 6060.
            double yBuffer = (yMax - yMin) * 0.01;
            yMin -= yBuffer;
            yMax += yBuffer;

            plot.SetXAxisSpan(-xBufferExten, xMax + xBufferExten);
            plot.SetYAxisSpan(yMin, yMax);
            plot.ZoomToFit();
            return;
        }

        /// <summary>
        /// A selection sort on x, ascending; each swap is repeated on yList so the (x, y) pairs
        /// stay together.
        /// </summary>
        private void SortXY(ref double[] xList, ref double[] yList)
        {
            for (int i = 0; i < xList.Length; i++)
            {
                double curMIN = xList[i];
                int curMinPos = i;
                for (int j = i + 1; j < xList.Length; j++)
                {
                    if (curMIN > xList[j])
                    {
                        curMIN = xList[j];
                        curMinPos = j;
                    }
                }

                if (i != curMinPos)
                {
                    SwapValues(ref xList, i, curMinPos);
                    SwapValues(ref yList, i, curMinPos);
                }
            }
        }
        /// <summary>
        /// Exchanges two entries in place; the ref modifier is not needed for that.
        /// </summary>
        void SwapValues(ref double[] list, int pos1, int pos2)
        {
            double temp = list[pos1];
            list[pos1] = list[pos2];
            list[pos2] = temp;
        }
        /// <summary>
        /// Recreates the view, axes and curve channel after plot.Clear, then reapplies the
        /// unit-bearing axis titles, which the rebuilt axes would otherwise lack.
        /// </summary>
        private void InitializeGraphControl()
        {
            var colors = new[]
            {
                Color.Red, Color.DarkBlue, Color.DarkGreen, Color.Orange, Color.DarkMagenta
            };

            //Add View and X, Y Axes
            string viewName = "View";
            plot.AddXAxis(viewName, "Concentration", true);
            plot.AddYAxis(viewName, "Counts", true);
            int ChannelID;
            ChannelID = plot.AddChannelTraceXY("CalibrationGraph", "Calibration", Color.Yellow);

            plot.ShowMinorGrid(true);
            plot.SetChannelColor(ChannelID, Color.Blue);
            plot.SetViewColor(0, Color.White);
            OnFinalUnit();
        }

        #endregion

        #region Units
        /// <summary>
        /// The concentration axis and the standard-concentration column carry the calibrant unit,
        /// while the calculated-average column carries the final unit, because those values have
        /// been converted.
        /// </summary>
        private void OnFinalUnit()
        {
            string sFormattedConcUnit = string.Format(LocalizedStrings.GetLocalizedString("IDS_CALIBRATION_CONCENTRATION") + "({0})", this.CalibrantlUnit);
            this.plot.SetAxesTitles(sFormattedConcUnit, LocalizedStrings.GetLocalizedString("IDS_CALIBRATION_DETECTOR"));
            var sBase = LocalizedStrings.GetLocalizedString("IDS_CALIBRATION_STD_CONC");
            this.SetColumnTitle(ResultFieldEnum.CalibrationStdConc, String.Format(sBase + "({0})", this.CalibrantlUnit));
            var sAvg = LocalizedStrings.GetLocalizedString("IDS_CALIBRATION_CALAC_AVG_CONC");
            this.SetColumnTitle(ResultFieldEnum.CalibrationCalcAvgConc, String.Format(sAvg + "({0})", this.FinalUnit));
        }
        #endregion
        /// <summary>
        /// Blanks the plot, grid and summary labels and ignores any error while doing so; the
        /// coefficient and RSE labels are not cleared.
        /// </summary>
        public void ClearControls()
        {
            try
            {
                plot.Clear();
                dgCalibrationAnalysis.ItemsSource = null;
                lblRF.Text = string.Empty;
                lblR2.Text = string.Empty;
                lblOffset.Text = string.Empty;
                lblHLCAVG.Text = string.Empty;
                lblLHCAVG.Text = string.Empty;
            }
            catch
            {

            }
        }

        #region IPrintable Members

        /// <summary>
        /// Gives the plot image to print and export code.
        /// </summary>
        public Bitmap GetBitmap()
        {
            return plot.GetBitmap();
        }
        #endregion

        #region ControlPrint Update
        /// <summary>
        /// Prints the display copy together with the current plot image; it reports success every
        /// time and never writes errMsg.
        /// </summary>
        public bool Print(PrinterExporterBase printer, ref string errMsg)
        {
            PrintService.PrintCalibration(ChannelIndex, Method, CalibAnaForDisplay, GetBitmap(), printer, true, true);
            return true;   
        }
        #endregion
        /// <summary>
        /// Relative error as a fraction, for example actual 105 against expected 100 gives 0.05,
        /// and the flag is judged on 5%; an expected value of 0 returns NaN with an empty flag.
        /// </summary>
        private double CalculateRE(double actualConc,double estimatedConc,double dTolerance,out string Flag)
        {
            Flag = string.Empty;
            if (estimatedConc != 0)
            {
                double RE = (actualConc - estimatedConc) / estimatedConc;
                Flag = GetREResult(RE * 100, dTolerance);
                return RE;
            }
            return double.NaN;
        }
        /// <summary>
        /// Passes when the percentage lies within plus or minus the tolerance, bounds included, so
        /// a tolerance of 10 passes 5 and -10 but fails -12.
        /// </summary>
        private string GetREResult(double dActualRE, double dTolerance)
        {
            //To chekck Within the tollerance condition 
            if (!IsBetween(dActualRE, dTolerance, dTolerance * -1))
                return LocalizedStrings.GetLocalizedString("IDS_RE_FAILED");
            else
                return string.Empty;
        }
        /// <summary>
        /// Same inclusive check as GetREResult, applied to the RSE percentage with its own failure
        /// text.
        /// </summary>
        private string GetRSEResult(double dActualRSE, double dTolerance)
        { 
            //To chekck Within the tollerance condition 
            if (!(IsBetween(dActualRSE, dTolerance, dTolerance * -1)))
                return LocalizedStrings.GetLocalizedString("IDS_RSE_FAILED");
            else
                return string.Empty;
        }
         /// <summary>
         /// RSE = sqrt(sum of squared fractional errors / (points - fit parameters)) × 100; for
         /// example 5 linear points with a sum of 0.0027 give sqrt(0.0009) × 100 = "3.0000".
         /// </summary>
         private string GetRSE(double sumOfRE2, int validPoints, out string RSEFlag)
        {
            int degreeFreedom = 0;
            double dRSE = 0.0;
            RSEFlag = string.Empty;
            // The parameter count comes from the method's fit setting, with 2 for linear fits, 3
            // for quadratic and 4 for cubic, and 0 for any other fit.
            switch (this.Method.MethodCalibration.CurveFittingMethod)
            {
                case RSTReader.CurveFitting.FirstOrder:
                case RSTReader.CurveFitting.WeightedLinear:
                    degreeFreedom = 2;
                    break;
                case RSTReader.CurveFitting.SecondOrder:
                    degreeFreedom = 3;
                    break;
                case RSTReader.CurveFitting.ThirdOrder:
                    degreeFreedom = 4;
                    break;
            }

            if ((validPoints - degreeFreedom) > 0)
            {
                dRSE = Math.Sqrt(sumOfRE2 / (validPoints - degreeFreedom)) * 100.00;
                // The RSE tolerance is one value for the whole method, unlike the per-sample-type
                // tolerances used for relative error.
                RSEFlag = GetRSEResult(dRSE, Method.MethodQualityControl.RSETolValue);
                return dRSE.ToString("F4", System.Globalization.CultureInfo.CurrentCulture);
            }
            return string.Empty;
        }
        /// <summary>
        /// An inclusive range check that works whichever bound is larger, so a negative tolerance
        /// still gives a valid range.
        /// </summary>
        private bool IsBetween(double testValue, double bound1, double bound2)
        {
            return testValue >= Math.Min(bound1, bound2) && testValue <= Math.Max(bound1, bound2);
        }
    }
}
