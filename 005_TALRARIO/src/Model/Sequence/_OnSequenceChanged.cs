using TALRARIO.Model.Sequence;

namespace TALRARIO.Model.Sequence
{
    /// <summary>
    /// Defines a delegate for _OnActiveSequenceChanged
    /// </summary>
    public delegate void _OnActiveSequenceChanged(object sender, Sequence currentSequence);

    /// <summary>
    /// Sequence changed event handler delegate
    /// </summary>
    public delegate void _OnSequenceChanged(object sender, string propertyName);

    /// <summary>
    /// Defines delegate when attempting to modify sequence row containing over range sample results
    /// </summary>
    public delegate bool _CanChangeSequenceRow(
        object sender,
        int rowIndex,
        string propertyName,
        object oldValue,
        object newValue);
}
