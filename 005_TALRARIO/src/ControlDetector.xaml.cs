/*
 * Draws one clickable detector tile for the channel at ChannelIndex within a list of
 * RSTMethodChannel. RefreshView binds that channel and copies its Enabled flag and DetectorType
 * into the tile, whose text is rebuilt by UpdateContent. Mouse handlers step the tile through
 * Normal, Highlighted and Pressed states by changing the background opacity, and they do so only
 * while IsActive is true. A left button release while active raises OnDetectorClick with the
 * channel index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using SyviRix;

using RSTReader;

namespace TALRARIO
{
    public partial class ControlDetector : Grid
    {
        /// <summary>
        /// Each state maps to a background opacity in UpdateDetectorState.
        /// </summary>
        private enum State { Normal, Highlighted, Pressed}

        public delegate void _OnDetectorClick(object sender, int channelIndex);
        public event _OnDetectorClick OnDetectorClick;
        public List<RSTMethodChannel> DataSource
        {
            get { return m_dataSource; }
            set
            {
                // Setting the list redraws at once, using whatever ChannelIndex currently holds.
                m_dataSource = value;
                RefreshView();
            }
        }

        public DetectorTypes DetectorType
        {
            get { return m_detectorType; }
            set
            {
                m_detectorType = value;
                UpdateContent();
            }
        }

        /// <summary>
        /// Gates every mouse handler, so an inactive tile neither changes appearance nor raises
        /// OnDetectorClick.
        /// </summary>
        public bool IsActive
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }
        public bool DetectorEnabled
        {
            get { return m_bDetectorEnabled; }
            set
            {
                m_bDetectorEnabled = value;
                UpdateContent();
            }
        }
        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set
            {
                m_channelIndex = value;
                RefreshView();
            }
        }

        public Color DetectorStrokeColor
        {
            get { return m_clrDetectorStrokeColor; }
            set
            {
                m_clrDetectorStrokeColor = value;
                // A new brush is built on each set, so the border color follows the property.
                brdrDetector.BorderBrush = new SolidColorBrush(m_clrDetectorStrokeColor);
            }
        }

        private State DetectorState
        {
            get { return m_stateDetector; }
            set
            {
                // Each assignment reapplies the opacity, even when the state does not change.
                m_stateDetector = value;
                UpdateDetectorState();
            }
        }

        public Color DetectorHighlightedColor
        {
            get { return m_clrDetectorHighlightedColor; }
            set { m_clrDetectorHighlightedColor = value; }
        }

        public Color DetectorPressedColor
        {
            get { return m_clrDetectorPressedColor; }
            set { m_clrDetectorPressedColor = value; }
        }

        private string UpdateContent()
        {
            // Disabled detectors draw both text lines in gray.
            Color clrText = DetectorEnabled ? Colors.Black : Colors.Gray;
            string strDetectId;

            // detector type
            foreach (CommonUtils.DropListOption itm in ACA3700Config.DetectorMode)
            {
                // The type text comes from the DetectorMode entry whose Data equals the current
                // type; if no entry matches, the previous text stays.
                if ((DetectorTypes)itm.Data == m_detectorType)
                {
                    txtDetectorType.Text = itm.Text;
                    txtDetectorType.Foreground = new SolidColorBrush(clrText);
                }
            }

            // detector id
            strDetectId = "\nCH " + (ChannelIndex + 1).ToString();
            // For ChannelIndex 2 this gives a second line reading "CH 3".
            txtDetectorId.Text = strDetectId;
            txtDetectorId.Foreground = new SolidColorBrush(clrText);

            return strDetectId;
        }

        private List<RSTMethodChannel> m_dataSource;
        private bool m_isActive;

        private DetectorTypes m_detectorType = DetectorTypes.LORRIRIA;
        private bool m_bDetectorEnabled = true;

        private double m_opacityNormal;
        /// <summary>
        /// Hover and press only make the background more opaque; m_opacityNormal is never assigned,
        /// so the Normal state uses 0.
        /// </summary>
        private double m_opacityHighlighted = 0.6;
        private double m_opacityPressed = 0.8;

        private int m_channelIndex;
        private Color m_clrDetectorStrokeColor;
        private State m_stateDetector;

        private Color m_clrDetectorHighlightedColor;
        private Color m_clrDetectorPressedColor;

        public ControlDetector()
        {
            InitializeComponent();

            // default colors
            m_clrDetectorHighlightedColor = Colors.White;
            m_clrDetectorPressedColor = Colors.LightGray;

            // A new, unfrozen brush is created here so that UpdateDetectorState can change its
            // Opacity afterwards.
            brdrDetector.Background = new SolidColorBrush(Colors.LightYellow);

            // Applies the Normal opacity to the new background.
            DetectorState = State.Normal;
        }

        private void UpdateDetectorState()
        {
            switch (DetectorState)
            {
                case State.Normal:
                    brdrDetector.Background.Opacity = m_opacityNormal;
                    break;
                case State.Highlighted:
                    brdrDetector.Background.Opacity = m_opacityHighlighted;
                    break;
                case State.Pressed:
                    brdrDetector.Background.Opacity = m_opacityPressed;
                    break;
                default:
                    break;
            }
        }

        private void grdMain_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (IsActive)
            {
                DetectorState = State.Highlighted;
            }
        }

        private void grdMain_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (IsActive)
            {
                DetectorState = State.Normal;
            }
        }

        private void grdMain_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                DetectorState = State.Pressed;
            }
        }

        private void grdMain_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                // Release returns to Highlighted because the pointer is still over the tile, then
                // reports the click.
                DetectorState = State.Highlighted;
                if (OnDetectorClick != null)
                {
                    OnDetectorClick(this, ChannelIndex);
                }
            }
        }

        public void RefreshView()
        {
            // Does nothing until a list long enough to contain ChannelIndex is supplied.
            if (m_dataSource == null || m_dataSource.Count <= ChannelIndex)
            {
                return;
            }

            this.DataContext = m_dataSource[ChannelIndex];

            UpdateContent();

            // Both setters call UpdateContent, so the text is rebuilt with the channel's own
            // enabled state and type.
            DetectorEnabled = m_dataSource[ChannelIndex].Enabled;
            DetectorType = m_dataSource[ChannelIndex].DetectorType;
        }
    }
}
