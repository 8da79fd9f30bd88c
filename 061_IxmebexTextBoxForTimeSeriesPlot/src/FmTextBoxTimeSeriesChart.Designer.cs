namespace Ixmebex.TextBoxForTimeSeriesPlot
{
    partial class FmTextBoxTimeSeriesChart
    {
        private System.ComponentModel.IContainer components = null;
        public Ixmebex.TimeSeriesLibrary.TimeSeriesChart m_MainChart;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FmTextBoxTimeSeriesChart));
            this.m_MainChart = new Ixmebex.TimeSeriesLibrary.TimeSeriesChart();
            this.SuspendLayout();
            // 
            // m_MainChart
            // 
            this.m_MainChart.BackColor = System.Drawing.Color.Black;
            this.m_MainChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MainChart.Location = new System.Drawing.Point(0, 0);
            this.m_MainChart.MaxNumberOfSeriesPerChartArea = 3;
            this.m_MainChart.MaxNumberOfXAxisToDisplay = 300L;
            this.m_MainChart.Name = "m_MainChart";
            this.m_MainChart.Size = new System.Drawing.Size(596, 481);
            this.m_MainChart.TabIndex = 0;
            this.m_MainChart.ChartAreaListChange += new Ixmebex.TimeSeriesLibrary.TimeSeriesChart.ChartAreaListChanged(this.m_MainChart__ChartAreaListChanged);
            // 
            // FmTextBoxTimeSeriesChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(596, 481);
            this.Controls.Add(this.m_MainChart);
            this.ForeColor = System.Drawing.Color.White;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FmTextBoxTimeSeriesChart";
            this.Text = "Time Series Plot";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.fmTextBoxTimeSeriesChart_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
