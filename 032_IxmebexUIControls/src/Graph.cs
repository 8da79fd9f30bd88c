/*
 * A Windows Forms user control that plots live observation values as time traces, with one plot
 * channel per added observation and the Y axes stacked vertically in equal bands over one shared X
 * axis. Observations are subscribed through a proxy handed in by Subscribe, and its callbacks
 * arrive in ObservationsHandler. There they are marshalled to the UI thread and appended both to
 * the observation's own point history and to its plot channel. The dictionary from observation to
 * channel is the shared state behind subscribing, removal, XML save and load, and ring-buffer
 * sizing. Printing goes through the clipboard: a request flag is set and Alt+Print Screen is
 * synthesized. When the control, registered as a clipboard viewer, sees a bitmap arrive, it turns
 * it into inverted greyscale and opens the print or preview dialog, whose page handler draws a
 * header and the scaled image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using Iocomp.Classes;
using Iocomp.Delegates;
using Iocomp.Types;

using Ixmebex.Helpers;
using Ixmebex.UID;

using Iocomp.Instrumentation.Plotting;

using System.Drawing.Imaging;
using System.Drawing.Printing;


using System.Linq;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Most methods index Plot.XAxes[0] directly and so rely on the single X axis added in the
    /// constructor staying at index 0.
    /// </summary>
    public class Graph : UserControl
    {
        /// <summary>
        /// Default number of points kept by each channel and each observation; the RingBufferSize
        /// setter pushes a new value to both, and LoadXML falls back to 10000 rather than this
        /// value when the attribute is absent.
        /// </summary>
        private int m_ringBufferSize = 86400;
        /// <summary>
        /// Passed to SubscribeTo_Observation for every observation, whether subscribed on add or
        /// later in Subscribe.
        /// </summary>
        private const double m_dMaxObservationDataRateHertz = 50.0;
        /// <summary>
        /// Bounds of the logarithmic slider mapping, in seconds; their ratio 604800 / 10 is the
        /// 60480 written out in both conversion methods, so those must change together with these.
        /// </summary>
        private const double m_minTimeSpan = 10.0; // seconds
        private const double m_maxTimeSpan = 604800.0; // (seconds, = 1 week)
        /// <summary>
        /// Set by the Pause and Zoom Selection toolbar buttons and cleared by Resume; while it is
        /// set, AddXY and every toolbar click keep X-axis tracking disabled.
        /// </summary>
        private bool m_bExplicitlyPaused = false;
        /// <summary>
        /// Maps each plotted observation to the plot channel that draws it. Its key set drives
        /// subscription in Subscribe, removal, XML saving and ring-buffer resizing, and
        /// RemoveChannel drops a Y axis once no key maps to a channel on it.
        /// </summary>
        private readonly Dictionary<GraphObservation, PlotChannelBase> m_channelAssignment = new Dictionary<GraphObservation, PlotChannelBase>();
        /// <summary>
        /// Stored by Subscribe; AddTimeChannelToNewStackingYAxis returns without adding while it is
        /// null, but the other add and remove paths call it directly and so need Subscribe to have
        /// run first.
        /// </summary>
        private IUISubscriptionProxy m_iuiSubscriptionProxy;

        /// <summary>
        /// Win32 declarations used to synthesize Alt+Print Screen and to join and leave the
        /// clipboard viewer chain.
        /// </summary>
        public class NativePrintSupport
        {
            /// <summary>
            /// CaptureAndSave calls this with one INPUT at a time, passing Marshal.SizeOf of the
            /// struct as the size.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);

            /// <summary>
            /// The sequential layout places the keyboard data after the type field with the
            /// platform's alignment, and the trailing padding in KEYBDINPUT matches the size of the
            /// native input union. Marshal.SizeOf of this struct is the cbSize passed to SendInput.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential)]
            public struct INPUT { public uint type; public KEYBDINPUT ki; }
            /// <summary>
            /// Keyboard event payload: virtual key, scan code, flags (zero for a key press,
            /// KEYEVENTF_KEYUP for a release), timestamp and extra info; the two trailing uints
            /// only pad the struct, as described above INPUT.
            /// </summary>
            public struct KEYBDINPUT { public ushort m_wVk, m_wScan; public uint m_dwFlags; public uint m_time; public IntPtr m_dwExtraInfo; public uint m_padding0, m_padding1; }
            /// <summary>
            /// MENU is the Alt key code and SNAPSHOT the Print Screen key code, pressed together in
            /// CaptureAndSave.
            /// </summary>
            public enum VK : ushort { MENU = 0x12, SNAPSHOT = 0x2C }
            public const ushort KEYEVENTF_KEYUP = 0x0002;

            /// <summary>
            /// Used to pass clipboard-chain messages on to the window recorded in
            /// m_nextClipboardViewer.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

            /// <summary>
            /// Adds the window to the clipboard viewer chain; the returned handle is the viewer
            /// this control must forward notifications to.
            /// </summary>
            [DllImport("User32.dll")]
            public static extern int SetClipboardViewer(int hWndNewViewer);

            /// <summary>
            /// Called from Dispose to unlink this window from the chain, handing over the next
            /// viewer.
            /// </summary>
            [DllImport("User32.dll", CharSet = CharSet.Auto)]
            public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);
        }

        public delegate void CustomToolBarButtonClickDelegate(string buttonName, bool bPushed);
        /// <summary>
        /// Raised at the end of every toolbar click, after this control's own handling, with the
        /// button name and its pushed state.
        /// </summary>
        public event CustomToolBarButtonClickDelegate CustomToolBarButtonClick;
        /// <summary>
        /// When false, ObservationsHandler drops all incoming values and the X-axis span and
        /// minimum setters do nothing.
        /// </summary>
        public bool IsTimeSeries => GraphType == GraphType.SideBySideTimeSeries || GraphType == GraphType.StackedTimeSeries;
        /// <summary>
        /// Only SetXAxisTimeBased assigns it, so until that runs it holds the enum's default value.
        /// </summary>
        public GraphType GraphType { get; private set; }
        /// <summary>
        /// A new size is applied at once to every existing plot channel and every mapped
        /// observation, not only to channels created afterwards.
        /// </summary>
        public int RingBufferSize
        {
            get => m_ringBufferSize;
            set
            {
                m_ringBufferSize = value;
                foreach (PlotChannelBase plotChannel in Plot.Channels)
                {
                    plotChannel.RingBufferCount = m_ringBufferSize;
                }
                foreach (var entry in m_channelAssignment)
                {
                    entry.Key.RingBufferSize = m_ringBufferSize;
                }
            }
        }
        /// <summary>
        /// Created in InitializeComponent, so it is null until the constructor has called that
        /// method.
        /// </summary>
        public Plot Plot { get; private set; }
        /// <summary>
        /// Shortcuts to the plot's own collections; changes made through them bypass
        /// m_channelAssignment and the Y-axis stacking.
        /// </summary>
        public PlotChannelBaseCollection Channels => Plot.Channels;
        public PlotXAxisCollection XAxes => Plot.XAxes;
        public PlotYAxisCollection YAxes => Plot.YAxes;

        /// <summary>
        /// The constructor takes Name from this UID once, so replacing it later through LoadXML or
        /// the setter does not rename the control, although GetHashCode follows the new value.
        /// </summary>
        public DataObjectUID UID { get; set; } = new DataObjectUID();
        public string GraphName { get; set; } = string.Empty;

        /// <summary>
        /// Shared by both print paths; its PrintPage event is wired in the constructor to draw the
        /// header and the captured bitmap.
        /// </summary>
        private readonly PrintDocument m_printDocument = new PrintDocument();

        public Graph()
        {
            // Must run first, because it creates Plot and the toolbar buttons that the following
            // lines use.
            InitializeComponent();
            m_printDocument.PrintPage += new PrintPageEventHandler(m_PrintDocument_PrintPage);
            // Clearing first leaves no earlier bitmap on the clipboard for GetImageFromClipboard
            // to pick up; reading Handle creates the window handle needed to register as a
            // clipboard viewer. A failure here is only logged, and without registration no
            // clipboard notifications reach WndProc.
            try
            {
                Clipboard.Clear();
                m_nextClipboardViewer = (IntPtr)NativePrintSupport.SetClipboardViewer((int)this.Handle);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            // The name is the UID's hash as text, so two controls whose UIDs hash alike get the
            // same Name.
            Name = UID.GetHashCode().ToString();
            // Configure the plot control...
            Plot.Channels.Clear();
            // Together with the channel clear above, this leaves the plot with no channels or Y
            // axes; only the data cursor, data view and legend built in InitializeComponent
            // remain.
            Plot.YAxes.Clear();
            // The cast yields null if the first data cursor is some other type, and its style is
            // then left as InitializeComponent set it.
            PlotDataCursorChannel pdc = (Plot.DataCursors[0] as PlotDataCursorChannel);
            if (null != pdc)
            {
                pdc.Style = PlotDataCursorMultipleStyle.EveryChannel;
            }
            // The X axis has to exist before any Y axis or channel, since CreateEmptyStackingYAxis
            // and CreateEmptyTimeChannel read Plot.XAxes[0].
            AddXAxis();
            // Each button state is paired with a direct call that applies the matching visibility;
            // markers and grid start on, and the legend starts off even though the designer marks
            // LegendButton as pushed.
            MarkersButton.Pushed = true;
            SetMarkersVisibility(true);
            GridButton.Pushed = true;
            SetGridLineVisibility(true);
            LegendButton.Pushed = false;
            {
                if (Plot.Legends[0] is PlotLegendBasic plotLegend0)
                {
                    plotLegend0.Visible = false;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            // force lifetime never to expire.
            return null;
        }

        /// <summary>
        /// Equal UIDs give equal hashes, the same value used for Name in the constructor.
        /// </summary>
        public override int GetHashCode()
        {
            return UID.GetHashCode();
        }

        /// <summary>
        /// Picks the table entry whose span in seconds is closest to the given span; a tie keeps
        /// the earlier, shorter entry because the comparison is strict. Example: 45 s is 15 away
        /// from both 30 and 60, so the 30 s entry wins, and 100000 s lands on the 86400 entry. The
        /// result is null only when the table is empty.
        /// </summary>
        public static IntervalInfo GetNearestIntervalInfo(double currentTimeSpanSeconds)
        {
            IntervalInfo result = null;
            double leastDifference = double.MaxValue;
            foreach (IntervalInfo entry in s_intervalInfo)
            {
                double difference = Math.Abs(entry.TimeSpanSeconds - currentTimeSpanSeconds);
                if (difference < leastDifference)
                {
                    result = entry;
                    leastDifference = difference;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds text from the whole days, hours, minutes and seconds, leaving out zero parts and
        /// any fraction of a second. Example: 3725 s gives "1 Hrs 2 Min 5 Sec", 86400 s gives "1
        /// Days", and anything under one second gives an empty string.
        /// </summary>
        public static string GetTimeSpanString(double timeSpanSeconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(timeSpanSeconds);
            string result = string.Empty;
            if (ts.Days > 0)
            {
                result += ts.Days.ToString() + " Days ";
            }
            if (ts.Hours > 0)
            {
                result += ts.Hours.ToString() + " Hrs ";
            }
            if (ts.Minutes > 0)
            {
                result += ts.Minutes.ToString() + " Min ";
            }
            if (ts.Seconds > 0)
            {
                result += ts.Seconds.ToString() + " Sec ";
            }
            result = result.Trim();
            return result;
        }

        /// <summary>
        /// Maps a slider position 0..1 logarithmically onto 10 s..604800 s. temp is 604800 / 60480
        /// = 10, and the result is 10 times 60480^pos, because m_minTimeSpan raised to log10(60480)
        /// times pos equals 60480^pos only while m_minTimeSpan is 10, the base of Log10. Example:
        /// pos 0.5 gives about 10 × 245.9 ≈ 2459 s. Positions outside 0..1 are not clamped.
        /// </summary>
        public static double ConvertNormalizedSliderPositionToTimeSpanSeconds(double dSliderPos)
        {
            const double dMinX = 0.0;
            const double dMaxX = 1.0;
            double spanRatio = 60480.0; // ratio of maximum to minimum time span
            double dRangeX = dMaxX - dMinX;
            double temp = m_maxTimeSpan / Math.Pow(spanRatio, dMaxX / dRangeX);
            double dSliderM = Math.Log10(spanRatio) / dRangeX;
            return temp * Math.Pow(m_minTimeSpan, dSliderM * dSliderPos);
        }

        /// <summary>
        /// Inverse of the slider mapping: log10(t / 10) / log10(60480), then clamped to 0..1.
        /// Example: 2459 s gives about 0.5, 5 s gives a negative value clamped to 0, and two weeks
        /// clamps to 1. Zero input gives negative infinity, which clamps to 0; negative input gives
        /// NaN, which fails both comparisons and is returned unchanged.
        /// </summary>
        public static double ConvertTimeSpanSecondsToNormalizedSliderPosition(double dTimeSpanSeconds)
        {
            const double dMinX = 0.0;
            const double dMaxX = 1.0;
            double spanRatio = 60480.0; // ratio of maximum to minimum time span
            double dRangeX = dMaxX - dMinX;
            double temp = m_maxTimeSpan / Math.Pow(spanRatio, dMaxX / dRangeX);
            double dSliderM = Math.Log10(spanRatio) / dRangeX;
            double result = Math.Log10(dTimeSpanSeconds / temp) / dSliderM;
            if (result < 0.0)
            {
                result = 0.0;
            }
            else if (result > 1.0)
            {
                result = 1.0;
            }
            return result;
        }

        /// <summary>
        /// Stores the proxy and subscribes every observation already in m_channelAssignment, such
        /// as those restored by LoadXML, which does not subscribe. A second call makes
        /// SubscribeTo_Observation run again for each one.
        /// </summary>
        public void Subscribe(IUISubscriptionProxy iSp)
        {
            m_iuiSubscriptionProxy = iSp;
            foreach (var entry in m_channelAssignment)
            {
                m_iuiSubscriptionProxy.SubscribeTo_Observation(new ObservationDataDelegate(ObservationsHandler), entry.Key.Source, m_dMaxObservationDataRateHertz);
            }
        }

        /// <summary>
        /// Unsubscribes and removes every observation, its channel and any Y axis left empty; the
        /// stored proxy reference is kept.
        /// </summary>
        public void UnSubscribe()
        {
            RemoveAllChannels();
        }

        /// <summary>
        /// Writes the graph's attributes, then child elements for the Y axes, the first X axis, the
        /// channels, the observation-to-channel links and the toolbar button states. Observations
        /// refer to their channels by name, and LoadXML relinks them through those names. Nothing
        /// is written when graphElement is null.
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement graphElement)
        {
            if (null == graphElement)
            {
                return;
            }

            BaseUID.SaveUIDToXML(ref doc, ref graphElement, "UID", UID);
            XMLHelper.SaveAttribute(ref doc, ref graphElement, "Name", GraphName);
            XMLHelper.SaveEnumAttribute<GraphType>(ref doc, ref graphElement, "Type", GraphType);
            XMLHelper.SaveAttribute(ref doc, ref graphElement, "RingBufferSize", RingBufferSize);

            XmlElement yAxesElement = doc.CreateElement("YAxes");
            graphElement.AppendChild(yAxesElement);
            foreach (PlotYAxis plotAxis in Plot.YAxes)
            {
                XmlElement axisElement = doc.CreateElement("YAxis");
                yAxesElement.AppendChild(axisElement);

                XMLHelper.SaveAttribute(ref doc, ref axisElement, "Name", plotAxis.Name);
                XMLHelper.SaveAttribute(ref doc, ref axisElement, "Title", plotAxis.Title.Text);
                XMLHelper.SaveAttribute(ref doc, ref axisElement, "Min", plotAxis.Min);
                XMLHelper.SaveAttribute(ref doc, ref axisElement, "Span", plotAxis.Span);
                XMLHelper.SaveAttribute(ref doc, ref axisElement, "DockOrder", plotAxis.DockOrder);
                XMLHelper.SaveAttribute(ref doc, ref axisElement, "DockMargin", plotAxis.DockMargin);
                XMLHelper.SaveAttribute(ref doc, ref axisElement, "DockPercentStart", plotAxis.DockPercentStart);
                XMLHelper.SaveAttribute(ref doc, ref axisElement, "DockPercentStop", plotAxis.DockPercentStop);
            }

            XmlElement xAxesElement = doc.CreateElement("XAxes");
            graphElement.AppendChild(xAxesElement);

            XmlElement xAxisElement = doc.CreateElement("XAxis");
            xAxesElement.AppendChild(xAxisElement);
            // Only XAxes[0] is written; any further X axes are not saved.
            PlotXAxis xAxis = Plot.XAxes[0];
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Name", xAxis.Name);
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Title", xAxis.Title.Text);
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Min", xAxis.Min);
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Span", xAxis.Span);

            XmlElement channelsElement = doc.CreateElement("Channels");
            graphElement.AppendChild(channelsElement);
            foreach (PlotChannelBase plotChannel in Plot.Channels)
            {
                XmlElement channelElement = doc.CreateElement("Channel");
                channelsElement.AppendChild(channelElement);

                XMLHelper.SaveAttribute(ref doc, ref channelElement, "Name", plotChannel.Name);
                XMLHelper.SaveAttribute(ref doc, ref channelElement, "AssignedYAxisName", plotChannel.YAxisName);
                XMLHelper.SaveAttribute(ref doc, ref channelElement, "Title", plotChannel.TitleText);
                XMLHelper.SaveColor(ref doc, ref channelElement, "Color", plotChannel.Color);
            }

            XmlElement observationsElement = doc.CreateElement("GraphObservations");
            graphElement.AppendChild(observationsElement);
            foreach (GraphObservation graphObs in m_channelAssignment.Keys)
            {
                XmlElement observationElement = doc.CreateElement("GraphObservation");
                observationsElement.AppendChild(observationElement);
                // Links each observation to its channel by the same Name written in the Channels
                // section above.
                XMLHelper.SaveAttribute(ref doc, ref observationElement, "AssignedChannelName", m_channelAssignment[graphObs].Name);
                graphObs.SaveXML(ref doc, ref observationElement);
            }

            XmlElement buttonsElement = doc.CreateElement("ToolbarButtons");
            graphElement.AppendChild(buttonsElement);
            List<ButtonState> buttonStates = GetButtonStates();
            foreach (ButtonState buttonState in buttonStates)
            {
                XmlElement buttonElement = doc.CreateElement("Button");
                buttonsElement.AppendChild(buttonElement);
                XMLHelper.SaveAttribute(ref doc, ref buttonElement, "Name", buttonState.Name);
                XMLHelper.SaveAttribute(ref doc, ref buttonElement, "Pushed", buttonState.Pushed);
            }
        }

        /// <summary>
        /// Rebuilds the graph from an element written by SaveXML, appending to whatever axes,
        /// channels and observations already exist rather than replacing them. Order matters:
        /// channels are created before the observations section, which finds each channel by name
        /// in Plot.Channels. Nothing is subscribed here; Subscribe has to follow to start data
        /// flowing.
        /// </summary>
        public void LoadXML(XmlElement graphElement)
        {
            if (null == graphElement)
            {
                return;
            }

            // The cast leaves UID null if the loaded UID is not a DataObjectUID.
            UID = BaseUID.LoadUIDFromXML(graphElement, "UID") as DataObjectUID;
            GraphName = XMLHelper.LoadAttribute(graphElement, "Name", string.Empty);

            GraphType graphType = XMLHelper.LoadEnumAttribute<GraphType>(graphElement, "Type", GraphType.StackedTimeSeries);
            // Only the stacked time-series type configures the X axis as time based and sets
            // GraphType; for the other types both are left as they were.
            switch (graphType)
            {
                case GraphType.StackedTimeSeries:
                    {
                        SetXAxisTimeBased();
                        break;
                    }
                case GraphType.SideBySideTimeSeries:
                    {
                        break;
                    }
                case GraphType.TravelTime:
                    {
                        break;
                    }
                case GraphType.XYScatter:
                    {
                        break;
                    }
            }

            // Falls back to 10000 rather than the 86400 field default when the attribute is
            // missing; the setter also resizes channels already present.
            RingBufferSize = XMLHelper.LoadAttribute(graphElement, "RingBufferSize", 10000);

            if (graphElement.SelectSingleNode("XAxes") is XmlElement xAxesElement)
            {
                // If XAxes has no XAxis child, xAxisElement is null and is passed on to
                // LoadAttribute as it is.
                XmlElement xAxisElement = xAxesElement.SelectSingleNode("XAxis") as XmlElement;
                PlotXAxis xAxis = Plot.XAxes[0];
                xAxis.Name = XMLHelper.LoadAttribute(xAxisElement, "Name", string.Empty);
                xAxis.Title.Text = XMLHelper.LoadAttribute(xAxisElement, "Title", string.Empty);
                // A missing Min defaults to the current UTC time as an OLE automation date, in
                // days.
                xAxis.Min = XMLHelper.LoadAttribute(xAxisElement, "Min", DateTime.UtcNow.ToOADate());
                xAxis.Span = XMLHelper.LoadAttribute(xAxisElement, "Span", 0.16687737041719342);
            }

            if (graphElement.SelectSingleNode("YAxes") is XmlElement yAxesElement)
            {
                foreach (XmlElement yAxisElement in yAxesElement.ChildNodes)
                {
                    if (yAxisElement.Name != "YAxis")
                    {
                        // N.B. we should never get here because it's the only child node that
                        // we're adding. ... but, this is future proof the code in the event we
                        // decide to differentiate between axis types
                        continue;
                    }
                    // Each CreateEmptyStackingYAxis call restacks every axis evenly, resetting the
                    // dock order, margin and percentages of those loaded earlier, so only the last
                    // axis keeps the saved dock values.
                    PlotYAxis yAxis = CreateEmptyStackingYAxis();
                    yAxis.Name = XMLHelper.LoadAttribute(yAxisElement, "Name", string.Empty);
                    yAxis.Title.Text = XMLHelper.LoadAttribute(yAxisElement, "Title", string.Empty);
                    yAxis.Min = XMLHelper.LoadAttribute(yAxisElement, "Min", 0.0);
                    yAxis.Span = XMLHelper.LoadAttribute(yAxisElement, "Span", 1.0);
                    yAxis.DockOrder = XMLHelper.LoadAttribute(yAxisElement, "DockOrder", 0);
                    yAxis.DockMargin = XMLHelper.LoadAttribute(yAxisElement, "DockMargin", 0);
                    yAxis.DockPercentStart = XMLHelper.LoadAttribute(yAxisElement, "DockPercentStart", 0.0);
                    yAxis.DockPercentStop = XMLHelper.LoadAttribute(yAxisElement, "DockPercentStop", 1.0);
                }
            }

            if (graphElement.SelectSingleNode("Channels") is XmlElement channelsElement)
            {
                foreach (XmlElement channelElement in channelsElement.ChildNodes)
                {
                    if (channelElement.Name != "Channel")
                    {
                        // N.B. we should never get here because it's the only child node that
                        // we're adding. ... but, this is future proof the code in the event we
                        // decide to differentiate between channel types
                        continue;
                    }
                    // Every saved channel is recreated as a trace channel, and its marker
                    // visibility follows MarkersButton at the moment of loading.
                    PlotChannelTrace plotTimeChannel = CreateEmptyTimeChannel();
                    plotTimeChannel.Name = XMLHelper.LoadAttribute(channelElement, "Name", string.Empty);
                    plotTimeChannel.YAxisName = XMLHelper.LoadAttribute(channelElement, "AssignedYAxisName", string.Empty);
                    plotTimeChannel.TitleText = XMLHelper.LoadAttribute(channelElement, "Title", string.Empty);
                    plotTimeChannel.Color = XMLHelper.LoadColor(channelElement, "Color", Color.White);
                }
            }
            if (graphElement.SelectSingleNode("GraphObservations") is XmlElement observationsElement)
            {
                foreach (XmlElement observationElement in observationsElement.ChildNodes)
                {
                    if (observationElement.Name != "GraphObservation")
                    {
                        // N.B. we should never get here because it's the only child node that
                        // we're adding. ... but, this is future proof the code in the event we
                        // decide to differentiate between observation types
                        continue;
                    }
                    GraphObservation graphObs = new GraphObservation();
                    graphObs.LoadXML(observationElement);
                    string channelName = XMLHelper.LoadAttribute(observationElement, "AssignedChannelName", string.Empty);
                    // The channel is found by the name saved in AssignedChannelName;
                    // Dictionary.Add throws if an equal observation key is already present.
                    PlotChannelBase plotChannel = Plot.Channels[channelName];
                    m_channelAssignment.Add(graphObs, plotChannel);
                }
            }

            if (graphElement.SelectSingleNode("ToolbarButtons") is XmlElement buttonsElement)
            {
                List<ButtonState> buttonStates = new List<ButtonState>();
                foreach (XmlElement buttonElement in buttonsElement.ChildNodes)
                {
                    if (buttonElement.Name != "Button")
                    {
                        // N.B. we should never get here because it's the only child node that
                        // we're adding. ... but, this is future proof the code in the event we
                        // decide to differentiate between channel types
                        continue;
                    }
                    // Missing attributes give an empty name, which matches no case in
                    // SetButtonStates, and a Pushed of false.
                    ButtonState buttonState = new ButtonState
                    {
                        Name = XMLHelper.LoadAttribute(buttonElement, "Name", string.Empty),
                        Pushed = XMLHelper.LoadAttribute(buttonElement, "Pushed", false)
                    };
                    buttonStates.Add(buttonState);
                }
                // Applying the saved states also sets grid, marker, legend and cursor visibility
                // to match.
                SetButtonStates(buttonStates);
            }
        }

        /// <summary>
        /// Creates an observation sized to RingBufferSize, gives it a new stacked Y axis from -100
        /// to 100 (min -100, span 200) and a new channel in the next colour, records the pair and
        /// subscribes it. Does nothing until Subscribe has supplied a proxy.
        /// </summary>
        public void AddTimeChannelToNewStackingYAxis(ObservationSubscriptionSource oss)
        {
            if (null == m_iuiSubscriptionProxy)
            {
                return;
            }

            GraphObservation graphObs = new GraphObservation(oss, RingBufferSize);
            graphObs.UpdateDescriptions(m_iuiSubscriptionProxy);
            // Names are random base64 strings; they are what RemoveYAxis, channel YAxisName and
            // LoadXML use to find axes and channels.
            string yAxisName = GetUniqueYAxisName();
            string channelName = GetUniqueChannelName();
            AddStackingYAxis(yAxisName, graphObs.GetAxisDescription(), -100.0, 200.0);
            PlotChannelTrace plotTimeChannel = AddTimeChannelToYAxis(yAxisName, channelName, graphObs.GetChannelDescription(), GraphColours.GetColour());
            m_channelAssignment.Add(graphObs, plotTimeChannel);
            m_iuiSubscriptionProxy.SubscribeTo_Observation(new ObservationDataDelegate(ObservationsHandler), graphObs.Source, m_dMaxObservationDataRateHertz);
        }

        /// <summary>
        /// Like the new-axis variant but puts the channel on the named existing axis. It does not
        /// check the proxy, so Subscribe must already have run, and it does not check that the axis
        /// name exists.
        /// </summary>
        public void AddTimeChannelToExistingYAxis(ObservationSubscriptionSource oss, string yAxisName)
        {
            GraphObservation graphObs = new GraphObservation(oss, RingBufferSize);
            graphObs.UpdateDescriptions(m_iuiSubscriptionProxy);
            string channelName = GetUniqueChannelName();
            PlotChannelTrace plotTimeChannel = AddTimeChannelToYAxis(yAxisName, channelName, graphObs.GetChannelDescription(), GraphColours.GetColour());
            m_channelAssignment.Add(graphObs, plotTimeChannel);
            m_iuiSubscriptionProxy.SubscribeTo_Observation(new ObservationDataDelegate(ObservationsHandler), graphObs.Source, m_dMaxObservationDataRateHertz);
        }

        /// <summary>
        /// Unsubscribes the observation, removes its channel and its mapping, and removes the
        /// channel's Y axis when no remaining observation uses it, returning true in that case. The
        /// dictionary indexer throws KeyNotFoundException for an observation that is not mapped.
        /// </summary>
        public bool RemoveChannel(GraphObservation graphObs)
        {
            bool bYAxisRemoved = false;

            m_iuiSubscriptionProxy.UnSubscribeTo_Observation(new ObservationDataDelegate(ObservationsHandler), graphObs.Source);
            PlotChannelBase channel = m_channelAssignment[graphObs];
            string yAxisName = channel.YAxisName;
            RemoveChannel(channel);
            m_channelAssignment.Remove(graphObs);
            // This lookup runs after the mapping is removed, so the removed observation is not
            // counted.
            List<GraphObservation> graphObsList = GetGraphObservationsForYAxis(yAxisName);
            if (0 == graphObsList.Count)
            {
                bYAxisRemoved = true;
                RemoveYAxis(yAxisName);
            }

            return bYAxisRemoved;
        }

        /// <summary>
        /// The loop can remove entries because it walks a new list from
        /// GetGraphObservationsForYAxis, not the dictionary itself; the axis goes with its last
        /// channel.
        /// </summary>
        public void RemoveAllChannels(string yAxisName)
        {
            List<GraphObservation> graphObsList = GetGraphObservationsForYAxis(yAxisName);
            foreach (GraphObservation graphObs in graphObsList)
            {
                RemoveChannel(graphObs);
            }
        }

        public void RemoveAllChannels()
        {
            // Keys are copied to an array first because RemoveChannel removes dictionary entries,
            // and changing a Dictionary while enumerating its keys throws
            // InvalidOperationException.
            GraphObservation[] graphObs = new GraphObservation[m_channelAssignment.Keys.Count];
            m_channelAssignment.Keys.CopyTo(graphObs, 0);
            foreach (GraphObservation entry in graphObs)
            {
                RemoveChannel(entry);
            }
        }

        /// <summary>
        /// Linear scan comparing each mapped channel's YAxisName; returns a new, possibly empty,
        /// list.
        /// </summary>
        public List<GraphObservation> GetGraphObservationsForYAxis(string yAxisName)
        {
            List<GraphObservation> result = new List<GraphObservation>();
            foreach (GraphObservation graphObs in m_channelAssignment.Keys)
            {
                if (m_channelAssignment[graphObs].YAxisName == yAxisName)
                {
                    result.Add(graphObs);
                }
            }
            return result;
        }

        /// <summary>
        /// Switches the X axis to a time display: values are OLE dates formatted as HH:mm:ss.fff,
        /// tracking is anchored on the right, there are five fixed major ticks, and the window is
        /// 10/(24·60) day, which is 10 minutes, starting at the local current time.
        /// xAxis_BoundsChanged later retunes the tick counts and format to the actual span.
        /// </summary>
        public void SetXAxisTimeBased()
        {
            GraphType = GraphType.StackedTimeSeries;
            PlotXAxis xAxis = Plot.XAxes[0];
            Plot.ToolBarAdapter.DoButtonClickAxesScroll();
            xAxis.ContextMenuEnabled = false;
            xAxis.ControlKeyToggleEnabled = false;
            xAxis.ScaleDisplay.Margin = 0;
            xAxis.ScaleDisplay.TextFormatting.Style = TextFormatDoubleStyle.DateTimeFormat;
            xAxis.ScaleDisplay.TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
            xAxis.ScaleDisplay.TextFormatting.Precision = 0;
            xAxis.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.Precision2Digits;
            xAxis.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.RightFixed;
            xAxis.Tracking.Style = PlotTrackingStyle.ShowRight;
            xAxis.Tracking.RestoreValuesOnResume = false;
            xAxis.Tracking.Enabled = true;
            xAxis.ScaleDisplay.GeneratorStyle = ScaleGeneratorStyle.Fixed;
            xAxis.ScaleDisplay.GeneratorFixed.MajorCount = 5;
            double dTimeSpan = 10.0 / (24.0 * 60.0);
            xAxis.Min = DateTime.Now.ToOADate();
            xAxis.Span = dTimeSpan;
        }

        /// <summary>
        /// Axis values are OLE dates in days, so seconds are divided by 86400: 3600 s becomes about
        /// 0.0417. Does nothing unless the graph is a time series with exactly one X axis.
        /// </summary>
        public void SetXAxisTimeSpanSeconds(double timeSpanSeconds)
        {
            if (!IsTimeSeries)
            {
                return;
            }
            if (Plot.XAxes.Count == 1)
            {
                Plot.XAxes[0].ScaleRange.Span = timeSpanSeconds / (24.0 * 60.0 * 60.0);
            }
        }

        /// <summary>
        /// Expects an OLE automation date in days, not seconds; the same guards apply as in
        /// SetXAxisTimeSpanSeconds.
        /// </summary>
        public void SetXAxisTimeMin(double timeMinDays)
        {
            if (!IsTimeSeries)
            {
                return;
            }
            if (Plot.XAxes.Count == 1)
            {
                Plot.XAxes[0].ScaleRange.Min = timeMinDays;
            }
        }

        public void ClearAllData()
        {
            Plot.ClearAllData();
        }

        /// <summary>
        /// Builds a Y axis docked in the first data view, copying grid-line visibility and styles
        /// from the first X axis so it matches the grid toggle, adds it to the plot and restacks
        /// all Y axes. Name, title and range are left for the caller.
        /// </summary>
        public PlotYAxis CreateEmptyStackingYAxis()
        {
            PlotYAxis yAxis = new PlotYAxis
            {
                DockOrder = 0,
                DockDataViewName = Plot.DataViews[0].Name,
                DockMargin = 0
            };
            yAxis.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.Precision2Digits;
            yAxis.ScaleDisplay.Margin = 0;
            yAxis.ScaleDisplay.TextRotation = TextRotation.AzimuthVerticalCenter;
            yAxis.Title.MarginSpacing = 0.0;
            yAxis.Title.Visible = true;
            yAxis.GridLines.Visible = Plot.XAxes[0].GridLines.Visible;
            yAxis.GridLines.Minor.Style = Plot.XAxes[0].GridLines.Minor.Style;
            yAxis.GridLines.Mid.Style = Plot.XAxes[0].GridLines.Mid.Style;
            yAxis.GridLines.Major.Style = Plot.XAxes[0].GridLines.Major.Style;
            yAxis.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.RightFixed;
            yAxis.Tracking.RestoreValuesOnResume = false;
            yAxis.Tracking.Enabled = true;
            yAxis.Tracking.Style = PlotTrackingStyle.ShowMinimum;
            yAxis.Tracking.ZoomToFitInView();
            yAxis.UserCanEdit = false;
            yAxis.CanFocus = false;
            Plot.YAxes.Add(yAxis);
            // Restacking here gives each axis an equal band; a caller that sets dock values
            // afterwards overrides them for that one axis only.
            EnforceVerticalYAxisStacking();
            return yAxis;
        }

        public PlotYAxis AddStackingYAxis(string yAxisName, string yAxisTitle, double yAxisMin, double yAxisSpan)
        {
            PlotYAxis yAxis = CreateEmptyStackingYAxis();
            yAxis.Name = yAxisName;
            yAxis.Title.Text = yAxisTitle;
            yAxis.Min = yAxisMin;
            yAxis.Span = yAxisSpan;
            return yAxis;
        }

        /// <summary>
        /// The null check covers a name for which the collection returns no axis; after a removal
        /// the remaining axes are restacked to share the full height.
        /// </summary>
        public void RemoveYAxis(string yAxisName)
        {
            PlotYAxis yAxisToRemove = Plot.YAxes[yAxisName];
            if (null != yAxisToRemove)
            {
                Plot.YAxes.Remove(yAxisToRemove);
                if (Plot.YAxes.Count > 0)
                {
                    EnforceVerticalYAxisStacking();
                }
            }
        }

        /// <summary>
        /// Creates a visible trace channel bound to the first X axis, with small star markers that
        /// follow MarkersButton, sized to RingBufferSize and sending tracking data to both axes,
        /// and adds it to the plot; callers set the Y axis, name, title and colour.
        /// </summary>
        public PlotChannelTrace CreateEmptyTimeChannel()
        {
            PlotChannelTrace timeChannel = new PlotChannelTrace
            {
                ContextMenuEnabled = true
            };
            timeChannel.Markers.Size = 2;
            timeChannel.Markers.Style = PlotMarkerStyle.Star5;
            timeChannel.Markers.Visible = MarkersButton.Pushed;
            timeChannel.RingBufferCount = RingBufferSize;
            timeChannel.Visible = true;
            timeChannel.UserCanEdit = false;
            timeChannel.UserCanMoveDataPoints = false;
            timeChannel.SendXAxisTrackingData = true;
            timeChannel.SendYAxisTrackingData = true;
            timeChannel.Trace.Style = PlotPenStyle.Solid;
            timeChannel.Trace.Visible = true;
            timeChannel.XAxisName = Plot.XAxes[0].Name;
            Plot.Channels.Add(timeChannel);
            return timeChannel;
        }

        public PlotChannelTrace AddTimeChannelToYAxis(string yAxisName, string channelName, string channelTitle, Color colour)
        {
            PlotChannelTrace timeChannel = CreateEmptyTimeChannel();
            timeChannel.YAxisName = yAxisName;
            timeChannel.Name = channelName;
            timeChannel.TitleText = channelTitle;
            timeChannel.Color = colour;
            return timeChannel;
        }

        public void RemoveChannel(PlotChannelBase channel)
        {
            Plot.Channels.Remove(channel);
        }

        /// <summary>
        /// Adds one point, then reapplies X-axis tracking from m_bExplicitlyPaused; returns
        /// whatever the channel's AddXY returns.
        /// </summary>
        public int AddXY(PlotChannelBase channel, DateTime utcTimeStamp, double value)
        {
            int result = channel.AddXY(utcTimeStamp, value);
            Plot.XAxes[0].Tracking.Enabled = !m_bExplicitlyPaused;
            return result;
        }

        /// <summary>
        /// Records every toolbar button in toolbar order, separators included, as a name and pushed
        /// state for SaveXML.
        /// </summary>
        public List<ButtonState> GetButtonStates()
        {
            ToolBar.ToolBarButtonCollection buttons = m_StandardToolBar.Buttons;
            List<ButtonState> result = new List<ButtonState>();
            foreach (ToolBarButton button in buttons)
            {
                ButtonState buttonState = new ButtonState(button.Name, button.Pushed);
                result.Add(buttonState);
            }
            return result;
        }

        /// <summary>
        /// For every entry ResumeButton is set to that entry's pushed state and resume-all runs, so
        /// the last entry in the list decides ResumeButton's final state. Grid, markers, legend and
        /// cursor entries also update what the plot shows; the other names only get the resume
        /// step.
        /// </summary>
        public void SetButtonStates(List<ButtonState> value)
        {
            foreach (ButtonState buttonState in value)
            {
                {
                    // Execute these two lines, even when unpaused, we need to unsubscribe events from the control (Iocomp)
                    ResumeButton.Pushed = buttonState.Pushed;
                    Plot.ToolBarAdapter.DoButtonClickTrackingResumeAll();
                }
                switch (buttonState.Name)
                {
                    case "CursorButton":
                        {
                            CursorButton.Pushed = buttonState.Pushed;
                            Plot.DataCursors[0].Visible = buttonState.Pushed;
                            break;
                        }
                    case "GridButton":
                        {
                            GridButton.Pushed = buttonState.Pushed;
                            SetGridLineVisibility(buttonState.Pushed);
                            break;
                        }
                    case "MarkersButton":
                        {
                            MarkersButton.Pushed = buttonState.Pushed;
                            SetMarkersVisibility(buttonState.Pushed);
                            break;
                        }
                    case "LegendButton":
                        {
                            LegendButton.Pushed = buttonState.Pushed;
                            if (Plot.Legends[0] is PlotLegendBasic plotLegend0)
                            {
                                plotLegend0.Visible = buttonState.Pushed;
                            }
                            break;
                        }
                    case "ResumeButton":
                        {
                            break;
                        }
                    case "PauseButton":
                        {
                            break;
                        }
                    case "ZoomOutButton":
                        {
                            break;
                        }
                    case "ZoomInButton":
                        {
                            break;
                        }
                    case "ZoomSelectionButton":
                        {
                            break;
                        }
                    case "PrinterButton":
                        {
                            break;
                        }
                }
            }
        }

        private void m_Plot_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Retunes X-axis ticks whenever the axis bounds change. The span in days is converted to
        /// seconds, the nearest table entry supplies the label format, and the first pair whose
        /// MajorGap fits in the number of 80-pixel cells is used. Example: a 400-pixel axis gives 5
        /// cells, so the first pair with MajorGap of 5 or less wins; with a 50-pixel axis no pair
        /// fits and the loop leaves the last pair in place.
        /// </summary>
        private void xAxis_BoundsChanged(object sender, BoundsEventArgs e)
        {
            {
                if (Plot.XAxes.Count == 0)
                {
                    return;
                }
            }
            PlotXAxis xAxis = Plot.XAxes[0];
            int gridSize = 80;
            int maxCells = xAxis.Bounds.Width / gridSize;
            IntervalInfo intervalInfo = GetNearestIntervalInfo(xAxis.ScaleRange.Span * 24.0 * 60.0 * 60.0);
            xAxis.ScaleDisplay.TextFormatting.DateTimeFormat = intervalInfo.DateTimeFormat;
            MMG mmg = null;
            foreach (MMG availableInterval in intervalInfo.AvailableIntervals)
            {
                mmg = availableInterval;
                if (mmg.MajorGap <= maxCells)
                {
                    break;
                }
            }
            // mmg stays null only when the chosen entry lists no intervals.
            if (null == mmg)
            {
                return;
            }
            xAxis.ScaleDisplay.GeneratorFixed.MajorCount = mmg.MajorGap + 1;
            xAxis.ScaleDisplay.GeneratorFixed.MinorCount = mmg.MinorGap - 1;
        }

        private void GraphingCtrl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pause, Resume and Zoom Selection only update the pause flag here; grid, markers, legend,
        /// zoom-to-fit and print are acted on directly.
        /// </summary>
        private void m_StandardToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button.Name == "GridButton")
            {
                SetGridLineVisibility(e.Button.Pushed);
            }
            else if (e.Button.Name == "MarkersButton")
            {
                SetMarkersVisibility(e.Button.Pushed);
            }
            else if (e.Button.Name == "ZoomToFitButton")
            {
                SetZoomToFit();
            }
            else if (e.Button.Name == "LegendButton")
            {
                if (Plot.Legends[0] is PlotLegendBasic plotLegend0)
                {
                    plotLegend0.Visible = e.Button.Pushed;
                }
            }
            else if (e.Button.Name == "PrinterButton")
            {                
                // Printing is deferred: the flag marks the next clipboard bitmap as a print
                // capture, and WndProc opens the dialog once the synthesized Alt+Print Screen puts
                // that bitmap on the clipboard.
                m_bRequestedScreenDump = true;
                CaptureAndSave();
            }
            else if (e.Button.Name == "PauseButton" || e.Button.Name == "ZoomSelectionButton")
            {
                // Zoom Selection sets the same flag as Pause, so both leave tracking off until
                // Resume is clicked.
                m_bExplicitlyPaused = true;
            }
            else if (e.Button.Name == "ResumeButton")
            {
                m_bExplicitlyPaused = false;
            }
            // Raised after this control's own handling, so subscribers see grid, marker and legend
            // changes already applied; the next line then overrides any tracking change a
            // subscriber made.
            CustomToolBarButtonClick?.Invoke(e.Button.Name, e.Button.Pushed);
            Plot.XAxes[0].Tracking.Enabled = !m_bExplicitlyPaused;
        }

        /// <summary>
        /// Always runs on the UI thread: a call from another thread is re-posted with BeginInvoke
        /// and returns at once. Each observation whose Source equals the event source gets the
        /// first value of ea.Values at the event timestamp, added to its own history and, when
        /// mapped to a trace channel, to that channel. Graphs that are not time series ignore all
        /// data, and errors are logged rather than raised to the caller.
        /// </summary>
        public void ObservationsHandler(object sender, ObservationDataEventArgs ea)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ObservationDataDelegate(ObservationsHandler), new[] { sender, ea });
                return;
            }
            GraphObservation graphObs = null;
            try
            {
                // More than one observation can share a source, and each one is updated; the loop
                // does not stop at the first match.
                foreach (GraphObservation gObs in m_channelAssignment.Keys)
                {
                    // Assigned before the source check so that the catch block can report the
                    // observation being processed when an error occurred.
                    graphObs = gObs;
                    if (ea.Source != gObs.Source || !IsTimeSeries)
                    {
                        continue;
                    }
                    PlotChannelTrace timeChannel = m_channelAssignment[gObs] as PlotChannelTrace;
                    TimePlotPoint graphPoint = new TimePlotPoint(ea.TimeStamp, ea.Values[0]);
                    CommonTime ct = graphPoint.DateTime;
                    CommonTime ctLast = gObs.PlottedPoints.Count > 0 ? gObs.PlottedPoints[gObs.PlottedPoints.Count - 1].DateTime : CommonTime.MinValue;
                    long tickDelta = ct.Ticks - ctLast.Ticks;
                    gObs.AddPoint(graphPoint);
                    // A mapped channel that is not a PlotChannelTrace gives null from the cast,
                    // and the point then stays only in the observation's history.
                    if (null == timeChannel)
                    {
                        continue;
                    }
                    timeChannel.AddXY(ea.TimeStamp.DateTime, ea.Values[0]);
                }
            }
            catch (Exception ex)
            {
                // Logs the channel description and up to the last three plotted points. Example:
                // with 2 points start becomes -1, is raised to 0, and both points are logged. If
                // no observation was visited, the exception is swallowed without a log entry.
                if (null != graphObs)
                {
                    string log = graphObs.GetChannelDescription() + "\n";
                    int count = graphObs.PlottedPoints.Count;
                    int start = count - 3;
                    if (start < 0)
                    {
                        start = 0;
                    }
                    for (int i = start; i < count; ++i)
                    {
                        PlotPoint plotPoint = graphObs.PlottedPoints[i];
                        log += plotPoint?.ToString() + '\n';
                    }
                    WindowsEvent.Log(ex, log);
                }
            }
        }

        /// <summary>
        /// Creates the single X axis named "X-Axis 1" with dashed grid lines and hooks
        /// BoundsChanged, so tick spacing follows the axis width and span.
        /// </summary>
        private void AddXAxis()
        {
            PlotXAxis xAxis = new PlotXAxis
            {
                CanFocus = false,
                ContextMenuEnabled = true,
                ControlKeyToggleEnabled = true,
                UserCanEdit = false,
                DockOrder = 0
            };
            xAxis.GridLines.Minor.Style = PlotPenStyle.Dash;
            xAxis.GridLines.Mid.Style = PlotPenStyle.Dash;
            xAxis.GridLines.Major.Style = PlotPenStyle.Dash;
            xAxis.Name = "X-Axis 1";
            xAxis.Title.Text = xAxis.Name;
            Plot.XAxes.Add(xAxis);
            xAxis.BoundsChanged += new BoundsChangeEventHandler(xAxis_BoundsChanged);            
        }

        /// <summary>
        /// Zooms each Y axis to fit the data in view; the X axis is left unchanged.
        /// </summary>
        private void SetZoomToFit()
        {
            for (int i = 0; i < Plot.YAxes.Count; ++i)
            {
                Plot.YAxes[i].Tracking.ZoomToFitInView();
            }
        }

        /// <summary>
        /// Only trace and XY-trace channels have their markers toggled, each reached through the
        /// matching typed collection view at the same index.
        /// </summary>
        private void SetMarkersVisibility(bool value)
        {
            for (int i = 0; i < Plot.Channels.Count; ++i)
            {
                if (Plot.Channels[i] is PlotChannelTraceXY)
                {
                    Plot.Channels.TraceXY[i].Markers.Visible = value;
                }
                else if (Plot.Channels[i] is PlotChannelTrace)
                {
                    Plot.Channels.Trace[i].Markers.Visible = value;
                }
            }
        }

        /// <summary>
        /// The grid toggle also shows or hides each data view's inside fill and its pen, not only
        /// the axis grid lines.
        /// </summary>
        private void SetGridLineVisibility(bool value)
        {
            for (int i = 0; i < Plot.XAxes.Count; ++i)
            {
                Plot.XAxes[i].GridLines.Visible = value;
            }
            for (int i = 0; i < Plot.YAxes.Count; ++i)
            {
                Plot.YAxes[i].GridLines.Visible = value;
            }
            for (int i = 0; i < Plot.DataViews.Count; ++i)
            {
                Plot.DataViews[i].FillInside.Visible = value;
                Plot.DataViews[i].FillInside.Pen.Visible = value;
            }
        }

        /// <summary>
        /// Gives the Y axes equal bands of the data view: axis 0 takes the band ending at 1.0 and
        /// each later axis the next band down. Example: three axes get 1.0–0.667, 0.667–0.333 and
        /// 0.333–0; the last start is set to exactly 0 so rounding in the repeated subtraction
        /// leaves no gap. One axis takes the full 0–1 range, and with none nothing changes.
        /// </summary>
        private void EnforceVerticalYAxisStacking()
        {
            if (0 == Plot.YAxes.Count)
            {
                return;
            }
            if (1 == Plot.YAxes.Count)
            {
                Plot.YAxes[0].DockOrder = 0;
                Plot.YAxes[0].DockMargin = 0;
                Plot.YAxes[0].DockPercentStart = 0.0;
                Plot.YAxes[0].DockPercentStop = 1.0;
                return;
            }
            double dDockGapPercent = 1.0 / Plot.YAxes.Count;
            double dDockGapPercentAccumulating = 1.0;
            for (int i = 0; i < Plot.YAxes.Count; ++i)
            {
                Plot.YAxes[i].DockOrder = 0;
                Plot.YAxes[i].DockMargin = 0;
                Plot.YAxes[i].DockPercentStop = dDockGapPercentAccumulating;
                dDockGapPercentAccumulating -= dDockGapPercent;
                Plot.YAxes[i].DockPercentStart = i < Plot.YAxes.Count - 1 ? dDockGapPercentAccumulating : 0.0;
            }
        }

        /// <summary>
        /// Wraps a base64 form of a random 64-bit value as "YAxis&lt;...&gt;"; repeats are not
        /// checked against existing names.
        /// </summary>
        private string GetUniqueYAxisName()
        {
            string uniqueId = RandomNumberSingleton.ToBase64(RandomNumberSingleton.NewInt64);
            return "YAxis<" + uniqueId + ">";
        }

        /// <summary>
        /// Same scheme with a "Channel&lt;...&gt;" wrapper; SaveXML and LoadXML relink observations
        /// through these names.
        /// </summary>
        private string GetUniqueChannelName()
        {
            string uniqueId = RandomNumberSingleton.ToBase64(RandomNumberSingleton.NewInt64);
            return "Channel<" + uniqueId + ">";
        }

        /// <summary>
        /// Candidate tick layouts by span: each entry holds a span in seconds from 10 s to one
        /// week, the label format, and number pairs listed with the first value decreasing. Spans
        /// from 120 s to 36000 s drop milliseconds from the labels, and spans of a day or more
        /// switch to day/month with hours and minutes.
        /// </summary>
        private static readonly IntervalInfo[] s_intervalInfo = new IntervalInfo[]
        {
            new IntervalInfo(10, "HH:mm:ss.fff", new MMG[]{
                new MMG(10, 1), new MMG(5, 2), new MMG(2, 5), new MMG(1, 5)}),
            new IntervalInfo(20, "HH:mm:ss.fff", new MMG[]{
                new MMG(10, 1), new MMG(4, 5), new MMG(2, 5), new MMG(1, 4)}),
            new IntervalInfo(30, "HH:mm:ss.fff", new MMG[]{
                new MMG(10, 1), new MMG(6, 5), new MMG(5, 6), new MMG(3, 5), new MMG(2, 3), new MMG(1, 6)}),
            new IntervalInfo(60, "HH:mm:ss.fff", new MMG[]{
                new MMG(12, 1), new MMG(6, 5), new MMG(4, 3), new MMG(3, 4), new MMG(2, 6), new MMG(1, 6)}),
            new IntervalInfo(120, "HH:mm:ss", new MMG[]{
                new MMG(12, 1), new MMG(8, 3), new MMG(4, 6), new MMG(2, 4), new MMG(1, 2)}),
            new IntervalInfo(300, "HH:mm:ss", new MMG[]{
                new MMG(10, 1), new MMG(5, 4), new MMG(1, 5)}),
            new IntervalInfo(600, "HH:mm:ss", new MMG[]{
                new MMG(10, 1), new MMG(5, 2), new MMG(2, 5), new MMG(1, 5)}),
            new IntervalInfo(1200, "HH:mm:ss", new MMG[]{
                new MMG(10, 1), new MMG(4, 5), new MMG(2, 5), new MMG(1, 4)}),
            new IntervalInfo(1800, "HH:mm:ss", new MMG[]{
                new MMG(10, 1), new MMG(6, 5), new MMG(5, 6), new MMG(3, 5), new MMG(2, 3), new MMG(1, 6)}),
            new IntervalInfo(3600, "HH:mm:ss", new MMG[]{
                new MMG(12, 1), new MMG(6, 5), new MMG(4, 3), new MMG(3, 4), new MMG(2, 6), new MMG(1, 6)}),
            new IntervalInfo(7200, "HH:mm:ss", new MMG[]{
                new MMG(12, 1), new MMG(8, 3), new MMG(4, 6), new MMG(2, 4), new MMG(1, 2)}),
            new IntervalInfo(18000, "HH:mm:ss", new MMG[]{
                new MMG(10, 1), new MMG(5, 4), new MMG(1, 5)}),
            new IntervalInfo(36000, "HH:mm:ss", new MMG[]{
                new MMG(10, 1), new MMG(5, 2), new MMG(2, 5), new MMG(1, 5)}),
            new IntervalInfo(86400, "dd/MM,HH:mm", new MMG[]{
                new MMG(12, 2), new MMG(6, 4), new MMG(4, 6), new MMG(3, 8), new MMG(2, 6), new MMG(1, 4)}),
            new IntervalInfo(172800, "dd/MM,HH:mm", new MMG[]{
                new MMG(12, 4), new MMG(8, 3), new MMG(6, 8), new MMG(4, 6), new MMG(3, 4), new MMG(2, 6), new MMG(1, 6)}),
            new IntervalInfo(604800, "dd/MM,HH:mm", new MMG[]{
                new MMG(7, 2), new MMG(1, 7)})
        };
        /// <summary>
        /// Chooses what happens once a print capture arrives: a printer dialog that prints
        /// directly, or a maximized print preview.
        /// </summary>
        public enum EPrintAction { SelectPrinter, PrintPreview }
        private EPrintAction m_ePrintAction = EPrintAction.SelectPrinter;
        public EPrintAction PrintButtonAction
        {
            get => m_ePrintAction;
            set => m_ePrintAction = value;
        }

        /// <summary>
        /// Same path as the toolbar's print button: the dialog opens later, from WndProc, once the
        /// capture reaches the clipboard.
        /// </summary>
        public void Print()
        {
            m_bRequestedScreenDump = true;
            CaptureAndSave();
        }

        /// <summary>
        /// Delegates to the virtual PrintPage so that a derived control can override the page
        /// layout.
        /// </summary>
        private void m_PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrintPage(e);
        }

        // CaptureAndSave and NativePrintSupport
        //
        private bool GetImageFromClipboard()
        {
            // Takes a bitmap from the clipboard into m_userControlBitmap, replacing any earlier
            // capture, and converts it in place. Returns false when no bitmap is present or when
            // reading or converting throws; the exception is then logged.
            try
            {
                IDataObject clipData = Clipboard.GetDataObject();
                if ((null != clipData) && clipData.GetDataPresent(DataFormats.Bitmap))
                {
                    m_userControlBitmap = clipData.GetData(DataFormats.Bitmap) as Bitmap;
                    ConvertToGreyScaleAndInvert();
                    return true;
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return false;
        }

        /// <summary>
        /// The matrix turns each pixel into one minus its luminance, weighted 0.30, 0.59 and 0.11,
        /// giving an inverted greyscale that keeps alpha. Example: white becomes 1 − 1.00 = 0,
        /// black, black becomes 1, white, and pure red becomes 1 − 0.30 = 0.70. The bitmap is drawn
        /// onto itself through these attributes, so its original pixels are overwritten.
        /// </summary>
        private void ConvertToGreyScaleAndInvert()
        {
            //create the inverted grayscale ColorMatrix
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]
            {
                new float[] {-0.30f, -0.30f,  -0.30f, 0, 0},
                new float[] {-0.59f, -0.59f, -0.59f, 0, 0},
                new float[] {-0.11f, -0.11f, -0.11f, 0, 0},
                new float[] {0,  0, 0, 1, 0},
                new float[] {1, 1, 1, 0, 1}
            });
            
            //create some image attributes
            ImageAttributes attributes = new ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);         
            
            //draw the image over itself
            //using the grayscale color matrix

            {
                // DrawImage(Image image, Rectangle destRect, Int32 srcX, Int32 srcY, Int32 srcWidth, Int32 srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr)
                // Draws the specified portion of the specified Image at the specified location and with the specified size.

                Graphics myGraphics = Graphics.FromImage(m_userControlBitmap);
                Rectangle rectangle = new Rectangle(0, 0, m_userControlBitmap.Width, m_userControlBitmap.Height);
                myGraphics.DrawImage(m_userControlBitmap, rectangle, 0, 0, m_userControlBitmap.Width,
                   m_userControlBitmap.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Uses no instance state. It simulates Alt down, Print Screen down, Print Screen up and
        /// Alt up as four separate keyboard inputs, which in Windows copies the active window to
        /// the clipboard. The image therefore shows whichever window is active and arrives later,
        /// through WM_DRAWCLIPBOARD in WndProc.
        /// </summary>
        static void CaptureAndSave()
        {
            //  <Alt><PrtScn>
            {
                NativePrintSupport.INPUT[] list = new NativePrintSupport.INPUT[2];
                // type 1 marks a keyboard input; only this first element is ever sent, reused for
                // all four events.
                list[0] = new NativePrintSupport.INPUT { type = 1 };
                list[0].ki.m_wScan = 0;
                list[0].ki.m_time = 0;
                list[0].ki.m_dwFlags = 0;
                list[0].ki.m_dwExtraInfo = IntPtr.Zero;

                list[0].ki.m_wVk = (ushort)NativePrintSupport.VK.MENU;
                NativePrintSupport.SendInput(1, ref list[0], Marshal.SizeOf(list[0]));

                list[0].ki.m_wVk = (ushort)NativePrintSupport.VK.SNAPSHOT;
                NativePrintSupport.SendInput(1, ref list[0], Marshal.SizeOf(list[0]));

                // Flags stay zero for the two key presses; from here on they carry KEYEVENTF_KEYUP
                // for both releases, Print Screen first and Alt last, the reverse of the press
                // order.
                list[0].ki.m_dwFlags = NativePrintSupport.KEYEVENTF_KEYUP;
                list[0].ki.m_wVk = (ushort)NativePrintSupport.VK.SNAPSHOT;
                NativePrintSupport.SendInput(1, ref list[0], Marshal.SizeOf(list[0]));

                list[0].ki.m_dwFlags = NativePrintSupport.KEYEVENTF_KEYUP;
                list[0].ki.m_wVk = (ushort)NativePrintSupport.VK.MENU;
                NativePrintSupport.SendInput(1, ref list[0], Marshal.SizeOf(list[0]));
            }
        }

        /// <summary>
        /// Clipboard viewer notifications and the hotkey message handled in WndProc.
        /// </summary>
        const int WM_DRAWCLIPBOARD = 0x0308;
        const int WM_CHANGECBCHAIN = 0x030D;
        const int WM_HOTKEY = 0x0312;
        /// <summary>
        /// Next window in the clipboard viewer chain as returned by SetClipboardViewer;
        /// notifications are passed to it, and WM_CHANGECBCHAIN can replace it.
        /// </summary>
        private IntPtr m_nextClipboardViewer = IntPtr.Zero;
        /// <summary>
        /// Set by the print button and Print(), and cleared after the dialog for the next clipboard
        /// bitmap has run; it stays set while no bitmap arrives.
        /// </summary>
        private bool m_bRequestedScreenDump = false;

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_DRAWCLIPBOARD:
                    // A clipboard change triggers a print only when it holds a bitmap and a print
                    // was requested through the toolbar or Print(). Any other bitmap arriving on
                    // the clipboard is still converted and stored as the print image, but nothing
                    // is printed.
                    // The notification is passed to the next viewer for every clipboard change.
                    NativePrintSupport.SendMessage(m_nextClipboardViewer, m.Msg, m.WParam, m.LParam);
                    if (GetImageFromClipboard())
                    {
                        if (m_bRequestedScreenDump)
                        {
                            Cursor = Cursors.WaitCursor;
                            if (m_ePrintAction == EPrintAction.SelectPrinter)
                            {
                                DoPrinterSelect();
                            }
                            else if (m_ePrintAction == EPrintAction.PrintPreview)
                            {
                                DoPrintPreview();
                            }
                            Cursor = Cursors.Default;
                            m_bRequestedScreenDump = false;
                        }
                        break;
                    }
                    break;
                // A window is leaving the chain: if it is the recorded next viewer, its successor
                // from LParam takes its place; otherwise the message is passed on down the chain.
                case WM_CHANGECBCHAIN:
                    if (m.WParam == m_nextClipboardViewer)
                    {
                        m_nextClipboardViewer = m.LParam;
                    }
                    else
                    {
                        NativePrintSupport.SendMessage(m_nextClipboardViewer, m.Msg, m.WParam, m.LParam);
                    }
                    break;
                // A hotkey starts a capture without setting m_bRequestedScreenDump, so the
                // resulting bitmap is stored but not printed. The three handled messages never
                // reach base.WndProc.
                case WM_HOTKEY:
                    CaptureAndSave();
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        // PrintPage and Printing
        //
        protected virtual void PrintPage(PrintPageEventArgs e)
        {
            // Draws a header of the "Source:" label with the parent form's title, the print date
            // and time, and a rule, stepping down by the height of the bold "Source: " text each
            // line, then places the captured bitmap below. Values are drawn 120 units to the right
            // of their labels. m_userControlBitmap must already hold a capture.
            Point ptLeftUp = new Point(e.MarginBounds.Left, e.MarginBounds.Top);
            float fTopMargin = ptLeftUp.Y;
            e.Graphics.DrawString("Source: ", m_fntBold, new SolidBrush(Color.DarkBlue), new PointF(ptLeftUp.X, fTopMargin));
            SizeF sz = e.Graphics.MeasureString("Source: ", m_fntBold);

            if (null != ParentForm)
            {
                e.Graphics.DrawString("Marksman " + ParentForm.Text, m_fntRegular, new SolidBrush(Color.DarkBlue), new PointF(ptLeftUp.X + 120, fTopMargin));
            }

            fTopMargin += sz.Height;
            e.Graphics.DrawString("Date / Time: ", m_fntBold, new SolidBrush(Color.DarkBlue), new PointF(ptLeftUp.X, fTopMargin));
            e.Graphics.DrawString(System.DateTime.Now.ToLongDateString() + " @ " + System.DateTime.Now.ToLongTimeString(), m_fntRegular, new SolidBrush(Color.DarkBlue), new PointF(ptLeftUp.X + 120, fTopMargin));

            fTopMargin += sz.Height + 2;
            e.Graphics.DrawLine(new Pen(new SolidBrush(Color.DarkBlue)), ptLeftUp.X, fTopMargin, ptLeftUp.X + e.MarginBounds.Width, fTopMargin);

            // The image starts one further line height plus 10 below the rule, and this running
            // offset is passed as the header height when scaling.
            fTopMargin += sz.Height + 10;
            Bitmap resizedImage = ResizeImageToFitOnPage(fTopMargin, e);
            e.Graphics.DrawImage(resizedImage, ptLeftUp.X, fTopMargin, resizedImage.Width, resizedImage.Height);
            // Only the scaled copy is disposed; m_userControlBitmap is kept for later pages or
            // previews.
            resizedImage.Dispose();
        }

        /// <summary>
        /// Scales the capture down, never up, keeping its aspect ratio, fitting the width first and
        /// then the height. Example: 1200×800 into 650 wide and 800 high becomes 650×433; 600×1200
        /// keeps width 600, then its height exceeds 800 and it becomes 400×800. The caller owns and
        /// disposes the returned bitmap.
        /// </summary>
        private Bitmap ResizeImageToFitOnPage(float headerHeight, PrintPageEventArgs e)
        {
            double dAspect = (double)m_userControlBitmap.Height / (double)m_userControlBitmap.Width;

            int nRequiredWidth = e.MarginBounds.Width;
            int nRequiredHeight = (int)(e.MarginBounds.Height - headerHeight);

            int nSizeWidthPixels = m_userControlBitmap.Width;
            int nSizeHeightPixels = m_userControlBitmap.Height;

            if (nSizeWidthPixels > nRequiredWidth)
            {
                nSizeWidthPixels = nRequiredWidth;
                nSizeHeightPixels = (int)(nRequiredWidth * dAspect);
            }

            if (nSizeHeightPixels > nRequiredHeight)
            {
                nSizeHeightPixels = nRequiredHeight;
                nSizeWidthPixels = (int)(nRequiredHeight / dAspect);
            }

            // A size of zero or less, such as when the header uses all the remaining height, makes
            // the Bitmap constructor throw.
            Bitmap bitmap = new Bitmap(nSizeWidthPixels, nSizeHeightPixels);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(m_userControlBitmap, 0, 0, nSizeWidthPixels, nSizeHeightPixels);
            }

            return bitmap;
        }

        /// <summary>
        /// Shows m_printDocument in a maximized preview, whose pages are rendered through PrintPage
        /// from the bitmap already captured.
        /// </summary>
        private void DoPrintPreview()
        {
            PrintPreviewDialog dialog = new PrintPreviewDialog
            {
                Document = m_printDocument,
                WindowState = FormWindowState.Maximized
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Prints only when the dialog returns OK, using the chosen printer settings; after a
        /// cancel nothing is printed and WndProc still clears the request flag.
        /// </summary>
        private void DoPrinterSelect()
        {
            PrintDialog dialog = new PrintDialog();

            if (DialogResult.OK == dialog.ShowDialog())
            {
                m_printDocument.PrinterSettings = dialog.PrinterSettings;
                m_printDocument.Print();
            }
        }

        /// <summary>
        /// Leaves the clipboard viewer chain first, passing on the next viewer, so later clipboard
        /// changes are no longer sent to this window; this step runs whether or not disposing is
        /// true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            NativePrintSupport.ChangeClipboardChain(this.Handle, m_nextClipboardViewer);

            if (disposing && (null != components))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Set up by InitializeComponent; the click handler and SetButtonStates match toolbar
        /// buttons by their Name strings.
        /// </summary>
        private IContainer components;
        private ImageList m_CustomImageList;
        private PlotToolBarStandard m_StandardToolBar;
        private PlotToolBarButton ResumeButton;
        private PlotToolBarButton PauseButton;
        private PlotToolBarButton ZoomOutButton;
        private PlotToolBarButton ZoomInButton;
        private PlotToolBarButton ZoomSelectionButton;
        private PlotToolBarButton CursorButton;
        private PlotToolBarButton PropertiesButton;
        private ToolBarButton GridButton;
        private ToolBarButton MarkersButton;
        private ToolBarButton Separator1;
        private ToolBarButton Separator3;
        private ToolBarButton ZoomToFitButton;
        private ToolBarButton LegendButton;
        private ToolBarButton Separator4;
        private ToolBarButton PrinterButton;

        /// <summary>
        /// Designer layout: creates the plot with one data cursor, one data view and one legend, an
        /// image list loaded from resources, and a flat toolbar of 15 buttons bound to the plot.
        /// Resume and Pause start disabled, and Grid, Legend and Markers are toggle buttons that
        /// start pushed, though the constructor turns the legend off again.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Graph));
            this.Plot = new Iocomp.Instrumentation.Plotting.Plot();
            this.m_CustomImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_StandardToolBar = new Iocomp.Instrumentation.Plotting.PlotToolBarStandard();
            this.ResumeButton = new Iocomp.Classes.PlotToolBarButton();
            this.PauseButton = new Iocomp.Classes.PlotToolBarButton();
            this.Separator1 = new System.Windows.Forms.ToolBarButton();
            this.ZoomOutButton = new Iocomp.Classes.PlotToolBarButton();
            this.ZoomInButton = new Iocomp.Classes.PlotToolBarButton();
            this.ZoomSelectionButton = new Iocomp.Classes.PlotToolBarButton();
            this.ZoomToFitButton = new System.Windows.Forms.ToolBarButton();
            this.Separator3 = new System.Windows.Forms.ToolBarButton();
            this.CursorButton = new Iocomp.Classes.PlotToolBarButton();
            this.GridButton = new System.Windows.Forms.ToolBarButton();
            this.LegendButton = new System.Windows.Forms.ToolBarButton();
            this.MarkersButton = new System.Windows.Forms.ToolBarButton();
            this.Separator4 = new System.Windows.Forms.ToolBarButton();
            this.PropertiesButton = new Iocomp.Classes.PlotToolBarButton();
            this.PrinterButton = new System.Windows.Forms.ToolBarButton();
            this.SuspendLayout();
            // 
            // Plot
            // 
            this.Plot.LoadingBegin();
            this.Plot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.Plot.Border.Margin = 0;
            this.Plot.Border.Style = Iocomp.Types.BorderStyleControl.None;
            // 
            // DataCursor
            // 
            Iocomp.Classes.PlotDataCursorChannel plotDataCursorChannel0 = new Iocomp.Classes.PlotDataCursorChannel();
            plotDataCursorChannel0.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorChannel0.Line.Style = Iocomp.Types.PlotPenStyle.Dash;
            plotDataCursorChannel0.Line.Thickness = 2D;
            plotDataCursorChannel0.Name = "DataCursor";
            plotDataCursorChannel0.Pointer1Position = 0.45D;
            plotDataCursorChannel0.Pointer2Position = 0.55D;
            plotDataCursorChannel0.Style = Iocomp.Types.PlotDataCursorMultipleStyle.EveryChannel;
            plotDataCursorChannel0.TitleText = "Cursor";
            plotDataCursorChannel0.UserCanEdit = false;
            this.Plot.DataCursors.Add(plotDataCursorChannel0);
            // 
            // Data-View 1
            // 
            Iocomp.Classes.PlotDataView plotDataView0 = new Iocomp.Classes.PlotDataView();
            plotDataView0.CanFocus = false;
            plotDataView0.FillInside.Pen.Visible = false;
            plotDataView0.FillInside.Visible = false;
            plotDataView0.Name = "Data-View 1";
            plotDataView0.TitleText = "Data-View 1";
            plotDataView0.UserCanEdit = false;
            this.Plot.DataViews.Add(plotDataView0);
            this.Plot.DefaultGridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            // 
            // Legend 1
            // 
            Iocomp.Classes.PlotLegendBasic plotLegendBasic0 = new Iocomp.Classes.PlotLegendBasic();
            plotLegendBasic0.CanFocus = false;
            plotLegendBasic0.ContextMenuEnabled = false;
            plotLegendBasic0.DockMargin = 0;
            plotLegendBasic0.DockOrder = 0;
            plotLegendBasic0.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            plotLegendBasic0.Name = "Legend 1";
            plotLegendBasic0.TitleText = "Legend 1";
            plotLegendBasic0.UserCanEdit = false;
            this.Plot.Legends.Add(plotLegendBasic0);
            this.Plot.Location = new System.Drawing.Point(0, 26);
            this.Plot.Margin = new System.Windows.Forms.Padding(0);
            this.Plot.Name = "Plot";
            this.Plot.Size = new System.Drawing.Size(607, 375);
            this.Plot.TabIndex = 0;
            this.Plot.Resize += new System.EventHandler(this.m_Plot_Resize);
            this.Plot.LoadingEnd();
            // 
            // m_CustomImageList
            // 
            this.m_CustomImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_CustomImageList.ImageStream")));
            this.m_CustomImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_CustomImageList.Images.SetKeyName(0, "Play16x16.png");
            this.m_CustomImageList.Images.SetKeyName(1, "Pause16x16.png");
            this.m_CustomImageList.Images.SetKeyName(2, "PanAxes16x16.png");
            this.m_CustomImageList.Images.SetKeyName(3, "ZoomAxes16x16.png");
            this.m_CustomImageList.Images.SetKeyName(4, "ZoomOut16x16.png");
            this.m_CustomImageList.Images.SetKeyName(5, "ZoomIn16x16.png");
            this.m_CustomImageList.Images.SetKeyName(6, "Pointer16x16.png");
            this.m_CustomImageList.Images.SetKeyName(7, "ZoomSelection16x16.png");
            this.m_CustomImageList.Images.SetKeyName(8, "Cursor16x16.png");
            this.m_CustomImageList.Images.SetKeyName(9, "Properties16x16.png");
            this.m_CustomImageList.Images.SetKeyName(10, "Blank16x16.png");
            this.m_CustomImageList.Images.SetKeyName(11, "Blank16x16.png");
            this.m_CustomImageList.Images.SetKeyName(12, "Blank16x16.png");
            this.m_CustomImageList.Images.SetKeyName(13, "Blank16x16.png");
            this.m_CustomImageList.Images.SetKeyName(14, "ZoomToFit16x16.png");
            this.m_CustomImageList.Images.SetKeyName(15, "Gridlines16x16.png");
            this.m_CustomImageList.Images.SetKeyName(16, "Markers16x16.png");
            this.m_CustomImageList.Images.SetKeyName(17, "Legend16x16.png");
            this.m_CustomImageList.Images.SetKeyName(18, "Printer16x16.png");
            // 
            // m_StandardToolBar
            // 
            this.m_StandardToolBar.LoadingBegin();
            this.m_StandardToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_StandardToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.m_StandardToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {this.ResumeButton, this.PauseButton, this.Separator1, this.ZoomOutButton, this.ZoomInButton, this.ZoomSelectionButton, this.ZoomToFitButton, this.Separator3, this.CursorButton, this.GridButton, this.LegendButton, this.MarkersButton, this.Separator4, this.PropertiesButton, this.PrinterButton});
            this.m_StandardToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.m_StandardToolBar.DropDownArrows = true;
            this.m_StandardToolBar.ImageList = this.m_CustomImageList;
            this.m_StandardToolBar.Location = new System.Drawing.Point(0, -2);
            this.m_StandardToolBar.Margin = new System.Windows.Forms.Padding(0);
            this.m_StandardToolBar.Name = "m_StandardToolBar";
            this.m_StandardToolBar.Plot = this.Plot;
            this.m_StandardToolBar.ShowToolTips = true;
            this.m_StandardToolBar.Size = new System.Drawing.Size(608, 28);
            this.m_StandardToolBar.TabIndex = 1;
            this.m_StandardToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_StandardToolBar_ButtonClick);
            this.m_StandardToolBar.LoadingEnd();
            // 
            // ResumeButton
            // 
            this.ResumeButton.LoadingBegin();
            this.ResumeButton.Enabled = false; // this button is enabled on pause of the control
            this.ResumeButton.ImageIndex = 0;
            this.ResumeButton.Name = "ResumeButton";
            this.ResumeButton.ToolTipText = "Resume";
            this.ResumeButton.LoadingEnd();
            // 
            // PauseButton
            // 
            this.PauseButton.LoadingBegin();
            this.PauseButton.Command = Iocomp.Types.PlotToolBarCommandStyle.TrackingPause;
            this.PauseButton.Enabled = false;
            this.PauseButton.ImageIndex = 1;
            this.PauseButton.Name = "PauseButton";
            this.PauseButton.ToolTipText = "Pause";
            this.PauseButton.LoadingEnd();
            // 
            // Separator1
            // 
            this.Separator1.ImageIndex = 10;
            this.Separator1.Name = "Separator1";
            // 
            // ZoomOutButton
            // 
            this.ZoomOutButton.LoadingBegin();
            this.ZoomOutButton.Command = Iocomp.Types.PlotToolBarCommandStyle.TrackingZoomOut;
            this.ZoomOutButton.ImageIndex = 4;
            this.ZoomOutButton.Name = "ZoomOutButton";
            this.ZoomOutButton.ToolTipText = "Zoom-Out";
            this.ZoomOutButton.LoadingEnd();
            // 
            // ZoomInButton
            // 
            this.ZoomInButton.LoadingBegin();
            this.ZoomInButton.Command = Iocomp.Types.PlotToolBarCommandStyle.TrackingZoomIn;
            this.ZoomInButton.ImageIndex = 5;
            this.ZoomInButton.Name = "ZoomInButton";
            this.ZoomInButton.ToolTipText = "Zoom-In";
            this.ZoomInButton.LoadingEnd();
            // 
            // ZoomSelectionButton
            // 
            this.ZoomSelectionButton.LoadingBegin();
            this.ZoomSelectionButton.Command = Iocomp.Types.PlotToolBarCommandStyle.ZoomAxesSelection;
            this.ZoomSelectionButton.ImageIndex = 7;
            this.ZoomSelectionButton.Name = "ZoomSelectionButton";
            this.ZoomSelectionButton.ToolTipText = "Zoom Selection";
            this.ZoomSelectionButton.LoadingEnd();
            // 
            // ZoomToFitButton
            // 
            this.ZoomToFitButton.ImageIndex = 14;
            this.ZoomToFitButton.Name = "ZoomToFitButton";
            this.ZoomToFitButton.ToolTipText = "Zoom to Fit  Y-Values";
            // 
            // Separator3
            // 
            this.Separator3.ImageIndex = 10;
            this.Separator3.Name = "Separator3";
            // 
            // CursorButton
            // 
            this.CursorButton.LoadingBegin();
            this.CursorButton.Command = Iocomp.Types.PlotToolBarCommandStyle.DataCursorPointer;
            this.CursorButton.ImageIndex = 8;
            this.CursorButton.Name = "CursorButton";
            this.CursorButton.ToolTipText = "Cursor";
            this.CursorButton.LoadingEnd();
            // 
            // GridButton
            // 
            this.GridButton.ImageIndex = 15;
            this.GridButton.Name = "GridButton";
            this.GridButton.Pushed = true;
            this.GridButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.GridButton.ToolTipText = "Grid";
            // 
            // LegendButton
            // 
            this.LegendButton.ImageIndex = 17;
            this.LegendButton.Name = "LegendButton";
            this.LegendButton.Pushed = true;
            this.LegendButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.LegendButton.ToolTipText = "Legend";
            // 
            // MarkersButton
            // 
            this.MarkersButton.ImageIndex = 16;
            this.MarkersButton.Name = "MarkersButton";
            this.MarkersButton.Pushed = true;
            this.MarkersButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.MarkersButton.ToolTipText = "Markers";
            // 
            // Separator4
            // 
            this.Separator4.ImageIndex = 10;
            this.Separator4.Name = "Separator4";
            // 
            // PropertiesButton
            // 
            this.PropertiesButton.LoadingBegin();
            this.PropertiesButton.Command = Iocomp.Types.PlotToolBarCommandStyle.DataCursorTool;
            this.PropertiesButton.ImageIndex = 9;
            this.PropertiesButton.Name = "PropertiesButton";
            this.PropertiesButton.ToolTipText = "Edit Properties";
            this.PropertiesButton.LoadingEnd();
            // 
            // PrinterButton
            // 
            this.PrinterButton.ImageIndex = 18;
            this.PrinterButton.Name = "PrinterButton";
            this.PrinterButton.ToolTipText = "Print";
            // 
            // Graph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Plot);   // should be above m_StandardToolBar due to draw order
            this.Controls.Add(this.m_StandardToolBar);
            this.Name = "Graph";
            this.Size = new System.Drawing.Size(607, 401);
            this.Load += new System.EventHandler(this.GraphingCtrl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fonts for the printed header: bold for the labels, regular for the values, both 12-point
        /// generic sans serif.
        /// </summary>
        private readonly Font m_fntBold = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
        private readonly Font m_fntRegular = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);
        /// <summary>
        /// Latest clipboard bitmap after inversion, replaced on each arrival; it stays null until
        /// the first one, and PrintPage needs it set.
        /// </summary>
        private Bitmap m_userControlBitmap = null;
    }
}
