using System;

namespace Ixmebex.LBLBeaconDatabase
{
    /// <summary>
    /// Class to hold beacon details to put on chart
    /// </summary>
    public class LblbcnChartDetails
    {
        /// <summary>
        /// East position of beacon in projected current chart coordinate system
        /// </summary>
        public double BCNEast { get; set; }

        /// <summary>
        /// North position of beacon in projected current chart coordinate system
        /// </summary>
        public double BCNNorth { get; set; }

        /// <summary>
        /// Beacon serial number which it shares with its transceiver.
        /// </summary>
        public Int64 BCNNo { get; set; }

        /// <summary>
        /// Has the Beacon been added to the chart or not
        /// </summary>
        public bool BCNAddedToChart { get; set; }

        /// <summary>
        /// Handle of chart object in Plannign stations electronic chart
        /// </summary>
        public int BCNChartHandle { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public LblbcnChartDetails() {
            //Default constructor
        }

    }
}
