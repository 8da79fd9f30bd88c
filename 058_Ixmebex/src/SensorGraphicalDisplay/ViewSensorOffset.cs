/*
 * Shows each sensor's lever-arm offset as a marked point on two scalable, pannable views: a side
 * view plotting forward against down and a top view plotting forward against starboard. On load
 * the form reads licence details, adds a CRP marker at the origin of each view, and subscribes
 * RefreshPage to lever-arm list changes. RefreshPage pulls every lever arm through
 * AddSensorToLists into the shared point list and the two zero-offset name lists, then invalidates
 * both panels. Each panel's Paint handler draws the points for its own panel ID, scaled by that
 * panel's PanelDetails. Trackbar, drag and reset handlers change the scale or the CRP pixel
 * position and repaint.
 */
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;
using Ixmebex.LicenseInfo;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using Ixmebex.SensorGraphicalDisplay.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

namespace Ixmebex.SensorGraphicalDisplay
{

    /// <summary>
    /// Only one instance is kept in s_form at a time; the private constructor forces callers
    /// through GetViewSensorOffsetForm.
    /// </summary>
    public class ViewSensorOffset : Form
    {

        /// <summary>
        /// Holds the points for both views; each point's PanelID decides which panel draws it, and
        /// its SensorText is the key used to find it again.
        /// </summary>
        private LockingList<SensorChartPoint> m_lSensorPoint = new LockingList<SensorChartPoint>();

        private ViewSensorOffset()
        {
            InitializeComponent();
        }

        public static ViewSensorOffset GetViewSensorOffsetForm()
        {
            // Creates the form on first use and returns the same instance until FormClosing
            // disposes it and clears s_form.
            return s_form ?? (s_form = new ViewSensorOffset());
        }

        private static ViewSensorOffset s_form;

        /// <summary>
        /// Per-view scale and CRP pixel position; created in InitialiseViewSensorOffset, so the
        /// Paint handlers rely on Load having run first.
        /// </summary>
        private PanelDetails m_tvPanelSettings;
        /// <summary>
        /// Mouse position at the previous pan step in the top view; drags move the CRP by the
        /// difference from this point.
        /// </summary>
        private PointF m_tvPanStart = new PointF(0, 0);
        private PanelDetails m_svPanelSettings;
        private ILodestar m_lsPort;
        private bool m_bTvPanEnabled;
        private LicenseDetails m_dongleInfo;

        /// <summary>
        /// Names of sensors whose top-view offset is zero in both axes; these are listed as text
        /// instead of being drawn, and the side-view list works the same way.
        /// </summary>
        LockingList<string> m_sTvZeroSensorList = new LockingList<string>();
        LockingList<string> m_sSvZeroSensorList = new LockingList<string>();

        /// <summary>
        /// Text placement codes stored in SensorChartPoint.SensorTextLocation and matched by the
        /// switch in DrawPoint.
        /// </summary>
        const int m_txtCenter = 0;
        const int m_txtTopLeft = 1;
        const int m_txtTopRight = 2;
        const int m_txtBottomLeft = 3;
        const int m_txtBottomRight = 4;
        const int m_txtCenterLeft = 5;
        const int m_txtCenterRight = 6;
        const int m_txtTopCenter = 7;
        const int m_txtBottomCenter = 8;

        /// <summary>
        /// Values for SensorChartPoint.PanelID that select the view.
        /// </summary>
        const byte m_sideViewPanel = 0;
        const byte m_topViewPanel = 1;

        /// <summary>
        /// Scale is 30 pixels per metre at trackbar value 0, and each trackbar step adds 10.
        /// </summary>
        const float m_defaultTvPixelsPerMeter = 30.0f;
        const float m_defaultSvPixelsPerMeter = 30.0f;
        const float m_defaultPixelPerMeterIncr = 10.0F;

        /// <summary>
        /// Two offsets closer than this are treated as equal, and values smaller than this count as
        /// zero.
        /// </summary>
        const double m_tolerance = 0.0001f;

        private PointF m_svPanStart = new PointF(0, 0);
        private bool m_bSvPanEnabled;

        private IContainer components;
        private Panel SideViewPanel;
        private Label label1;
        private Panel TopViewPanel;
        private Label label2;
        private Label label4;
        private Label label3;
        private PictureBox pictureBox1;
        private Label label6;
        private Label label5;
        private PictureBox pictureBox2;
        private Panel panel1;
        private Panel panel2;
        private TrackBar m_SideViewTckBar;
        private TrackBar m_TopViewTckBar;
        private Label lblSVPPM;
        private Label lblTVPPM;
        private Button m_btnSVReset;
        private Button m_btnTVReset;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private Label m_tvZeroSensorText;
        private Label m_svZeroSensorText;
        private Label label7;
        private RadioButton m_rbLeverArmVeh;

        private void SideViewPanel_Paint(object sender, PaintEventArgs e)
        {
            DrawSensorPoints(e.Graphics, m_sideViewPanel, m_svPanelSettings.m_crpPoint);
            // The scale bar drawn in DrawSensorPoints is 100 pixels long, so this shows the metres
            // it covers: at 30 px/m it reads "3.33 m", and at 430 px/m it reads "0.23 m".
            lblSVPPM.Text = string.Format("{0:F2} m", 100f / m_svPanelSettings.PixelsPerMeter);
        }

        private void TopViewPanel_Paint(object sender, PaintEventArgs e)
        {
            DrawSensorPoints(e.Graphics, m_topViewPanel, m_tvPanelSettings.m_crpPoint);
            lblTVPPM.Text = string.Format("{0:F2} m", 100f / m_tvPanelSettings.PixelsPerMeter);
        }

