/*
 * Lays out a ChannelControlPanel on the left with a GraphContainerWithSlider filling the space to
 * its right. The constructor links the container's slider to the time-series button panel. When
 * the channel panel expands or collapses, the handler moves it and re-fits the graph container to
 * the remaining width.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
  public class ChannelControlPanel_GraphContainerWithSlider : UserControl
  {
    #region Variables / Object Instances 

    private System.ComponentModel.IContainer components = null;

    [System.ComponentModel.Browsable(false)]
    public ChannelControlPanel ChannelControlPanel {
      get;
      private set;
    }

    [System.ComponentModel.Browsable(false)]
    public GraphContainerWithSlider GraphContainerWithSlider {
      get;
      private set;
    }

    #endregion

    #region Construction / Destruction

    public ChannelControlPanel_GraphContainerWithSlider()
    {
      // Must run first: both properties stay null until InitializeComponent creates them, and the
      // next statement dereferences them.
      InitializeComponent();

      // Connect the slider from the GraphContainerWithSlider with the channel control panel
      ChannelControlPanel.TimeSeriesChannelPanel.ButtonPanel.GraphContainerWithSlider = GraphContainerWithSlider;
    }
        
    #endregion

    #region Public Methods

    public void Subscribe(IUISubscriptionProxy iSp)
    {
      ChannelControlPanel.Subscribe(iSp);
      GraphContainerWithSlider.Subscribe(iSp);
    }

    public void UnSubscribe()
    {
      ChannelControlPanel.UnSubscribe();
      GraphContainerWithSlider.UnSubscribe();
    }

    public override object InitializeLifetimeService()
    {
      return null;
    }

    #endregion

    #region Event Handlers
    /// <summary>
    /// Example: panel at X=0, offset 0, requested width 30 puts the container at X=30 with width
    /// 907-30=877.
    /// </summary>
    private void m_ChannelControlPanel_ExpandCollapsePanelEvent(int requestedXOffset, int requestedWidth)
    {
      ChannelControlPanel.Location = new System.Drawing.Point(ChannelControlPanel.Location.X + requestedXOffset, ChannelControlPanel.Location.Y);
      ChannelControlPanel.Width = requestedWidth;

      GraphContainerWithSlider.Location = new System.Drawing.Point(ChannelControlPanel.Location.X + ChannelControlPanel.Width, GraphContainerWithSlider.Location.Y);
      // Stretches the container to the client area's right edge, so the two controls always span
      // the full width.
      GraphContainerWithSlider.Width = ClientRectangle.Width - GraphContainerWithSlider.Location.X;
    }
    #endregion

    #region Dispose / Designer generated code
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The channel panel is anchored top, bottom and left only, so resizing this control widens the
    /// graph container and keeps the panel's width.
    /// </summary>
    private void InitializeComponent()
    {
      this.GraphContainerWithSlider = new GraphContainerWithSlider();
      this.ChannelControlPanel = new Ixmebex.UIControls.ChannelControlPanel();
      this.SuspendLayout();
      // 
      // GraphContainerWithSlider
      // 
      this.GraphContainerWithSlider.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.GraphContainerWithSlider.BackColor = System.Drawing.Color.Black;
      this.GraphContainerWithSlider.ForeColor = System.Drawing.Color.SteelBlue;
      this.GraphContainerWithSlider.Location = new System.Drawing.Point(443, 0);
      this.GraphContainerWithSlider.Margin = new System.Windows.Forms.Padding(0);
      this.GraphContainerWithSlider.Name = "GraphContainerWithSlider";
      this.GraphContainerWithSlider.Size = new System.Drawing.Size(464, 596);
      this.GraphContainerWithSlider.TabIndex = 1;
      // 
      // ChannelControlPanel
      // 
      this.ChannelControlPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
      this.ChannelControlPanel.BackColor = System.Drawing.Color.Black;
      this.ChannelControlPanel.Description = "Add / Remove Channels";
      this.ChannelControlPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.ChannelControlPanel.ForeColor = System.Drawing.Color.SteelBlue;
      this.ChannelControlPanel.IsControlBarRightAligned = true;
      this.ChannelControlPanel.Location = new System.Drawing.Point(0, 0);
      this.ChannelControlPanel.Margin = new System.Windows.Forms.Padding(0);
      this.ChannelControlPanel.Name = "ChannelControlPanel";
      this.ChannelControlPanel.Size = new System.Drawing.Size(443, 596);
      this.ChannelControlPanel.TabIndex = 0;
      this.ChannelControlPanel.ExpandCollapsePanelEvent += new Ixmebex.UIControls.ExpandCollapsePanelEx.ExpandCollapsePanelDelegate(this.m_ChannelControlPanel_ExpandCollapsePanelEvent);
      // 
      // ChannelControlPanel_GraphContainerWithSlider
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.Black;
      this.Controls.Add(this.GraphContainerWithSlider);
      this.Controls.Add(this.ChannelControlPanel);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.ForeColor = System.Drawing.Color.SteelBlue;
      this.Name = "ChannelControlPanel_GraphContainerWithSlider";
      this.Size = new System.Drawing.Size(907, 596);
      this.ResumeLayout(false);

    }
    
    #endregion
  }
}
