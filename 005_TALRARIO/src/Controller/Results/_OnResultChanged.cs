using PeakIntegrater;

namespace TALRARIO.Controller.Results
{
    /// <summary>
    /// Defines option for Result Changed
    /// </summary>
    public enum ResultChangeType
    {
        /// <summary> 
        /// sequence changed.
        /// </summary>
        SequenceChanged,

        /// <summary> 
        /// sample changed.
        /// </summary>
        SampleChanged,

        /// <summary> 
        /// sample channel changed.
        /// </summary>
        SampleChannelChanged,

        /// <summary>
        /// replicate changed.
        /// </summary>
        ReplicateChanged
    }

    /// <summary>
    /// Defines components of sample Channel data
    /// </summary>
    public enum ResultChangeParam
    {
        /// <summary> Updated.</summary>
        Updated,

        /// <summary> Added.</summary>
        Added,

        /// <summary> Removed.</summary>
        Removed
    }

    /// <summary>
    /// result changed event handler delegate
    /// </summary>
    public delegate void _OnResultChanged(object sender, ResultChangeType changeType, ResultChangeParam changeParam);

    /// <summary>
    /// Defines delegate for Peak information assignment for individual replicate. the property of reference gave.
    /// </summary>
    public delegate void _OnPeakInfoAssignedForReplicate(object sender, int sampleIndex, int channelIndex, int replicateIndex, ref PeakInfo peakInfo);
}
