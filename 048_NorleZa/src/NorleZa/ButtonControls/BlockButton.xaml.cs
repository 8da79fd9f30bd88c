/*
 * Draws a Border-based button whose border thickness, border brush and gradient background follow
 * a three-value visual state, and reports left-button presses, releases and clicks to subscribers
 * along with the current caption. The mouse handlers drive that state only in part. In Auto mode,
 * presses and releases switch it. In Manual mode, the default, the host sets BtnState, and
 * hovering never clears a Pressed state. The view, caption, image, font size and normal-border
 * setters each push their change straight into the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Documents;

namespace NorleZa.ButtonControls
{
    /// <summary>
    /// Interaction logic for BlockButton.xaml
    /// </summary>
    public partial class BlockButton : Border
    {
        /// <summary>
        /// Each handler receives the button and the value Caption holds at the moment the event
        /// fires.
        /// </summary>
        public delegate void _OnMouseDown(object sender, string caption);
        public delegate void _OnMouseUp(object sender, string caption);
        public delegate void _OnMouseClick(object sender, string caption);
        /// <summary>
        /// Highlighted thickens the bottom-right border and Pressed the top-left one, both with a
        /// black brush, while Normal uses the instance's own border.
        /// </summary>
        public enum State
        {
            Normal,
            Highlighted,
            Pressed
        }
        /// <summary>
        /// Auto lets presses and releases change BtnState. Manual leaves Pressed under the host's
        /// control, though hovering still moves between Normal and Highlighted.
        /// </summary>
        public enum StateChangeMode
        {
            Auto,
            Manual
        }
        public enum View
        {
            Text,
            Image,
            TextImage
        }
        public event _OnMouseDown OnMouseLDown;
        public event _OnMouseUp OnMouseLUp;
        public event _OnMouseClick OnMouseLClick;

        private View m_view;
        /// <summary>
        /// Only the normal border belongs to each instance; every instance shares the highlighted
        /// and pressed thicknesses and brush through the static fields.
        /// </summary>
        private Thickness m_brdrThicknessNormal;
        private static Thickness m_brdrThicknessHilighted;
        private static Thickness m_brdrThicknessPressed;
        private Brush m_brdrBrushNormal;
        private static Brush m_brdrBrushHilighted;
        /// <summary>
        /// These are the same GradientStop objects the background brush is built from, so
        /// UpdateButtonState recolours the background by editing them instead of building a new
        /// brush.
        /// </summary>
        private GradientStop[] m_bkGradientStops;
        private State m_btnState;
        private StateChangeMode m_mode;
        /// <summary>
        /// Set by a left press and cleared when the pointer leaves. A release raises the click
        /// event only while it is set.
        /// </summary>
        private bool m_mouseLClickStarted;
		private string m_imagePath;
		private string m_caption;
        private string m_toolTipText;
        /// <summary>
        /// Row heights read from the markup at construction, used to give a row back its height
        /// after an earlier view zeroed it.
        /// </summary>
        private GridLength m_rowHeightTextOriginal;
        private GridLength m_rowHeightImageOriginal;
        public View ButtonView
        {
            get { return m_view; }
            set { m_view = value; UpdateButtonView(); }
        }

        public Thickness BrdrThicknessNormal
        {
            get { return m_brdrThicknessNormal; }
            set { m_brdrThicknessNormal = value; UpdateButtonState(); }
        }

        public Brush BrdrBrushNormal
        {
            get { return m_brdrBrushNormal; }
            set { m_brdrBrushNormal = value; UpdateButtonState(); }
        }

        /// <summary>
        /// Setting Mode does not refresh the visuals; it only changes how later mouse events treat
        /// BtnState.
        /// </summary>
        public StateChangeMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        public State BtnState
        {
            get { return m_btnState; }
            set { m_btnState = value; UpdateButtonState(); }
        }

		public string ImagePath
		{
			get { return m_imagePath; }
			set { m_imagePath = value; LoadImage(); }
		}
		
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; ShowCaption(); }
		}
        public string ToolTipText
        {
            get { return m_toolTipText; }
            // The tooltip goes on the image element only, not on the caption text.
            set { m_toolTipText = value; imgCtrl.ToolTip = m_toolTipText; }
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
        /// <summary>
        /// At the default normal thickness, opposite sides sum to 3.0 in every state (0.3 + 2.7 and
        /// 1.5 + 1.5). Switching state therefore moves the heavy edge without changing the space
        /// left for content.
        /// </summary>
        static BlockButton()
        {
            m_brdrThicknessHilighted = new Thickness(0.3, 0.3, 2.7, 2.7);
            m_brdrThicknessPressed = new Thickness(2.7, 2.7, 0.3, 0.3);
            m_brdrBrushHilighted = new SolidColorBrush(System.Windows.Media.Colors.Black);

        }

        public BlockButton()
        {
            InitializeComponent();
            // Read after InitializeComponent creates the grid and before ButtonView is assigned,
            // so the markup heights are captured before any row is zeroed.
            m_rowHeightTextOriginal = grid.RowDefinitions[0].Height;
            m_rowHeightImageOriginal = grid.RowDefinitions[1].Height;

            m_brdrThicknessNormal = new Thickness(1.5, 1.5, 1.5, 1.5);
            m_brdrBrushNormal = new SolidColorBrush(Colors.Transparent);

            m_bkGradientStops = new GradientStop[] {
                                                    new GradientStop(System.Windows.Media.Colors.DarkGray, 0), 
                                                    new GradientStop(System.Windows.Media.Colors.LightGray, 0.1),
                                                    new GradientStop(System.Windows.Media.Colors.LightGray, 0.9),
                                                    new GradientStop(System.Windows.Media.Colors.White, 1) };
            // Angle 0 runs the gradient horizontally, from offset 0 at the left edge to offset 1
            // at the right.
            this.Background = new LinearGradientBrush(new GradientStopCollection(m_bkGradientStops), 0);

            this.MouseEnter += new MouseEventHandler(BlockButton_MouseEnter);
            this.MouseLeave += new MouseEventHandler(BlockButton_MouseLeave);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(BlockButton_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(BlockButton_MouseLeftButtonUp);
            // This assignment recolours all four stops to Transparent, so a new button in Normal
            // state shows no background fill despite the grays set above.
            BtnState = State.Normal;
            Mode = StateChangeMode.Manual;
            ButtonView = View.TextImage;

        }

        /// <summary>
        /// A height of -1 means restore the row's original height. Text view collapses the image row and
        /// Image view collapses the caption row. The other row is restored on every switch.
        /// </summary>
        private void UpdateButtonView()
        {
            double rowHeightText = -1;
            double rowHeightImage = -1;
            switch (m_view)
            {
                case View.Text:
                    rowHeightText = 0;
                    break;
                case View.Image:
                    rowHeightImage = 0;
                    break;
                case View.TextImage:
                default:
                    break;
            }
            // Text view gives row 0 a height of 0 and Image view does the same to row 1. A row
            // that is not zeroed gets back the height captured at construction.
            grid.RowDefinitions[0].Height = rowHeightText != -1 ? new System.Windows.GridLength(rowHeightText) : m_rowHeightTextOriginal;
            grid.RowDefinitions[1].Height = rowHeightImage != -1 ? new System.Windows.GridLength(rowHeightImage) : m_rowHeightImageOriginal;
            
        }

        /// <summary>
        /// Sets border thickness, brush and all four stop colours together for the current
        /// BtnState. Normal uses the instance's border fields, while the other two states use the
        /// shared static ones.
        /// </summary>
        private void UpdateButtonState()
        {
            switch (BtnState)
            {
                case State.Normal:
                    this.BorderThickness = BrdrThicknessNormal;
                    this.BorderBrush = BrdrBrushNormal;
                    m_bkGradientStops[0].Color = System.Windows.Media.Colors.Transparent;
                    m_bkGradientStops[1].Color = System.Windows.Media.Colors.Transparent;
                    m_bkGradientStops[2].Color = System.Windows.Media.Colors.Transparent;
                    m_bkGradientStops[3].Color = System.Windows.Media.Colors.Transparent;
                    break;
                case State.Highlighted:
                    this.BorderThickness = m_brdrThicknessHilighted;
                    this.BorderBrush = m_brdrBrushHilighted;
                    m_bkGradientStops[0].Color = System.Windows.Media.Colors.LightGray;
                    m_bkGradientStops[1].Color = System.Windows.Media.Colors.Transparent;
                    m_bkGradientStops[2].Color = System.Windows.Media.Colors.Transparent;
                    m_bkGradientStops[3].Color = System.Windows.Media.Colors.White;
                    break;
                case State.Pressed:
                    this.BorderThickness = m_brdrThicknessPressed;
                    this.BorderBrush = m_brdrBrushHilighted;
                    m_bkGradientStops[0].Color = System.Windows.Media.Colors.DarkGray;
                    m_bkGradientStops[1].Color = System.Windows.Media.Colors.AliceBlue;
                    m_bkGradientStops[2].Color = System.Windows.Media.Colors.Transparent;
                    m_bkGradientStops[3].Color = System.Windows.Media.Colors.White;
                    break;
                default:
                    break;
            }
        }
		
		/// <summary>
		/// If the conversion throws, the exception is swallowed and the previous image stays; the
		/// method returns true in every case.
		/// </summary>
		private bool LoadImage()
		{
            try
            {
                imgCtrl.Source = NorleZa.GridControl.GenUtil.ToImageSource(m_imagePath);
            }
            catch
            { }
            return true;
		}
        /// <summary>
        /// The font size is stored on the Run, so a size change needs the caption rebuilt.
        /// </summary>
        private void UpdateFont()
        {
            ShowCaption();
        }
		private void ShowCaption()
		{
			string txt = Caption;
			// Clearing first keeps the block to a single run, so repeated Caption or size changes
			// replace the text rather than append to it.
			txtCtrl.Inlines.Clear();
            txtCtrl.Inlines.Add(new Run(txt) 
                                        { 
                                            FontSize = CaptionFontSize,
                                            FontFamily = new System.Windows.Media.FontFamily("Times New Roman"),
                                            FontWeight = System.Windows.FontWeights.Normal, 
                                            FontStyle = System.Windows.FontStyles.Normal,
                                            Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(42, 160, 190))
                                        });
		}

        /// <summary>
        /// In Manual mode a release leaves BtnState as it was, so a Pressed state set by the host
        /// stays.
        /// </summary>
        void BlockButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_mode == StateChangeMode.Auto)
                BtnState = State.Highlighted;
            if (OnMouseLUp != null)
                OnMouseLUp(this, Caption);
            // A click needs an earlier press on this button with no leave in between, because
            // leaving clears the flag.
            if (m_mouseLClickStarted && OnMouseLClick != null)
                OnMouseLClick(this, Caption);
        }

        void BlockButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_mouseLClickStarted = true;
            if (m_mode == StateChangeMode.Auto)
                BtnState = State.Pressed;
            if (OnMouseLDown != null)
                OnMouseLDown(this, Caption);
        }

        void BlockButton_MouseLeave(object sender, MouseEventArgs e)
        {
            m_mouseLClickStarted = false;
            // In Manual mode a Pressed state survives the pointer leaving; in every other case
            // leaving returns to Normal.
            if (m_mode == StateChangeMode.Auto || BtnState != State.Pressed)
                BtnState = State.Normal;
            
        }
        void BlockButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering highlights the button unless Manual mode is holding it Pressed.
            if (m_mode == StateChangeMode.Auto || BtnState != State.Pressed)
                BtnState = State.Highlighted;
            
        }
        /// <summary>
        /// Dims the border and all its content when disabled, and restores full opacity when it is
        /// enabled again.
        /// </summary>
        private void Border_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsEnabled)
                Opacity = 1;
            else
                Opacity = 0.3;//0.3 is standard value for dark background
        }
    }
}
