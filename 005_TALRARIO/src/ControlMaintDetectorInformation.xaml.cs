/*
 * A WPF grid that labels a chassis's firmware revision, PCA revision and status, and holds two
 * detector controls. Setting ChassisIndex assigns both detectors their channels, and UpdateDisplay
 * refreshes them in turn.
 */
using System.Windows.Controls;

using SyviRix;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintDetectorInformation.xaml
    /// </summary>
    public partial class ControlMaintDetectorInformation : Grid
    {
        /// <summary>
        /// Backing field for ChassisIndex; writing it directly skips the channel reassignment.
        /// </summary>
        int m_chassisIndex;

        /// <summary>
        /// Get or set chassis ID(this is 0 based ID)
        /// </summary>
        public int ChassisIndex
        {
            get
            {
                return m_chassisIndex;
            }
            set
            {
                m_chassisIndex = value;
                OnChassisIdChanged();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ControlMaintDetectorInformation()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the label controls exist only after it runs.
            SetLocalizedStrings();
        }

        void SetLocalizedStrings()
        {
            labelFWRev.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Fw_Rev");
            labelPCARev.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_PCA_REV");
            labelStatus.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Status");
        }

        public void UpdateDisplay()
        {
            detector1.UpdateDisplay();
            detector2.UpdateDisplay();
        }

        void OnChassisIdChanged()
        {
            // Each chassis owns two consecutive channels, so chassis 3 gives channels 6 and 7.
            detector1.ChannelIndex = 2 * ChassisIndex;
            detector2.ChannelIndex = detector1.ChannelIndex + 1;
        }
    }
}
