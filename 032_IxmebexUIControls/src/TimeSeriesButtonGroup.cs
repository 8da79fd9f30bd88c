/*
 * A pair of add-channel and remove-channel buttons tied by name to one Y axis, exposed so a parent
 * can wire their clicks.
 */
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public partial class TimeSeriesButtonGroup : UserControl
    {
        public SimpleButton AddChannelButton
        {
            get { return m_AddChannelButton; }
        }

        public SimpleButton RemoveChannelButton
        {
            get { return m_RemoveChannelButton; }
        }

        public string YAxisName { get; set; }

        public TimeSeriesButtonGroup()
        {
            InitializeComponent();
            YAxisName = string.Empty;

            // Tag points back at this group so a shared click handler can read YAxisName from the
            // sender.
            AddChannelButton.Tag = this;
            RemoveChannelButton.Tag = this;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
