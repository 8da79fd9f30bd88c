/*
 * Groups two raw-detector output controls for one chassis. Setting ChassisIndex gives the two
 * children consecutive channel indices. ShowHeader shows or collapses both gain header labels.
 * Cleanup is passed on to both children.
 */
using System.Windows;
using System.Windows.Controls;

using SyviRix;

namespace TALRARIO
{
    public partial class ControlRawDetectorsOutputs : UserControl
    {
        private int m_chassisIndex = 0;
        public int ChassisIndex
        {
            get
            {
                return m_chassisIndex;
            }
            set
            {
                m_chassisIndex = value;
                OnChassisIndexChanged();
            }
        }

        public bool ShowHeader
        {
            set
            {
                // Collapsed, unlike Hidden, also frees the space the headers would take.
                hdrSampleGain.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                hdrRefGain.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public ControlRawDetectorsOutputs()
        {
            InitializeComponent();
            SetLocalizedStrings();
        }

        private void SetLocalizedStrings()
        {
            hdrSampleGain.Content = LocalizedStrings.GetLocalizedString("IDS_Sample_Gain");
            hdrRefGain.Content = LocalizedStrings.GetLocalizedString("IDS_Ref_Gain");
        }

        public void Cleanup()
        {
            controlRawDetector1Outputs.Cleanup();
            controlRawDetector2Outputs.Cleanup();
        }

        private void OnChassisIndexChanged()
        {
            // Each chassis owns two channels; for example, chassis 3 gives channels 6 and 7.
            int channelNoBase = ChassisIndex * 2;
            controlRawDetector1Outputs.ChannelIndex = channelNoBase;
            ++channelNoBase;
            controlRawDetector2Outputs.ChannelIndex = channelNoBase;
        }
    }
}
