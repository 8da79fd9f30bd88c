/*
 * Hosts a stack of Graph controls that fill a GraphContainer, with a TimeSlider and a text box
 * below them that set the x-axis time span of every time-series graph. A slider move or
 * mouse-wheel turn is snapped to the nearest predefined interval, shown in the text box and pushed
 * to the graphs. The front-most graph, at index 0 of the container's Controls, counts as the
 * active one. Subscribe stores the proxy that existing graphs use and that graphs created later by
 * CreateGraph or LoadXML also use. GraphObservation holds one subscribed observation source for a
 * graph, with a bounded list of plot points and the names used in its labels.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    public class GraphContainerWithSlider : System.Windows.Forms.UserControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private StandardTextBox m_TimeSpanTextBox;
        private TimeSlider m_TimeSlider;
        private GraphContainer m_GraphContainer;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Set by Subscribe and never cleared. AddTimeGraph and LoadXML read it when subscribing
        /// newly created graphs.
        /// </summary>
        private IUISubscriptionProxy m_IUISubscriptionProxy;
        #endregion

        #region Properties

        /// <summary>
        /// Scans the graphs in z-order and returns the first whose UID equals uid. Returns null
        /// when the container is missing or no graph matches.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Graph this[DataObjectUID uid]
        {
            get
            {
                Graph activeGraph = null;
                if (m_GraphContainer != null)
                {
                    for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
                    {
                        Graph g = m_GraphContainer.Controls[i] as Graph;
                        if (g.UID == uid)
                        {
                            activeGraph = g;
                            break;
                        }
                    }
                }

                return activeGraph;
            }
        }

        /// <summary>
        /// BringToFront moves a child to index 0 of its parent's Controls, so index 0 is the graph
        /// last created or activated. Returns null when there are no graphs.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public DataObjectUID ActiveGraphUID
        {
            get
            {
                if (m_GraphContainer != null)
                {
                    if (m_GraphContainer.Controls.Count > 0)
                    {
                        Graph g = m_GraphContainer.Controls[0] as Graph;
                        return g.UID;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public Graph ActiveGraph
        {
            get
            {
                if (m_GraphContainer != null)
                {
                    if (m_GraphContainer.Controls.Count > 0)
                    {
                        return m_GraphContainer.Controls[0] as Graph;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the container's live collection, not a copy, so adding or removing through it
        /// changes the displayed graphs directly.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Control.ControlCollection GraphCollection
        {
            get
            {
                if (m_GraphContainer != null)
                {
                    return m_GraphContainer.Controls;
                }  
                else
                    return null;
            }
        }
        #endregion

        public GraphContainerWithSlider()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Slider moves and mouse-wheel turns both arrive through this one handler.
            m_TimeSlider.SliderMoved += new TimeSlider.TimeSliderMove(m_TimeSlider_SliderMoved);
        }

        /// <summary>
        /// Wheel events first move the slider itself. Then the position is either treated as
        /// inactive (negative) or snapped to an interval and applied.
        /// </summary>
        private void m_TimeSlider_SliderMoved(object sender, TimeSliderEventArgs e)
        {
            if (e.WheelDeltaValid)
            {
                double dSliderPos = m_TimeSlider.SliderPosition;
                // One wheel notch reports a delta of 120, which shifts the slider by 0.02; a delta
                // of -240 shifts it by -0.04.
                double dShift = e.WheelDelta * 0.02 / 120.0;
                m_TimeSlider.SliderPosition = dSliderPos + dShift;

                // Reads the position back after the assignment, so the checks below use the value
                // the slider now holds rather than the unadjusted event value.
                e.SliderPosition = m_TimeSlider.SliderPosition;
            }

            // A negative position only dims the text box. The displayed text and the graphs' spans
            // keep their previous values.
            if (e.SliderPosition < 0)
            {
                m_TimeSpanTextBox.ForeColor = Color.SteelBlue;
            }
            else
            {
                m_TimeSpanTextBox.ForeColor = Color.DodgerBlue;

                // Converts the position to seconds and snaps it to the nearest interval, so the
                // text box and the graphs both show the same snapped span.
                IntervalInfo activeTimeInterval = Graph.GetNearestIntervalInfo(Graph.ConvertNormalizedSliderPositionToTimeSpanSeconds(e.SliderPosition));
                double dTimeSpan = activeTimeInterval.TimeSpanSeconds;
                // A snapped span of zero or less leaves the text and the graphs unchanged.
                if (dTimeSpan > 0)
                {
                    double dSlider = Graph.ConvertTimeSpanSecondsToNormalizedSliderPosition(dTimeSpan);
                    m_TimeSpanTextBox.Text = Graph.GetTimeSpanString(dTimeSpan);
                    SetXAxisTimeSpanSeconds(dTimeSpan);
                }
            }
        }

        public void Subscribe(IUISubscriptionProxy iSP)
        {
            m_IUISubscriptionProxy = iSP;
            for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
            {
                Graph g = m_GraphContainer.Controls[i] as Graph;
                g.Subscribe(m_IUISubscriptionProxy);
            }
        }

        /// <summary>
        /// The stored proxy is kept, so graphs created after this call still subscribe with it.
        /// </summary>
        public void UnSubscribe()
        {
            for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
            {
                Graph g = m_GraphContainer.Controls[i] as Graph;
                g.UnSubscribe();
            }
        }
        /// <summary>
        /// Writes a GraphContainerWithSlider element holding the active graph's UID, a TimeSlider
        /// child with Span and BoxValue attributes, and a Graphs child with one Graph element per
        /// graph. Nothing is written when formElement is null.
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {
            if (formElement == null)
                return;

            XmlElement graphContainerWithSliderelement = doc.CreateElement("GraphContainerWithSlider");
            formElement.AppendChild(graphContainerWithSliderelement);

            BaseUID.SaveUIDToXML(ref doc, ref graphContainerWithSliderelement, "ActiveGraphUID", ActiveGraphUID);
            
            XmlElement timeSliderElement = doc.CreateElement("TimeSlider");
            graphContainerWithSliderelement.AppendChild(timeSliderElement);
            XMLHelper.SaveAttribute(ref doc, ref timeSliderElement, "Span", m_TimeSlider.SliderPosition);
            XMLHelper.SaveAttribute(ref doc, ref timeSliderElement, "BoxValue", m_TimeSpanTextBox.Text);

            XmlElement graphsElement  = doc.CreateElement("Graphs");
            graphContainerWithSliderelement.AppendChild(graphsElement);

            // Walks the graphs in z-order, so the active graph is written first.
            foreach (Graph g in m_GraphContainer.Controls)
            {
                XmlElement graphElement = doc.CreateElement("Graph");
                graphsElement.AppendChild(graphElement);

                g.SaveXML(ref doc, ref graphElement);
            }
        }
        /// <summary>
        /// Graphs are created and subscribed before ActivateGraph runs, because activation looks up
        /// the UID among existing graphs. Loaded graphs are added next to any graphs already
        /// present.
        /// </summary>
        public void LoadXML(XmlElement formElement)
        {
            if (formElement == null)
                return;

            XmlElement graphContainerWithSliderElement = formElement.SelectSingleNode("GraphContainerWithSlider") as XmlElement;

            DataObjectUID uid = BaseUID.LoadUIDFromXML(graphContainerWithSliderElement, "ActiveGraphUID") as DataObjectUID;

            XmlElement timeSliderElement = graphContainerWithSliderElement.SelectSingleNode("TimeSlider") as XmlElement;

            XmlElement graphsElement = graphContainerWithSliderElement.SelectSingleNode("Graphs") as XmlElement;

            foreach (XmlElement childElement in graphsElement.ChildNodes)
            {
                if (childElement.Name == "Graph")
                {
                    // Each new graph is brought to front, so after the loop the last one loaded is
                    // in front until ActivateGraph restores the saved active graph.
                    Graph g = CreateEmptyGraph();

                    g.LoadXML(childElement);
                    g.Subscribe(m_IUISubscriptionProxy);
                }
            }
            ActivateGraph(uid);
            // These defaults apply when the attribute is absent from the element.
            m_TimeSlider.SliderPosition = XMLHelper.LoadAttribute(timeSliderElement, "Span", 0.16687737041719342);
            m_TimeSpanTextBox.Text = XMLHelper.LoadAttribute(timeSliderElement, "BoxValue", "1 Min");
        }

        /// <summary>
        /// Only graphs reporting IsTimeSeries are changed; other graph types keep their own x-axis.
        /// </summary>
        public void SetXAxisTimeSpanSeconds(double dTimeSpanSeconds)
        {
            for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
            {
                Graph g = m_GraphContainer.Controls[i] as Graph;
                if (g.IsTimeSeries)
                {
                    g.SetXAxisTimeSpanSeconds(dTimeSpanSeconds);
                }
            }
        }

        /// <summary>
        /// Like SetXAxisTimeSpanSeconds, this touches only time-series graphs. The value is in
        /// days.
        /// </summary>
        public void SetXAxisTimeMin(double dDays)
        {
            for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
            {
                Graph g = m_GraphContainer.Controls[i] as Graph;
                if (g.IsTimeSeries)
                {
                    g.SetXAxisTimeMin(dDays);
                }
            }
        }
        /// <summary>
        /// Returns the UID of the graph that was created, or null when no graph was created for the
        /// given type.
        /// </summary>
        public DataObjectUID CreateGraph(DataObjectUID newUID, GraphType graphType, string graphName, int ringBufferSize)
        {
            DataObjectUID uid = null;
            switch (graphType)
            {
                case GraphType.StackedTimeSeries:
                    {
                        uid = AddTimeGraph(newUID, graphName, ringBufferSize);
                        break;
                    }
                case GraphType.SideBySideTimeSeries:
                case GraphType.XYScatter:
                    {
                        System.Windows.Forms.MessageBox.Show("SideBySide and XYScatter not yet implemented");
                        break;
                    }
            }
            return uid;
        }

        /// <summary>
        /// Unsubscribes the graph before removing it, and stops at the first match. An unknown UID
        /// does nothing.
        /// </summary>
        public void RemoveGraph(DataObjectUID uid)
        {
            for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
            {
                Graph graph = m_GraphContainer.Controls[i] as Graph;
                if (graph.UID == uid)
                {
                    graph.UnSubscribe();
                    m_GraphContainer.Controls.RemoveAt(i);
                    return;
                }

            }
        }
        /// <summary>
        /// BringToFront puts the matching graph at index 0, which is what ActiveGraph and
        /// ActiveGraphUID read. Returns null when no graph matches.
        /// </summary>
        public Graph ActivateGraph(DataObjectUID uid)
        {
            for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
            {
                Graph graph = m_GraphContainer.Controls[i] as Graph;
                if (graph.UID == uid)
                {
                    graph.BringToFront();
                    return graph;
                }
            }
            return null;
        }

        /// <summary>
        /// Returning null gives the object an infinite remoting lease, so it is not disconnected
        /// after an idle period.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #region Private

        /// <summary>
        /// Adding the graph and bringing it to front makes every new graph the active one.
        /// </summary>
        private Graph CreateEmptyGraph()
        {
            Graph g = new Graph();
            g.Dock = DockStyle.Fill;
            m_GraphContainer.Controls.Add(g);
            g.BringToFront();

            return g;
        }
        /// <summary>
        /// When newUID is null, the graph keeps whatever UID it was constructed with. It subscribes
        /// with the proxy stored by Subscribe.
        /// </summary>
        private DataObjectUID AddTimeGraph(DataObjectUID newUID, string graphName, int ringBufferSize)
        {
            Graph g = CreateEmptyGraph();
            if (newUID != null)
                g.UID = newUID;

            g.SetXAxisTimeBased();
            g.GraphName = graphName;
            g.RingBufferSize = ringBufferSize;
            g.Subscribe(m_IUISubscriptionProxy);

            return g.UID;
        }
        #endregion
      

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's component container only on explicit disposal, then lets the
        /// base class release the child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.m_TimeSpanTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_GraphContainer = new Ixmebex.UIControls.GraphContainer();
            this.m_TimeSlider = new Ixmebex.UIControls.TimeSlider();
            this.SuspendLayout();
            // 
            // m_TimeSpanTextBox
            // 
            this.m_TimeSpanTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TimeSpanTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_TimeSpanTextBox.BackColor = System.Drawing.Color.Black;
            this.m_TimeSpanTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TimeSpanTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TimeSpanTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TimeSpanTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TimeSpanTextBox.HighlightOnUserModify = true;
            this.m_TimeSpanTextBox.Location = new System.Drawing.Point(327, 467);
            this.m_TimeSpanTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_TimeSpanTextBox.MultilineSupportsEnter = false;
            this.m_TimeSpanTextBox.Name = "m_TimeSpanTextBox";
            this.m_TimeSpanTextBox.Size = new System.Drawing.Size(74, 26);
            this.m_TimeSpanTextBox.TabIndex = 6;
            this.m_TimeSpanTextBox.UserModified = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.AliceBlue;
            this.label1.Location = new System.Drawing.Point(370, 428);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 15);
            this.label1.TabIndex = 8;
            this.label1.Text = "UTC";
            // 
            // m_GraphContainer
            // 
            this.m_GraphContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GraphContainer.BackColor = System.Drawing.Color.Black;
            this.m_GraphContainer.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphContainer.Location = new System.Drawing.Point(0, 0);
            this.m_GraphContainer.Margin = new System.Windows.Forms.Padding(0);
            this.m_GraphContainer.Name = "m_GraphContainer";
            this.m_GraphContainer.Size = new System.Drawing.Size(406, 462);
            this.m_GraphContainer.TabIndex = 7;
            // 
            // m_TimeSlider
            // 
            this.m_TimeSlider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TimeSlider.BackColor = System.Drawing.Color.Black;
            this.m_TimeSlider.ButtonColourActive = System.Drawing.Color.DodgerBlue;
            this.m_TimeSlider.ButtonColourInActive = System.Drawing.Color.SteelBlue;
            this.m_TimeSlider.ForeColor = System.Drawing.Color.Black;
            this.m_TimeSlider.Location = new System.Drawing.Point(0, 462);
            this.m_TimeSlider.Margin = new System.Windows.Forms.Padding(0);
            this.m_TimeSlider.Name = "m_TimeSlider";
            this.m_TimeSlider.Size = new System.Drawing.Size(322, 36);
            this.m_TimeSlider.SliderBorderWidth = 1F;
            this.m_TimeSlider.SliderButtonBorderWidth = 2F;
            this.m_TimeSlider.SliderEnabled = true;
            this.m_TimeSlider.SliderPosition = 0.41899;
            this.m_TimeSlider.TabIndex = 5;
            this.m_TimeSlider.TrackThickness = 3;
            // 
            // GraphContainerWithSlider
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_GraphContainer);
            this.Controls.Add(this.m_TimeSpanTextBox);
            this.Controls.Add(this.m_TimeSlider);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "GraphContainerWithSlider";
            this.Size = new System.Drawing.Size(406, 498);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #endregion



    }
    /// <summary>
    /// Identity is the Source alone. Two instances with the same Source are equal whatever points
    /// or buffer size they hold.
    /// </summary>
    [Serializable]
    public class GraphObservation
    {
        public ObservationSubscriptionSource Source { get; set; }  // NB: This can be the Vehicle RF or the Device RF

        /// <summary>
        /// The default constructor leaves this at 0, so AddPoint then removes every point right
        /// away until a size is set or loaded.
        /// </summary>
        int m_RingBufferSize = 0;

        List<PlotPoint> m_PlottedPoints = new List<PlotPoint>();        // No locking needed

        /// <summary>
        /// Returns the live list; callers see trimming done by AddPoint and by the RingBufferSize
        /// setter.
        /// </summary>
        public List<PlotPoint> PlottedPoints { get { return m_PlottedPoints; } }

        // We cant always get the desscription from the initial subscription
        // so update it later on when required
        string VehicleName { get; set; }
        /// <summary>
        /// These stay empty until UpdateDescriptions fills them, and they feed the description
        /// methods below.
        /// </summary>
        string DeviceName { get; set; }
        string WithRespectToName { get; set; }


        /// <summary>
        /// Lowering the size drops the oldest points. With five points, setting 3 removes the first
        /// two.
        /// </summary>
        public int RingBufferSize
        {
            set
            {
                m_RingBufferSize = value;
                while (m_PlottedPoints.Count > m_RingBufferSize)
                    m_PlottedPoints.RemoveAt(0);

            }
        }
        public GraphObservation() 
        {
            Source = null;
            m_RingBufferSize = 0;

            VehicleName = string.Empty;
            DeviceName = string.Empty;
            WithRespectToName = string.Empty;
        }
        public GraphObservation(ObservationSubscriptionSource source, int ringBufferSize) 
        { 
            Source = source;
            m_RingBufferSize = ringBufferSize;

            VehicleName = string.Empty;
            DeviceName = string.Empty;
            WithRespectToName = string.Empty;
        }

        /// <summary>
        /// Compares Source with ==, which is consistent with GetHashCode hashing only Source.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool bEquals = false;
            if (obj != null)
            {
                if (obj is GraphObservation)
                {
                    GraphObservation graphObservation = obj as GraphObservation;
                    bEquals = Source == graphObservation.Source;
                }
            }
            return bEquals;
        }
        /// <summary>
        /// A null Source hashes to 0, matching Equals for two observations that both have a null
        /// Source.
        /// </summary>
        public override int GetHashCode()
        {
            return Source != null ? Source.GetHashCode() : 0;
        }
        // Save XML

        public void SaveXML(ref XmlDocument doc, ref XmlElement graphObservationsElement)
        {
            // RingBufferSize is written as an attribute on the passed element itself, not on the
            // SubscriptionSource child. The source is written into that child only when it is not
            // null.
            if (graphObservationsElement == null)
                return;

            XmlElement subscriptionSourceElement = doc.CreateElement("SubscriptionSource");
            graphObservationsElement.AppendChild(subscriptionSourceElement);

            XMLHelper.SaveAttribute(ref doc, ref graphObservationsElement, "RingBufferSize", m_RingBufferSize);

            if (Source != null)
                Source.SaveXML(ref doc, ref subscriptionSourceElement);
        }

        // Load XML
        public void LoadXML(XmlElement graphObservationsElement)
        {
            if (graphObservationsElement == null)
                return;

            // Uses 10000 when the attribute is missing. Points already in the list are not trimmed
            // to the loaded size.
            m_RingBufferSize = XMLHelper.LoadAttribute(graphObservationsElement, "RingBufferSize", 10000);

            XmlElement subscriptionSourceElement = graphObservationsElement.SelectSingleNode("SubscriptionSource") as XmlElement;
            // A fresh Source is always created here, replacing any previous one.
            Source = new ObservationSubscriptionSource();
            Source.LoadXML(subscriptionSourceElement);
        }


        /// <summary>
        /// Appends first, then drops from the front until the count fits. With a size of 2 holding
        /// A and B, adding C leaves B and C.
        /// </summary>
        public void AddPoint(PlotPoint pt) 
        {
            m_PlottedPoints.Add(pt);
            while (m_PlottedPoints.Count > m_RingBufferSize)
                m_PlottedPoints.RemoveAt(0); 
        }

        /// <summary>
        /// For a vehicle frame, the vehicle name is the frame's own name and the device name is
        /// cleared. For a device, the vehicle is its parent frame. Other source types leave both
        /// names unchanged.
        /// </summary>
        public void UpdateDescriptions(IUISubscriptionProxy iSP)
        {

            if (Source.ObservationSourceUID is VehicleReferenceFrameUID)
            {
                VehicleName = iSP.GetReferenceFrameName(Source.ObservationSourceUID);
                DeviceName = string.Empty;
            }
            else if (Source.ObservationSourceUID is DeviceUID)
            {
                VehicleName = iSP.GetReferenceFrameParentName(Source.ObservationSourceUID);
                DeviceName = iSP.GetReferenceFrameName(Source.ObservationSourceUID);
            }

            // The with-respect-to name is refreshed only when a reference UID is set; otherwise
            // the previous value stays.
            if (Source.WithRespectToUID != null)
            {
                WithRespectToName = iSP.GetReferenceFrameName(Source.WithRespectToUID);
            }
        }
        public string GetAxisDescription()
        {
            string sDescription = string.Empty;

            // BeaconDeviceUID is tested before DeviceUID, so a source matching both gets the
            // beacon format, which includes the type and "wrt". Any other source type yields an
            // empty string.
            if (Source.ObservationSourceUID is VehicleReferenceFrameUID)
            {
                sDescription = string.Format("{0} - {1} {2} wrt {3}", VehicleName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
            }
            else if(Source.ObservationSourceUID is BeaconDeviceUID)
            {
                sDescription = string.Format("{0} - {1} {2} wrt {3}", DeviceName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
            }
            else if (Source.ObservationSourceUID is DeviceUID)
            {
                sDescription = string.Format("{0} - {1} - {2}", VehicleName, DeviceName, Source.ObservationSubType);
            }
            return sDescription;
        }

        /// <summary>
        /// Builds the same text as GetAxisDescription for each source type, with the same branch
        /// order and the same empty result for other types.
        /// </summary>
        public string GetChannelDescription()
        {
            string sDescription = string.Empty;

            if (Source.ObservationSourceUID is VehicleReferenceFrameUID)
            {
                sDescription = string.Format("{0} - {1} {2} wrt {3}", VehicleName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
            }
            else if (Source.ObservationSourceUID is BeaconDeviceUID)
            {
                sDescription = string.Format("{0} - {1} {2} wrt {3}", DeviceName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
            }
            else if (Source.ObservationSourceUID is DeviceUID)
            {
                sDescription = string.Format("{0} - {1} - {2}", VehicleName, DeviceName, Source.ObservationSubType);
            }
            return sDescription;
        }
    }
}
