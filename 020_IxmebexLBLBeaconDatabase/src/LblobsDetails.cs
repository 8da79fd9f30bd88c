/*
 * Holds one observation record for a beacon as plain settable properties, with no checks or logic.
 */
using System;

namespace Ixmebex.LBLBeaconDatabase
{
    public class LblobsDetails
    {
        /// <summary>
        /// Same name and Int64 type as the beacon number in LblbcnChartDetails.
        /// </summary>
        public Int64 BCNNo { get; set; }

        public double Sv_Range { get; set; }

        public double SNR { get; set; }

        public double SL { get; set; }

        public double XCorr { get; set; }

        public bool Valid { get; set; }

        public LblobsDetails() { }

    }
}
