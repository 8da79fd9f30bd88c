/*
 * Animates a thermometer whose mercury column height follows Value; MinValue, MaxValue, Value and
 * the tick counts are also forwarded to leftScale. Setting any of the three values starts a
 * thread-pool timer if none is running. Every 20 ms the timer moves the displayed value
 * m_currValDisp a tenth of the way toward Value, and the timer disposes itself once the displayed
 * value arrives. Each tick passes the displayed value to SetHeightProc, which moves the call onto
 * the UI thread so SetHeight can resize the column. When the tube is resized, SetHeight runs again
 * with the same displayed value.
 */
using GaugeControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;

namespace NorleZa.GaugeControls
{
	/// <summary>
	/// Interaction logic for ThermometerControl.xaml
	/// </summary>
	public partial class ThermometerControl : Border
	{
		public string Caption
		{
			get { return caption.Text; }
			set { caption.Text = value; }
		}

		private double m_minValue = 0.0;
		public double MinValue
		{
			get { return m_minValue; }
			set 
			{ 
				m_minValue = value;
				this.leftScale.MinValue = value;
				UpdateMarcuryHeight();
			}
		}


		private double m_maxValue = 100.0;
		public double MaxValue
		{
			get { return m_maxValue; }
			set
			{
				m_maxValue = value;
				this.leftScale.MaxValue = value;
				UpdateMarcuryHeight();
			}
		}


		private double m_value = 10.0;

		public double Value
		{
			get { return m_value; }
			set
			{
				m_value = value;
				this.leftScale.Value = value;
				UpdateMarcuryHeight();
			}
		}

		public int MajorTickCount
		{
			get { return this.leftScale.MajorTickCount; }
			set
			{
				this.leftScale.MajorTickCount = value;
			}
		}

		public int MinorTickCount
		{
			get { return this.leftScale.MinorTickCount; }
			set
			{
				this.leftScale.MinorTickCount = value;
			}
		}

		/// <summary>
		/// The setters for the band values only store them; there is no forwarding or redraw.
		/// </summary>
		private double m_bandValue = 0.0;
		public double BandValue
		{
			get { return m_bandValue; }
			set { m_bandValue = value; }
		}


		private double m_bandMinValue = 0.0;
		public double BandMinValue
		{
			get { return m_bandMinValue; }
			set { m_bandMinValue = value; }
		}

		private double m_bandMaxValue = 5.0;
		public double BandMaxValue
		{
			get { return m_bandMaxValue; }
			set { m_bandMaxValue = value; }
		}

		private Color m_mercurryColor = Colors.Black;
		public Color MercurryColor
		{
			get { return m_mercurryColor; }
			set 
			{ 
				m_mercurryColor = value;
				UpdateMercuryColor();
			}
		}

		private LinearGradientBrush m_marcuryTubeBrush;
		private LinearGradientBrush m_marcuryBrush;
		private LinearGradientBrush m_backBrush;
		private GradientStop[] m_marcuryGradStops;
		private Timer m_timer;
		private bool m_bTimerStarted;
		private double m_currValDisp;

		// Constructor
		public ThermometerControl()
		{
			InitializeComponent();
			Initialize();
		}

		void UpdateMercuryColor()
		{
			// Stops 0, 1 and 3 take the chosen color, while stop 2 stays dark gray, leaving a
			// lighter streak near the right edge of the column.
			m_marcuryGradStops[0].Color = m_mercurryColor;
			m_marcuryGradStops[1].Color = m_mercurryColor;
			m_marcuryGradStops[3].Color = m_mercurryColor;
			InvalidateVisual();
		}

