/*
 * Canvas control that draws a pseudo-3D block from three bordered rectangles: Rect1 as the front
 * face, and Rect2 and Rect3 as skewed depth faces placed along its width and height. Each property
 * setter stores its value and immediately pushes it into those elements, so there is no separate
 * refresh step. Mouse handlers move a private state among Normal, Highlighted and Pressed, and
 * UpdateBlockState restyles borders and front opacity for that state. Releasing the left button
 * raises OnBlockClick with the block text, and IsActive switches all of this mouse behavior off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace NorleZa.BlockControl
{
    /// <summary>
    /// Interaction logic for ControlBlockControl.xaml
    /// </summary>
    public partial class ControlBlockControl : Canvas
    {
        #region Fields
        /// <summary>
        /// When false, the mouse handlers leave the state untouched and no click event is raised.
        /// </summary>
        bool m_isActive = true;
        Double m_dBlockHeight;
        Double m_dBlockWidth;
        double m_dBlockThickness;
        /// <summary>
        /// Degrees; the default of 45 gives equal horizontal and vertical depth in BlockThickness.
        /// </summary>
        double m_dBlockRotateAngle = 45;
        double m_dBlockFontSize = 11;
        Color m_clrBlockFrontColor;
        Color m_clrBlockSideColor;
        Color m_clrBlockStrokeColor;
        Color m_clrBlockFontColor;
        String m_StrBlockText;
        State m_blckState;
        Color m_clrBlockHighlightedColor;
        Color m_clrBlockPressedColor;
        #endregion
        #region Properties
        public bool IsActive
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }

        public double BlockHeight
        {
            get { return m_dBlockHeight; }
            set
            {
                m_dBlockHeight = value;
                // Rect2 shares the front height, and Rect3 is moved to y = BlockHeight, the front
                // face's height.
                Rect1.Height = m_dBlockHeight;
                Rect2.Height = m_dBlockHeight;
                Canvas.SetTop(Rect3, m_dBlockHeight);
            }
        }

        public double BlockWidth
        {
            get { return m_dBlockWidth; }
            set
            {
                m_dBlockWidth = value;
                // Mirror of BlockHeight: Rect3 takes the front width and Rect2 is moved to x =
                // BlockWidth.
                Rect1.Width = m_dBlockWidth;
                Rect3.Width = m_dBlockWidth;
                Canvas.SetLeft(Rect2, m_dBlockWidth);
            }
        }

        public double BlockThickness
        {
            get { return m_dBlockThickness; }
            set
            {
                m_dBlockThickness = value;

                // 11/630 is about 0.01746, close to π/180, so this turns degrees into approximate
                // radians for Math.Sin and Math.Cos. With angle 45 and thickness 20, dAngle is
                // about 0.786 and sin and cos are both about 0.707, so Rect3 is about 14.1 high
                // and Rect2 about 14.1 wide.
                double dAngle = m_dBlockRotateAngle * 11 / 630;

                // Abs keeps both sizes non-negative for angles whose sine or cosine is negative,
                // such as 120 degrees.
                double dSinComp = Math.Abs(Math.Sin(dAngle));
                double dCosComp = Math.Abs(Math.Cos(dAngle));

                Rect3.Height = m_dBlockThickness * dSinComp;
                Rect2.Width = m_dBlockThickness * dCosComp;
            }
        }

        public double BlockRotateAngle
        {
            get { return m_dBlockRotateAngle; }
            set
            {
                // The field must be updated first, because the self-assignment below reruns the
                // BlockThickness setter, which reads it to resize both depth faces.
                m_dBlockRotateAngle = value;
                angleRect2Skew.AngleY = m_dBlockRotateAngle;
                // Rect3's skew is the complement: an angle of 30 gives 30 on Rect2's Y axis and 60
                // on Rect3's X axis.
                angleRect3Skew.AngleX = 90 - m_dBlockRotateAngle;
                BlockThickness = BlockThickness;
            }
        }

        public Color BlockFrontColor
        {
            get { return m_clrBlockFrontColor; }
            set
            {
                m_clrBlockFrontColor = value;
                // A fresh brush starts at opacity 1, whatever opacity the current state last set
                // on the old one, until UpdateBlockState runs again.
                Rect1.Background = new SolidColorBrush(m_clrBlockFrontColor);
            }
        }

        public Color BlockSideColor
        {
            get { return m_clrBlockSideColor; }
            set
            {
                m_clrBlockSideColor = value;
                Rect2.Background = new SolidColorBrush(m_clrBlockSideColor);
                Rect3.Background = new SolidColorBrush(m_clrBlockSideColor);
            }
        }

        public Color BlockStrokeColor
        {
            get { return m_clrBlockStrokeColor; }
            set
            {
                m_clrBlockStrokeColor = value;
                Rect1.BorderBrush = new SolidColorBrush(m_clrBlockStrokeColor);
                Rect2.BorderBrush = new SolidColorBrush(m_clrBlockStrokeColor);
                Rect3.BorderBrush = new SolidColorBrush(m_clrBlockStrokeColor);
                // In Normal state this reapplies the stroke color; in Highlighted or Pressed it
                // replaces the brushes just set with that state's color.
                UpdateBlockState();
            }
        }

        public Color BlockFontColor
        {
            get { return m_clrBlockFontColor; }
            set
            {
                m_clrBlockFontColor = value;
                tblckHeadingRect1.Foreground = new SolidColorBrush(m_clrBlockFontColor);
                // The Run built by ShowBlockText carries its own Foreground, so it is rebuilt to
                // pick up the new color.
                ShowBlockText();
            }
        }

        public double BlockFontSize
        {
            get { return m_dBlockFontSize; }
            set
            {
                m_dBlockFontSize = value;
                ShowBlockText();
            }
        }

        public String BlockText
        {
            get { return m_StrBlockText; }
            set
            {
                m_StrBlockText = value;
                Rect1.ToolTip = m_StrBlockText;
                Rect2.ToolTip = m_StrBlockText;
                Rect3.ToolTip = m_StrBlockText;
                ShowBlockText();
            }
        }

        /// <summary>
        /// Visual states driven by the mouse handlers; each one maps to a border thickness, a
        /// border color and a front opacity in UpdateBlockState.
        /// </summary>
        enum State { Normal, Highlighted, Pressed };

        private State BlockState
        {
            get { return m_blckState; }
            set
            {
                m_blckState = value;
                UpdateBlockState();
            }
        }

        public Color BlockHighlightedColor
        {
            // Stored only; it is used the next time the state becomes Highlighted.
            get { return m_clrBlockHighlightedColor; }
            set { m_clrBlockHighlightedColor = value; }
        }

        public Color BlockPressedColor
        {
            // Stored only; it takes effect the next time the state becomes Pressed.
            get { return m_clrBlockPressedColor; }
            set { m_clrBlockPressedColor = value; }
        }
        #endregion
        #region Delegates

        public delegate void _OnBlockClick(object sender, string blockText);
        #endregion
        #region Events

        public event _OnBlockClick OnBlockClick;
        #endregion
        #region Constructor
        public ControlBlockControl()
        {
            InitializeComponent();

            //designer color as default
            m_clrBlockHighlightedColor = Colors.White;
            // The other colors keep the default Color value until their setters run, so no brush
            // is created for them here.
            m_clrBlockPressedColor = Colors.LightGray;
        }
        #endregion
        #region Methods
        #region private / protected

        private void ShowBlockText()
        {
            // Clearing first means repeated calls leave one Run holding the current text, size and
            // color.
            tblckHeadingRect1.Inlines.Clear();

            // Set the font family and size
            tblckHeadingRect1.Inlines.Add( new Run( m_StrBlockText)
            {
                FontSize = BlockFontSize,
                FontFamily = new FontFamily( "Arial"),
                FontWeight = FontWeights.Bold,
                FontStyle = FontStyles.Normal,
                Foreground = new SolidColorBrush( BlockFontColor)
            });
        }

        private void UpdateBlockState()
        {
            // Normal uses border thickness 1 and opacity 1, Highlighted uses 1.5 and 0.9, and
            // Pressed uses 0.5 and 0.8.
            switch (BlockState)
            {
                case State.Normal:
                    {
                        //Border setting
                        Rect1.BorderThickness = new Thickness(1);
                        Rect2.BorderThickness = new Thickness(1);
                        Rect3.BorderThickness = new Thickness(1);

                        Rect1.BorderBrush = new SolidColorBrush(m_clrBlockStrokeColor);
                        Rect2.BorderBrush = new SolidColorBrush(m_clrBlockStrokeColor);
                        Rect3.BorderBrush = new SolidColorBrush(m_clrBlockStrokeColor);

                        // Background may be null if no front color has been set; the check skips
                        // the opacity change then.
                        if (Rect1.Background != null)
                        {
                            Rect1.Background.Opacity = 1;
                        }
                    }
                    break;
                case State.Highlighted:
                    {
                        //Border setting
                        Rect1.BorderThickness = new Thickness(1.5);
                        Rect2.BorderThickness = new Thickness(1.5);
                        Rect3.BorderThickness = new Thickness(1.5);

                        Rect1.BorderBrush = new SolidColorBrush(m_clrBlockHighlightedColor);
                        Rect2.BorderBrush = new SolidColorBrush(m_clrBlockHighlightedColor);
                        Rect3.BorderBrush = new SolidColorBrush(m_clrBlockHighlightedColor);

                        if (Rect1.Background != null)
                        {
                            Rect1.Background.Opacity = 0.9;
                        }
                    }

                    break;
                case State.Pressed:
                    {
                        //Border setting                        
                        Rect1.BorderThickness = new Thickness(0.5);
                        Rect2.BorderThickness = new Thickness(0.5);
                        Rect3.BorderThickness = new Thickness(0.5);

                        Rect1.BorderBrush = new SolidColorBrush(m_clrBlockPressedColor);
                        Rect2.BorderBrush = new SolidColorBrush(m_clrBlockPressedColor);
                        Rect3.BorderBrush = new SolidColorBrush(m_clrBlockPressedColor);

                        if (Rect1.Background != null)
                        {
                            Rect1.Background.Opacity = 0.8;
                        }
                    }

                    break;

            }
        }

        void cnvsMain_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsActive)
                BlockState = State.Highlighted;
        }

        void cnvsMain_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsActive)
                BlockState = State.Normal;
        }

        void cnvsMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (IsActive)
                BlockState = State.Pressed;
        }

        void cnvsMain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                // Back to Highlighted rather than Normal, because the pointer is still over the
                // block when the button is released.
                BlockState = State.Highlighted;

                if (OnBlockClick != null)
                {
                    OnBlockClick(this, BlockText);
                }
            }
        }
        #endregion
        #endregion
    }
}
