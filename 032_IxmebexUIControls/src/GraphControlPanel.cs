/*
 * Keeps a list view of graph names in step with the graph container and the channel control panel.
 * Creating, renaming, removing and selecting a row each call into GraphContainerWithSlider, and
 * create, remove and select then pass the graph's UID on to ChannelControlPanel. Each row's Tag
 * holds its graph's UID, which is the only link from a row back to its graph. The constructor sets
 * both panel properties to null, so the owner must assign them before any button, selection or
 * persistence path runs. LoadXML fills the list from the container's graphs only after the
 * container has loaded.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.UIControls 
{
    public class GraphControlPanel : ExpandCollapsePanelEx
    {
        private IUISubscriptionProxy m_IUISubscriptionProxy = null;
        private System.ComponentModel.IContainer components = null;

        [Browsable(false)]
        public ChannelControlPanel ChannelControlPanel { set; get; }

        [Browsable(false)]
        public GraphContainerWithSlider GraphContainerWithSlider { set; get; }

        public GraphControlPanel()
        {
            InitializeComponent();
            ChannelControlPanel = null;
            GraphContainerWithSlider = null;
            // Removes the placeholder "Item" row that InitializeComponent adds, so the list starts
            // empty.
            m_GraphList.Items.Clear();
            // Sizes the single, header-less column to the list width less 2 pixels; at the
            // designer width of 228 this gives 226.
            m_GraphNameColumn.Width = m_GraphList.Width - 2;
            m_CreateGraphButton.Enabled = true;
            // Remove stays disabled until exactly one row is selected;
            // m_GraphList_SelectedIndexChanged maintains this.
            m_RemoveGraphButton.Enabled = false;
            m_GraphList.AfterLabelEdit += new LabelEditEventHandler(m_GraphList_AfterLabelEdit);
           
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Subscribe( IUISubscriptionProxy iSP)
        {
            m_IUISubscriptionProxy =  iSP; 
        }

        public void UnSubscribe()
        {
          
        }

        /// <summary>
        /// Writes a GraphControlPanel element holding the expanded state under formElement, then
        /// lets the channel panel and the graph container append their own elements to the same
        /// form element.
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {
          if (formElement == null)
            return;
          XmlElement elem = doc.CreateElement("GraphControlPanel");
          formElement.AppendChild(elem);
          XMLHelper.SaveAttribute(ref doc, ref elem, "IsExpanded", IsExpanded());

          ChannelControlPanel.SaveXML(ref doc, ref formElement);
          GraphContainerWithSlider.SaveXML(ref doc, ref formElement);
        }

        /// <summary>
        /// The container and the channel panel load before the list is filled, so GraphCollection
        /// and ActiveGraphUID already reflect the saved state. A missing or false IsExpanded
        /// attribute collapses the panel.
        /// </summary>
        public void LoadXML(XmlElement formElement)
        {
          if (formElement == null)
            return;
          GraphContainerWithSlider.LoadXML(formElement);
          ChannelControlPanel.LoadXML(formElement);

          //populate the graph list
          XmlElement graphElem = formElement.SelectSingleNode("GraphControlPanel") as XmlElement;
          if (XMLHelper.LoadAttribute(graphElem, "IsExpanded", false))
            ExpandPanel(); 
          else                                       
            CollapsePanel();

          // Read before the loop because setting item.Selected can raise SelectedIndexChanged,
          // which activates graphs and may change ActiveGraphUID.
          DataObjectUID previousActiveGraphUID = GraphContainerWithSlider.ActiveGraphUID;
          foreach(Graph graph in GraphContainerWithSlider.GraphCollection)
          {
            ListViewItem item = new ListViewItem(graph.GraphName);
            item.Name = graph.GraphName;
            item.Text = graph.GraphName;
            item.ToolTipText = graph.GraphName;
            item.Tag = graph.UID;
            item.ForeColor = Color.SteelBlue;
            m_GraphList.Items.Add(item);
            item.Selected = graph.UID==previousActiveGraphUID ? true : false;
          }
          // Called directly so the Remove button, the active graph and the channel panel match the
          // restored selection even if no selection event fired; with nothing selected it only
          // disables Remove.
          m_GraphList_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// A null UID from the container means creation failed, and nothing is added. On success
        /// the new row is selected, which activates the graph through the selection handler, and
        /// then the channel panel is told about the new graph.
        /// </summary>
        private DataObjectUID CreateGraph(DataObjectUID newUID, GraphType graphType, string graphName, int ringBufferSize)
        {
          DataObjectUID graphUID = GraphContainerWithSlider.CreateGraph(newUID, graphType, graphName, ringBufferSize);
          if (graphUID != null)
          {
            //add item to the list
            ListViewItem item = new ListViewItem(graphName);
            item.Name = graphName;
            item.Text = graphName;
            item.ToolTipText = graphName;
            item.Tag = graphUID;
            item.ForeColor = Color.SteelBlue;
            m_GraphList.Items.Add(item);

            item.Selected = true;

            ChannelControlPanel.OnGraphAdded(graphUID);

          }
      
          return graphUID;
        }
        #region private



        /// <summary>
        /// Cancels an empty name or one already shown in the list, so the old text stays; otherwise
        /// it renames the graph found through the row's UID. Re-entering the current name also
        /// counts as a duplicate and is cancelled.
        /// </summary>
        void m_GraphList_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
          //cancel if there is no label or it already exists
          if(String.IsNullOrEmpty(e.Label) || GraphNameExists(e.Label))
          {
            e.CancelEdit = true;
            return;
          }

          DataObjectUID uid = m_GraphList.Items[e.Item].Tag as DataObjectUID;
          GraphContainerWithSlider[uid].GraphName = e.Label;
        }

        private void m_CreateGraphButton_Click(object sender, EventArgs e)
        {
          AskForNewGraphDetailsForm form = new AskForNewGraphDetailsForm();
          form.GraphList = m_GraphList;
          if(form.ShowDialog() == DialogResult.OK)
            CreateGraph(null, form.GraphType, form.GraphName, form.RingBufferSize);
        }

        /// <summary>
        /// Removes the row before the graph, then selects a neighbour. With 3 rows, removing index
        /// 0 selects the new index 0, and removing index 1 or 2 selects the row before it. Removing
        /// the only row selects nothing, so Remove stays disabled. Selecting a row re-enables
        /// Remove and activates that graph.
        /// </summary>
        private void m_RemoveGraphButton_Click(object sender, EventArgs e)
        {
          if (m_GraphList.SelectedIndices.Count == 1)
          {
            m_RemoveGraphButton.Enabled = false;
            int itemIndex = m_GraphList.SelectedIndices[0];
            DataObjectUID graphUID = m_GraphList.Items[itemIndex].Tag as DataObjectUID;
            m_GraphList.Items.RemoveAt(itemIndex);
            GraphContainerWithSlider.RemoveGraph(graphUID);
            //select the appropriate item
            if(itemIndex<m_GraphList.Items.Count-1)
              m_GraphList.Items[itemIndex].Selected = true;
            else if(itemIndex>0  && m_GraphList.Items.Count>0)
              m_GraphList.Items[itemIndex-1].Selected = true;
            else if(m_GraphList.Items.Count>0)
              m_GraphList.Items[0].Selected = true;

            ChannelControlPanel.OnGraphRemoved(graphUID);
          }
        }

        /// <summary>
        /// Zero selected rows, which can happen while the selection moves between rows, only
        /// disables Remove. One selected row activates its graph and sends the UID to the
        /// time-series or the XY channel panel, depending on the graph type.
        /// </summary>
        private void m_GraphList_SelectedIndexChanged(object sender, EventArgs e)
        { 
          if (m_GraphList.SelectedIndices.Count == 1)
          {
            m_RemoveGraphButton.Enabled = true;

            //active the requested graph
            int itemIndex = m_GraphList.SelectedIndices[0];
            DataObjectUID graphUID = m_GraphList.Items[itemIndex].Tag as DataObjectUID;
            Graph selectedGraph = GraphContainerWithSlider.ActivateGraph(graphUID);
           
            //populate the appropriate channel control panel with the newly activated graph
            if(selectedGraph.IsTimeSeries)
              ChannelControlPanel.TimeSeriesChannelPanel.OnGraphSelected(graphUID);
            else
              ChannelControlPanel.XYChannelPanel.OnGraphSelected(graphUID);
          }
          else
            m_RemoveGraphButton.Enabled = false;
        }

        /// <summary>
        /// Exact, case-sensitive comparison against each row's displayed text.
        /// </summary>
        private bool GraphNameExists(string name)
        { 
          foreach (ListViewItem item in m_GraphList.Items)
            if(item.Text == name)
              return true;
          return false;
        }

        #endregion 

        #region Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
          System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Item");
          this.standardGroupBox1 = new StandardGroupBox();
          this.m_GraphList = new System.Windows.Forms.ListView();
          this.m_GraphNameColumn = new System.Windows.Forms.ColumnHeader();
          this.m_CreateGraphButton = new Ixmebex.UIControls.SimpleButton();
          this.m_RemoveGraphButton = new Ixmebex.UIControls.SimpleButton();
          this.m_ControlsPanel = new System.Windows.Forms.Panel();
          this.standardGroupBox1.SuspendLayout();
          this.m_ControlsPanel.SuspendLayout();
          this.SuspendLayout();
          // 
          // standardGroupBox1
          // 
          this.standardGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
          this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
          this.standardGroupBox1.Controls.Add(this.m_GraphList);
          this.standardGroupBox1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
          this.standardGroupBox1.Location = new System.Drawing.Point(3, 47);
          this.standardGroupBox1.Name = "standardGroupBox1";
          this.standardGroupBox1.Size = new System.Drawing.Size(243, 517);
          this.standardGroupBox1.TabIndex = 1;
          this.standardGroupBox1.TabStop = false;
          this.standardGroupBox1.Text = "Select to Activate ►";
          // 
          // m_GraphList
          // 
          this.m_GraphList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
          this.m_GraphList.BackColor = System.Drawing.Color.Black;
          this.m_GraphList.BorderStyle = System.Windows.Forms.BorderStyle.None;
          this.m_GraphList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_GraphNameColumn});
          this.m_GraphList.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
          this.m_GraphList.ForeColor = System.Drawing.Color.SteelBlue;
          this.m_GraphList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
          this.m_GraphList.HideSelection = false;
          this.m_GraphList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
          this.m_GraphList.LabelEdit = true;
          this.m_GraphList.Location = new System.Drawing.Point(9, 20);
          this.m_GraphList.MultiSelect = false;
          this.m_GraphList.Name = "m_GraphList";
          this.m_GraphList.Size = new System.Drawing.Size(228, 491);
          this.m_GraphList.TabIndex = 0;
          this.m_GraphList.UseCompatibleStateImageBehavior = false;
          this.m_GraphList.View = System.Windows.Forms.View.Details;
          this.m_GraphList.SelectedIndexChanged += new System.EventHandler(this.m_GraphList_SelectedIndexChanged);
          // 
          // m_CreateGraphButton
          // 
          this.m_CreateGraphButton.BackColor = System.Drawing.Color.Transparent;
          this.m_CreateGraphButton.BorderWidth = 2;
          this.m_CreateGraphButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
          this.m_CreateGraphButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
          this.m_CreateGraphButton.Checked = false;
          this.m_CreateGraphButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
          this.m_CreateGraphButton.ForeColor = System.Drawing.Color.SteelBlue;
          this.m_CreateGraphButton.HideImageWhenDisabled = false;
          this.m_CreateGraphButton.HorizontalImageOverlapWithText = 0;
          this.m_CreateGraphButton.Image = null;
          this.m_CreateGraphButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
          this.m_CreateGraphButton.InsideBorderMargin = 2;
          this.m_CreateGraphButton.Label = "Create New Graph";
          this.m_CreateGraphButton.Location = new System.Drawing.Point(3, 1);
          this.m_CreateGraphButton.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
          this.m_CreateGraphButton.Name = "m_CreateGraphButton";
          this.m_CreateGraphButton.PressShift = 2;
          this.m_CreateGraphButton.Size = new System.Drawing.Size(117, 42);
          this.m_CreateGraphButton.TabIndex = 2;
          this.m_CreateGraphButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
          this.m_CreateGraphButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
          this.m_CreateGraphButton.Toggle = false;
          this.m_CreateGraphButton.UseButtonPressedBorderColour = true;
          this.m_CreateGraphButton.VerticalTextShift = 0;
          this.m_CreateGraphButton.Click += m_CreateGraphButton_Click;
          // 
          // m_RemoveGraphButton
          // 
          this.m_RemoveGraphButton.BackColor = System.Drawing.Color.Transparent;
          this.m_RemoveGraphButton.BorderWidth = 2;
          this.m_RemoveGraphButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
          this.m_RemoveGraphButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
          this.m_RemoveGraphButton.Checked = false;
          this.m_RemoveGraphButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
          this.m_RemoveGraphButton.ForeColor = System.Drawing.Color.SteelBlue;
          this.m_RemoveGraphButton.HideImageWhenDisabled = false;
          this.m_RemoveGraphButton.HorizontalImageOverlapWithText = 0;
          this.m_RemoveGraphButton.Image = null;
          this.m_RemoveGraphButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
          this.m_RemoveGraphButton.InsideBorderMargin = 2;
          this.m_RemoveGraphButton.Label = "Remove Graph";
          this.m_RemoveGraphButton.Location = new System.Drawing.Point(129, 1);
          this.m_RemoveGraphButton.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
          this.m_RemoveGraphButton.Name = "m_RemoveGraphButton";
          this.m_RemoveGraphButton.PressShift = 2;
          this.m_RemoveGraphButton.Size = new System.Drawing.Size(117, 42);
          this.m_RemoveGraphButton.TabIndex = 2;
          this.m_RemoveGraphButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
          this.m_RemoveGraphButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
          this.m_RemoveGraphButton.Toggle = false;
          this.m_RemoveGraphButton.UseButtonPressedBorderColour = true;
          this.m_RemoveGraphButton.VerticalTextShift = 0;
          this.m_RemoveGraphButton.Click += m_RemoveGraphButton_Click;
          // 
          // m_ControlsPanel
          // 
          this.m_ControlsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
          this.m_ControlsPanel.Controls.Add(this.standardGroupBox1);
          this.m_ControlsPanel.Controls.Add(this.m_RemoveGraphButton);
          this.m_ControlsPanel.Controls.Add(this.m_CreateGraphButton);
          this.m_ControlsPanel.Location = new System.Drawing.Point(0, 0);
          this.m_ControlsPanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
          this.m_ControlsPanel.Name = "m_ControlsPanel";
          this.m_ControlsPanel.Size = new System.Drawing.Size(249, 567);
          this.m_ControlsPanel.TabIndex = 6;
          // 
          // GraphControlPanel
          // 
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
          this.BackColor = System.Drawing.Color.Black;
          this.Controls.Add(this.m_ControlsPanel);
          this.Description = "Graph Chooser";
          this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
          this.Name = "GraphControlPanel";
          this.Size = new System.Drawing.Size(272, 567);
          this.Controls.SetChildIndex(this.m_ControlsPanel, 0);
          this.standardGroupBox1.ResumeLayout(false);
          this.m_ControlsPanel.ResumeLayout(false);
          this.ResumeLayout(false);
            
        }
        #endregion
        #endregion

        private StandardGroupBox standardGroupBox1;
        private SimpleButton m_CreateGraphButton;
        private System.Windows.Forms.ListView m_GraphList;
        private System.Windows.Forms.ColumnHeader m_GraphNameColumn;
        private SimpleButton m_RemoveGraphButton;
        private System.Windows.Forms.Panel m_ControlsPanel;
    }
}
