/*
 * A vertical slider drawn on a Canvas as a thin rectangle track and a circular knob whose diameter
 * equals the control's width. The knob's top offset maps linearly from the range 0 to MaxValue
 * onto 0 to ActualHeight minus ActualWidth pixels. A left-button press anywhere on the canvas
 * captures the mouse, and each move while dragging turns the pointer's Y into a value. That value
 * goes through CurrentValue, so clamping, redraw and the change event stay in one place.
 */
namespace NorleZa.GridControl;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

/// <summary>
/// Interaction logic for VSliderControl.xaml
/// </summary>
public partial class VSliderControl : Canvas
{
  public delegate void _OnCurrentPositionChanged(object sender, double oldPosition, double newPosition);
  /// <summary>
  /// Raised only when the clamped value really differs from the stored one, after the knob has been
  /// moved.
  /// </summary>
  public event _OnCurrentPositionChanged OnCurrentPositionChanged;

  private GradientStopCollection m_lineStopCollection = new GradientStopCollection(
  new GradientStop[]
  {
    new GradientStop(Colors.DarkOrange, 0),
    new GradientStop(Colors.Maroon, 0.7),
    new GradientStop(Colors.Orange, 1)
  });

  private GradientStopCollection m_barStopCollection = new GradientStopCollection(
    new GradientStop[]
    {
      new GradientStop(Colors.Yellow, 0),
      new GradientStop(Colors.DarkGreen, 1)
    });

  private double m_maxValue = 100;
  private double m_buttonLength = 30;
  private double m_currentValue = 0;

  private bool m_dragging;
  private Point m_startPoint;
  private Point m_endPoint;

  Ellipse m_bar = new Ellipse(); // button that can be moved
  Rectangle m_line = new Rectangle(); // line the button moves on 

  #region Properties

  public double MaxValue
  {
    get => m_maxValue;
    set
    {
      // A negative maximum collapses the range to zero and forces the value to zero.
      if (value < 0)
      {
        m_maxValue = 0;
        CurrentValue = 0;
      }
      else if (value < m_currentValue)
      {
        m_maxValue = value;
        // Going through the CurrentValue setter lets the change event fire when the maximum is
        // lowered below the current value.
        CurrentValue = m_maxValue; // set curr to new max, setButton done from here
      }
      else
      {
        m_maxValue = value;
        SetButton();
      }
    }
  }

  public double CurrentValue
  {
    get => m_currentValue;
    set
    {
      var oldCurrentValue = value;
      double newValue = value;

      // Out-of-range input is clamped, not rejected: with MaxValue 100, setting 150 stores 100.
      if (newValue < 0)
        newValue = 0;
      if (newValue > m_maxValue)
        newValue = m_maxValue;

      // An unchanged value causes no redraw and no event.
      if (m_currentValue != newValue)
      {
        oldCurrentValue = m_currentValue;
        m_currentValue = newValue;
        SetButton();

        if (OnCurrentPositionChanged != null)
          OnCurrentPositionChanged(this, oldCurrentValue, newValue);
      }
    }
  }

  public double ButtonLength
  {
    get => m_buttonLength;
    set
    {
      m_buttonLength = value;
      SetButton();
    }
  }

  #endregion Properties

  public VSliderControl()
  {
    InitializeComponent();

    Children.Add(m_line);
    Children.Add(m_bar);

    m_bar.Fill = new RadialGradientBrush(m_barStopCollection);

    m_bar.Width = 10;
    m_bar.Height = 10;

    m_line.Fill = new LinearGradientBrush(m_lineStopCollection);

    m_line.Width = 10;
    m_line.Height = 10;

    // events
    MouseLeftButtonDown += m_bar_MouseLeftButtonDown;
    MouseLeftButtonUp += m_bar_MouseLeftButtonUp;
    MouseMove += m_bar_MouseMove;

    SetButton();

    SizeChanged += SliderControl_SizeChanged;
  }

  private void m_bar_MouseMove(object sender, MouseEventArgs e)
  {
    if (!m_dragging)
      return;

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
    // Capturing the mouse keeps move and release events coming here even when the pointer leaves
    // the control.
    CaptureMouse();

    SetButton(m_startPoint);
  }

  private void SliderControl_SizeChanged(object sender, SizeChangedEventArgs e)
  {
    SetButton();
  }

  // maxvalue/(actual height - actual width) = 1px/xValue
  // converts pixel to value
  private double PixelToUnit(double pixel)
  {
    // Travel is height minus width because the knob is as tall as the control is wide. With height
    // 210, width 10 and max 100, pixel 100 gives 100*100/200 = 50.
    return (pixel * m_maxValue) / (ActualHeight - ActualWidth);
  }

  // set button position based on a location
  private void SetButton(Point pt)
  {
    // Subtracting half the width centres the knob on the pointer. With width 10, Y 105 becomes
    // pixel 100.
    double xValue = PixelToUnit(pt.Y - ActualWidth / 2); // mid of ell is where mouse will be

    CurrentValue = xValue;
  }

  // set button position based on CurrentValue property
  private void SetButton()
  {
    // This is the inverse of PixelToUnit, and a zero maximum pins the knob to the top.
    double pixel = m_maxValue > 0 ? (CurrentValue * (ActualHeight - ActualWidth)) / m_maxValue : 0;

    m_line.SetValue(Canvas.TopProperty, 0.0);
    // This centres the 3-pixel track horizontally under the knob.
    m_line.SetValue(Canvas.LeftProperty, (ActualWidth - 3) / 2);
    m_line.Width = 3;
    m_line.Height = ActualHeight;
    m_bar.Height = ActualWidth;
    m_bar.Width = ActualWidth;

    m_bar.SetValue(Canvas.TopProperty, pixel);
  }
}
