
/*
 * Declares a four-value graph type enum and the delegate signatures for handlers of popup cancel
 * and popup closed events.
 */
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.UIControls
{
    public enum GraphType
    {
        StackedTimeSeries,
        SideBySideTimeSeries,
        TravelTime,
        XYScatter,
    }

    public delegate void PopupCancelEventHandler(object sender, PopupCancelEventArgs e);

    public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);
}
