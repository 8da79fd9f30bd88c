using System;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// For internal use.  Provides access to rejection data and sound velocity.
    /// Use ILblObservation interface instead.
    /// </summary>
    public interface IDvlObservation
    {
        /// <summary>
        /// Time of the observation.
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// Names the protocol the observation came from, so consumers know which fields apply.
        /// </summary>
        DvlMessageType MessageType { get; }

        /// <summary>
        /// m/s calculated from temperature and salinity.  134-613 m/s.
        /// </summary>
        float SoundVelocity { get; }

        /// <summary>
        /// LS (LS09) residuals for the 4 or 5 beams.
        /// </summary>
        float[] Residuals { get; }

        /// <summary>
        /// The observation was rejected.
        /// </summary>
        bool Rejected { get; }

        /// <summary>
        /// Per-beam rejection list.
        /// </summary>
        BeamRejections[] Rejects { get; }

        /// <summary>
        /// Raw rejection flags from data source.
        /// </summary>
        UInt16 RejectionFlags { get; }
    }

    /// <summary>
    /// Provides access to DVL ASONDV data.
    /// ASONDV protocol.
    /// </summary>
    public interface ILblObservation
    {
        /// <summary>
        /// MapTime of message packet detec in bin
        /// </summary>
        DateTime TimeTag { get; }

        /// <summary>
        /// Address of slave transponder
        /// </summary>
        long Address { get; }

        /// <summary>
        /// SiTex rejection mask.
        /// </summary>
        UInt16 Reject { get; }

        /// <summary>
        /// Returns true if observation was rejected.
        /// </summary>
        bool IsRejected { get; }

        /// <summary>
        /// Returns true if observation was dodgy.
        /// </summary>
        bool IsDodgy { get; }

        /// <summary>
        /// LS09 residual (measured - calculated).
        /// </summary>
        double Residual { get; }

        /// <summary>
        /// Sound velocity m/s
        /// </summary>
        double SoundVelocity { get; }
    }
}
