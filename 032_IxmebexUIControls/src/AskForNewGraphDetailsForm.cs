/*
 * Modal dialog that collects a new graph's name, graph type and ring buffer size. The name box's
 * TextChanged handler enables OK only for a non-empty name that no item in GraphList already uses
 * as its text. The radio buttons' shared CheckedChanged handler keeps GraphType in step with the
 * checked button, and the OK handler runs it again before closing. Enter and Esc reach the visible
 * buttons' handlers through hidden buttons registered as AcceptButton and CancelButton.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
  public class AskForNewGraphDetailsForm : Form
  {
    private IContainer components;
    private StandardTextBox m_GraphNameTextBox;
    private StandardLabel standardLabel2;
    private NumericBox m_RingBufferNumericBox;
    private StandardLabel standardLabel1;
    protected SimpleButton m_CancelButton;
    protected SimpleButton m_OKButton;
    private StandardRadioButton m_StackedTimeSeriesRadioButton;
    private StandardLabel standardLabel3;
    private StandardRadioButton m_SideBySideTimeSeriesRadioButton;
    private StandardRadioButton m_XYScatterRadioButton;
    private StandardLabel standardLabel4;
    private StandardLabel standardLabel5;
    private StandardLabel standardLabel6;
    private PictureBox pictureBox1;
    private PictureBox pictureBox2;
    private PictureBox pictureBox3;
    private Button m_HiddenOK;
    private Button m_HiddenCancel;

    public GraphType GraphType { get; set; }

    public ListView GraphList { get; set; }

    public string GraphName
    {
      get { return m_GraphNameTextBox.Text; }

      set { m_GraphNameTextBox.Text = value; }
    }

    public int RingBufferSize
    {
      // GetValue's result is cast to int; the box is limited to 1000 to 1000000 with no decimal
      // places, so the value fits.
      get { return (int)m_RingBufferNumericBox.GetValue(); }

      set { m_RingBufferNumericBox.SetValue(value); }
    }

    public AskForNewGraphDetailsForm()
    {
      InitializeComponent();

      m_StackedTimeSeriesRadioButton.Checked = true;
      GraphType = GraphType.StackedTimeSeries;
      // OK starts disabled because the name box starts empty and only its TextChanged handler
      // turns OK on.
      m_OKButton.Enabled = false;
    }

    private void m_GraphRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (m_StackedTimeSeriesRadioButton.Checked)
      {
        GraphType = GraphType.StackedTimeSeries;
      }
      else if (m_SideBySideTimeSeriesRadioButton.Checked)
      {
        GraphType = GraphType.SideBySideTimeSeries;
      }
      else if (m_XYScatterRadioButton.Checked)
      {
        GraphType = GraphType.XYScatter;
      }
    }

    private void m_GraphNameTextBox_TextChanged(object sender, EventArgs e)
    {
      // The comparison is exact and case-sensitive, so "Graph" is accepted even when "graph" is
      // already listed.
      if (m_GraphNameTextBox.Text.Length > 0 && !GraphNameExists(m_GraphNameTextBox.Text))
      {
        m_OKButton.Enabled = true;
      }
      else
      {
        m_OKButton.Enabled = false;
      }
    }

    private void m_OKButton_Click(object sender, EventArgs e)
    {
      // Refreshes GraphType from the radio buttons before closing; the handler ignores its
      // arguments, so nulls are passed.
      m_GraphRadioButton_CheckedChanged(null, null);

      DialogResult = DialogResult.OK;
      Close();
    }

    private void m_CancelButton_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void m_HiddenOK_Click(object sender, EventArgs e)
    {
      // This simulates the OK button being pressed when the [Enter] key is pressed.
      if (m_OKButton.Enabled)
      {
        // Enter does nothing while the name is empty or duplicated.
        m_OKButton_Click(sender, e);
      }
    }

    private void m_HiddenCancel_Click(object sender, EventArgs e)
    {
      // This simulates the Cancel button being pressed when the [Esc] key is pressed.
      m_CancelButton_Click(sender, e);
    }

    private bool GraphNameExists(string name)
    {
      // GraphList must be assigned before the name box's text changes, because this loop reads its
      // Items.
      foreach (ListViewItem item in GraphList.Items)
      {
        if (item.Text == name)
        {
          return true;
        }
      }

      return false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(AskForNewGraphDetailsForm));
      m_GraphNameTextBox = new StandardTextBox();
      standardLabel2 = new StandardLabel();
      m_RingBufferNumericBox = new NumericBox();
      standardLabel1 = new StandardLabel();
      m_StackedTimeSeriesRadioButton = new StandardRadioButton();
      standardLabel3 = new StandardLabel();
      m_SideBySideTimeSeriesRadioButton = new StandardRadioButton();
      m_XYScatterRadioButton = new StandardRadioButton();
      standardLabel4 = new StandardLabel();
      standardLabel5 = new StandardLabel();
      standardLabel6 = new StandardLabel();
      pictureBox1 = new PictureBox();
      pictureBox2 = new PictureBox();
      pictureBox3 = new PictureBox();
      m_OKButton = new SimpleButton();
      m_CancelButton = new SimpleButton();
      m_HiddenOK = new Button();
      m_HiddenCancel = new Button();
      ((ISupportInitialize)pictureBox1).BeginInit();
      ((ISupportInitialize)pictureBox2).BeginInit();
      ((ISupportInitialize)pictureBox3).BeginInit();
      SuspendLayout();
      //
      // m_GraphNameTextBox
      //
      m_GraphNameTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      m_GraphNameTextBox.BackColor = Color.Black;
      m_GraphNameTextBox.Font = new Font("Microsoft Sans Serif", 11F);
      m_GraphNameTextBox.ForeColor = Color.LightBlue;
      m_GraphNameTextBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
      m_GraphNameTextBox.HighlightForeColor = Color.Black;
      m_GraphNameTextBox.HighlightOnUserModify = false;
      m_GraphNameTextBox.Location = new Point(61, 14);
      m_GraphNameTextBox.Margin = new Padding(5);
      m_GraphNameTextBox.MultilineSupportsEnter = false;
      m_GraphNameTextBox.Name = "m_GraphNameTextBox";
      m_GraphNameTextBox.Size = new Size(414, 24);
      m_GraphNameTextBox.TabIndex = 8;
      m_GraphNameTextBox.UserModified = false;
      m_GraphNameTextBox.TextChanged += new EventHandler(m_GraphNameTextBox_TextChanged);
      //
      // standardLabel2
      //
      standardLabel2.AutoSize = true;
      standardLabel2.BackColor = Color.Black;
      standardLabel2.Font = new Font("Microsoft Sans Serif", 9F);
      standardLabel2.ForeColor = Color.SteelBlue;
      standardLabel2.Location = new Point(19, 370);
      standardLabel2.Name = "standardLabel2";
      standardLabel2.Size = new Size(140, 15);
      standardLabel2.TabIndex = 9;
      standardLabel2.Text = "Ring Buffer Size (Points)";
      //
      // m_RingBufferNumericBox
      //
      m_RingBufferNumericBox.AllowNegative = true;
      m_RingBufferNumericBox.BackColor = Color.Black;
      m_RingBufferNumericBox.DecimalPlaces = 0U;
      m_RingBufferNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
      m_RingBufferNumericBox.ForeColor = Color.LightBlue;
      m_RingBufferNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
      m_RingBufferNumericBox.HighlightForeColor = Color.Black;
      m_RingBufferNumericBox.HighlightOnUserModify = false;
      m_RingBufferNumericBox.InvalidValue = "";
      m_RingBufferNumericBox.Location = new Point(163, 364);
      m_RingBufferNumericBox.Margin = new Padding(5);
      m_RingBufferNumericBox.MaxValue = 1000000D;
      m_RingBufferNumericBox.MinValue = 1000D;
      m_RingBufferNumericBox.Name = "m_RingBufferNumericBox";
      m_RingBufferNumericBox.Size = new Size(85, 26);
      m_RingBufferNumericBox.TabIndex = 11;
      m_RingBufferNumericBox.Text = "10000";
      m_RingBufferNumericBox.TextAlign = HorizontalAlignment.Right;
      m_RingBufferNumericBox.UserModified = false;
      m_RingBufferNumericBox.Valid = true;
      m_RingBufferNumericBox.Value = 10000D;
      m_RingBufferNumericBox.WordWrap = false;
      //
      // standardLabel1
      //
      standardLabel1.AutoSize = true;
      standardLabel1.BackColor = Color.Black;
      standardLabel1.Font = new Font("Microsoft Sans Serif", 9F);
      standardLabel1.ForeColor = Color.SteelBlue;
      standardLabel1.Location = new Point(12, 19);
      standardLabel1.Name = "standardLabel1";
      standardLabel1.Size = new Size(41, 15);
      standardLabel1.TabIndex = 10;
      standardLabel1.Text = "Name";
      //
      // m_StackedTimeSeriesRadioButton
      //
      m_StackedTimeSeriesRadioButton.AutoSize = true;
      m_StackedTimeSeriesRadioButton.BackColor = Color.Black;
      m_StackedTimeSeriesRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
      m_StackedTimeSeriesRadioButton.ForeColor = Color.LightBlue;
      m_StackedTimeSeriesRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
      m_StackedTimeSeriesRadioButton.HighlightForeColor = Color.Black;
      m_StackedTimeSeriesRadioButton.HighlightOnUserModify = false;
      m_StackedTimeSeriesRadioButton.Location = new Point(61, 96);
      m_StackedTimeSeriesRadioButton.Margin = new Padding(5);
      m_StackedTimeSeriesRadioButton.Name = "m_StackedTimeSeriesRadioButton";
      m_StackedTimeSeriesRadioButton.Size = new Size(203, 19);
      m_StackedTimeSeriesRadioButton.TabIndex = 81;
      m_StackedTimeSeriesRadioButton.TabStop = true;
      m_StackedTimeSeriesRadioButton.Text = "Time Series with Stacked Y-Axes";
      m_StackedTimeSeriesRadioButton.UserModified = false;
      m_StackedTimeSeriesRadioButton.UseVisualStyleBackColor = true;
      m_StackedTimeSeriesRadioButton.CheckedChanged += new EventHandler(m_GraphRadioButton_CheckedChanged);
      //
      // standardLabel3
      //
      standardLabel3.AutoSize = true;
      standardLabel3.BackColor = Color.Black;
      standardLabel3.Font = new Font("Microsoft Sans Serif", 9F);
      standardLabel3.ForeColor = Color.SteelBlue;
      standardLabel3.Location = new Point(12, 62);
      standardLabel3.Name = "standardLabel3";
      standardLabel3.Size = new Size(70, 15);
      standardLabel3.TabIndex = 10;
      standardLabel3.Text = "Graph Type";
      //
      // m_SideBySideTimeSeriesRadioButton
      //
      m_SideBySideTimeSeriesRadioButton.AutoSize = true;
      m_SideBySideTimeSeriesRadioButton.BackColor = Color.Black;
      m_SideBySideTimeSeriesRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
      m_SideBySideTimeSeriesRadioButton.ForeColor = Color.LightBlue;
      m_SideBySideTimeSeriesRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
      m_SideBySideTimeSeriesRadioButton.HighlightForeColor = Color.Black;
      m_SideBySideTimeSeriesRadioButton.HighlightOnUserModify = false;
      m_SideBySideTimeSeriesRadioButton.Location = new Point(61, 187);
      m_SideBySideTimeSeriesRadioButton.Margin = new Padding(5);
      m_SideBySideTimeSeriesRadioButton.Name = "m_SideBySideTimeSeriesRadioButton";
      m_SideBySideTimeSeriesRadioButton.Size = new Size(229, 19);
      m_SideBySideTimeSeriesRadioButton.TabIndex = 81;
      m_SideBySideTimeSeriesRadioButton.TabStop = true;
      m_SideBySideTimeSeriesRadioButton.Text = "Time Series with Side-by-Side Y-Axes";
      m_SideBySideTimeSeriesRadioButton.UserModified = false;
      m_SideBySideTimeSeriesRadioButton.UseVisualStyleBackColor = true;
      m_SideBySideTimeSeriesRadioButton.CheckedChanged += new EventHandler(m_GraphRadioButton_CheckedChanged);
      //
      // m_XYScatterRadioButton
      //
      m_XYScatterRadioButton.AutoSize = true;
      m_XYScatterRadioButton.BackColor = Color.Black;
      m_XYScatterRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
      m_XYScatterRadioButton.ForeColor = Color.LightBlue;
      m_XYScatterRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
      m_XYScatterRadioButton.HighlightForeColor = Color.Black;
      m_XYScatterRadioButton.HighlightOnUserModify = false;
      m_XYScatterRadioButton.Location = new Point(61, 278);
      m_XYScatterRadioButton.Margin = new Padding(5);
      m_XYScatterRadioButton.Name = "m_XYScatterRadioButton";
      m_XYScatterRadioButton.Size = new Size(113, 19);
      m_XYScatterRadioButton.TabIndex = 81;
      m_XYScatterRadioButton.TabStop = true;
      m_XYScatterRadioButton.Text = "XY Scatter Chart";
      m_XYScatterRadioButton.UserModified = false;
      m_XYScatterRadioButton.UseVisualStyleBackColor = true;
      m_XYScatterRadioButton.CheckedChanged += new EventHandler(m_GraphRadioButton_CheckedChanged);
      //
      // standardLabel4
      //
      standardLabel4.BackColor = Color.Black;
      standardLabel4.Font = new Font("Microsoft Sans Serif", 9F);
      standardLabel4.ForeColor = Color.SteelBlue;
      standardLabel4.Location = new Point(79, 120);
      standardLabel4.Name = "standardLabel4";
      standardLabel4.Size = new Size(407, 49);
      standardLabel4.TabIndex = 10;
      standardLabel4.Text = "This graph uses the X axis to show time. Up to 8 vertically stacked Y axes may be added with up to 16 channels of data on each.";
      //
      // standardLabel5
      //
      standardLabel5.BackColor = Color.Black;
      standardLabel5.Font = new Font("Microsoft Sans Serif", 9F);
      standardLabel5.ForeColor = Color.SteelBlue;
      standardLabel5.Location = new Point(79, 211);
      standardLabel5.Name = "standardLabel5";
      standardLabel5.Size = new Size(407, 49);
      standardLabel5.TabIndex = 10;
      standardLabel5.Text = "This graph uses the X axis to show time. Up to 2 Y axes (one on either side of the graph) may be added with up to 16 channels of data on each.";
      //
      // standardLabel6
      //
      standardLabel6.BackColor = Color.Black;
      standardLabel6.Font = new Font("Microsoft Sans Serif", 9F);
      standardLabel6.ForeColor = Color.SteelBlue;
      standardLabel6.Location = new Point(79, 302);
      standardLabel6.Name = "standardLabel6";
      standardLabel6.Size = new Size(396, 38);
      standardLabel6.TabIndex = 10;
      standardLabel6.Text = "This supports one X and one Y axis containing any paired data channel (eg. Lat/Long). Up to 16 channels may be added.";
      //
      // pictureBox1
      //
      pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
      pictureBox1.Location = new Point(15, 96);
      pictureBox1.Name = "pictureBox1";
      pictureBox1.Size = new Size(32, 32);
      pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
      pictureBox1.TabIndex = 82;
      pictureBox1.TabStop = false;
      //
      // pictureBox2
      //
      pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
      pictureBox2.Location = new Point(15, 187);
      pictureBox2.Name = "pictureBox2";
      pictureBox2.Size = new Size(32, 32);
      pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
      pictureBox2.TabIndex = 82;
      pictureBox2.TabStop = false;
      //
      // pictureBox3
      //
      pictureBox3.Image = (Image)resources.GetObject("pictureBox3.Image");
      pictureBox3.Location = new Point(15, 278);
      pictureBox3.Name = "pictureBox3";
      pictureBox3.Size = new Size(32, 32);
      pictureBox3.SizeMode = PictureBoxSizeMode.AutoSize;
      pictureBox3.TabIndex = 82;
      pictureBox3.TabStop = false;
      //
      // m_OKButton
      //
      m_OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_OKButton.BackColor = Color.Transparent;
      m_OKButton.BorderWidth = 2;
      m_OKButton.ButtonNormalBorderColour = Color.SteelBlue;
      m_OKButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
      m_OKButton.Checked = false;
      m_OKButton.Font = new Font("Microsoft Sans Serif", 9F);
      m_OKButton.ForeColor = Color.SteelBlue;
      m_OKButton.HideImageWhenDisabled = true;
      m_OKButton.HorizontalImageOverlapWithText = 1;
      m_OKButton.Image = (Image)resources.GetObject("m_OKButton.Image");
      m_OKButton.ImageAlignment = ContentAlignment.MiddleCenter;
      m_OKButton.InsideBorderMargin = 2;
      m_OKButton.Label = "OK";
      m_OKButton.Location = new Point(327, 349);
      m_OKButton.Margin = new Padding(1);
      m_OKButton.Name = "m_OKButton";
      m_OKButton.PressShift = 2;
      m_OKButton.Size = new Size(80, 60);
      m_OKButton.TabIndex = 80;
      m_OKButton.TextAlignment = ContentAlignment.MiddleCenter;
      m_OKButton.TextImageRelation = TextImageRelation.ImageBeforeText;
      m_OKButton.Toggle = false;
      m_OKButton.UseButtonPressedBorderColour = true;
      m_OKButton.VerticalTextShift = 0;
      m_OKButton.Click += new SimpleButton.SimpleButtonDelegate(m_OKButton_Click);
      //
      // m_CancelButton
      //
      m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_CancelButton.BackColor = Color.Transparent;
      m_CancelButton.BorderWidth = 2;
      m_CancelButton.ButtonNormalBorderColour = Color.SteelBlue;
      m_CancelButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
      m_CancelButton.Checked = false;
      m_CancelButton.Font = new Font("Microsoft Sans Serif", 9F);
      m_CancelButton.ForeColor = Color.SteelBlue;
      m_CancelButton.HideImageWhenDisabled = true;
      m_CancelButton.HorizontalImageOverlapWithText = 2;
      m_CancelButton.Image = (Image)resources.GetObject("m_CancelButton.Image");
      m_CancelButton.ImageAlignment = ContentAlignment.MiddleCenter;
      m_CancelButton.InsideBorderMargin = 2;
      m_CancelButton.Label = "Cancel";
      m_CancelButton.Location = new Point(409, 349);
      m_CancelButton.Margin = new Padding(1);
      m_CancelButton.Name = "m_CancelButton";
      m_CancelButton.PressShift = 2;
      m_CancelButton.Size = new Size(80, 60);
      m_CancelButton.TabIndex = 79;
      m_CancelButton.TextAlignment = ContentAlignment.MiddleCenter;
      m_CancelButton.TextImageRelation = TextImageRelation.ImageBeforeText;
      m_CancelButton.Toggle = false;
      m_CancelButton.UseButtonPressedBorderColour = true;
      m_CancelButton.VerticalTextShift = 0;
      m_CancelButton.Click += new SimpleButton.SimpleButtonDelegate(m_CancelButton_Click);
      //
      // m_HiddenOK
      //
      m_HiddenOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_HiddenOK.Location = new Point(340, 367);
      m_HiddenOK.Name = "m_HiddenOK";
      m_HiddenOK.Size = new Size(44, 23);
      m_HiddenOK.TabIndex = 83;
      m_HiddenOK.Text = "_OK";
      m_HiddenOK.UseVisualStyleBackColor = true;
      m_HiddenOK.Click += new EventHandler(m_HiddenOK_Click);
      //
      // m_HiddenCancel
      //
      m_HiddenCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_HiddenCancel.DialogResult = DialogResult.Cancel;
      m_HiddenCancel.Location = new Point(429, 367);
      m_HiddenCancel.Name = "m_HiddenCancel";
      m_HiddenCancel.Size = new Size(46, 23);
      m_HiddenCancel.TabIndex = 84;
      m_HiddenCancel.Text = "_CANC";
      m_HiddenCancel.UseVisualStyleBackColor = true;
      m_HiddenCancel.Click += new EventHandler(m_HiddenCancel_Click);
      //
      // AskForNewGraphDetailsForm
      //
      AcceptButton = m_HiddenOK;
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.Black;
      CancelButton = m_HiddenCancel;
      ClientSize = new Size(499, 419);
      Controls.Add(m_OKButton);
      Controls.Add(m_CancelButton);
      Controls.Add(m_HiddenCancel);
      Controls.Add(m_HiddenOK);
      Controls.Add(pictureBox3);
      Controls.Add(pictureBox2);
      Controls.Add(pictureBox1);
      Controls.Add(m_XYScatterRadioButton);
      Controls.Add(m_SideBySideTimeSeriesRadioButton);
      Controls.Add(m_StackedTimeSeriesRadioButton);
      Controls.Add(m_GraphNameTextBox);
      Controls.Add(standardLabel2);
      Controls.Add(m_RingBufferNumericBox);
      Controls.Add(standardLabel6);
      Controls.Add(standardLabel5);
      Controls.Add(standardLabel4);
      Controls.Add(standardLabel3);
      Controls.Add(standardLabel1);
      DoubleBuffered = true;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "AskForNewGraphDetailsForm";
      Text = "Create New Graph";
      ((ISupportInitialize)pictureBox1).EndInit();
      ((ISupportInitialize)pictureBox2).EndInit();
      ((ISupportInitialize)pictureBox3).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