		void Initialize()
		{
			// An angle of 0 runs each gradient left to right across the width, so the tube and
			// column are shaded across their width.
			m_marcuryTubeBrush = new LinearGradientBrush(
				new GradientStopCollection(new GradientStop[] {
					new GradientStop(Colors.LightGray, 0.0),
					new GradientStop(Colors.White, 0.3),
					new GradientStop(Colors.DarkGray, 0.8),
					new GradientStop(Colors.DarkGray, 1.0)}), 
					0.0);
			m_marcuryGradStops = new GradientStop[] {
					new GradientStop(Colors.Black, 0),
					new GradientStop(Colors.Black, 0.4),
					new GradientStop(Colors.DarkGray, 0.9),
					new GradientStop(Colors.Black, 1.0)};
			m_marcuryBrush = new LinearGradientBrush(
				new GradientStopCollection(m_marcuryGradStops), 
				0.0);

			m_backBrush = new LinearGradientBrush(
				new GradientStopCollection(new GradientStop[] {
					new GradientStop(Colors.Gray, 0.0),
					new GradientStop(Colors.White, 0.3),
					new GradientStop(Colors.Gray, 0.8),
					new GradientStop(Colors.DarkGray, 1.0)}), 
					0.0);

			this.marcharyTube.Background = m_marcuryTubeBrush;
			this.marchary.Background = m_marcuryBrush;
			this.containerBorder.Background = m_backBrush;
			this.Loaded += new RoutedEventHandler(ThermometerControl_Loaded);
			// Keeps the column in proportion when layout resizes the tube. It uses the displayed
			// value, so a running animation is not skipped ahead.
			this.marcharyTube.SizeChanged += (s, e) => SetHeight(m_currValDisp);
			m__SetHeightProc = new __SetHeightProc(this.SetHeightProc);

			// These setters start the first animation, so the column rises from 0 toward 10.
			MinValue = 0;
			MaxValue = 100;
			Value = 10;
		}

		void ThermometerControl_Loaded(object sender, RoutedEventArgs e)
		{
		}

		void UpdateMarcuryHeight()
		{
			try
			{
				// if not updated... update it.
				if (m_bTimerStarted == false & m_timer == null)
				{
					m_bTimerStarted = true;
					m_timer = new Timer(m_timer_Elapsed, null, 0, 20);
				}
			}
			catch
			{
			}
		}

		void m_timer_Elapsed(object param)
		{
			try
			{
				double dispVal, diff;

				// Value is read again on each tick, so a target set mid-animation is picked up.
				diff = this.Value - m_currValDisp;
				if (diff == 0.0)
				{
					m_bTimerStarted = false;
					m_timer.Dispose();
					m_timer = null;
				}
				// Example: moving from 0 toward 10, the display reads 1, 1.9, 2.71 and so on. Once
				// a step is within ±0.01, the display snaps to Value, and the next tick sees diff
				// 0 and disposes the timer.
				dispVal = diff / 10.0 ;
				m_currValDisp = m_currValDisp + dispVal;
				if (dispVal >= -0.01 && dispVal <= 0.01)
				{
					m_currValDisp = this.Value;
				}

				SetHeightProc(m_currValDisp);
			}
			catch
			{
			}
		}

		private delegate void __SetHeightProc(double value);
		private __SetHeightProc m__SetHeightProc;
		private void SetHeightProc(double value)
		{
			// The element's Height must be set on its dispatcher thread, so timer calls go through
			// Dispatcher.Invoke, which waits until SetHeight finishes.
			if (System.Threading.Thread.CurrentThread.ManagedThreadId != Application.Current.Dispatcher.Thread.ManagedThreadId)
			{
				this.Dispatcher.Invoke(m__SetHeightProc, new object[] { value });
			}
			else
			{
				SetHeight(value);
			}
		}
		void SetHeight(double value)
		{
			double height = this.marcharyTube.ActualHeight;
			double newHeight = height;
			if (m_maxValue > m_minValue)
			{
				// Example: a tube 200 high with a range of 0 to 100 gives 2 per unit, so a value
				// of 10 gives 5 + 20 = 25. With an empty or inverted range the column takes the
				// tube's full height, and values far enough below MinValue clamp to 0.
				double heightPerVal = height / (m_maxValue - m_minValue);
				newHeight = 5.0 + ((value - m_minValue) * heightPerVal);
			}
			if (newHeight < 0.0)
				newHeight = 0.0;

			this.marchary.Height = newHeight;
		}
	}
}
