// Common base of the plain stand-ins for the ActiveX gauges of 070 (Displacement, RollPitch,
// RealAttitude, Velocity, Attitude, AttitudeD3D), which cannot be shown under Mono (AxHost throws).
// It is a plain WinForms control: it keeps the values it is given and draws them as text lines.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace GaugesStandIn
{
    public abstract class GaugeStandIn : Control, ISupportInitialize
    {
        private readonly SortedDictionary<string, double> m_values = new SortedDictionary<string, double>(StringComparer.Ordinal);

        protected GaugeStandIn()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
            ForeColor = Color.Lime;
        }

        /// <summary>The designer state of the ActiveX control; kept, not used.</summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>The value last shown under a label (NaN if none yet).</summary>
        public double GetShownValue(string sLabel)
        {
            return m_values.TryGetValue(sLabel, out double d) ? d : double.NaN;
        }

        /// <summary>The lines drawn, one "label: value" a line.</summary>
        public string ShownText
        {
            get
            {
                var lines = new List<string>();
                foreach (var kv in m_values)
                {
                    lines.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1:F2}", kv.Key, kv.Value));
                }
                return string.Join(Environment.NewLine, lines);
            }
        }

        protected void ShowValue(string sLabel, double dValue)
        {
            m_values[sLabel] = dValue;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(GetType().Name + Environment.NewLine + ShownText, Font, brush, 4, 4);
            }
        }
    }
}
