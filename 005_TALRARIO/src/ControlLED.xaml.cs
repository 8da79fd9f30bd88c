/*
 * Shows a status indicator: an ellipse coloured by an on/off state, next to a text label picked
 * from a fixed list of status keys. Callers set LEDState and LEDContent. Each setter stores its
 * value and at once writes the result of GetColour or GetContent into the named XAML element. All
 * instances share one static gradient brush for the label border's background, built once by the
 * static constructor before any instance constructor runs.
 */
using SyviRix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace TALRARIO
{
    public partial class ControlLED : UserControl
    {
        #region Public Enum

        // LED content need to be updated
        public enum e_lblContent
        {
            Nitrogen,
            Helium,
            Busy,
            Ready,
            Error,
            GCReady,
            PurgeReady,
            DesorbReady,
            Reset,
            XYCalibrated,
            AtHome,
            GripError,
            XAxisError,
            YAxisError,
            XEncoderError,
            YEncoderError,
            MacroBusy,
            AbortOccurred,
            PressureError,
            AtPosition,
            SystemReset,
            VialInLift,
            AxisError,
            Unknown
        }

        /// <summary>
        /// Three-valued state. None is the initial value of each instance and is drawn with the off
        /// colour, so an unset LED looks the same as OFF.
        /// </summary>
        public enum e_stateLED
        {
            None = -1,
            OFF = 0,
            ON = 1
        }
        #endregion

        #region Private Members

        /// <summary>
        /// These are the colours GetColour uses. Changing them through OnColour or OffColour does
        /// not repaint the ellipse until LEDState is assigned again.
        /// </summary>
        private Color onColour = Colors.LightGreen;
        private Color offColour = Colors.LightGray;

        /// <summary>
        /// Every ControlLED shares this brush, so any change made to it would show on all of them
        /// at once.
        /// </summary>
        private static Brush brTextBlock;
        private e_stateLED stateLED = e_stateLED.None;
        /// <summary>
        /// Starts as Nitrogen, the first enum value, but only the LEDContent setter writes the
        /// label text, so nothing is shown from this field until that setter runs.
        /// </summary>
        private e_lblContent contentLED;
        #endregion

        #region Constructor
        public ControlLED()
        {
            InitializeComponent();
            onColour = Colors.LightGreen;
            offColour = Colors.LightGray;
            // Uses the brush built by the static constructor, which the runtime runs before the
            // first instance is created.
            brdrTextBlck.Background = ControlLED.brTextBlock;
        }
        static ControlLED()
        {
            // Horizontal gradient at angle 0: dark grey at the left edge, flat light grey from 25%
            // to 75% of the width, and white at the right edge.
            ControlLED.brTextBlock = new LinearGradientBrush(new GradientStopCollection(new GradientStop[]
			{
				new GradientStop(Colors.DarkGray, 0.0),
				new GradientStop(Colors.LightGray, 0.25),
				new GradientStop(Colors.LightGray, 0.75),
				new GradientStop(Colors.White, 1.0)
			}), 0.0);
        }
        #endregion

        #region Public Properties
        public Color OnColour
        {
            get
            {
                return onColour;
            }
            set
            {
                onColour = value;
            }
        }

        public Color OffColour
        {
            get
            {
                return offColour;
            }
            set
            {
                offColour = value;
            }
        }

        public e_lblContent LEDContent
        {
            get
            {
                return contentLED;
            }
            set
            {
                contentLED = value;
                // The text is looked up when the value is assigned, so the label keeps that string
                // until LEDContent is set again.
                lblLED.Text = GetContent();
            }
        }

        public e_stateLED LEDState
        {
            get
            {
                return stateLED;
            }
            set
            {
                stateLED = value;
                // The ellipse gets the colour fields' values as they are right now. For example,
                // if OnColour is set to Red and then ON is assigned, the ellipse turns red; Red
                // set after ON waits for the next assignment.
                stateLDEllpse.Color = GetColour();
            }
        }
        #endregion

        #region PrivateMethod
        private Color GetColour()
        {
            // ON returns onColour. OFF, None and any cast value outside the enum all return
            // offColour.
            switch (stateLED)
            {
                case e_stateLED.ON:
                    return onColour;
                case e_stateLED.OFF:
                    return offColour;
                default:
                    return offColour;
            }
        }

        private String GetContent()
        {
            // Each status maps to a localized string by key, and several keys differ from the
            // member name: XYCalibrated uses IDS_Calibrate and VialInLift uses IDS_VIAL.
            switch (contentLED)
            {
                case e_lblContent.Nitrogen:
                    return LocalizedStrings.GetLocalizedString("IDS_Nitrogen");
                case e_lblContent.Helium:
                    return LocalizedStrings.GetLocalizedString("IDS_Helium");
                case e_lblContent.Busy:
                    return LocalizedStrings.GetLocalizedString("IDS_BUSY");
                case e_lblContent.Ready:
                    return LocalizedStrings.GetLocalizedString("IDS_READY");
                case e_lblContent.Error:
                    return LocalizedStrings.GetLocalizedString("IDS_ERROR");
                case e_lblContent.GCReady:
                    return LocalizedStrings.GetLocalizedString("IDS_GC_READY");
                case e_lblContent.PurgeReady:
                    return LocalizedStrings.GetLocalizedString("IDS_Purge_Ready");
                case e_lblContent.DesorbReady:
                    return LocalizedStrings.GetLocalizedString("IDS_Desorb_Ready");
                case e_lblContent.Reset:
                    // Reset and SystemReset use different keys (IDS_ReSet here, IDS_RESET below),
                    // so their texts come from separate entries.
                    return LocalizedStrings.GetLocalizedString("IDS_ReSet");
                case e_lblContent.XYCalibrated:
                    return LocalizedStrings.GetLocalizedString("IDS_Calibrate");
                case e_lblContent.AtHome:
                    return LocalizedStrings.GetLocalizedString("IDS_AT_HOME");
                case e_lblContent.GripError:
                    return LocalizedStrings.GetLocalizedString("IDS_GRIP_ERROR");
                case e_lblContent.XAxisError:
                    return LocalizedStrings.GetLocalizedString("IDS_XAXIS_ERROR");
                case e_lblContent.YAxisError:
                    return LocalizedStrings.GetLocalizedString("IDS_YAXIS_ERROR");
                case e_lblContent.XEncoderError:
                    return LocalizedStrings.GetLocalizedString("IDS_XENCODER_ERROR");
                case e_lblContent.YEncoderError:
                    return LocalizedStrings.GetLocalizedString("IDS_YENCODER_ERROR");
                case e_lblContent.MacroBusy:
                    return LocalizedStrings.GetLocalizedString("IDS_MACRO_BUSY");
                case e_lblContent.AbortOccurred:
                    return LocalizedStrings.GetLocalizedString("IDS_ABORT_OCCURRED");
                case e_lblContent.PressureError:
                    return LocalizedStrings.GetLocalizedString("IDS_PRESSURE_ERROR");
                case e_lblContent.AtPosition:
                    return LocalizedStrings.GetLocalizedString("IDS_AT_POS");
                case e_lblContent.SystemReset:
                    return LocalizedStrings.GetLocalizedString("IDS_RESET");
                case e_lblContent.VialInLift:
                    return LocalizedStrings.GetLocalizedString("IDS_VIAL");
                case e_lblContent.AxisError:
                    return LocalizedStrings.GetLocalizedString("IDS_AXIS_ERROR");
                case e_lblContent.Unknown:
                    // Returns a single space instead of a localized text, so an Unknown status
                    // shows a label that looks blank.
                    return " ";
                default:
                    // Only a value cast outside the enum reaches this branch, because every named
                    // member has its own case.
                    return LocalizedStrings.GetLocalizedString("IDS_UNKNOWNS");
            }

        }
        #endregion
    }
}
