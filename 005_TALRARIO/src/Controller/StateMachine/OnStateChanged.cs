namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// Enum used for replicate status notification
    /// </summary>
    public enum SequenceLookupStatus
    {
        /// <summary> none.</summary>
        None, 

        /// <summary> Vial is found.</summary>
        VialFound, 

        /// <summary> Invalid tray id found in sequence row.</summary>
        InvalidVialPositionInSequenceRow, 

        /// <summary> vial positon in sequenc row does not found in vial map.</summary>
        VialPositionNoFoundInVialMap, 

        /// <summary> sequence has no more row.</summary>
        NoMoreRow
    }

    /// <summary>
    /// state enumeration.
    /// </summary>
    public enum State
    {
        /// <summary> none.</summary>
        None,

        /// <summary> Startup.</summary>
        StartUp,

        /// <summary> Adjust autoGain.</summary>
        AdjustAutoGain,

        /// <summary> Zero baseline.</summary>
        ZeroBaseline,

        /// <summary> Wait to start sample.</summary>
        WaitToStartSmpl,

        /// <summary> Satart sample.</summary>
        StartSmpl,

        /// <summary> Wait to start replicate.</summary>
        WaitToStartRep,

        /// <summary> Start replicate.</summary>
        StartRep,

        /// <summary> Advance sampler.</summary>
        AdvanceSampler,

        /// <summary> Load sample.</summary>
        LoadSmpl,

        /// <summary> Inject sample.</summary>
        InjectSmpl,

        /// <summary> End of replicate.</summary>
        EndOfRep,

        /// <summary> End of sample.</summary>
        EndOfSmpl,

        /// <summary> Wait for Detect.</summary>
        WaitForDetect,

        /// <summary> End of sequence.</summary>
        EndOfSeq,

        /// <summary> Standby.</summary>
        Standby,

        /// <summary> Pause.</summary>
        Pause,

        /// <summary> Resume.</summary>
        Resume,

        /// <summary> Prepare Over Range sample.</summary>
        PrepareOverRangeSample
    }

    /// <summary>
    /// OnStateChanged Event handler.
    /// </summary>
    /// <param name="sender">caller.</param>
    /// <param name="state">new state.</param>
    public delegate void _OnStateChanged(object sender, State state);
}
