using System;
using System.Drawing;


namespace Ixmebex.SensorGraphicalDisplay
{
    /// <summary>
    /// Class represents a Blink text and Point coordinates to be drawn
    /// </summary>
    public class SensorChartPoint : System.MarshalByRefObject //we need this object to inherit MarshalByRefObject so we can serialize through .net remoting
    {
        /// <summary>
        /// We override the LifetimeService because we do not want the .NET garbage collection thread to (goto http://www.codeproject.com/KB/dotnet/LifetimeServices.aspx ) 
        /// be able to remove this object as it dictates by built in rules after and sponsorship timeouts/
        /// returning null marks the object that Serialized of this MarshalByRefObject inherited object as a basic object that won't be cleaned up by GC
        /// which prevents the remoting issues of seeing a missing object or undefined objects at times as reported by multiple users.
        /// </summary>
        /// <returns>null</returns>
        public override object InitializeLifetimeService()
        {
            // A null lease never expires, so a client proxy to this point stays connected however
            // long it goes unused.
            return null;
        }

        /// <summary>
        /// The text, colour, text location and panel ID can only be set here; afterwards only P1
        /// can move.
        /// </summary>
        public SensorChartPoint(PointF p1, Color color, string text, int txtLocation, byte tPanelID)
        {
            // P1 keeps a public setter so a point can be moved without rebuilding its label,
            // colour or panel.
            P1 = p1;
            SensorText = text;
            SensorColor = color;
            SensorTextLocation = txtLocation;
            // The panel ID is a byte, so only panels numbered 0 to 255 can be addressed.
            PanelID = tPanelID;
        }

        /// <summary>
        /// Gets and sets the P1 cartesian point (x,y) for this object
        /// </summary>
        public PointF P1 { get; set; }
        
        /// <summary>
        /// A serial number or other text descriptor to be printed by this object
        /// </summary>
        public string SensorText { get; }
        
        /// <summary>
        /// Colour of the Sensor
        /// </summary>
        public Color SensorColor { get; }
        
        /// <summary>
        /// Text location
        /// </summary>
        public int SensorTextLocation { get; }

        /// <summary>
        /// panel which has to be refreshed
        /// </summary>
        public byte PanelID { get; }
    }
}
