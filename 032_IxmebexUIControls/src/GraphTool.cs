/*
 * Places a GraphControlPanel on the left and a combined channel-panel and graph-container control
 * to its right. The constructor hands the right control's two inner panels to the left panel, so
 * list actions reach them. Subscribe, UnSubscribe, SaveXML and LoadXML are forwarded; persistence
 * goes only through GraphControlPanel, which saves and loads the other two panels itself. When the
 * left panel expands or collapses, the right control is moved and resized to fill the remaining
 * width.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace Ixmebex.UIControls 
{
  public class GraphTool : UserControl
  {
    private System.ComponentModel.IContainer components = null;

    public GraphTool()
    {
      InitializeComponent();
  
      m_GraphControlPanel.ExpandCollapsePanelEvent += m_ChartControlPanel_ExpandCollapsePanelEvent;

      //now we can connect the control panels controls to the channel panel
      m_GraphControlPanel.ChannelControlPanel = m_ChannelControlPanel_GraphContainerWithSlider.ChannelControlPanel;
      // Must follow InitializeComponent, which sets both properties on the panel to null.
      m_GraphControlPanel.GraphContainerWithSlider = m_ChannelControlPanel_GraphContainerWithSlider.GraphContainerWithSlider;
    }

    public void Subscribe( IUISubscriptionProxy iSP)
    {
      m_GraphControlPanel.Subscribe(iSP); 
      m_ChannelControlPanel_GraphContainerWithSlider.Subscribe(iSP);
    }

    public void UnSubscribe()
    {
      m_GraphControlPanel.UnSubscribe(); 
      m_ChannelControlPanel_GraphContainerWithSlider.UnSubscribe(); 
    }
    #region Persistence Code
      
    public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
    {
      if (formElement == null)
        return;

      m_GraphControlPanel.SaveXML(ref doc, ref formElement);
    }

    public void LoadXML(XmlElement formElement)
    {
      if (formElement == null)
        return;

      m_GraphControlPanel.LoadXML(formElement); 
    }

    #endregion

    #region private methods

    #region Event handling

    /// <summary>
    /// Shifts the panel by the requested offset and applies the new width, then butts the right
    /// control against it and stretches it to the client edge. For example, a client width of 1150
    /// and a panel at X=0 resized to width 30 puts the right control at X=30 with width 1120.
    /// </summary>
    private void m_ChartControlPanel_ExpandCollapsePanelEvent(int requestedXOffset, int requestedWidth)
    {
      m_GraphControlPanel.Location = new Point(m_GraphControlPanel.Location.X+requestedXOffset, m_GraphControlPanel.Location.Y);
      m_GraphControlPanel.Width = requestedWidth;
      m_ChannelControlPanel_GraphContainerWithSlider.Location = new Point(m_GraphControlPanel.Location.X + m_GraphControlPanel.Width, m_ChannelControlPanel_GraphContainerWithSlider.Location.Y);
      m_ChannelControlPanel_GraphContainerWithSlider.Width = ClientRectangle.Width - m_ChannelControlPanel_GraphContainerWithSlider.Location.X;
    }

    #endregion

    public override object InitializeLifetimeService()
    {
      return null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Designer generated code

    private void InitializeComponent()
    {
            this.m_GraphControlPanel = new GraphControlPanel();
            this.m_ChannelControlPanel_GraphContainerWithSlider = new Ixmebex.UIControls.ChannelControlPanel_GraphContainerWithSlider();
            this.SuspendLayout();
            // 
            // m_GraphControlPanel
            // 
            this.m_GraphControlPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_GraphControlPanel.BackColor = System.Drawing.Color.Black;
            this.m_GraphControlPanel.ChannelControlPanel = null;
            this.m_GraphControlPanel.Description = "Graph Chooser";
            this.m_GraphControlPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_GraphControlPanel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphControlPanel.GraphContainerWithSlider = null;
            this.m_GraphControlPanel.IsControlBarRightAligned = true;
            this.m_GraphControlPanel.Location = new System.Drawing.Point(0, 0);
            this.m_GraphControlPanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_GraphControlPanel.Name = "m_GraphControlPanel";
            this.m_GraphControlPanel.Size = new System.Drawing.Size(272, 800);
            this.m_GraphControlPanel.TabIndex = 1;
            // 
            // m_ChannelControlPanel_GraphContainerWithSlider
            // 
            this.m_ChannelControlPanel_GraphContainerWithSlider.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ChannelControlPanel_GraphContainerWithSlider.BackColor = System.Drawing.Color.Black;
            this.m_ChannelControlPanel_GraphContainerWithSlider.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_ChannelControlPanel_GraphContainerWithSlider.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ChannelControlPanel_GraphContainerWithSlider.Location = new System.Drawing.Point(272, 0);
            this.m_ChannelControlPanel_GraphContainerWithSlider.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_ChannelControlPanel_GraphContainerWithSlider.Name = "m_ChannelControlPanel_GraphContainerWithSlider";
            this.m_ChannelControlPanel_GraphContainerWithSlider.Size = new System.Drawing.Size(878, 800);
            this.m_ChannelControlPanel_GraphContainerWithSlider.TabIndex = 2;
            // 
            // GraphTool
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_ChannelControlPanel_GraphContainerWithSlider);
            this.Controls.Add(this.m_GraphControlPanel);
            this.Name = "GraphTool";
            this.Size = new System.Drawing.Size(1150, 800);
            this.ResumeLayout(false);

    }

    private GraphControlPanel m_GraphControlPanel;
    private ChannelControlPanel_GraphContainerWithSlider m_ChannelControlPanel_GraphContainerWithSlider;

    #endregion
  }
}
