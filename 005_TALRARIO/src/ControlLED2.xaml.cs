/*
 * Shows an indicator as a bitmap chosen by an on/off state, beside a text label picked from a
 * fixed list of status and error names. Setting LEDContent maps the enum through GetContent to a
 * localized string and writes it to lblLED.Text. Setting LEDState builds a file path from
 * SyviRix.GenConfigFile.GetBitmapsPath() plus the on or off file name, loads it as a BitmapImage
 * and puts it in imgLed.Source, but only when the state actually changes.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlLED2.xaml
    /// </summary>
    public partial class ControlLED2 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Changing either path does not reload the image; the new file is used the next time
        /// LEDState changes to a different value.
        /// </summary>
        public string OnImagePath
        {
            get { return strOnImagePath; }
            set { strOnImagePath = value; }
        }
        public string OffImagePath
        {
            get { return strOffImagePath; }
            set { strOffImagePath = value; }
        }

        /// <summary>
        /// The leading backslash is what separates the name from the bitmaps folder, since
        /// GetImagePath joins them by plain string concatenation.
        /// </summary>
        string strOnImagePath = "\\green.png";
        string strOffImagePath = "\\gray.png";

        public ControlLED2()
        {
            InitializeComponent();

            strOnImagePath = "\\green.png";
            strOffImagePath = "\\gray.png";
        }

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

        e_lblContent contentLED;

        public enum e_stateLED
        {
            None = -1, OFF, ON
        }

        /// <summary>
        /// Starting at None means the first assignment of OFF or ON always differs from it and so
        /// loads an image.
        /// </summary>
        e_stateLED stateLED = e_stateLED.None;

        public e_lblContent LEDContent
        {
            get
            {
                return contentLED;
            }
            set
            {
                contentLED = value;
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
                // Assigning the current state again is ignored, so it cannot be used to reload the
                // image after OnImagePath or OffImagePath change.
                if (stateLED != value)
                {
                    stateLED = value;
                    try
                    {
                        // If the Uri or BitmapImage constructor throws, the exception is caught
                        // below: the new state stays stored and the previous image stays shown.
                        imgLed.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(GetImagePath()));
                    }
                    catch
                    {
                    }
                }
            }
        }

        private string GetImagePath()
        {
            switch (stateLED)
            {
                case e_stateLED.OFF:
                // None, OFF and any integer value outside the enum all select the off image, built
                // as the bitmaps folder followed by the off file name.
                default:
                    return SyviRix.GenConfigFile.GetBitmapsPath() + strOffImagePath;

                case e_stateLED.ON:
                    return SyviRix.GenConfigFile.GetBitmapsPath() + strOnImagePath;
            }
        }
        /// <summary>
        /// Each member except Unknown maps to its own resource key, and the keys do not follow the
        /// member names (XYCalibrated uses IDS_Calibrate, VialInLift uses IDS_VIAL). A new member
        /// needs its own case here, or it falls to the IDS_UNKNOWNS default.
        /// </summary>
        private string GetContent()
        {
            switch (contentLED)
            {
                case e_lblContent.Nitrogen:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_Nitrogen");

                case e_lblContent.Helium:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_Helium");

                case e_lblContent.Busy:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_BUSY");

                case e_lblContent.Ready:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_READY");

                case e_lblContent.Error:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_ERROR");

                case e_lblContent.GCReady:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_GC_READY");

                case e_lblContent.PurgeReady:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_Purge_Ready");

                case e_lblContent.DesorbReady:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_Desorb_Ready");

                case e_lblContent.Reset:
                    // Reset and SystemReset use distinct keys, IDS_ReSet and IDS_RESET, that
                    // differ only in letter case.
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_ReSet");

                case e_lblContent.XYCalibrated:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_Calibrate");

                case e_lblContent.AtHome:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_AT_HOME");

                case e_lblContent.GripError:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_GRIP_ERROR");

                case e_lblContent.XAxisError:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_XAXIS_ERROR");

                case e_lblContent.YAxisError:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_YAXIS_ERROR");

                case e_lblContent.XEncoderError:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_XENCODER_ERROR");

                case e_lblContent.YEncoderError:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_YENCODER_ERROR");

                case e_lblContent.MacroBusy:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_MACRO_BUSY");

                case e_lblContent.AbortOccurred:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_ABORT_OCCURRED");

                case e_lblContent.PressureError:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_PRESSURE_ERROR");

                case e_lblContent.AtPosition:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_AT_POS");

                case e_lblContent.SystemReset:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_RESET");

                case e_lblContent.VialInLift:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_VIAL");

                case e_lblContent.AxisError:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_AXIS_ERROR");

                case e_lblContent.Unknown:
                    // Unknown gives a single space, not the IDS_UNKNOWNS text.
                    return " ";

                default:
                    // Reached only by integer values outside the declared members, since every
                    // named member above has a case.
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_UNKNOWNS");
            }
        }
    }
}
