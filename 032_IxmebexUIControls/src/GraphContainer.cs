using System.Windows.Forms;


namespace Ixmebex.UIControls 
{
  /// <summary>
  /// Black user control with SteelBlue text and no behaviour beyond its designer setup.
  /// </summary>
  public class GraphContainer : UserControl
  {
    private System.ComponentModel.IContainer components = null;

    public GraphContainer()
    {
      InitializeComponent();
    }

    /// <summary>
    /// A null lease means this object never expires when used across .NET Remoting.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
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
            this.SuspendLayout();
            // 
            // GraphContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "GraphContainer";
            this.Size = new System.Drawing.Size(406, 462);
            this.ResumeLayout(false);

    }
    #endregion
  }
}
