/*
 * Wraps an image and a caption in a border whose thickness and brush follow a private
 * hover-and-press state. It raises a click event with the caption when the image itself is
 * pressed. The border handlers set Highlighted on enter and on release, Pressed on press and
 * Normal on leave, and UpdateButtonState maps each state to the configured thickness and brush.
 * The border-style setters only store values, so a change shows at the next state transition.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Documents;

namespace NorleZa.ButtonControls
{
    /// <summary>
    /// Interaction logic for ButtonControl.xaml
    /// </summary>
    public partial class ButtonControl : UserControl
    {
        private Thickness m_brdrThicknessNormal;
        private Thickness m_brdrThicknessHilighted;
        private Thickness m_brdrThicknessPressed;
        private Brush m_brdrBrushNormal;
        private Brush m_brdrBrushHilighted;
		private string m_imagePath;
		private string m_caption;
        private string m_toolTipText;
        private State m_btnState;
        /// <summary>
        /// Private, so only the border mouse handlers move the button between states.
        /// </summary>
        private enum State
        {
            Normal,
            Highlighted,
            Pressed
        }
        /// <summary>
        /// Raised with the sender and the current Caption.
        /// </summary>
        public delegate void _OnImageButtonClick(object sender, string caption);
        public event _OnImageButtonClick OnImageButtonClick;

        /// <summary>
        /// Reads and writes the border element directly and stores nothing on this control.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return brdr.CornerRadius;
            }
            set
            {
                brdr.CornerRadius = value;
            }
        }
        /// <summary>
        /// None of the border-style setters refreshes the border. The current state keeps its old
        /// look until the next mouse transition calls UpdateButtonState.
        /// </summary>
        public Thickness BrdrThicknessNormal
        {
            get { return m_brdrThicknessNormal; }
            set { m_brdrThicknessNormal = value; }
        }

        public Thickness BrdrThicknessHilighted
        {
            get { return m_brdrThicknessHilighted; }
            set { m_brdrThicknessHilighted = value; }
        }

        public Thickness BrdrThicknessPressed
        {
            get { return m_brdrThicknessPressed; }
            set { m_brdrThicknessPressed = value; }
        }

        public Brush BrdrBrushNormal
        {
            get { return m_brdrBrushNormal; }
            set { m_brdrBrushNormal = value; }
        }

        public Brush BrdrBrushHilighted
        {
            get { return m_brdrBrushHilighted; }
            set { m_brdrBrushHilighted = value; }
        }

		public string ImagePath
		{
			get { return m_imagePath; }
			set { m_imagePath = value; LoadImage();}
		}
		
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; ShowCaption(); }
		}
        public string ToolTipText
        {
            get { return m_toolTipText; }
            // The tooltip goes on the image element only.
            set { m_toolTipText = value; image.ToolTip = m_toolTipText; }
        }
        private State BtnState
        {
            get { return m_btnState; }
            set { m_btnState = value; UpdateButtonState(); }
        }
        private double m_dCaptionFontSize = 10;
        public double CaptionFontSize 
        {
            get
            {
                return m_dCaptionFontSize;
            }
            set
            {
                m_dCaptionFontSize = value;
                UpdateFont();
            }
        }

        public ButtonControl()
        {
            InitializeComponent();

            // Pressed differs from normal only by thinning the bottom and right edges from 1 to
            // 0.1, while highlighted moves the heavy edges to the bottom-right. The orange brush
            // marks both highlighted and pressed.
            m_brdrThicknessNormal = new Thickness(3, 3, 1, 1);
            m_brdrThicknessHilighted = new Thickness(0.1, 0.1, 3, 3);
            m_brdrThicknessPressed = new Thickness(3, 3, 0.1, 0.1);
            m_brdrBrushNormal = new SolidColorBrush(Colors.Transparent);
            m_brdrBrushHilighted = new SolidColorBrush(Colors.Orange);
            // Assigning the property rather than the field runs ShowCaption, so the caption block
            // is built with the default size.
            this.CaptionFontSize = 10;
            // Must come after the thickness and brush fields are filled, because UpdateButtonState
            // reads them to draw the normal border.
            BtnState = State.Normal;
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ButtonControl_IsEnabledChanged);
		}

        void ButtonControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the image is dimmed, to half opacity; the caption and the border keep theirs.
            if (image != null)
            {
                image.Opacity = IsEnabled?1.0:0.5;
            }
        }
		
		/// <summary>
		/// If the conversion throws, the exception is swallowed and the previous source stays; true
		/// is returned regardless.
		/// </summary>
		private bool LoadImage()
		{
            try
            {
                image.Source = NorleZa.GridControl.GenUtil.ToImageSource(m_imagePath);
            }
            catch
            { }
            return true;
		}
        private void UpdateButtonState()
        {
            switch (BtnState)
            {
                case State.Normal:
                    brdr.BorderThickness = BrdrThicknessNormal;
                    brdr.BorderBrush = BrdrBrushNormal;
                    break;
                case State.Highlighted:
                    brdr.BorderThickness = BrdrThicknessHilighted;
                    brdr.BorderBrush = BrdrBrushHilighted;
                    break;
                case State.Pressed:
                    brdr.BorderThickness = BrdrThicknessPressed;
                    brdr.BorderBrush = BrdrBrushHilighted;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The size is stored on the Run, so the caption is rebuilt to apply it.
        /// </summary>
        private void UpdateFont()
        {
            ShowCaption();
        }
		private void ShowCaption()
		{
			string txt = Caption;
			txtCaption.Inlines.Clear();
            txtCaption.Inlines.Add(new Run(txt) 
                                        { 
                                            FontSize = CaptionFontSize,
                                            FontFamily = new System.Windows.Media.FontFamily("Times New Roman"),
                                            FontWeight = System.Windows.FontWeights.Normal, 
                                            FontStyle = System.Windows.FontStyles.Normal,
                                            Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(42, 160, 190))
                                        });
		}

        private void brdr_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnState = State.Highlighted;
        }

        private void brdr_MouseLeave(object sender, MouseEventArgs e)
        {
            BtnState = State.Normal;
        }

        /// <summary>
        /// After a release the border returns to Highlighted rather than Normal, since no leave has
        /// happened yet.
        /// </summary>
        private void brdr_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            BtnState = State.Highlighted;
        }

        private void brdr_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnState = State.Pressed;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
        }

        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// The click fires when the image is pressed, not when it is released, and does not depend
        /// on the border state.
        /// </summary>
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnImageButtonClick != null)
                OnImageButtonClick(this, Caption);
        }
    }
}
