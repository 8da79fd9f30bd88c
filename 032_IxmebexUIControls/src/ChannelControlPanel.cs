/*
 * Hosts a time-series channel panel and an XY channel panel inside one collapsible panel. It
 * forwards subscription, graph add/remove and XML persistence calls to both children, always
 * time-series first except when loading. SaveXML nests the children's state under a new
 * ChannelControlPanel element that carries the expanded flag. LoadXML hands the form element
 * itself to each child, then restores the expanded or collapsed state.
 */
using Ixmebex.Helpers;
using Ixmebex.HubHelper;
using Ixmebex.UID;
using System;
using System.Windows.Forms;
using System.Xml;

namespace Ixmebex.UIControls
{
  public class ChannelControlPanel : ExpandCollapsePanelEx
  {
    private System.ComponentModel.IContainer components = null;

    private TimeSeriesChannelPanel m_TimeSeriesChannelPanel;
    private XYChannelPanel m_XYChannelPanel;
    private Panel m_ControlsPanel;

    [System.ComponentModel.Browsable(false)]
    public TimeSeriesChannelPanel TimeSeriesChannelPanel {
      get {
        return m_TimeSeriesChannelPanel;
      }
    }
    [System.ComponentModel.Browsable(false)]
    public XYChannelPanel XYChannelPanel
    {
      get
      {
        return m_XYChannelPanel;
      }
    }

    public ChannelControlPanel()
      : base()
    {
      InitializeComponent();
    }

    public void Subscribe(IUISubscriptionProxy iSp)
    {
      m_TimeSeriesChannelPanel.Subscribe(iSp);
      m_XYChannelPanel.Subscribe(iSp);
    }

    public void UnSubscribe()
    {
      m_TimeSeriesChannelPanel.UnSubscribe();
      m_XYChannelPanel.UnSubscribe();
    }

    /// <summary>
    /// Returns without writing anything when formElement is null, so no ChannelControlPanel element
    /// is added.
    /// </summary>
    public void SaveXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement formElement)
    {
      if (formElement == null)
        return;

      var channelControlPanel = doc.CreateElement("ChannelControlPanel");
      formElement.AppendChild(channelControlPanel);

      XmlHelper.SaveAttribute(ref doc, ref channelControlPanel, "IsExpanded", IsExpanded());

      m_TimeSeriesChannelPanel.SaveXML(ref doc, ref channelControlPanel);
      m_XYChannelPanel.SaveXML(ref doc, ref channelControlPanel);       
    }

    public void LoadXML(XmlElement formElement)
    {
      if (formElement == null)
        return;

      // Each child receives the form element, not the ChannelControlPanel element that SaveXML
      // nested them under.
      m_XYChannelPanel.LoadXML(formElement);
      m_TimeSeriesChannelPanel.LoadXML(formElement);  
      
      XmlElement channelControlPanel = formElement.SelectSingleNode("ChannelControlPanel") as XmlElement;
      // Falls back to false when the attribute is absent, so a saved form without the flag ends up
      // collapsed.
      if (XmlHelper.LoadAttribute(channelControlPanel, "IsExpanded", false) == true)
        ExpandPanel();
      else
        CollapsePanel();   
    }
         
    public void OnGraphAdded(DataObjectUID graphUID)
    {
      m_TimeSeriesChannelPanel.OnGraphAdded(graphUID);
      m_XYChannelPanel.OnGraphAdded(graphUID);
    }

    public void OnGraphRemoved(DataObjectUID graphUID)
    {
      m_TimeSeriesChannelPanel.OnGraphRemoved(graphUID);
      m_XYChannelPanel.OnGraphRemoved(graphUID);
    }

    /// <summary>
    /// Returning null gives this object an infinite .NET remoting lease.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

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
    /// Both child panels share location (0,0) and size 365x453 inside m_ControlsPanel, so they
    /// overlap fully and only the one on top is visible.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_TimeSeriesChannelPanel = new Ixmebex.UIControls.TimeSeriesChannelPanel();
      this.m_XYChannelPanel = new Ixmebex.UIControls.XYChannelPanel();
      this.m_ControlsPanel = new System.Windows.Forms.Panel();
      this.m_ControlsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_TimeSeriesChannelPanel
      // 
      this.m_TimeSeriesChannelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_TimeSeriesChannelPanel.BackColor = System.Drawing.Color.Black;
      this.m_TimeSeriesChannelPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.m_TimeSeriesChannelPanel.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_TimeSeriesChannelPanel.Location = new System.Drawing.Point(0, 0);
      this.m_TimeSeriesChannelPanel.Margin = new System.Windows.Forms.Padding(0);
      this.m_TimeSeriesChannelPanel.Name = "m_TimeSeriesChannelPanel";
      this.m_TimeSeriesChannelPanel.Size = new System.Drawing.Size(365, 453);
      this.m_TimeSeriesChannelPanel.TabIndex = 1;
      // 
      // m_XYChannelPanel
      // 
      this.m_XYChannelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_XYChannelPanel.Location = new System.Drawing.Point(0, 0);
      this.m_XYChannelPanel.Margin = new System.Windows.Forms.Padding(0);
      this.m_XYChannelPanel.Name = "m_XYChannelPanel";
      this.m_XYChannelPanel.Size = new System.Drawing.Size(365, 453);
      this.m_XYChannelPanel.TabIndex = 2;
      // 
      // m_ControlsPanel
      // 
      this.m_ControlsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ControlsPanel.Controls.Add(this.m_TimeSeriesChannelPanel);
      this.m_ControlsPanel.Controls.Add(this.m_XYChannelPanel);
      this.m_ControlsPanel.Location = new System.Drawing.Point(0, 0);
      this.m_ControlsPanel.Margin = new System.Windows.Forms.Padding(0);
      this.m_ControlsPanel.Name = "m_ControlsPanel";
      this.m_ControlsPanel.Size = new System.Drawing.Size(365, 453);
      this.m_ControlsPanel.TabIndex = 3;
      // 
      // ChannelControlPanel
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.m_ControlsPanel);
      this.Description = "Add / Remove Channels";
      this.Name = "ChannelControlPanel";
      this.Size = new System.Drawing.Size(388, 453);
      this.Controls.SetChildIndex(this.m_ControlsPanel, 0);
      this.m_ControlsPanel.ResumeLayout(false);
      this.ResumeLayout(false);

    }
        
    #endregion
  }
}