        private void DrawSensorPoints(Graphics graphics, byte panelID, PointF pOffset)
        {
            // A container keeps any graphics state changes made while drawing from leaking into
            // the rest of the paint.
            GraphicsContainer container = graphics.BeginContainer();
            try
            {
                m_lSensorPoint.ForEach(sp =>
                {
                    // Points that belong to the other view are skipped.
                    if (panelID != sp.PanelID)
                    {
                        return;
                    }
                    PointF resizedP1 = new PointF();
                    var chartXLine = new ChartLine();
                    var chartYLine = new ChartLine();

                    switch (sp.PanelID)
                    {
                        case m_sideViewPanel:
                            // Converts metres to pixels from the CRP pixel position; for example,
                            // P1 (1.5, 2) at 30 px/m with the CRP at (100, 50) gives (145, 110).
                            resizedP1.X = sp.P1.X * m_svPanelSettings.PixelsPerMeter + pOffset.X;
                            resizedP1.Y = sp.P1.Y * m_svPanelSettings.PixelsPerMeter + pOffset.Y;
                            break;
                        case m_topViewPanel:
                            resizedP1.X = sp.P1.X * m_tvPanelSettings.PixelsPerMeter + pOffset.X;
                            resizedP1.Y = sp.P1.Y * m_tvPanelSettings.PixelsPerMeter + pOffset.Y;
                            break;
                    }

                    // Draws an L from the CRP: a horizontal leg to the point's X, then a vertical
                    // leg down or up to the point.
                    chartXLine.P1 = new PointF(pOffset.X, pOffset.Y);
                    chartXLine.P2 = new PointF(resizedP1.X, pOffset.Y);

                    chartYLine.P1 = new PointF(resizedP1.X, pOffset.Y);
                    chartYLine.P2 = new PointF(resizedP1.X, resizedP1.Y);

                    DrawPoint(graphics, resizedP1, sp);
                    DrawLine(graphics, chartXLine, chartYLine, Color.White);
                });

                // Draws the fixed scale bar from x 8 to x 108, 100 pixels long, with end ticks;
                // its length matches the 100f used for the metre labels.
                graphics.DrawLine(new Pen(Color.White, 1f), new PointF(8f, 304f), new PointF(108f, 304f));
                graphics.DrawLine(new Pen(Color.White, 2f), new PointF(8f, 304f), new PointF(8f, 313f));
                graphics.DrawLine(new Pen(Color.White, 2f), new PointF(108f, 304f), new PointF(108f, 313f));
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on both success and failure so the graphics state is always restored.
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// The pen is created and disposed on each call, with a width of 2.
        /// </summary>
        private static void DrawLine(Graphics graphics, ChartLine xLine, ChartLine yLine, Color color)
        {
            var pen = new Pen(color, 2f);
            graphics.DrawLine(pen, xLine.P1, xLine.P2);
            graphics.DrawLine(pen, yLine.P1, yLine.P2);
            pen.Dispose();
        }

        private static void DrawPoint(Graphics graphics, PointF pointF, SensorChartPoint sp)
        {
            var pen = new Pen(sp.SensorColor, 2f);
            var font = new Font("Arial", 9);
            var sensorBrush = new SolidBrush(sp.SensorColor);
            // The marker half-size is 10 px for the CRP and 5 px for sensors; the CRP value comes
            // from the scale-increment constant, which also happens to be 10.
            var p = sp.SensorText == "CRP" ? m_defaultPixelPerMeterIncr : 5f;
            // Each marker is a circle with an X through it, both inside the square of side 2p
            // centred on the point.
            graphics.DrawEllipse(pen, pointF.X - p, pointF.Y - p, 2 * p, 2 * p);
            graphics.DrawLine(pen, new PointF(pointF.X - p, pointF.Y - p), new PointF(pointF.X + p, pointF.Y + p));
            graphics.DrawLine(pen, new PointF(pointF.X - p, pointF.Y + p), new PointF(pointF.X + p, pointF.Y - p));

            var sensorText = new StringBuilder();
            sensorText.AppendFormat("{0}", sp.SensorText);
            // Sensors at the exact origin show only their name; the others also show their
            // coordinates in metres to two decimals.
            if (sp.P1 != new PointF(0, 0))
            {
                sensorText.AppendLine();
                if (sp.PanelID == m_topViewPanel)
                {
                    sensorText.AppendFormat("FWD={0:F2}", sp.P1.X);
                    sensorText.AppendLine();
                    sensorText.AppendFormat("STB={0:F2}", sp.P1.Y);
                }
                else
                {
                    sensorText.AppendFormat("FWD={0:F2}", sp.P1.X);
                    sensorText.AppendLine();
                    sensorText.AppendFormat("DWN={0:F2}", sp.P1.Y);
                }
            }

            switch (sp.SensorTextLocation)
            {
                case m_txtCenter:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush, pointF);
                    break;
                case m_txtCenterLeft:
                    // Left placements shift the text left by the marker size plus a rough width of
                    // font size times name length; for "  LBL" at 9 pt this is 5 + 9 × 5 = 50 px.
                    // The width uses the name alone, not the added coordinate lines.
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush,
                        new PointF(pointF.X - (p + font.SizeInPoints * sp.SensorText.Length), pointF.Y));
                    break;
                case m_txtCenterRight:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush, new PointF(pointF.X + p, pointF.Y));

                    break;
                case m_txtTopLeft:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush,
                        new PointF(pointF.X - (p + font.SizeInPoints * sp.SensorText.Length), pointF.Y - p));
                    break;
                case m_txtTopRight:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush, new PointF(pointF.X + p, pointF.Y - p));
                    break;
                case m_txtTopCenter:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush, new PointF(pointF.X, pointF.Y - p));
                    break;
                case m_txtBottomLeft:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush,
                        new PointF(pointF.X - (p + font.SizeInPoints * sp.SensorText.Length), pointF.Y + p));
                    break;
                case m_txtBottomRight:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush, new PointF(pointF.X + p, pointF.Y + p));
                    break;
                case m_txtBottomCenter:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush, new PointF(pointF.X, pointF.Y + p));
                    break;
                // Unknown codes fall back to drawing the text at the point, the same as the centre
                // placement.
                default:
                    graphics.DrawString(sensorText.ToString(), font, sensorBrush, pointF);
                    break;
            }

            font.Dispose();
            sensorBrush.Dispose();
            pen.Dispose();
        }

        private void ViewSensorOffset_Load(object sender, EventArgs e)
        {
            // The licence must be read before InitialiseViewSensorOffset, because its RefreshPage
            // call reaches AddSensorToLists, which reads m_dongleInfo.
            m_dongleInfo = SprintLicense.GetLicenseDetails(null);
            InitialiseViewSensorOffset();
            m_lsPort = LodestarPort.GetPort();
            // Keeps the view live: later lever-arm list changes call RefreshPage, possibly from
            // another thread, which is why RefreshPage marshals to the UI thread.
            LeverArmCfg.SubscribeToListChanged(RefreshPage);
            // Sends one "la" command for each sensor type over the port.
            m_lsPort.SendCmd("imu la", false);
            m_lsPort.SendCmd("press la", false);
            m_lsPort.SendCmd("dvl la", false);
            m_lsPort.SendCmd("lbl la", false);
            m_lsPort.SendCmd("susbl la", false);
            m_lsPort.SendCmd("gps la", false);
            m_lsPort.SendCmd("xpos la", false);
        }

        private void InitialiseViewSensorOffset()
        {
            m_tvPanelSettings = new PanelDetails(TopViewPanel, m_defaultTvPixelsPerMeter);
            m_svPanelSettings = new PanelDetails(SideViewPanel, m_defaultSvPixelsPerMeter);
            // The CRP markers sit at (0, 0) metres, so they are drawn at each view's CRP pixel
            // position and show only "CRP".
            m_lSensorPoint.Add(new SensorChartPoint(new PointF(0, 0), Color.Red, "CRP", m_txtTopRight, m_topViewPanel));
            m_lSensorPoint.Add(new SensorChartPoint(new PointF(0, 0), Color.Red, "CRP", m_txtTopRight, m_sideViewPanel));

            RefreshPage();
        }

        /// <summary>
        /// Every lever arm is fetched and applied before any result is combined, so one sensor's
        /// result never skips the others. The result is true if at least one sensor added or moved
        /// a point or a zero-list entry.
        /// </summary>
        private bool GetAllSensorLeverArms()
        {
            var bVehicleLsFound = false;
            var bDvlFound = false;
            var bLblFound = false;
            var bSusblFound = false;
            var bGpsFound = false;
            var bDepthFound = false;
            var bExtFound = false;

            LeverArmCfg pLL = LeverArmCfg.GetSpecificLeverArm(LeverArms.Lbl, false);
            if (pLL != null)
            {
                bLblFound = AddSensorToLists(LeverArms.Lbl, pLL);
            }

            pLL = LeverArmCfg.GetSpecificLeverArm(LeverArms.Dvl, false);
            if (pLL != null)
            {
                bDvlFound = AddSensorToLists(LeverArms.Dvl, pLL);
            }

            // Unlike the other lookups, this one passes true as the second argument.
            pLL = LeverArmCfg.GetSpecificLeverArm(LeverArms.LodestarPort, true);
            if (pLL != null)
            {
                bVehicleLsFound = AddSensorToLists(LeverArms.LodestarPort, pLL);
            }

            pLL = LeverArmCfg.GetSpecificLeverArm(LeverArms.PressureSensor, false);
            if (pLL != null)
            {
                bDepthFound = AddSensorToLists(LeverArms.PressureSensor, pLL);
            }

            pLL = LeverArmCfg.GetSpecificLeverArm(LeverArms.SusblTransponder, false);
            if (pLL != null)
            {
                bSusblFound = AddSensorToLists(LeverArms.SusblTransponder, pLL);
            }

            pLL = LeverArmCfg.GetSpecificLeverArm(LeverArms.Gps, false);
            if (pLL != null)
            {
                bGpsFound = AddSensorToLists(LeverArms.Gps, pLL);
            }

            pLL = LeverArmCfg.GetSpecificLeverArm(LeverArms.ExternalPos, false);
            if (pLL != null)
            {
                bExtFound = AddSensorToLists(LeverArms.ExternalPos, pLL);
            }

            return bLblFound || bVehicleLsFound || bDepthFound || bSusblFound || bDvlFound || bGpsFound || bExtFound;
        }

        /// <summary>
        /// On the first call for a sensor, it adds points or zero-list entries, but only if the
        /// sensor is licensed. On later calls, it updates existing points whose offset moved by
        /// more than m_tolerance, and adds the point of a view where the sensor was zero and no
        /// longer is. The licence is checked only on the first call.
        /// </summary>
        private bool AddSensorToLists(LeverArms name, Ixmebex.PageInterfaces.LeverArmCfg pLever)
        {
            var bRetVal = false;
            string p1Text = "";
            Color sensorColor = Color.DeepSkyBlue;
            var txtLocation = 0;
            // Index 0 is forward, 1 is starboard and 2 is down. The top view uses (x, y) and the
            // side view uses (x, z).
            var x = Convert.ToSingle(pLever.LeverArm[0]);
            var y = Convert.ToSingle(pLever.LeverArm[1]);
            var z = Convert.ToSingle(pLever.LeverArm[2]);
            var hasFeature = false;
            switch (name)
            {
                case LeverArms.Lbl:
                    // The leading spaces belong to the name: they offset the drawn label from the
                    // marker, and the same padded string is the lookup key and the text in the
                    // zero lists.
                    p1Text = "  LBL";
                    txtLocation = m_txtBottomLeft;
                    sensorColor = Color.Yellow;
                    hasFeature = m_dongleInfo.LBL;
                    break;
                case LeverArms.LodestarPort:
                    p1Text = "  LS";
                    txtLocation = m_txtBottomRight;
                    hasFeature = true;
                    break;
                case LeverArms.Dvl:
                    p1Text = "  DVL";
                    txtLocation = m_txtTopLeft;
                    sensorColor = Color.Lime;
                    hasFeature = m_dongleInfo.DVL;
                    break;
                case LeverArms.SusblTransponder:
                    p1Text = "  USBL";
                    txtLocation = m_txtBottomCenter;
                    sensorColor = Color.Violet;
                    hasFeature = m_dongleInfo.Susbl;
                    break;
                case LeverArms.PressureSensor:
                    p1Text = "  DEPTH";
                    txtLocation = m_txtCenterLeft;
                    sensorColor = Color.Orange;
                    hasFeature = m_dongleInfo.Pressure;
                    break;
                case LeverArms.Gps:
                    p1Text = "  GPS";
                    txtLocation = m_txtTopRight;
                    sensorColor = Color.SteelBlue;
                    hasFeature = m_dongleInfo.GPS;
                    break;
                case LeverArms.ExternalPos:
                    p1Text = "  EXT POS";
                    txtLocation = m_txtTopCenter;
                    sensorColor = Color.Cyan;
                    hasFeature = m_dongleInfo.ExternalPosition;
                    break;
            }
            // No point with this name means the sensor has not been placed yet, or that it was
            // zero in both views last time.
            var p1All = FindAllSensorPoint(p1Text);
            if (p1All.Count == 0)
            {
                m_sTvZeroSensorList.Remove(p1Text);
                m_sSvZeroSensorList.Remove(p1Text);
                // An unlicensed sensor is left out completely. An unhandled enum value also lands
                // here, with empty text and no feature.
                if (!hasFeature) return false;
                // A view gets a point if either of its axes is nonzero; for example, x = 0, y =
                // 0.5 adds a top-view point, while x = 0, z = 0 puts the name on the side-view
                // zero list.
                if ((Math.Abs(x) >= 0.0001) || (Math.Abs(y) >= 0.0001))
                {
                    m_lSensorPoint.Add(new SensorChartPoint(new PointF(x, y), sensorColor, p1Text, txtLocation, m_topViewPanel));
                }
                else
                {
                    m_sTvZeroSensorList.Add(p1Text);
                }
                if ((Math.Abs(x) >= m_tolerance) || (Math.Abs(z) >= m_tolerance))
                {
                    m_lSensorPoint.Add(new SensorChartPoint(new PointF(x, z), sensorColor, p1Text, txtLocation, m_sideViewPanel));
                }
                else
                {
                    m_sSvZeroSensorList.Add(p1Text);
                }
                bRetVal = true;
            }
            else
            {
                // Each view's point is checked on its own; continue skips to the next point when
                // the stored offset is within tolerance, so an unchanged point does not mark the
                // page as changed.
                foreach (SensorChartPoint spc in p1All)
                {
                    switch (spc.PanelID)
                    {
                        case m_topViewPanel:
                            if ((Math.Abs(spc.P1.X - x) <= m_tolerance) && (Math.Abs(spc.P1.Y - y) <= m_tolerance)) continue;
                            m_sTvZeroSensorList.Remove(p1Text);
                            spc.P1 = new PointF(x, y);
                            bRetVal = true;
                            break;
                        case m_sideViewPanel:
                            if ((Math.Abs(spc.P1.X - x) <= m_tolerance) && (Math.Abs(spc.P1.Y - z) <= m_tolerance)) continue;
                            m_sSvZeroSensorList.Remove(p1Text);
                            spc.P1 = new PointF(x, z);
                            bRetVal = true;
                            break;
                    }
                }
                // Covers a sensor that was zero in one view at first and has since moved away from
                // zero there.
                if (!p1All.Exists(p => p.PanelID == m_topViewPanel) && ((Math.Abs(x) >= m_tolerance) || (Math.Abs(y) >= m_tolerance)))
                {
                    m_sTvZeroSensorList.Remove(p1Text);
                    m_lSensorPoint.Add(new SensorChartPoint(new PointF(x, y), sensorColor, p1Text, txtLocation, m_topViewPanel));
                    bRetVal = true;
                }
                if (!p1All.Exists(p => p.PanelID == m_sideViewPanel) && ((Math.Abs(x) >= m_tolerance) || (Math.Abs(z) >= m_tolerance)))
                {
                    m_sSvZeroSensorList.Remove(p1Text);
                    m_lSensorPoint.Add(new SensorChartPoint(new PointF(x, z), sensorColor, p1Text, txtLocation, m_sideViewPanel));
                    bRetVal = true;
                }
            }
            return bRetVal;
        }

        private List<SensorChartPoint> FindAllSensorPoint(string sSensorName)
        {
            // Matches on the padded name, so each sensor has at most one point per view, up to two
            // in total.
            return (m_lSensorPoint.FindAll(p => p.SensorText == sSensorName));
        }

        private void RefreshPage()
        {
            // Invoke blocks the calling thread until the refresh has run on the UI thread.
            if (InvokeRequired)
            {
                Invoke (new Action(RefreshPage));
                return;
            }

            // When no sensor changed, nothing is repainted and the zero-sensor labels keep their
            // text.
            if (!GetAllSensorLeverArms()) return;
            TopViewPanel.Invalidate();
            SideViewPanel.Invalidate();

            var sSensorWithZeroLeverArms = new[] { "" };
            // Joins the names with commas; a list of "  LBL" and "  GPS" produces "  LBL,  GPS
            // sensors have FWD and STB = 0m", and an empty list clears the label.
            m_sTvZeroSensorList.ForEach(s =>
            {
                if (!String.IsNullOrEmpty(sSensorWithZeroLeverArms[0]))
                    sSensorWithZeroLeverArms[0] += ",";
                sSensorWithZeroLeverArms[0] += s;
            });
            m_tvZeroSensorText.Text = !String.IsNullOrEmpty(sSensorWithZeroLeverArms[0]) ? sSensorWithZeroLeverArms[0] + " sensors have FWD and STB = 0m" : "";
            sSensorWithZeroLeverArms[0] = "";
            m_sSvZeroSensorList.ForEach(s =>
            {
                if (!String.IsNullOrEmpty(sSensorWithZeroLeverArms[0]))
                    sSensorWithZeroLeverArms[0] += ",";
                sSensorWithZeroLeverArms[0] += s;
            });
            m_svZeroSensorText.Text = !String.IsNullOrEmpty(sSensorWithZeroLeverArms[0]) ? sSensorWithZeroLeverArms[0] + " sensors have FWD and DWN = 0m" : "";
        }

        private void ViewSensorOffset_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribes before disposing so that later list changes do not call RefreshPage on
            // a disposed form.
            LeverArmCfg.UnsubscribeToListChanged(RefreshPage);
            s_form.Dispose();
            // Clearing the field makes the next GetViewSensorOffsetForm call build a fresh form.
            s_form = null;
        }

        private void OnSideViewTckBar_Scroll(object sender, EventArgs e)
        {
            var tBar = (TrackBar)sender;
            // Trackbar values 0 to 40 map to 30 to 430 pixels per metre; for example, a value of 5
            // gives 30 + 5 × 10 = 80.
            var tk = m_defaultSvPixelsPerMeter + (tBar.Value * m_defaultPixelPerMeterIncr);
            m_svPanelSettings.ScaleParameters(tk);
            SideViewPanel.Invalidate();
            // The reset button stays enabled while the view is panned or zoomed away from its
            // defaults.
            if ((m_svPanelSettings.m_originalCRPPoint != m_svPanelSettings.m_crpPoint) || (Math.Abs(m_svPanelSettings.PixelsPerMeter - m_defaultSvPixelsPerMeter) > m_tolerance))
            {
                m_btnSVReset.Enabled = true;
            }
            else
            {
                m_btnSVReset.Enabled = false;
            }
        }

        private void OnTopViewTckBar_Scroll(object sender, EventArgs e)
        {
            var tBar = (TrackBar)sender;
            var tk = m_defaultTvPixelsPerMeter + (tBar.Value * m_defaultPixelPerMeterIncr);
            m_tvPanelSettings.ScaleParameters(tk);
            TopViewPanel.Invalidate();
            if ((m_tvPanelSettings.m_originalCRPPoint != m_tvPanelSettings.m_crpPoint) || (Math.Abs(m_tvPanelSettings.PixelsPerMeter - m_defaultTvPixelsPerMeter) > m_tolerance))
            {
                m_btnTVReset.Enabled = true;
            }
            else
            {
                m_btnTVReset.Enabled = false;
            }
        }

        private void SideViewPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Records where the drag starts; MouseMove does nothing until this has set the pan
            // flag.
            m_svPanStart.X = e.X;
            m_svPanStart.Y = e.Y;
            m_bSvPanEnabled = true;
            SideViewPanel.Cursor = Cursors.SizeAll;
        }

        private void SideViewPanel_MouseUp(object sender, MouseEventArgs e)
        {
            m_bSvPanEnabled = false;
            SideViewPanel.Cursor = Cursors.Default;
        }

        private void SideViewPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (m_bSvPanEnabled))
            {
                // Passes only the movement since the last event and then moves the start point, so
                // steps add up; moving from (100, 100) to (110, 95) passes (10, -5).
                m_svPanelSettings.ScaleCRP(e.X - m_svPanStart.X, e.Y - m_svPanStart.Y);
                m_svPanStart.X = e.X;
                m_svPanStart.Y = e.Y;
                m_btnSVReset.Enabled = true;
                SideViewPanel.Invalidate();
                return;
            }
            // Movement without the left button held ends any pan, which covers a button released
            // outside the panel.
            m_bSvPanEnabled = false;
            SideViewPanel.Cursor = Cursors.Default;
        }

        private void TopViewPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            m_tvPanStart.X = e.X;
            m_tvPanStart.Y = e.Y;
            m_bTvPanEnabled = true;
            TopViewPanel.Cursor = Cursors.SizeAll;
        }

        private void TopViewPanel_MouseUp(object sender, MouseEventArgs e)
        {
            m_bTvPanEnabled = false;
            TopViewPanel.Cursor = Cursors.Default;
        }

        private void TopViewPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (m_bTvPanEnabled))
            {
                m_tvPanelSettings.ScaleCRP(e.X - m_tvPanStart.X, e.Y - m_tvPanStart.Y);
                m_tvPanStart.X = e.X;
                m_tvPanStart.Y = e.Y;
                m_btnTVReset.Enabled = true;
                TopViewPanel.Invalidate();
                return;
            }
            m_bTvPanEnabled = false;
            TopViewPanel.Cursor = Cursors.Default;
        }

        private void OnTVReset_Click(object sender, EventArgs e)
        {
            // Sets the scale first, then the trackbar to 0; setting Value in code does not raise
            // Scroll, so the trackbar handler does not run again.
            m_tvPanelSettings.ScaleParameters(30.0f);
            m_TopViewTckBar.Value = 0;
            // Puts the CRP back to its starting pixel position; the reset button stays enabled
            // after this.
            m_tvPanelSettings.ResetCRP();
            TopViewPanel.Invalidate();
        }

        private void OnSVReset_Click(object sender, EventArgs e)
        {
            m_svPanelSettings.ScaleParameters(30.0f);
            m_SideViewTckBar.Value = 0;
            m_svPanelSettings.ResetCRP();
            SideViewPanel.Invalidate();
        }

        private void Panel_MouseClick(object sender, MouseEventArgs e)
        {
            // Gives focus to the trackbar of the clicked view, so its keyboard and wheel input
            // zoom that view; a click from any other sender goes to the top-view trackbar.
            if (sender is Panel panel && panel == SideViewPanel)
            {
                m_SideViewTckBar.Select();
                return;
            }
            m_TopViewTckBar.Select();
        }

        private void OnLeverArmSelectionChanged(object sender, EventArgs e)
        {
            // Re-reads every lever arm and repaints only if something changed.
            RefreshPage();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only when called from Dispose, not from
            // a finaliser.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the side view sits above the top view, each 637 by 330 on black, and
        /// each has a 94-pixel strip on its right with an image, a disabled reset button, a
        /// vertical trackbar from 0 to 40 and axis labels. It also wires the paint, mouse, scroll,
        /// click, load and closing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ViewSensorOffset));
            SideViewPanel = new Panel();
            lblSVPPM = new Label();
            m_svZeroSensorText = new Label();
            label1 = new Label();
            m_tvZeroSensorText = new Label();
            label4 = new Label();
            label3 = new Label();
            TopViewPanel = new Panel();
            lblTVPPM = new Label();
            label2 = new Label();
            label6 = new Label();
            label5 = new Label();
            panel1 = new Panel();
            pictureBox3 = new PictureBox();
            m_btnSVReset = new Button();
            m_SideViewTckBar = new TrackBar();
            pictureBox1 = new PictureBox();
            panel2 = new Panel();
            pictureBox4 = new PictureBox();
            m_btnTVReset = new Button();
            m_TopViewTckBar = new TrackBar();
            pictureBox2 = new PictureBox();
            label7 = new Label();
            m_rbLeverArmVeh = new RadioButton();
            SideViewPanel.SuspendLayout();
            TopViewPanel.SuspendLayout();
            panel1.SuspendLayout();
            ((ISupportInitialize)pictureBox3).BeginInit();
            ((ISupportInitialize)m_SideViewTckBar).BeginInit();
            ((ISupportInitialize)pictureBox1).BeginInit();
            panel2.SuspendLayout();
            ((ISupportInitialize)pictureBox4).BeginInit();
            ((ISupportInitialize)m_TopViewTckBar).BeginInit();
            ((ISupportInitialize)pictureBox2).BeginInit();
            SuspendLayout();
            //
            // SideViewPanel
            //
            SideViewPanel.BackColor = Color.Black;
            SideViewPanel.BorderStyle = BorderStyle.Fixed3D;
            SideViewPanel.Controls.Add(lblSVPPM);
            SideViewPanel.Controls.Add(m_svZeroSensorText);
            SideViewPanel.Controls.Add(label1);
            SideViewPanel.Location = new Point(12, 43);
            SideViewPanel.Name = "SideViewPanel";
            SideViewPanel.Size = new Size(637, 330);
            SideViewPanel.TabIndex = 0;
            SideViewPanel.Paint += SideViewPanel_Paint;
            SideViewPanel.MouseClick += Panel_MouseClick;
            SideViewPanel.MouseDown += SideViewPanel_MouseDown;
            SideViewPanel.MouseMove += SideViewPanel_MouseMove;
            SideViewPanel.MouseUp += SideViewPanel_MouseUp;
            //
            // lblSVPPM
            //
            lblSVPPM.AutoSize = true;
            lblSVPPM.BackColor = Color.Transparent;
            lblSVPPM.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblSVPPM.ForeColor = Color.White;
            lblSVPPM.Location = new Point(39, 306);
            lblSVPPM.Name = "lblSVPPM";
            lblSVPPM.Size = new Size(30, 13);
            lblSVPPM.TabIndex = 2;
            lblSVPPM.Text = "1.1m";
            //
            // m_svZeroSensorText
            //
            m_svZeroSensorText.Anchor = AnchorStyles.None;
            m_svZeroSensorText.AutoSize = true;
            m_svZeroSensorText.BackColor = Color.Black;
            m_svZeroSensorText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_svZeroSensorText.ForeColor = Color.SteelBlue;
            m_svZeroSensorText.Location = new Point(92, 3);
            m_svZeroSensorText.Name = "m_svZeroSensorText";
            m_svZeroSensorText.Size = new Size(0, 16);
            m_svZeroSensorText.TabIndex = 4;
            //
            // label1
            //
            label1.Anchor = AnchorStyles.None;
            label1.AutoSize = true;
            label1.BackColor = Color.Black;
            label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.ForeColor = Color.White;
            label1.Location = new Point(3, 0);
            label1.Name = "label1";
            label1.Size = new Size(83, 20);
            label1.TabIndex = 0;
            label1.Text = "Side View:";
            //
            // m_tvZeroSensorText
            //
            m_tvZeroSensorText.Anchor = AnchorStyles.None;
            m_tvZeroSensorText.AutoSize = true;
            m_tvZeroSensorText.BackColor = Color.Black;
            m_tvZeroSensorText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_tvZeroSensorText.ForeColor = Color.SteelBlue;
            m_tvZeroSensorText.Location = new Point(92, 3);
            m_tvZeroSensorText.Name = "m_tvZeroSensorText";
            m_tvZeroSensorText.Size = new Size(0, 16);
            m_tvZeroSensorText.TabIndex = 3;
            //
            // label4
            //
            label4.Anchor = AnchorStyles.None;
            label4.AutoSize = true;
            label4.BackColor = Color.Black;
            label4.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label4.ForeColor = Color.White;
            label4.Location = new Point(16, 302);
            label4.Name = "label4";
            label4.Size = new Size(43, 17);
            label4.TabIndex = 3;
            label4.Text = "Down";
            //
            // label3
            //
            label3.Anchor = AnchorStyles.None;
            label3.AutoSize = true;
            label3.BackColor = Color.Black;
            label3.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.ForeColor = Color.White;
            label3.Location = new Point(28, 236);
            label3.Name = "label3";
            label3.Size = new Size(59, 17);
            label3.TabIndex = 2;
            label3.Text = "Forward";
            //
            // TopViewPanel
            //
            TopViewPanel.BackColor = Color.Black;
            TopViewPanel.BorderStyle = BorderStyle.Fixed3D;
            TopViewPanel.Controls.Add(m_tvZeroSensorText);
            TopViewPanel.Controls.Add(lblTVPPM);
            TopViewPanel.Controls.Add(label2);
            TopViewPanel.Location = new Point(12, 385);
            TopViewPanel.Name = "TopViewPanel";
            TopViewPanel.Size = new Size(637, 330);
            TopViewPanel.TabIndex = 1;
            TopViewPanel.Paint += TopViewPanel_Paint;
            TopViewPanel.MouseClick += Panel_MouseClick;
            TopViewPanel.MouseDown += TopViewPanel_MouseDown;
            TopViewPanel.MouseMove += TopViewPanel_MouseMove;
            TopViewPanel.MouseUp += TopViewPanel_MouseUp;
            //
            // lblTVPPM
            //
            lblTVPPM.AutoSize = true;
            lblTVPPM.BackColor = Color.Transparent;
            lblTVPPM.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblTVPPM.ForeColor = Color.White;
            lblTVPPM.Location = new Point(39, 309);
            lblTVPPM.Name = "lblTVPPM";
            lblTVPPM.Size = new Size(30, 13);
            lblTVPPM.TabIndex = 1;
            lblTVPPM.Text = "1.1m";
            //
            // label2
            //
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.BackColor = Color.Black;
            label2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.ForeColor = Color.White;
            label2.Location = new Point(3, 0);
            label2.Name = "label2";
            label2.Size = new Size(78, 20);
            label2.TabIndex = 1;
            label2.Text = "Top View:";
            //
            // label6
            //
            label6.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            label6.AutoSize = true;
            label6.BackColor = Color.Black;
            label6.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label6.ForeColor = Color.White;
            label6.Location = new Point(16, 305);
            label6.Name = "label6";
            label6.Size = new Size(71, 17);
            label6.TabIndex = 4;
            label6.Text = "Starboard";
            //
            // label5
            //
            label5.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            label5.AutoSize = true;
            label5.BackColor = Color.Black;
            label5.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label5.ForeColor = Color.White;
            label5.Location = new Point(28, 239);
            label5.Name = "label5";
            label5.Size = new Size(59, 17);
            label5.TabIndex = 3;
            label5.Text = "Forward";
            //
            // panel1
            //
            panel1.BackColor = Color.Black;
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Controls.Add(pictureBox3);
            panel1.Controls.Add(m_btnSVReset);
            panel1.Controls.Add(m_SideViewTckBar);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(pictureBox1);
            panel1.Controls.Add(label3);
            panel1.Location = new Point(649, 43);
            panel1.Name = "panel1";
            panel1.Size = new Size(94, 330);
            panel1.TabIndex = 2;
            //
            // pictureBox3
            //
            pictureBox3.Anchor = AnchorStyles.None;
            pictureBox3.Image = Resources.ROV_SV;
            pictureBox3.Location = new Point(3, 3);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(83, 65);
            pictureBox3.TabIndex = 5;
            pictureBox3.TabStop = false;
            //
            // m_btnSVReset
            //
            m_btnSVReset.BackColor = Color.Transparent;
            m_btnSVReset.BackgroundImage = Resources.magglass_s;
            m_btnSVReset.Enabled = false;
            m_btnSVReset.Location = new Point(31, 74);
            m_btnSVReset.Name = "m_btnSVReset";
            m_btnSVReset.Size = new Size(36, 35);
            m_btnSVReset.TabIndex = 3;
            m_btnSVReset.UseVisualStyleBackColor = false;
            m_btnSVReset.Click += OnSVReset_Click;
            //
            // m_SideViewTckBar
            //
            m_SideViewTckBar.LargeChange = 1;
            m_SideViewTckBar.Location = new Point(24, 115);
            m_SideViewTckBar.Maximum = 40;
            m_SideViewTckBar.Name = "m_SideViewTckBar";
            m_SideViewTckBar.Orientation = Orientation.Vertical;
            m_SideViewTckBar.RightToLeft = RightToLeft.Yes;
            m_SideViewTckBar.RightToLeftLayout = true;
            m_SideViewTckBar.Size = new Size(45, 119);
            m_SideViewTckBar.TabIndex = 4;
            m_SideViewTckBar.TickFrequency = 4;
            m_SideViewTckBar.TickStyle = TickStyle.Both;
            m_SideViewTckBar.Scroll += OnSideViewTckBar_Scroll;
            //
            // pictureBox1
            //
            pictureBox1.Anchor = AnchorStyles.None;
            pictureBox1.Image = Resources.Axis;
            pictureBox1.Location = new Point(16, 254);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(44, 45);
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            //
            // panel2
            //
            panel2.BackColor = Color.Black;
            panel2.BorderStyle = BorderStyle.Fixed3D;
            panel2.Controls.Add(pictureBox4);
            panel2.Controls.Add(m_btnTVReset);
            panel2.Controls.Add(m_TopViewTckBar);
            panel2.Controls.Add(label6);
            panel2.Controls.Add(pictureBox2);
            panel2.Controls.Add(label5);
            panel2.Location = new Point(649, 385);
            panel2.Name = "panel2";
            panel2.Size = new Size(94, 330);
            panel2.TabIndex = 3;
            //
            // pictureBox4
            //
            pictureBox4.Anchor = AnchorStyles.None;
            pictureBox4.Image = Resources.ROV_TV;
            pictureBox4.Location = new Point(4, 7);
            pictureBox4.Name = "pictureBox4";
            pictureBox4.Size = new Size(83, 54);
            pictureBox4.TabIndex = 7;
            pictureBox4.TabStop = false;
            //
            // m_btnTVReset
            //
            m_btnTVReset.BackColor = Color.Transparent;
            m_btnTVReset.BackgroundImage = Resources.magglass_s;
            m_btnTVReset.Enabled = false;
            m_btnTVReset.Location = new Point(31, 76);
            m_btnTVReset.Name = "m_btnTVReset";
            m_btnTVReset.Size = new Size(36, 35);
            m_btnTVReset.TabIndex = 6;
            m_btnTVReset.UseVisualStyleBackColor = false;
            m_btnTVReset.Click += OnTVReset_Click;
            //
            // m_TopViewTckBar
            //
            m_TopViewTckBar.LargeChange = 1;
            m_TopViewTckBar.Location = new Point(24, 117);
            m_TopViewTckBar.Maximum = 40;
            m_TopViewTckBar.Name = "m_TopViewTckBar";
            m_TopViewTckBar.Orientation = Orientation.Vertical;
            m_TopViewTckBar.RightToLeft = RightToLeft.Yes;
            m_TopViewTckBar.RightToLeftLayout = true;
            m_TopViewTckBar.Size = new Size(45, 119);
            m_TopViewTckBar.TabIndex = 5;
            m_TopViewTckBar.TickFrequency = 4;
            m_TopViewTckBar.TickStyle = TickStyle.Both;
            m_TopViewTckBar.Scroll += OnTopViewTckBar_Scroll;
            //
            // pictureBox2
            //
            pictureBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pictureBox2.Image = Resources.Axis;
            pictureBox2.Location = new Point(16, 257);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(40, 41);
            pictureBox2.TabIndex = 2;
            pictureBox2.TabStop = false;
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label7.Location = new Point(9, 9);
            label7.Name = "label7";
            label7.Size = new Size(130, 18);
            label7.TabIndex = 25;
            label7.Text = "Reference Frame";
            //
            // m_rbLeverArmVeh
            //
            m_rbLeverArmVeh.AutoSize = true;
            m_rbLeverArmVeh.Checked = true;
            m_rbLeverArmVeh.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_rbLeverArmVeh.Location = new Point(208, 7);
            m_rbLeverArmVeh.Name = "m_rbLeverArmVeh";
            m_rbLeverArmVeh.Size = new Size(156, 22);
            m_rbLeverArmVeh.TabIndex = 23;
            m_rbLeverArmVeh.TabStop = true;
            m_rbLeverArmVeh.Text = "From Vehicle CRP";
            m_rbLeverArmVeh.UseVisualStyleBackColor = true;
            //
            // ViewSensorOffset
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.AppWorkspace;
            ClientSize = new Size(755, 727);
            Controls.Add(label7);
            Controls.Add(m_rbLeverArmVeh);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Controls.Add(TopViewPanel);
            Controls.Add(SideViewPanel);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "ViewSensorOffset";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "View Lever Arms";
            FormClosing += ViewSensorOffset_FormClosing;
            Load += ViewSensorOffset_Load;
            SideViewPanel.ResumeLayout(false);
            SideViewPanel.PerformLayout();
            TopViewPanel.ResumeLayout(false);
            TopViewPanel.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)pictureBox3).EndInit();
            ((ISupportInitialize)m_SideViewTckBar).EndInit();
            ((ISupportInitialize)pictureBox1).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ((ISupportInitialize)pictureBox4).EndInit();
            ((ISupportInitialize)m_TopViewTckBar).EndInit();
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
