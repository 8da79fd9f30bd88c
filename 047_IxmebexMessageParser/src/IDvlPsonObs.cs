using System;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides access to DVL RawW telegram data.
    /// PSON protocol.
    /// </summary>
    public interface IPsonLblbcn
    {
        /// <summary>
        /// Beacon address as a 64-bit value, matching the Address of observations so the two can be
        /// paired.
        /// </summary>
        long Address { get; }
        double Lat { get; }
        double Lon { get; }
        double Depth { get; }
        /// <summary>
        /// TAT is subtracted from the raw reply time to give TravelTime.
        /// </summary>
        double TAT { get; }
    }

    /// <summary>
    /// RawW Observations.
    /// TAT and SNR are the important ones.
    /// TravelTime = RT payload trip time - TAT.
    /// Put in LBLObservationItems.
    /// </summary>
    public interface IPsonLblObservation
    {
        /// <summary>
        /// Time tag of the observation.
        /// </summary>
        DateTime SprintTime { get; }
        /// <summary>
        /// Address of the replying beacon, used to match it to its beacon record.
        /// </summary>
        long Address { get; }
        /// <summary>
        /// Signal level (db)
        /// </summary>
        double SL { get; }
        /// <summary>
        /// S/N ratio (0-32767)
        /// </summary>
        double SNR { get; }
        /// <summary>
        /// Slant Range
        /// </summary>
        double SvRange { get; }
        /// <summary>
        /// Correlation quality (0-32767)
        /// </summary>
        double XCorr { get; }
        /// <summary>
        /// Format valid and hdr chksum valid.
        /// </summary>
        bool IsValid { get; }
        /// <summary>
        /// Raw Reply Time minus TAT.
        /// </summary>
        double TravelTime { get; }
    }
}
