 /*
  * Grid-based tile for one channel of a channel list: it shows "Channel N - Enabled/Disabled" with
  * an optional hint line, exposes border colors and thicknesses, and fades its background with
  * mouse state while IsActive is set. Setting DataSource or ChannelIndex calls RefreshView, which
  * points DataContext at the selected channel for XAML bindings and copies its Enabled flag. A
  * left-button release while active raises OnCartridgeClick with the channel index.
  */
 using System;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlCartridge.xaml
    /// </summary>
    public partial class ControlCartridge : Grid
    {
        //Private members
        enum State { Normal, Highlighted, Pressed };
        /// <summary>
        /// The tile shows the entry at m_channelIndex; a list too short for that index leaves the
        /// DataContext unchanged.
        /// </summary>
        private System.Collections.Generic.List<RSTReader.RSTMethodChannel> m_dataSource;
        /// <summary>
        /// When false, mouse events leave the state alone, no click is raised and no hint line is
        /// shown.
        /// </summary>
        private bool m_isActive;            // Is this control sensitive or Inactive
        /// <summary>
        /// Starts as true, so the label reads Enabled until a channel's flag is copied in.
        /// </summary>
        private bool m_catridgeEnabled = true;// Is this CatridgeEnabled
        private double m_opacityHighlighted = 0.6;
        private double m_opacityPressed = 0.8;
        /// <summary>
        /// Never assigned, so it keeps the default 0.0 and the LightYellow background is fully
        /// transparent in the Normal state.
        /// </summary>
        private double m_opacityNormal;
        private System.Windows.Media.Color m_clrOuterCartridgeColor; //To keep track of changed outer cartidge side color
        private System.Windows.Media.Color m_clrInnerCartridgeColor; //To keep track of changed inner cartidge side color
        private double m_dOuterCartridgeThickness; //To keep track of changed outer cartidge thickness
        private double m_dInnerCartridgeThickness; //To keep track of changed inner cartidge thickness
        private int m_channelIndex;
        /// <summary>
        /// Setting it through CartridgeState also applies the matching opacity.
        /// </summary>
        private State m_stateCartridge;

        //Public methods
        public delegate void _OnCartridgeClick(object sender, int CartridgeId);
        /// <summary>
        /// Raised on a left-button release while active, carrying ChannelIndex.
        /// </summary>
        public event _OnCartridgeClick OnCartridgeClick;

        public System.Collections.Generic.List<RSTReader.RSTMethodChannel> DataSource 
        { 
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                RefreshView();
            }
        }

        /// <summary>
        /// The setter rebuilds the label, so the hint line appears or disappears at once.
        /// </summary>
        public bool IsActive
        {
            set
            {
                m_isActive = value;
                SetCartridgeText();
            }
            get { return m_isActive; }
        }

        public bool CatridgeEnabled
        {
            set
            {
                m_catridgeEnabled = value;
                SetCartridgeText();
            }
            get { return m_catridgeEnabled; }
        }

        public System.Windows.Media.Color OuterCartridgeColor
        {
            set
            {
                m_clrOuterCartridgeColor = value;
                // A new brush is made on each set, so changing the stored color alone would not
                // repaint the border.
                this.brdrOuter.BorderBrush = new System.Windows.Media.SolidColorBrush(m_clrOuterCartridgeColor);
            }
            get { return m_clrOuterCartridgeColor; }
        }

        public System.Windows.Media.Color InnerCartridgeColor
        {
            set
            {
                m_clrInnerCartridgeColor = value;
                this.brdrInner.BorderBrush = new System.Windows.Media.SolidColorBrush(m_clrInnerCartridgeColor);
            }
            get { return m_clrInnerCartridgeColor; }
        }

        public double OuterCartridgeThickness
        {
            set
            {
                m_dOuterCartridgeThickness = value;
                this.brdrOuter.BorderThickness = new Thickness(m_dOuterCartridgeThickness);
            }
            get { return m_dOuterCartridgeThickness; }
        }

        public double InnerCartridgeThickness
        {
            set
            {
                m_dInnerCartridgeThickness = value;
                this.brdrInner.BorderThickness = new Thickness(m_dInnerCartridgeThickness);
            }
            get { return m_dInnerCartridgeThickness; }
        }

        /// <summary>
        /// Zero-based; the label adds one, so index 0 is shown as channel 1.
        /// </summary>
        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set
            {
                m_channelIndex = value;
                RefreshView();
            }
        }
        private State CartridgeState
        {
            get { return m_stateCartridge; }
            set
            {
                m_stateCartridge = value;
                UpdateCartridgeState();
            }
        }

        public System.Windows.Media.Color CartridgeHighlightedColor
        {
            set { m_clrCartridgeHighlightedColor = value; }
            get { return m_clrCartridgeHighlightedColor; }
        }

        public System.Windows.Media.Color CartridgePressedColor
        {
            set { m_clrCartridgePressedColor = value; }
            get { return m_clrCartridgePressedColor; }
        }

        private System.Windows.Media.Color m_clrCartridgeHighlightedColor;
        private System.Windows.Media.Color m_clrCartridgePressedColor;

        /// <summary>
        /// The background brush must exist before CartridgeState is set, because
        /// UpdateCartridgeState writes to brdrOuter.Background.Opacity.
        /// </summary>
        public ControlCartridge()
        {
            InitializeComponent();

            //Defaults Backbround
            //Decided to go with Don't Care Values unless overridden from external user
            this.m_clrCartridgeHighlightedColor = System.Windows.Media.Colors.DarkGray;
            this.m_clrCartridgePressedColor = System.Windows.Media.Colors.LightGray;
            brdrOuter.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightYellow);
            //Reset state
            CartridgeState = State.Normal;
        }

        /// <summary>
        /// Clears the inlines first so that repeated calls do not pile up text. Enabled channels
        /// are drawn in black and disabled ones in gray, and the hint line is added only while
        /// active.
        /// </summary>
        private void SetCartridgeText()
        {
            string strCartText = "";
            strCartText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Channel") + " " + (m_channelIndex + 1).ToString();
            strCartText += (CatridgeEnabled) ? " - Enabled" : " - Disabled";
                        
            System.Windows.Media.Color clrCartridge = (CatridgeEnabled) ? System.Windows.Media.Colors.Black : System.Windows.Media.Colors.Gray;
            //Display text
            this.txtblckCartridge.Inlines.Clear();
            this.txtblckCartridge.Inlines.Add(new Run(strCartText) { FontSize = 13, FontFamily = new System.Windows.Media.FontFamily("Arial"), FontWeight = FontWeights.Bold, FontStyle = FontStyles.Normal, Foreground = new System.Windows.Media.SolidColorBrush(clrCartridge) });

            if (IsActive)
            {
                this.txtblckCartridge.Inlines.Add(new Run("\n\n  Click to Enable or Modify"));
                this.txtblckCartridge.Foreground = new System.Windows.Media.SolidColorBrush(clrCartridge);
            }
        }

        /// <summary>
        /// Changes the opacity of the existing brush instead of swapping brushes, so the background
        /// color stays as set.
        /// </summary>
        private void UpdateCartridgeState()
        {
            switch (CartridgeState)
            {
                case State.Normal:
                    brdrOuter.Background.Opacity = m_opacityNormal;
                    break;
                case State.Highlighted:
                    brdrOuter.Background.Opacity = m_opacityHighlighted;
                    break;
                case State.Pressed:
                    brdrOuter.Background.Opacity = m_opacityPressed;
                    break;
                default:
                    break;
            }
        }

        private void brdrOuter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                CartridgeState = State.Highlighted;
            }
        }

        private void brdrOuter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                CartridgeState = State.Normal;
            }
        }

        private void brdrOuter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                CartridgeState = State.Pressed;
            }
        }

        private void brdrOuter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                // Goes back to Highlighted rather than Normal, because the pointer is still over
                // the border when the button is released.
                CartridgeState = State.Highlighted;
                if (OnCartridgeClick != null)
                {
                    OnCartridgeClick(this, ChannelIndex);
                }
            }
        }

        /// <summary>
        /// The label is refreshed first, so it shows the index even with no data. The method then
        /// returns when the list is null or too short, e.g. Count 6 with ChannelIndex 6; a negative
        /// index is not checked.
        /// </summary>
        public void RefreshView()
        {
            //Display text
            SetCartridgeText();

            if(m_dataSource == null || m_dataSource.Count <= ChannelIndex)
                return;

            //Set Grid's Data Context for binding                
            this.DataContext = m_dataSource[ChannelIndex];
            // Setting CatridgeEnabled rebuilds the label, so it reflects the bound channel's
            // Enabled flag.
            this.CatridgeEnabled = m_dataSource[ChannelIndex].Enabled;

            return;
        }
    }
}
