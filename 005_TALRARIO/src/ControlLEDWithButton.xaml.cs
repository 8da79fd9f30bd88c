/*
 * Provides a clickable button with an on/off indicator ellipse for relay, valve, channel and lamp
 * controls. LEDContent and AddlData together build the button caption, LEDState colours the
 * ellipse, and BtnWidth and BtnHeight pick fixed sizes. Each setter applies its change to the XAML
 * element straight away. Clicks are reported through one static callback shared by all instances.
 * It receives the clicked control, its content type, its extra number and its current state.
 */
using SyviRix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace TALRARIO
{
    public partial class ControlLEDWithButton : UserControl
    {
        public enum e_btnContent
        {
            Relay1,
            Relay2,
            RotateValve,
            FIAValvesChannel1,
            FIAValvesChannel2,
            UVLamp
        }

        /// <summary>
        /// None is the initial state of each instance. GetColour has no case for it, so it goes to
        /// the default branch.
        /// </summary>
        public enum e_btnLEDState
        {
            None = -1,
            OFF = 0,
            ON = 1
        }

        //Contains all the color brush we needed to use

        private SolidColorBrush onColour;
        private SolidColorBrush offColour;

        //ControlLEDButton content
        private e_btnContent contentLED;

        private e_btnLEDState stateLED = e_btnLEDState.None;
        /// <summary>
        /// A zero-based number that GetChannelName shows one higher in the caption, so the initial
        /// -1 would show as 0.
        /// </summary>
        private int m_nAddlData = -1;

        public delegate void _OnButtonClickCallback(object sender, e_btnContent eBtn, int nAddlData, e_btnLEDState eLedState);
        /// <summary>
        /// Because this is static, one handler set here receives clicks from every
        /// ControlLEDWithButton, and the sender argument tells which control was clicked. Assigning
        /// it with = replaces any earlier handler.
        /// </summary>
        public static _OnButtonClickCallback OnButtonClickCallback;
        #region Constructor
        public ControlLEDWithButton()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Properties

        public int AddlData
        {
            get
            {
                return m_nAddlData;
            }
            set
            {
                m_nAddlData = value;
                // The caption is rebuilt from both AddlData and LEDContent, so the two can be set
                // in either order; the last setter call decides the final text.
                btnLED.Content = GetContent();
            }
        }
        public e_btnContent LEDContent
        {
            get
            {
                return contentLED;
            }
            set
            {
                contentLED = value;
                btnLED.Content = GetContent();
            }
        }

        public e_btnLEDState LEDState
        {
            get
            {
                return stateLED;
            }
            set
            {
                stateLED = value;
                // Copies only the Color value out of the brush from GetColour, so the ellipse
                // keeps no reference to that brush.
                stateLDEllpse.Color = GetColour().Color;
            }
        }

        public e_btnLEDWidth BtnWidth
        {
            get
            {
                return btnWidth;
            }
            set
            {
                btnWidth = value;
                // The width is applied through GetBtnWidth only when this setter runs; until then
                // the button keeps its XAML width.
                btnLED.Width = GetBtnWidth();
            }
        }

        public e_btnLEDHeight BtnHeight
        {
            get
            {
                return btnHeight;
            }
            set
            {
                btnHeight = value;
                btnLED.Height = GetBtnHeight();
            }
        }
        #endregion

        #region Private Methods

        private SolidColorBrush GetColour()
        {
            // Each ON or OFF call creates a new brush and stores it in the matching field, so each
            // field holds the last brush made for that state.
            switch (stateLED)
            {
                case e_btnLEDState.ON:
                    onColour = new SolidColorBrush(Colors.LightGreen);
                    return onColour;
                case e_btnLEDState.OFF:
                    offColour = new SolidColorBrush(Colors.LightGray);
                    return offColour;
                default:
                    return offColour;
            }
        }

        private String GetContent()
        {
            switch (contentLED)
            {
                case e_btnContent.Relay1:
                    // Relay1 and Relay2 give the same word, and the number comes from AddlData.
                    // For example, AddlData = 1 gives the IDS_Relay text followed by 2.
                    return LocalizedStrings.GetLocalizedString("IDS_Relay") + GetChannelName();
                case e_btnContent.Relay2:
                    return LocalizedStrings.GetLocalizedString("IDS_Relay") + GetChannelName();
                case e_btnContent.RotateValve:
                    return LocalizedStrings.GetLocalizedString("IDS_Rotate");
                case e_btnContent.UVLamp:
                    return LocalizedStrings.GetLocalizedString("IDS_Uv_Lampamp");
                case e_btnContent.FIAValvesChannel1:
                    return LocalizedStrings.GetLocalizedString("IDS_Channel") + GetChannelName();
                case e_btnContent.FIAValvesChannel2:
                    return LocalizedStrings.GetLocalizedString("IDS_Channel") + GetChannelName();
                default:
                    return LocalizedStrings.GetLocalizedString("IDS_UNKNOWNS");
            }

        }

        private String GetChannelName()
        {
            // AddlData 0 becomes "1". No space or separator is put between the localized word and
            // this number.
            return (m_nAddlData + 1).ToString();
        }

        public enum e_btnLEDWidth
        {
            RelaysBtnWidth,
            RotateBtnWidth,
            UVLampBtnWidth
        }

        public enum e_btnLEDHeight
        {
            UserSampleLiftBtnHeight,
            DefaultBtnHeight
        }

        private e_btnLEDHeight btnHeight;
        private e_btnLEDWidth btnWidth;
        private int GetBtnHeight()
        {
            // Heights in WPF device-independent units: 33 or 22. Only a value cast outside the
            // enum gets 60.
            switch (btnHeight)
            {
                case e_btnLEDHeight.UserSampleLiftBtnHeight:
                    return 33;
                case e_btnLEDHeight.DefaultBtnHeight:
                    return 22;
                default:
                    return 60;
            }
        }

        private int GetBtnWidth()
        {
            // Widths are 70 for relays, 147 for rotate and 120 for the UV lamp. Only a value cast
            // outside the enum gets 60.
            switch (btnWidth)
            {
                case e_btnLEDWidth.RelaysBtnWidth:
                    return 70;
                case e_btnLEDWidth.RotateBtnWidth:
                    return 147;
                case e_btnLEDWidth.UVLampBtnWidth:
                    return 120;
                default:
                    return 60;
            }
        }
        #endregion

        private void btnLED_Click(object sender, RoutedEventArgs e)
        {
            // When no handler has been assigned, a click does nothing.
            if (OnButtonClickCallback != null)
            {
                // Passes AddlData and the state as they are at click time. The state is not
                // toggled here, so any change must come from the handler setting LEDState.
                OnButtonClickCallback(this, contentLED, AddlData, stateLED);
            }
        }
    }
}
