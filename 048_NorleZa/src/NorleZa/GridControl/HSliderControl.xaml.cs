/*
 * A Canvas-based slider that draws a thin gradient rectangle as the track and a gradient ellipse
 * as the knob, and keeps a value between 0 and MaxValue. A left-button press anywhere on the
 * canvas captures the mouse, and each later move turns the pointer's X into a value through
 * PixelToUnit and assigns it to CurrentValue. The CurrentValue setter clamps the value, ignores
 * unchanged values, repositions the shapes through SetButton() and then raises
 * OnCurrentPositionChanged with the old and new values. Property setters and size changes also
 * call SetButton(), so the layout follows ActualWidth and ActualHeight.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace NorleZa.GridControl
{
	/// <summary>
	/// HSliderControl.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class HSliderControl : Canvas
	{
		public delegate void _OnCurrentPositionChanged(object sender, double oldPosition, double newPosition);

		public enum Direction { Horizontal, Vertical }

		private Direction m_SlideDirection = Direction.Horizontal;
		private GradientStopCollection m_lineStopCollection = new GradientStopCollection(new GradientStop[] { new GradientStop(Color.FromRgb(255, 140, 0), 0.0), new GradientStop(Color.FromRgb(128, 0, 0), 0.7), new GradientStop(Color.FromRgb(255, 165, 0), 1.0) });
		private GradientStopCollection m_barStopCollection = new GradientStopCollection(new GradientStop[] { new GradientStop(Colors.Yellow, 0.0), new GradientStop(Color.FromRgb(0, 100, 0), 1.0) });
	
		private double m_currentValue = 0.0;
		private double m_maxValue = 100.0f;
		/// <summary>
		/// Used only by the vertical layout, where it is the knob's height.
		/// </summary>
		private double m_buttonLength = 30;

		/// <summary>
		/// Set on button down and cleared on button up; MouseMove does nothing while it is false.
		/// </summary>
		private bool m_dragging = false;
		private Point m_startPoint;
		private Point m_endPoint;

		public event _OnCurrentPositionChanged OnCurrentPositionChanged;

		private Ellipse m_bar = new Ellipse();
		private Rectangle m_line = new Rectangle();
		public HSliderControl()
		{
			InitializeComponent();

			this.Children.Add(m_line);
			this.Children.Add(m_bar);

			m_bar.Fill = new RadialGradientBrush(m_barStopCollection);
			m_bar.Width = 10;
			m_bar.Height = 10;			
			m_line.Fill = new LinearGradientBrush(m_lineStopCollection);
			m_line.Width = 10;
			m_line.Height = 10;


			// Hooked on the whole canvas rather than the knob, so a click anywhere on the track
			// jumps the knob to that point.
			this.MouseLeftButtonDown += m_bar_MouseLeftButtonDown;
			this.MouseLeftButtonUp += m_bar_MouseLeftButtonUp;
			this.MouseMove += m_bar_MouseMove;

			SetButton();

			this.SizeChanged += SliderControl_SizeChanged;
		}		

		private void m_bar_MouseMove(object sender, MouseEventArgs e)
		{
			if (!m_dragging) return;

			m_endPoint = e.GetPosition(this);
			
			SetButton(m_endPoint);

		}

		private void m_bar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (m_dragging)
			{
				m_dragging = false;
				ReleaseMouseCapture();
			}
		}

		private void m_bar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			m_startPoint = e.GetPosition(this);

			m_dragging = true;
			// Capture keeps move and button-up events coming to this canvas even when the pointer
			// leaves it mid-drag.
			CaptureMouse();
			SetButton(m_startPoint);
		}

		private void SliderControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			SetButton();
		}


		#region Public Method
		public Direction SlideDirection { get { return m_SlideDirection; } set { m_SlideDirection = value; SetButton(); } }
		/// <summary>
		/// Lowering the maximum below the current value pulls the value down and raises the change
		/// event: for example, current 80 with a new max of 50 fires 80 → 50.
		/// </summary>
		public double MaxValue { get { return m_maxValue; } set { if (value < 0) { m_maxValue = 0; CurrentValue = 0; } else if (value < m_currentValue) { m_maxValue = value; CurrentValue = m_maxValue; } else { m_maxValue = value; SetButton(); } } }
		public double CurrentValue { 
			get { return m_currentValue; } set 
			{ 
				double val = value;
				if (val < 0) val = 0; 
				if (val > m_maxValue) val = m_maxValue;
				// Clamping makes repeated drags past the end produce the same value, so this early
				// return keeps the event from firing again for it.
				if (m_currentValue == val) return;
				double oldValue = m_currentValue;
				m_currentValue = val; 
				SetButton(); 
				if (OnCurrentPositionChanged != null) OnCurrentPositionChanged(this, oldValue, val);
			} 
		}

		public double ButtonLength { get { return m_buttonLength; } set { m_buttonLength = value; SetButton(); } }
		#endregion

		#region Private Method
		/// <summary>
		/// The knob is a circle of diameter ActualHeight, so the usable track is ActualWidth -
		/// ActualHeight pixels: at width 230, height 30 and max 100, pixel 100 maps to 50.
		/// </summary>
		private double PixelToUnit(double pixel)
		{
			return pixel * m_maxValue / (ActualWidth - ActualHeight);
		}

		private void SetButton(Point pt)
		{
			// Subtracting half the knob centres it under the pointer: X = 115 gives 100 pixels, so
			// the value is 50 in the example above.
			var newPos = PixelToUnit(pt.X - ActualHeight / 2);

			CurrentValue = newPos;
		}

		private void SetButton()
		{
			if (SlideDirection == Direction.Horizontal)
			{
				// This is the inverse of PixelToUnit; a zero maximum leaves the knob at the left
				// edge.
				var bar_x = m_maxValue > 0 ? CurrentValue * (ActualWidth - ActualHeight) / m_maxValue : 0;

				m_line.SetValue(Canvas.LeftProperty, 0.0);
				// Centres the 3-pixel track vertically: a height of 30 gives Top = 13.5.
				m_line.SetValue(Canvas.TopProperty, (ActualHeight - 3) / 2);
				m_line.Height = 3;
				m_line.Width = ActualWidth;

				m_bar.Width = ActualHeight;
				m_bar.Height = ActualHeight;

				m_bar.SetValue(Canvas.LeftProperty, bar_x);

			}
			else
			{
				// The knob's top offset is proportional to the value over the height left after
				// the knob's length.
				var bar_y = CurrentValue * (ActualHeight - m_buttonLength) / m_maxValue;

				m_bar.Width = ActualWidth;
				m_bar.Height = m_buttonLength;
				m_bar.SetValue(Canvas.TopProperty, bar_y);

				m_line.Width = 3;
				m_line.Height = ActualHeight;
			}
		}
		#endregion
	}
}
