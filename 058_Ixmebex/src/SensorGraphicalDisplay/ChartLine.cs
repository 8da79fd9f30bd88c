using System.Drawing;

namespace Ixmebex.SensorGraphicalDisplay
{
    /// <summary>
    /// Represents a line to be drawn on the chart with start and end points.
    /// </summary>
    public class ChartLine : System.MarshalByRefObject //we need this object to inherit MarshalByRefObject so we can serialize through .net remoting
    {
        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so the remoting lease
        /// manager never disconnects it; it then lives as long as the hosting AppDomain holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            //We override the LifetimeService because we do not want the .NET garbage collection thread to (goto http://www.codeproject.com/KB/dotnet/LifetimeServices.aspx ) 
            //be able to remove this object as it dictates by built in rules after and sponsorship timeouts/
            //returning null marks the object that Serialized of this MarshalByRefObject inherited object as a basic object that won't be cleaned up by GC
            //which prevents the remoting issues of seeing a missing object or undefined objects at times as reported by multiple users.
            return null;
        }

        /// <summary>
        /// Both ends start at the origin, so a line drawn before either end is set collapses to a
        /// single point at (0,0).
        /// </summary>
        public PointF P1 { get; set; } = new PointF(0f, 0f);  // Initialize at declaration
        public PointF P2 { get; set; } = new PointF(0f, 0f);  // Initialize at declaration
    }
}
