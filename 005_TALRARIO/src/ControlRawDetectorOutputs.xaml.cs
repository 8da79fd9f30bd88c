/*
 * User control that shows live raw detector output for one channel. The constructor subscribes a
 * handler to the static LORROLIO3700Detector.OnDetectorRawDataRead event, and Cleanup removes it.
 * The handler ignores other channels, moves to the UI thread if needed, then fetches display text
 * from GetOutputTexts. Setting ChannelIndex relabels the caption.
 */
using System.Windows;
using System.Windows.Controls;
using static TALRARIO.Model.LORROLIO3700Detector;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlRawDetectorOutputs.xaml
    /// </summary>
    public partial class ControlRawDetectorOutputs : UserControl
    {
        private int m_chnnelIndex;
        public int ChannelIndex
        {
            get { return m_chnnelIndex; }
            set
            {
                m_chnnelIndex = value;
                OnChassisIndexChanged();
            }
        }

        // Create Event Handler
        private TALRARIO.Model._OnDetectorRawDataRead OnDetectorRawDataRead;

        public ControlRawDetectorOutputs()
        {
            InitializeComponent();
            // The delegate is kept in a field so Cleanup can remove the same instance and
            // Dispatcher.Invoke can reuse it.
            OnDetectorRawDataRead = new TALRARIO.Model._OnDetectorRawDataRead(ACA3700Detector_OnDetectorRawDataRead);
            TALRARIO.Model.LORROLIO3700Detector.OnDetectorRawDataRead += OnDetectorRawDataRead;
        }

        public void Cleanup()
        {
            // The event is static and holds a reference to this control until it is unsubscribed,
            // so call Cleanup when the control is discarded.
            TALRARIO.Model.LORROLIO3700Detector.OnDetectorRawDataRead -= OnDetectorRawDataRead;
        }

        private void ACA3700Detector_OnDetectorRawDataRead(object sender, int channelIndex, double signalValuePhotoSample, double signalValuePhotoReference, double signalValueGeneralSample)
        {
            if (channelIndex != ChannelIndex) return;
            // Invoke re-enters this method on the UI thread with the same arguments. There the
            // channel check passes again and the else branch runs.
            if (CommonUtils.GenUtil.IsInvokeRequired()) this.Dispatcher.Invoke(OnDetectorRawDataRead, new object[] { this, channelIndex, signalValuePhotoSample, signalValuePhotoReference, signalValueGeneralSample });
            else
            {
                // Both strings start as the localized IDS_NA text and keep it unless
                // GetOutputTexts overwrites the ref values.
                string strSignalValuePhotoSample = SyviRix.LocalizedStrings.GetLocalizedString("IDS_NA");
                string strSignalValuePhotoReference = SyviRix.LocalizedStrings.GetLocalizedString("IDS_NA");
                TALRARIO.Model.LORROLIO3700Detector.GetOutputTexts(channelIndex, ref strSignalValuePhotoSample, ref strSignalValuePhotoReference);
                lblCh1Sample.Content = strSignalValuePhotoSample;
                lblCh1Ref.Content = strSignalValuePhotoReference;
            }
        }
        private void OnChassisIndexChanged()
        {
            // The caption is one-based: ChannelIndex 0 shows the IDS_Ch text followed by "1".
            ch1Caption.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Ch") + (ChannelIndex + 1).ToString();
        }
    }
}
